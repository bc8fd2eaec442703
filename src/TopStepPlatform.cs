using UnityEngine;
/* 
 * A platform used to create the top step when mounting a ladder
 * */
public class TopStepPlatform : LadderCollider{

	private bool actAsGround=true;

	public override bool overrideX {
		get { return !actAsGround; }
	}

	public override Transform ParentOnStand (RaycastCharacterController character){
		// It stops acting as ground while climbing or holding down, letting the character step
		// onto the ladder.
		if (character.StartedClimbing || character.characterInput.y < 0) {
			actAsGround = false;
		} else {
				actAsGround = true;
			}
		return transform;
	}
					
}
