using UnityEngine;
using System.Collections;

/// <summary>
/// Fireball that hurts the player on contact and goes back to its pool by deactivating itself.
/// </summary>
public class BulletWithGunfire : MonoBehaviour 
{
    /// <summary>
    ///default value of hit damage
    /// </summary>
    public int bulletDamage = 10;

    /// <summary>
    /// when the trigger collider collides anything
    /// </summary>
    /// <param name="other">the other collider</param>
    void OnTriggerEnter(Collider other)
    {
        //if bullet hit the main player, make damage to player and calculate motions its efffect
        if (other.gameObject == GameManager.Instance.player)
        {
            // Hit first, then knockback of 5 away from the bullet and 5 upward.
            GameManager.Instance.GetHit(bulletDamage);
            RaycastCharacterController hero = other.GetComponent<RaycastCharacterController>();

            if (hero != null)
                hero.Velocity = new Vector2(GameManager.Instance.player.transform.position.x - transform.position.x > 0 ? 5 : -5, 5);
        }

        //destroy current bullet otherwise, and spawn hit effect
        if ((other.gameObject.tag != "enemy") && (other.gameObject.tag) != "enemyBullet" && (other.gameObject.tag != "bullet") && (other.gameObject.tag != "backgrounds"))
        {
            GameManager.Instance.objectPoolManager.bulletHits.PeekObj(transform.position, Quaternion.identity);
            // Deactivating is how the bullet returns to the pool, since PeekObj reuses inactive
            // objects.
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // Awake runs once on instantiation, while pool objects are still being created during
        // ObjectPoolManager.Start.
        StartCoroutine(SpawnSmoke());
    }

    /// <summary>
    /// Spawns the smoke.
    /// </summary>
    /// <returns>intances of IEnumerator</returns>
    public IEnumerator SpawnSmoke()
    {
        // Smoke appears 0.075 seconds after firing, at the bullet's position at that time.
        yield return new WaitForSeconds(0.075f);
        GameManager.Instance.objectPoolManager.smokes.PeekObj(transform.position, Quaternion.identity);
    }
}
