using UnityEngine;
using System.Collections;

/// <summary>
/// Ground enemy that walks toward the player while it has a clear line of sight and fires a
/// straight bullet when within shootDistance; firing is paced by the Attack coroutine.
/// </summary>
public class EnemyGroundShootingNew : EnemyAsbtract
{
    public float shootDistance = 9f;
    /// <summary>
    /// bullet object
    /// </summary>
    public GameObject enemyBullet;
    /// <summary>
    /// animation component of the enemy (ground enemy 1)
    /// </summary>
    public Animation anim;
    /// <summary>
    /// idle animation name
    /// </summary>
    public string idleAnimName;

    /// <summary>
    /// attack animation name
    /// </summary>
    public string attackAnimName;

    /// <summary>
    /// walk animation name
    /// </summary>
    public string walkAnimName;

    /// <summary>
    /// jump animation name
    /// </summary>
    public string jumpAnimName;

    /// <summary>
    /// attack time between two attacks
    /// </summary>
    protected float attackTime = 1f;

    /// <summary>
    /// indicates that enemy should shoot
    /// </summary>
    private bool shooting;

    /// <summary>
    /// left cast ray
    /// </summary>
    private RaycastHit hitLeft;

    /// <summary>
    /// right cast ray
    /// </summary>
    private RaycastHit hitRight;

    /// <summary>
    /// down cast ray
    /// </summary>
    private RaycastHit hitDown;

    /// <summary>
    /// player transform
    /// </summary>
    private Transform playerTransform;

    /// <summary>
    /// cast ray
    /// </summary>
    private RaycastHit rh;

    /// <summary>
    /// collider of the enemy
    /// </summary>
    private BoxCollider bc;

    /// <summary>
    /// rigidbody component
    /// </summary>
    private Rigidbody thisRigidbody;

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        thisRigidbody = rigidbody;

        playerTransform = GameManager.Instance.player.transform;

        bc = GetComponent<BoxCollider>();
    }

    /// <summary>
    /// called every frame
    /// </summary>
    public override void OnEnemyUpdate()
    {
        // Forced on every frame, so this enemy never drops out of the aggro state once its update
        // runs.
        isAgroed = true;

        if (isAlive)
        {
            //ground enemy 1, shooting
            //draw a line between player and the enemy
            Debug.DrawLine(thisTransform.position + bc.center, playerTransform.position, Color.green);

            //make turn around with player
            transform.localScale = new Vector3((direction ? 1 : -1), 1, 1);

            //draw edge control rays
            Debug.DrawRay(thisTransform.position + new Vector3((direction ? 2 : -2), 0, 3), Vector3.down, Color.red);

            // Only draws the rays; the real edge and wall checks are the Physics.Raycast calls
            // below.
            Debug.DrawRay(thisTransform.position + new Vector3((direction ? 1 : -1), 0, 3), (direction ? Vector3.right : Vector3.left), Color.red);

            //check if there is a block between player and enemy
            if (Physics.Linecast(thisTransform.position + bc.center, playerTransform.position, out rh) && rh.collider.transform == playerTransform)
            {
                //if there is no block, and player is closer
                //do not change direction
                //keep distance between enemy and player
                if (distance < 8f)
                {
                    // Closer than 8 units it stops horizontally but keeps the vertical speed, so
                    // gravity and falling still apply.
                    thisRigidbody.velocity = new Vector3(0, thisRigidbody.velocity.y, 0);
                } //if player is far away
                else
                {
                    //check if edge control is false
                    //walk if edge control is true
                    if (Physics.Raycast(thisTransform.position + new Vector3((direction ? 2 : -2), 0, 3), Vector3.down, 2))
                        if (!Physics.Raycast(thisTransform.position + new Vector3((direction ? 1 : -1), 0, 3), (direction ? Vector3.right : Vector3.left), 2))
                        {
                            // Walks only when ground exists 2 units ahead and no obstacle is
                            // within 2 units in front; otherwise the velocity is left as it was.
                            thisRigidbody.velocity = new Vector3((direction ? 3 : -3), thisRigidbody.velocity.y, 0);
                            anim.Play(walkAnimName);

                            // Restarts the walk sound only when the clip changes, so the looping
                            // clip is not restarted every frame.
                            if (audio.clip != walkAudio)
                            {
                                audio.clip = walkAudio;
                                audio.loop = true;
                                audio.Play();
                            }
                        }
                }

                //if distance is suitable then shoot
                if (distance < shootDistance && !shooting)
                {
                    // Only sets a request; the Attack coroutine does the actual shot on its next
                    // tick, so at most one shot per attackTime.
                    shooting = true;
                    anim.Play(attackAnimName);
                }
            } else
            {
                //check if edge control is false
                //walk if edge control is true
                if (Physics.Raycast(thisTransform.position + new Vector3((direction ? 2 : -2), 0, 0), Vector3.down, 2))
                    if (!Physics.Raycast(thisTransform.position, (direction ? Vector3.right : Vector3.left), 2))
                        if (distance > 2f)
                        {
                            // With no line of sight the enemy keeps walking toward its facing side
                            // unless it is within 2 units, at an edge or facing a wall.
                            thisRigidbody.velocity = new Vector3((direction ? 3 : -3), thisRigidbody.velocity.y, 0);
                        }

                audio.loop = false;
            }
        }
    }

    /// <summary>
    /// this is attack method to play attack of the enemy
    /// times out given number with coroutines
    /// </summary>
    /// <returns>The attack.</returns>
    public override IEnumerator Attack()
    {
        // Runs for the life of the coroutine; each pass waits attackTime (1 second), so the
        // shooting flag is sampled once a second.
        while (true)
        {
            if (shooting && isAlive)
            {
                anim.Play(attackAnimName);
                audio.clip = shootAudio;
                audio.loop = false;
                audio.Play();
                Shoot();
                // Cleared after firing so the next shot waits until OnEnemyUpdate sees the player
                // in range again.
                shooting = false;
            } else
                anim.Play(idleAnimName);

            yield return new WaitForSeconds(attackTime);
        }
    }

    /// <summary>
    /// shoots
    /// </summary>
    public virtual void Shoot()
    {
        // Bullet spawns 0.5 units to the facing side and 0.2 up, at z -0.5, and travels at 16
        // units per second in the facing direction.
        float xpos = 0;
        float spd = 0;

        if (direction)
        {
            xpos = 0.5f;
            spd = 16;
        } else
        {
            xpos = -0.5f;
            spd = -16;
        }
        // A fresh bullet is instantiated per shot here, not taken from the object pool.
        GameObject tempBullet = Instantiate(enemyBullet, new Vector3(thisTransform.position.x + xpos, thisTransform.position.y + 0.2f, -0.5f), Quaternion.identity) as GameObject;
        // Damage is fixed when the bullet is fired, from this enemy's current stats.
        tempBullet.GetComponent<EnemyBullet>().bulletDamage = CalcDamageToPlayer();

        tempBullet.rigidbody.velocity = new Vector3(spd, 0, 0);

        tempBullet.transform.localScale = new Vector3((direction ? 1 : -1), 1, 1);
    }
}
