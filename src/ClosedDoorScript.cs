/*
 * Keeps a door closed until the player holds the key or no enemies remain, checking every two
 * seconds. It then reports an achievement to both game services, spawns the opened door in its
 * place and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class ClosedDoorScript : MonoBehaviour {

	public GameObject openedDoor;
	
	IEnumerator CheckForTheKey()
	{
		while (true)
		{
			yield return new WaitForSeconds(2);
			if (GameManager.Instance.hasKey || GameManager.Instance.enemyCurCount == 0)
			{
				GameManager.Instance.gameCenterWrapper.PostAchievement("Key_master", 100);
				Singletone<GooglePlayManager>.instance.reportAchievement("achievement_key_master");
				Debug.Log("Key master");
				Instantiate(openedDoor, transform.position, Quaternion.identity);
				Destroy(gameObject);
			}
		}
	}
	
	
	// Use this for initialization
	void Awake () 
	{
		StartCoroutine(CheckForTheKey());
	}
}
