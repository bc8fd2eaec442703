/*
 * A pause button: when its object is clicked, it freezes game time, shows two pause screens and
 * fills them with the player's current stats and equipment. Update raycasts on each left click and
 * matches the hit by object name, then FillBodyPart copies the sprite and bonus numbers of the
 * equipped chest and head items into panels found by child name. Values are read from
 * PlayerGameData and GameManager only at the moment of the click, so the screen does not refresh
 * while it is open.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {
	public GameObject pauseScreen;
	public GameObject pauseScreen2;
	public GameObject chestItem;
	public GameObject headItem;
	
	public tk2dTextMesh maxHP;
	public tk2dTextMesh hp;
	public tk2dTextMesh armor;
	public tk2dTextMesh damage;
	public tk2dTextMesh fireRate;
	public tk2dTextMesh coins;
	public tk2dTextMesh killed;
	public tk2dTextMesh score;
	public tk2dTextMesh lives;
	public tk2dTextMesh level;
	public tk2dTextMesh stage;
	
	public tk2dTextMesh bulletRange;
	public tk2dTextMesh bulletSpeed;
	
	public tk2dTextMesh setBonusDescription;
	 
	private Ray ray;
	private RaycastHit hit;
	
	private AudioClip selectionAudio;
	
	private void Start(){
		this.selectionAudio = Resources.Load("Audio/MenuSelection") as AudioClip;
	}
	
	private void Update(){
		if (Input.GetMouseButtonDown(0)){
			ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast(ray, out hit)){
				// The hit is matched by name, not by object, so any collider whose object has this
				// same name also opens the pause screen.
				if (hit.transform.name == this.name){
					// The click sound plays on the player's AudioSource and is skipped if either
					// that source or the loaded clip is missing.
					if (GameManager.Instance.player.audio != null && this.selectionAudio != null){
						GameManager.Instance.player.audio.clip = this.selectionAudio;
						GameManager.Instance.player.audio.Play();
					}
					
					// A time scale of zero halts time-based movement and fixed physics steps; this
					// class never sets it back.
					Time.timeScale = 0;
					this.pauseScreen.SetActive(true);
					this.pauseScreen2.SetActive(true);
					FillBodyPart(chestItem, GameManager.Instance.bodyCloth);
					FillBodyPart(headItem, GameManager.Instance.headCloth);
					
					this.maxHP.text = PlayerGameData.Instance.defaultHitPoints.ToString();
					this.hp.text = GameManager.Instance.HitPoints.ToString();
					this.armor.text = PlayerGameData.Instance.defence.ToString();
					this.damage.text = PlayerGameData.Instance.damage.ToString();
					this.fireRate.text = PlayerGameData.Instance.fireRate.ToString();
					this.coins.text = GameManager.Instance.Coins.ToString();
					this.killed.text = PlayerGameData.Instance.kills.ToString();
					this.score.text = GameManager.Instance.Score.ToString();
					this.lives.text = GameManager.Instance.Lives.ToString();
					this.level.text = GameManager.Instance.Level.ToString();
					this.stage.text = PlayerGameData.Instance.stageNumber.ToString();
					
					this.bulletRange.text = PlayerGameData.Instance.bulletRange.ToString();
					this.bulletSpeed.text = PlayerGameData.Instance.bulletSpeed.ToString();
					
					// The two items count as one set when their setName strings are equal, and the
					// set text is then taken from the body item.
					if (GameManager.Instance.bodyCloth.GetComponent<WearableItem>().setName == GameManager.Instance.headCloth.GetComponent<WearableItem>().setName){
						this.setBonusDescription.text = GameManager.Instance.bodyCloth.GetComponent<WearableItem>().setDescription;
					}
					else{
						this.setBonusDescription.text = "FULL SET NOT EQUIPPED";
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Copies one equipped item into a panel; with a null item the panel keeps whatever it showed
	/// before. Each FindChild name must exist under the panel, or the lookup returns null and the
	/// next call throws.
	/// </summary>
	private void FillBodyPart(GameObject bodyPart, GameObject equippedBodyItem){
		if (equippedBodyItem != null){
			GameObject icon = bodyPart.transform.FindChild("icon").gameObject;
			tk2dSprite itemSprite = icon.transform.FindChild("itemSprite").GetComponent<tk2dSprite>();
			tk2dSprite equippedBodyItemSprite = equippedBodyItem.GetComponent<tk2dSprite>();
			itemSprite.SetSprite(equippedBodyItemSprite.Collection, equippedBodyItemSprite.spriteId);
			
			WearableItem wearableItem = equippedBodyItem.GetComponent<WearableItem>();
			
			GameObject scoreBox = bodyPart.transform.FindChild("score_box").gameObject;
			tk2dTextMesh textMesh = scoreBox.transform.FindChild("armorValue").gameObject.GetComponent<tk2dTextMesh>();
			textMesh.text = wearableItem.armorBonus.ToString();
			textMesh = scoreBox.transform.FindChild("damageValue").gameObject.GetComponent<tk2dTextMesh>();
			textMesh.text = wearableItem.damageBonus.ToString();
			textMesh = scoreBox.transform.FindChild("healthValue").gameObject.GetComponent<tk2dTextMesh>();
			textMesh.text = wearableItem.healthBonus.ToString();
			textMesh = scoreBox.transform.FindChild("levelValue").gameObject.GetComponent<tk2dTextMesh>();
			textMesh.text = wearableItem.itemLevel.ToString();
			textMesh = scoreBox.transform.FindChild("bounusName").gameObject.GetComponent<tk2dTextMesh>();
			textMesh.text = wearableItem.setName.ToString();
			
			GameObject titleBox = bodyPart.transform.FindChild("title_box").gameObject;
			textMesh = titleBox.transform.FindChild("itemName").gameObject.GetComponent<tk2dTextMesh>();
			textMesh.text = wearableItem.itemName.ToString();
			
			// Only armor shows hand and leg sprites. Any exception inside the try, such as a
			// missing child or a missing gloves or legs object, is swallowed, leaving the limb
			// icons as they were or only partly set.
			if (wearableItem.wearableType == WearableItem.WearableType.ARMOR){
				try{
				icon = bodyPart.transform.FindChild("icon").gameObject;
				tk2dSprite itemSpriteLH = icon.transform.FindChild("itemLHSprite").GetComponent<tk2dSprite>();
				tk2dSprite itemSpriteRH = icon.transform.FindChild("itemRHSprite").GetComponent<tk2dSprite>();
				tk2dSprite itemSpriteLL = icon.transform.FindChild("itemLLSprite").GetComponent<tk2dSprite>();
				tk2dSprite itemSpriteRL = icon.transform.FindChild("itemRLSprite").GetComponent<tk2dSprite>();
				
				tk2dSprite handsItemSprite;
				tk2dSprite legsItemSprite;
				
				// The chest panel takes its hand and leg sprites from GameManager's hand1Cloth and
				// leg1Cloth, and the head panel takes them from the item's own gloves and legs
				// fields.
				if (bodyPart == chestItem){
					handsItemSprite = GameManager.Instance.hand1Cloth.GetComponent<tk2dSprite>();
					legsItemSprite = GameManager.Instance.leg1Cloth.GetComponent<tk2dSprite>();
				}
				else{
					handsItemSprite = equippedBodyItem.GetComponent<WearableItem>().gloves.GetComponent<tk2dSprite>();
					legsItemSprite = equippedBodyItem.GetComponent<WearableItem>().legs.GetComponent<tk2dSprite>();
				}
				
				
				// One hand sprite fills both hand slots and one leg sprite fills both leg slots.
				itemSpriteLH.SetSprite(handsItemSprite.Collection, handsItemSprite.spriteId);
				itemSpriteRH.SetSprite(handsItemSprite.Collection, handsItemSprite.spriteId);
				itemSpriteLL.SetSprite(legsItemSprite.Collection, legsItemSprite.spriteId);
				itemSpriteRL.SetSprite(legsItemSprite.Collection, legsItemSprite.spriteId);
				
				// Renderers are switched on only after all four sprites have been set.
				itemSpriteLH.gameObject.GetComponent<MeshRenderer>().enabled = true;
				itemSpriteRH.gameObject.GetComponent<MeshRenderer>().enabled = true;
				itemSpriteLL.gameObject.GetComponent<MeshRenderer>().enabled = true;
				itemSpriteRL.gameObject.GetComponent<MeshRenderer>().enabled = true;				
				}
				catch{}
			}
		}
	}
}
