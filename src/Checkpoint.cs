/*
 * Records this object as the checkpoint when the player enters its trigger.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{ 
	public void OnTriggerEnter(Collider obj) 
	{
		if(obj.tag == "Player") 
		{
			GameManager.Instance.UpdateCheckpoint(gameObject);
		}
	}
}
