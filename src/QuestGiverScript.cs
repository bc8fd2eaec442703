/*
 * Shows a quest giver that turns toward a nearby player. On contact it fades its exclamation icon
 * out and opens the quest window, and it reverses this when the player leaves. It removes itself
 * if a quest is already active, and once AcceptQuestScript sets wasAlreadyTaken, all of this
 * stops.
 */
using UnityEngine;
using System.Collections;

public class QuestGiverScript : MonoBehaviour {

	public GameObject questWindow;
	public GameObject exlamationIcon;
	
	public Transform playerTransform;
	public Transform thisTransform;
	public bool wasAlreadyTaken;
	public tk2dSprite	tiledIconSprite;
	private float	minimumIconAlpha = 0.0f;
	private float	currentIconAlpha;
	private float	maximumIconAlpha = 1.0f;
	
	// Use this for initialization
	void Awake ()
	{
		if (PlayerGameData.Instance.isQuestActive) 
		{
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Within 40 units the giver faces the player by flipping its x scale, and the window's x
		// scale flips with it.
		if (Vector3.Distance(playerTransform.position, thisTransform.position) < 40f && !wasAlreadyTaken)
		{
			
			if (thisTransform.position.x - playerTransform.position.x < 0)
			{
				transform.localScale = new Vector3(1,1,1);
				questWindow.transform.localScale = new Vector3(5, 5, 1);
			}
			else
			{
				transform.localScale = new Vector3(-1,1,1);
				questWindow.transform.localScale = new Vector3(-5, 5, 1);
			}
		}
	}
	
	public void OnTriggerEnter(Collider obj) 
	{
		if(obj.tag == "Player" && !wasAlreadyTaken) 
		{
			// Stopping all coroutines first keeps two fades from changing currentIconAlpha at
			// once. Alpha moves by 1 per second, so a full fade lasts about one second and ends
			// once alpha passes the bound.
			StopAllCoroutines();
			StartCoroutine(FadeOut());
		}
	}
	
	void OnTriggerExit(Collider other) 
	{	
		if(other.gameObject.tag == "Player" && !wasAlreadyTaken) 
		{
			StopAllCoroutines();
			StartCoroutine(FadeIn());
		}
	}
	
	
	IEnumerator FadeOut() 
	{
		questWindow.SetActive(true);

		currentIconAlpha = maximumIconAlpha;
		while (currentIconAlpha >= minimumIconAlpha)
		{
			currentIconAlpha -= 1 * Time.deltaTime;
			tiledIconSprite.color = new Color(1, 1, 1, currentIconAlpha);
			yield return new WaitForSeconds(0);
		}
		
		exlamationIcon.SetActive(false);
	}
	
	IEnumerator FadeIn() 
	{
		exlamationIcon.SetActive(true);
		questWindow.SetActive(false);
		
		currentIconAlpha = minimumIconAlpha;
		while (currentIconAlpha <= maximumIconAlpha)
		{
			currentIconAlpha += 1 * Time.deltaTime;
			tiledIconSprite.color = new Color(1, 1, 1, currentIconAlpha);
			yield return new WaitForSeconds(0);
		}
	}

}
