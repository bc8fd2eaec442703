/*
 * A hit from below, on an UP collider, plays any particles and hides the brick by disabling its
 * collider and renderer.
 */
using UnityEngine;

public class Brick : Platform {

	public ParticleSystem particles;
	public BoxCollider myCollider;
	public MeshRenderer myRenderer;

	public override void DoAction(RaycastCollider collider, RaycastCharacterController character){
		if(collider.direction==RC_Direction.UP){
			if(particles!=null)
			particles.Play();
			myCollider.enabled=false;
			myRenderer.enabled=false;
		}
	}

}
