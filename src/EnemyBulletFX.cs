/*
 * Bullet fired by enemies: hitting the player deals bulletDamage and a knockback, and touching
 * anything whose tag is not enemy, enemyBullet, bullet or backgrounds spawns a pooled hit effect,
 * plays its clip and destroys the bullet.
 */
using UnityEngine;

public class EnemyBulletFX : MonoBehaviour {

    public int bulletDamage = 5;

    void Start()
    {
        if (audio != null)
        {
            // Volume is full or silent by the sound setting.
            audio.volume = PlayerGameData.Instance.isSoundOn ? 1 : 0;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject == GameManager.Instance.player)
        {
            GameManager.Instance.GetHit(bulletDamage);
            RaycastCharacterController controller=other.GetComponent<RaycastCharacterController>();
            if(controller!=null)
            {
                // Knockback of 5 away from the bullet on x, and 5 up.
                controller.Velocity = new Vector2(GameManager.Instance.player.transform.position.x - transform.position.x > 0 ? 5 : -5, 5);
            }
        }
        if (other.gameObject.tag != "enemy" && other.gameObject.tag != "enemyBullet" && other.gameObject.tag != "bullet" && other.gameObject.tag!="backgrounds")
        {
            GameManager.Instance.objectPoolManager.bulletHits.PeekObj(transform.position, Quaternion.identity);
            // The hit sound plays on an object of its own, as this bullet is destroyed at once.
            if (audio != null)
                AudioSource.PlayClipAtPoint(audio.clip, transform.position, audio.volume);
            Destroy(gameObject);
		}
	}
}
