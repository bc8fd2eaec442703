/*
 * Moves along local x each frame, scaled by frame time, and destroys itself past minX or on
 * touching any trigger, damaging a HitBox by one.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
	/// <summary>
	/// Negative by default, so it travels toward minX.
	/// </summary>
	public float speed=-4f;
	public float minX=-50f;

	void Update () {
		transform.Translate (speed * RaycastCharacterController.FrameTime, 0, 0);
		if (this.transform.position.x< minX)
			Destroy (this.gameObject);
	}

	void OnTriggerEnter(Collider other){
		HitBox h = other.gameObject.GetComponent<HitBox> ();
		if (h != null)
			h.Damage (1);
		Destroy (this.gameObject);
	}
}
