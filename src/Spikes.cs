using UnityEngine;

/// <summary>
/// Spike trap that knocks the player back and does 8 damage on each trigger entry.
/// </summary>
public class Spikes : MonoBehaviour
{
    /// <summary>
    /// damage time
    /// </summary>
    float time, maxtime = 0.3f;

    /// <summary>
    /// rigidbody of the tigger
    /// </summary>
    Rigidbody trappedRigidBody;

    /// <summary>
    /// Ons the trigger enter.
    /// </summary>
    /// <param name="other">Other.</param>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            RaycastCharacterController hero = other.GetComponent<RaycastCharacterController>();
        
            if (hero != null)
            {
                // Pushes 5 away from the spikes horizontally and 10 upward, twice the bullet's
                // upward knockback.
                hero.Velocity = new Vector2(GameManager.Instance.player.transform.position.x - transform.position.x > 0 ? 5 : -5, 10);
                // Damage only when the collider has a RaycastCharacterController.
                GameManager.Instance.GetHit(8);
            }
        }
    }
}
