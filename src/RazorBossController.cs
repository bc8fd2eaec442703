/*
 * Drives a ground boss that wakes when the player is within 30 units and then switches between two
 * phases through the animator's isMoving flag. It patrols for movingTime seconds, turning at walls
 * and ledges and hurting the player it runs into, then stands facing the player for shootTime
 * seconds. Shoot fires one bullet from each gun toward the player's side, and OnBossDeath removes
 * the boss; Update calls neither. Start lowers the bullet damage by the player's defence.
 */
using UnityEngine;

public class RazorBossController : MonoBehaviour
{
    public float speed = 25;
    public float movingTime = 5;
    public float shootTime = 3;

    public Transform gun1Transform;
    public Transform gun2Transform;

    public GameObject bullet;
    public int bulletDamage = 15;
    public float bulletVelocity = 15;
    public Animator animator;

    private Transform myTransform;
    private Rigidbody myRigidbody;
    private float direction;
    private float activationDistance = 30;
    private float minimunOneDirectionRunTime = 0.5f;
    private float curMovingTime;
    private float curShootTime;
    /// <summary>
    /// Starts above the 0.5 s minimum, so a ledge met on the first run turns the boss at once.
    /// </summary>
    private float curOneDirectionRunTime = 1;
    private Vector3 vectorVerticalChecker;
    private Vector3 vectorHorizontalChecker;
    private Transform playerTransform;
    private RaycastHit hitInfo;
    private RaycastCharacterController playerController;
    private Vector3 startupScale;
    public AudioClip shootAudio;

    void Start()
    {
        myTransform = transform;
        myRigidbody = rigidbody;
        startupScale = myTransform.localScale;
        // Probe ends are relative to the boss and scaled by its starting size; with a unit scale
        // the ledge probe runs from one unit ahead straight down two units, and the wall probe
        // from the centre to 1.5 ahead and 0.8 down.
        vectorVerticalChecker = new Vector3(1 * startupScale.x, -2 * startupScale.y, 0 * startupScale.z);
        vectorHorizontalChecker = new Vector3(1.5f * startupScale.x, -0.8f * startupScale.y, 0 * startupScale.z);
        playerTransform = GameManager.Instance.player.transform;
        playerController = GameManager.Instance.player.GetComponent<RaycastCharacterController>();
        if (audio != null)
        {
            audio.volume = PlayerGameData.Instance.isSoundOn ? 1 : 0;
        }
        // Defence is subtracted with a floor of 5: base 15 and defence 12 give 3, raised to 5. The
        // value is written onto the bullet template's EnemyBulletFX, so shots instantiated from it
        // carry it.
        bulletDamage = bulletDamage - PlayerGameData.Instance.defence;
        bulletDamage = bulletDamage >= 5 ? bulletDamage : 5;
        bullet.GetComponent<EnemyBulletFX>().bulletDamage = bulletDamage;
        // The boss body does not block the player; contact damage comes from the wall probe in
        // Update.
        Physics.IgnoreCollision(collider, GameManager.Instance.player.collider);
    }

    void Update()
    {
        if (animator.GetBool("isAlive"))
        {
            if (Vector3.Distance(playerTransform.position, myTransform.position) < activationDistance)
            {
                // Direction is zero only before the first activation or after the player left
                // range, so each approach starts heading toward the player.
                if (direction == 0)
                {
                    direction = GetDirection();
                }
                animator.SetBool("isPlayerClose", true);
                if (animator.GetBool("isMoving"))
                {
                    curOneDirectionRunTime += Time.deltaTime;
                    Debug.DrawLine(myTransform.position + new Vector3(direction, 0, 0), myTransform.position + new Vector3(direction * vectorVerticalChecker.x, vectorVerticalChecker.y, 0));
                    Debug.DrawLine(myTransform.position, myTransform.position + new Vector3(direction * vectorHorizontalChecker.x, vectorHorizontalChecker.y, 0));
                    if (Physics.Linecast(myTransform.position, myTransform.position + new Vector3(direction * vectorHorizontalChecker.x, vectorHorizontalChecker.y, 0), out hitInfo))
                    {
                        // Running into the player knocks it 5 away from the boss and 10 up and
                        // costs 8 hit points; the boss then turns as well, since the player is
                        // neither a bullet nor an enemy.
                        if (hitInfo.collider.gameObject.tag == "Player")
                        {
                            playerController.Velocity = new Vector2(playerTransform.position.x - myTransform.position.x > 0 ? 5 : -5, 10);
                            GameManager.Instance.GetHit(8);
                        }
                        if (hitInfo.collider.gameObject.tag != "bullet" && hitInfo.collider.gameObject.tag != "enemy")
                        {
                            direction *= -1;
                            curOneDirectionRunTime = 0;
                        }
                    }
                    else if (!Physics.Linecast(myTransform.position + new Vector3(direction, 0, 0), myTransform.position + new Vector3(direction * vectorVerticalChecker.x, vectorVerticalChecker.y, 0)))
                    {
                        // A missing floor ahead turns the boss only after 0.5 s in one direction,
                        // so it does not flip back and forth every frame at an edge.
                        if (curOneDirectionRunTime > minimunOneDirectionRunTime)
                        {
                            direction *= -1;
                            curOneDirectionRunTime = 0;
                        }
                    }
                    // Facing follows the sign of direction by flipping the x scale.
                    myTransform.localScale = new Vector3(direction * startupScale.x, myTransform.localScale.y, myTransform.localScale.z);
                    myRigidbody.velocity = new Vector3(direction * speed, myRigidbody.velocity.y, 0);

                    curMovingTime += Time.deltaTime;
                    // After movingTime seconds the boss halts horizontally and hands over to the
                    // standing phase.
                    if (curMovingTime >= movingTime)
                    {
                        animator.SetBool("isMoving", false);
                        myRigidbody.velocity = new Vector3(0, myRigidbody.velocity.y, 0);
                        curMovingTime = 0;
                    }
                }
                else
                {
                    myTransform.localScale = new Vector3(GetDirection() * startupScale.x, myTransform.localScale.y, myTransform.localScale.z);
                    curShootTime += Time.deltaTime;
                    // After shootTime seconds standing, the boss switches back to patrolling.
                    if (curShootTime >= shootTime)
                    {
                        curShootTime = 0;
                        animator.SetBool("isMoving", true);
                    }
                }
            }
                else
                {
                animator.SetBool("isPlayerClose", false);
                myTransform.localScale = new Vector3(startupScale.x, myTransform.localScale.y, myTransform.localScale.z);
                // Cleared so the next activation picks its direction from the player's side again.
                direction = 0;
                myRigidbody.velocity = new Vector3(0, myRigidbody.velocity.y, 0);
            }
        }
    }

    private float GetDirection()
    {
        return Mathf.Sign(playerTransform.position.x - myTransform.position.x);
    }

    private void Shoot()
    {
        audio.clip = shootAudio;
        audio.loop = false;
        audio.Play();
        GameObject shot = Instantiate(bullet, gun1Transform.position, Quaternion.identity) as GameObject;
        shot.rigidbody.velocity = new Vector3(bulletVelocity * GetDirection(), 0, 0);
        shot.transform.localScale = new Vector3(GetDirection(), 1, 1);
        shot = Instantiate(bullet, gun2Transform.position, Quaternion.identity) as GameObject;
        shot.rigidbody.velocity = new Vector3(bulletVelocity * GetDirection(), 0, 0);
        shot.transform.localScale = new Vector3(GetDirection(), 1, 1);
    }
    
    private void OnBossDeath()
    {
        Destroy(gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "enemy")
        {
            Physics.IgnoreCollision(collision.collider, collider);
        }
    }

}
