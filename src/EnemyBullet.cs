/*
 * An enemy projectile. Touching the player deals bulletDamage and knocks the player 5 up and 5
 * sideways, away from the bullet. Touching anything not tagged enemy, enemyBullet, bullet or
 * backgrounds spawns a pooled hit effect and destroys the bullet.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour 
{
    /// <summary>
    /// EnemyFlyingShootingCircle writes this on the prefab before each volley.
    /// </summary>
    public int bulletDamage = 5;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == GameManager.Instance.player)
        {
            GameManager.Instance.GetHit(bulletDamage);
            
            RaycastCharacterController hero = other.GetComponent<RaycastCharacterController>();
            if (hero != null)
            {                
               hero.Velocity = new Vector2((GameManager.Instance.player.transform.position.x - transform.position.x) > 0 ? 5 : -5, 5);
            }       
        }        
        
        if (other.gameObject.tag!="enemy" && other.gameObject.tag!="enemyBullet" && other.gameObject.tag!="bullet" && other.gameObject.tag!="backgrounds")
        {
            GameManager.Instance.objectPoolManager.bulletHits.PeekObj(transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
