using UnityEngine;

/// <summary>
/// One of the rays a RaycastCharacterController casts, handed to the platforms it touches.
/// </summary>
public class RaycastCollider {

	public RC_Direction direction;

	public RaycastCollider(RC_Direction direction){
		this.direction = direction;
	}
}
