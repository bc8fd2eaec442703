/*
 * Patrols between LeftPosition and RightPosition, both offsets from the start x, by writing ±speed
 * to x and flipping direction and facing at each bound.
 */
using UnityEngine;

public class SimpleEnemyCharacterInput : RaycastCharacterInput {

	public bool alwaysRun = false;
	public float LeftPosition;
	public float RightPosition;
	public float speed;
	private Vector3 startPosition;
	private bool isMovingRight=false;
	
	// Use this for initialization
	void Start () {
		startPosition = gameObject.transform.position;
	
	}
	
	// Update is called once per frame
	void Update () {
		if (isMovingRight) {
			x = speed;
		}
		else{
			x = -1.0f*speed;
		}
		
		// Example: with a start x of 10 and LeftPosition -3, it turns right once x drops below 7.
		if (gameObject.transform.position.x < LeftPosition+  startPosition.x) {
			isMovingRight=true;
			transform.localScale = new Vector3(-1.0f*transform.localScale.x, transform.localScale.y, transform.localScale.z);
			// Nudging back inside the bound stops the check from firing again next frame and
			// flipping the scale twice.
			transform.position = new Vector3 (transform.position.x + .001f + speed, transform.position.y, startPosition.z);
		}
		else if (gameObject.transform.position.x > RightPosition + startPosition.x) {
			isMovingRight=false;
			transform.localScale = new Vector3(-1.0f*transform.localScale.x, transform.localScale.y, transform.localScale.z);
			transform.position = new Vector3 (transform.position.x - .001f -speed, transform.position.y, startPosition.z);
		}
	}
}
