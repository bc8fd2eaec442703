/*
 * On Start this trigger finds the parent's IEnemy, and any HitBox entering it calls that enemy's
 * KillFromAbove.
 */
using UnityEngine;

public class JumpOnHead : MonoBehaviour {

	public IEnemy me;

	// Use this for initialization
	void Start () {
		if (this.transform.parent != null)
			me = (IEnemy)this.transform.parent.gameObject.GetComponent (typeof(IEnemy));
	}

	void OnTriggerEnter(Collider other){
		HitBox h = other.gameObject.GetComponent<HitBox> ();
		if (h != null) {
			me.KillFromAbove(h,this.collider);
		}
	}
}
