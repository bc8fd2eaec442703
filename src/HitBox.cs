using UnityEngine;

/// <summary>
/// Marks the player's collider as the one that takes damage, and takes the Die a KillBox sends.
/// </summary>
public class HitBox : MonoBehaviour {

	public void Damage(int amount){
		GameManager.Instance.GetHit(amount);
	}

	public void Die(){
		GameManager.Instance.Die(gameObject);
	}
}
