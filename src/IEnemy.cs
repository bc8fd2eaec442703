using UnityEngine;

/// <summary>
/// An enemy that can be killed by jumping on its head.
/// </summary>
public interface IEnemy {

	void KillFromAbove(HitBox other, Collider me);
}
