/*
 * Runs a once-per-second countdown on an object. BeginCountdown calls the subclass's begin hook,
 * places a copy of the timer object beside this object, parents it to the camera, and starts a
 * coroutine that shows the whole seconds left. When elapsed time reaches totalTime, the subclass's
 * elapsed hook runs, and the object leaves the inventory and is destroyed with its timer.
 */
using UnityEngine;
using System.Collections;

abstract public class AbstractOverTimePickableActionBehaviour : MonoBehaviour
{
	
	private float timeElapsed = 0.0f;
	public float totalTime = 5.0f;
	public GameObject timer;
	public string setName;
	
	private tk2dTextMesh timerText;
	
	public float TimeElapsed {
		get { return this.timeElapsed; }
		set { this.timeElapsed = value; }
	}
	
	public void BeginCountdown ()
	{
		OnBeginAction ();
		
		GameObject timerTemp = timer;
		// After this line the field refers to the clone, shifted right by the object's world
		// scale, and the object it was copied from is deactivated.
		timer = Instantiate (timer, new Vector3 (this.gameObject.transform.position.x + this.gameObject.transform.lossyScale.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z), Quaternion.identity) as GameObject;
		timerTemp.SetActive (false);
		timer.name = timer.name.Replace ("(Clone)", string.Empty);
		timer.transform.parent = GameManager.Instance.camera.transform;
		timerText = timer.GetComponent<tk2dTextMesh> ();
		
		StartCoroutine (OnTimeElapsed ());
	}
	
	IEnumerator OnTimeElapsed ()
	{
		while (true) {
			if (this.timeElapsed >= this.totalTime) {
				OnElapsedAction ();
				GameManager.Instance.inventory.Remove (this.gameObject);
				Destroy (timer);
				Destroy (this.gameObject);
				GameManager.Instance.UpdateInventoryPositions ();
			}
			
			// The cast truncates toward zero, so totalTime 5 with 2 elapsed shows "3".
			timerText.text = ((int)(totalTime - timeElapsed)).ToString ();
			
			yield return new WaitForSeconds (1.0f);
			// Ticks are one second apart, so 1 is added after each; with totalTime 5 the fifth tick ends it.
			this.timeElapsed += 1;
		}
	}
	
	abstract public void OnBeginAction ();
	
	abstract public void OnElapsedAction ();
}
