/*
 * Lets a character standing on the platform drop through it by holding down, and also pressing
 * jump if requireJump is set, which starts the character's fall-through timer.
 */
using UnityEngine;

public class PassthroughPlatform : Platform {

	public float fallThroughTime=1.5f;
	public bool requireJump=false;

	public override void DoAction (RaycastCollider collider, RaycastCharacterController character){
		if (character.FallThroughTimer <= 0 && collider.direction == RC_Direction.DOWN && character.characterInput.y < 0) {
			if (!requireJump || character.characterInput.jumpButtonDown) {
				character.FallThroughTimer = fallThroughTime;
				character.characterInput.CancelJump ();
			}
		}
	}

}
