/*
 * Destroys any object tagged backgroundTiles that touches it, through either a solid collision or
 * a trigger.
 */
using UnityEngine;

public class BrickToDestroyOnTouch : MonoBehaviour {

	void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.tag == "backgroundTiles")
		{
			Destroy (other.gameObject);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "backgroundTiles")
		{
			Destroy (other.gameObject);
		}
	}
	
}
