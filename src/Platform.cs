using UnityEngine;

/// <summary>
/// Anything a RaycastCharacterController's rays touch that reacts to it.
/// </summary>
public class Platform : MonoBehaviour {

	public Transform myTransform{get{return transform;}}

	/// <summary>
	/// Called by the character for each ray that touches this platform in a frame.
	/// </summary>
	public virtual void DoAction (RaycastCollider collider, RaycastCharacterController character){
	}

	/// <summary>
	/// Starts a platform that waits for the level to be built. Plain platforms have nothing to start.
	/// </summary>
	public virtual void ActivatePlatform(){
	}

	/// <summary>
	/// Called when the character's downward ray finds this platform, before it is taken as ground.
	/// </summary>
	public virtual Transform ParentOnStand (RaycastCharacterController character){
		return null;
	}

	/// <summary>
	/// While true the platform is not ground.
	/// </summary>
	public virtual bool overrideX {
		get { return false; }
	}
}
