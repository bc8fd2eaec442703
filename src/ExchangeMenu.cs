/*
 * Fills a two-panel comparison window with the item just picked up and the item now worn. FillMenu
 * hands the pickup to the child ResumeWithItemChange button, then runs FillBodyPart once for each
 * panel. FillBodyPart copies the item's sprite into the panel icon, writes its stats and name into
 * named text meshes, and shows or hides the four limb sprites depending on whether the item is
 * armor.
 */
using UnityEngine;

public class ExchangeMenu : MonoBehaviour 
{
	public	GameObject		newItemWindow;
	public	GameObject		dressedItemWindow;
	
	public void FillMenu(GameObject newItem, GameObject dressedItem)
	{
		// The button receives the pickup object itself, while the panel shows its pickableItem.
		// This call must come before the button's Action so that the right object gets equipped.
		transform.GetComponentInChildren<ResumeWithItemChange>().newItem = newItem; 
		FillBodyPart(newItemWindow, newItem.GetComponent<WearablePickableObject>().pickableItem);
		FillBodyPart(dressedItemWindow, dressedItem);
	}
	
	private void FillBodyPart(GameObject bodyPart, GameObject equippedBodyItem)
	{
		
		// A null worn item leaves the panel untouched, so it keeps whatever it showed before.
		if(equippedBodyItem != null) 
		{ 
			GameObject icon = bodyPart.transform.FindChild("icon").gameObject;
	
			
			tk2dSprite sprite = equippedBodyItem.GetComponent<tk2dSprite>();
			WearableItem item = equippedBodyItem.GetComponent<WearableItem>();
			
			tk2dSprite iconSprite;
			// Hats use a separate head icon sprite, and of the two icon renderers only the chosen
			// one ends up enabled.
			if (item.wearableType == WearableItem.WearableType.HAT){
				iconSprite = icon.transform.FindChild("itemHeadSprite").GetComponent<tk2dSprite>();
				icon.transform.FindChild("itemSprite").GetComponent<MeshRenderer>().enabled = false;
			}
			else {
				iconSprite = icon.transform.FindChild("itemSprite").GetComponent<tk2dSprite>();
				icon.transform.FindChild("itemHeadSprite").GetComponent<MeshRenderer>().enabled = false;
			}	
			iconSprite.gameObject.GetComponent<MeshRenderer>().enabled = true;		
			// The icon reuses the item's own sprite collection and id, so it matches the sprite in
			// the game.
			iconSprite.SetSprite(sprite.Collection, sprite.spriteId);
			
			GameObject score_box = bodyPart.transform.FindChild("score_box").gameObject;	
			tk2dTextMesh stat;
			
			// The panel must contain these named children under score_box and title_box, since
			// each value is looked up by name.
			stat = score_box.transform.FindChild("armorValue").gameObject.GetComponent<tk2dTextMesh>();
			stat.text = item.armorBonus.ToString();
			stat = score_box.transform.FindChild("damageValue").gameObject.GetComponent<tk2dTextMesh>();
			stat.text = item.damageBonus.ToString();
			stat = score_box.transform.FindChild("healthValue").gameObject.GetComponent<tk2dTextMesh>();
			stat.text = item.healthBonus.ToString();
			stat = score_box.transform.FindChild("levelValue").gameObject.GetComponent<tk2dTextMesh>();
			stat.text = item.itemLevel.ToString();
			stat = score_box.transform.FindChild("bounusName").gameObject.GetComponent<tk2dTextMesh>();
			stat.text = item.setName.ToString();
			
			GameObject title_box = bodyPart.transform.FindChild("title_box").gameObject;
			stat = title_box.transform.FindChild("itemName").gameObject.GetComponent<tk2dTextMesh>();
			stat.text = item.itemName.ToString();
		
			// Armor also fills the four limb sprites. In the worn panel they come from the
			// player's current hand and leg cloth in GameManager, and in the new-item panel from
			// the item's gloves and legs objects. Both hands share one sprite and both legs share
			// one.
			if (item.wearableType == WearableItem.WearableType.ARMOR)
			{
				// Any exception in this block is caught and discarded, so a missing limb child or
				// a null gloves or legs object leaves the limb sprites as they were, and the rest
				// of the menu stays filled.
				try {
					GameObject icon2 = bodyPart.transform.FindChild("icon").gameObject;
					
					tk2dSprite leftHandSpriteObj = icon2.transform.FindChild("itemLHSprite").GetComponent<tk2dSprite>();
					tk2dSprite rightHandSpriteObj = icon2.transform.FindChild("itemRHSprite").GetComponent<tk2dSprite>();
					tk2dSprite leftLegSpriteObj = icon2.transform.FindChild("itemLLSprite").GetComponent<tk2dSprite>();
					tk2dSprite rightLegSpriteObj = icon2.transform.FindChild("itemRLSprite").GetComponent<tk2dSprite>();

					tk2dSprite lhSprite;
					tk2dSprite rhSprite;
					tk2dSprite llSprite;
					tk2dSprite rlSprite;
					
					if (bodyPart == dressedItemWindow)
					{
						lhSprite = GameManager.Instance.hand1Cloth.GetComponent<tk2dSprite>();
						rhSprite = GameManager.Instance.hand1Cloth.GetComponent<tk2dSprite>();
						llSprite = GameManager.Instance.leg1Cloth.GetComponent<tk2dSprite>();
						rlSprite = GameManager.Instance.leg1Cloth.GetComponent<tk2dSprite>();
					}
					else
					{
						lhSprite = equippedBodyItem.GetComponent<WearableItem>().gloves.GetComponent<tk2dSprite>();
						rhSprite = equippedBodyItem.GetComponent<WearableItem>().gloves.GetComponent<tk2dSprite>();
						llSprite = equippedBodyItem.GetComponent<WearableItem>().legs.GetComponent<tk2dSprite>();
						rlSprite = equippedBodyItem.GetComponent<WearableItem>().legs.GetComponent<tk2dSprite>();
					}
					
					leftHandSpriteObj.SetSprite(lhSprite.Collection, lhSprite.spriteId);
					rightHandSpriteObj.SetSprite(rhSprite.Collection, rhSprite.spriteId);
					leftLegSpriteObj.SetSprite(llSprite.Collection, llSprite.spriteId);
					rightLegSpriteObj.SetSprite(rlSprite.Collection, rlSprite.spriteId);
					
					
					leftHandSpriteObj.gameObject.GetComponent<MeshRenderer>().enabled = true;
					rightHandSpriteObj.gameObject.GetComponent<MeshRenderer>().enabled = true;								
					leftLegSpriteObj.gameObject.GetComponent<MeshRenderer>().enabled = true;
					rightLegSpriteObj.gameObject.GetComponent<MeshRenderer>().enabled = true;
				}
				catch {
					
				}
				
			}
			else
			{
					
				// For items other than armor, the four limb renderers are turned off so that limbs
				// from an earlier armor display don't stay visible.
				GameObject icon2 = bodyPart.transform.FindChild("icon").gameObject;
				icon2.transform.FindChild("itemLHSprite").GetComponent<MeshRenderer>().enabled = false;
				icon2.transform.FindChild("itemRHSprite").GetComponent<MeshRenderer>().enabled = false;
				icon2.transform.FindChild("itemRLSprite").GetComponent<MeshRenderer>().enabled = false;
				icon2.transform.FindChild("itemLLSprite").GetComponent<MeshRenderer>().enabled = false;
			}
		}
	}
															
	
}
