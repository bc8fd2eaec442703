/*
 * Landing on a point makes it the shared current one; Respawn zeroes a character's velocity and
 * moves it there plus the offset.
 */
using UnityEngine;

public class RespawnPoint : Platform {

	public Vector3 respawnPositionOffset;
	protected static RespawnPoint currentRespawnPoint;

	public override void DoAction (RaycastCollider collider, RaycastCharacterController character){
		if (collider.direction==RC_Direction.DOWN) 
			currentRespawnPoint = this;
	}

	public static void Respawn(RaycastCharacterController character){
		// Nothing happens until some point has been landed on.
		if (currentRespawnPoint != null) {
			character.Velocity = Vector2.zero;
			character.transform.position= currentRespawnPoint.myTransform.position+ currentRespawnPoint.respawnPositionOffset;
		}
	}
}
