/*
 * Per-ladder climbing settings; Start fixes the ledge-climb threshold that ShouldPlayLedgeClimb
 * compares against the character's height.
 */
using UnityEngine;

public class LadderControl : MonoBehaviour {
	public bool dismountWithArrows=true;
	public bool snapToMiddle=true;
	public bool canMoveSideWays;
	public bool disableLedgeClimb;
	public float ledgeClimbOffset;
	private float ledgeClimbHeight;

	void Start(){
		// Example: a ladder at y=3 with an offset of 1.5 gives a threshold of 4.5.
		ledgeClimbHeight = transform.position.y + ledgeClimbOffset;
	}

	public virtual bool ShouldPlayLedgeClimb(RaycastCharacterController character){
		return !disableLedgeClimb && character.transform.position.y > ledgeClimbHeight;
	} 

	public float LedgeClimbHeight{get{return ledgeClimbHeight;}}

}
