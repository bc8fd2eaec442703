/****************************************************
 * 
 * 
 * Simple platform that tells any Raycast Character that touches it to die
 * 
 * 
 * ****************************/
using UnityEngine;

public class KillBox : Platform{

	public override void DoAction (RaycastCollider collider, RaycastCharacterController character){
		// DontRequireReceiver lets characters without a Die method touch this without an error.
		character.SendMessage("Die",SendMessageOptions.DontRequireReceiver);
	}

}
