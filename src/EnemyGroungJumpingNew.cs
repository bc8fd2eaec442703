using UnityEngine;
using System.Collections;

/// <summary>
/// Ground enemy that leaps at the player and does melee damage when close, turning to face the
/// player after being touched.
/// </summary>
public class EnemyGroungJumpingNew : EnemyAsbtract
{
    /// <summary>
    /// jump speed 2f
    /// </summary>
    public float jumpSpeed = 2f;

    /// <summary>
    /// time between two attack is 0.5f
    /// </summary>
    public float attackSpeed = 0.5f;

    /// <summary>
    /// animation component of the enemy (ground enemy 2)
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
    /// attacking flag
    /// </summary>
    private bool attacking;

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

        // Applies the level stats before the first update uses them.
        SetLevel(enemyLevel);

        bc = GetComponent<BoxCollider>();
    }

    /// <summary>
    /// calls every frame
    /// </summary>
    public override void OnEnemyUpdate()
    {
        isAgroed = true;

        if (isAlive)
        {
            //ground enemy 2, jumping and attacking
            Debug.DrawLine(thisTransform.position + bc.center, targetTransform.position, Color.green);

            // Acts when the player is close (under 3 horizontally, under 1 vertically) or visible
            // by linecast; otherwise it idles.
            if (distance < 3f && ydistance < 1f || Physics.Linecast(thisTransform.position + bc.center, targetTransform.position, out rh) && rh.collider.transform == targetTransform)
            {
                // Counter accumulates only while engaged and is reset on each jump, so it measures
                // time since the last jump.
                counter += Time.deltaTime;

                //if enemy is been attacked, he wants to turn around with player so don't jump untill timer has passed
                if ((counter < jumpSpeed) && touched) {
                    if (targetTransform.position.x > thisTransform.position.x)
                        direction = true;
                    else
                        direction = false;

                    transform.localScale = new Vector3((direction ? 1 : -1), 1, 1);
                }

                // Jumps either after jumpSpeed seconds when the player is 4+ units away, or after
                // 1 second when there is no ground 1 unit ahead and the player is more than 2
                // away.
                if ((counter > jumpSpeed && distance >= 4f) || (!Physics.Raycast(thisTransform.position + bc.center + new Vector3((direction ? 1 : -1), 0, 0), Vector3.down, 1) && counter >= 1f && distance > 2f))
                {
                    //check before jumping that, there isn't any wall or platform to go back
                    if (Physics.Raycast(targetTransform.position + new Vector3((direction ? -2 : 2), 0, 0), Vector3.down, 2)
                        && !Physics.Raycast(thisTransform.position, (direction ? Vector3.right : Vector3.left), 2))
                    {
                        playerDist = targetTransform.position.x - thisTransform.position.x;
                        counter = 0;
                        touched = false;
                        // Horizontal speed grows with the gap: a player 4 units right gives x
                        // velocity 6, with a fixed upward speed of 8.
                        thisRigidbody.velocity = new Vector3(playerDist * 1.5f, 8, thisRigidbody.velocity.z);
                        anim.Play(jumpAnimName);
                        audio.loop = false;
                    } else
                    {
                        audio.loop = false;
                        anim.Play(idleAnimName);
                    }
                }

                if (touched)
                {	//make turn around with player
                    if (targetTransform.position.x > thisTransform.position.x)
                        direction = true;
                    else
                        direction = false;
                    transform.localScale = new Vector3((direction ? 1 : -1), 1, 1);

                    // Walks toward the player only when there is ground 1 unit ahead, so it does
                    // not step off edges.
                    if (distance > 1.5f && ydistance < 1f && Physics.Raycast(thisTransform.position + bc.center + new Vector3((direction ? 1 : -1), 0, 0), Vector3.down, 1))
                    {
                        thisRigidbody.velocity = new Vector3(Mathf.Sign(targetTransform.position.x - thisTransform.position.x) * 3, thisRigidbody.velocity.y, thisRigidbody.velocity.z);
                        attacking = false;

                        // Skips the walk sound while another clip such as the attack sound is
                        // still playing.
                        if (audio.clip != walkAudio && !audio.isPlaying)
                        {
                            audio.clip = walkAudio;
                            audio.loop = true;
                            audio.Play();
                        }

                        if (distance > 2f)
                            anim.Play(walkAnimName);
                    } else
                    {
                        if (distance <= 2f && ydistance < 1f)
                        {
                            Debug.DrawRay(thisTransform.position + new Vector3((direction ? 2 : -2), 0, 0), Vector3.down, Color.red);
                            Debug.DrawRay(thisTransform.position, (direction ? Vector3.right : Vector3.left), Color.green);
                            attacking = true;
                            // Stops horizontally to attack, keeping vertical and depth speed.
                            thisRigidbody.velocity = new Vector3(0, thisRigidbody.velocity.y, thisRigidbody.velocity.z);
                            if (!anim.IsPlaying(attackAnimName))
                                anim.Play(attackAnimName);
                        } else
                        {
                            audio.loop = false;
                            anim.Play(idleAnimName);
                        }
                    }
                }
            } else
            {
                audio.loop = false;
                anim.Play(idleAnimName);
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
        while (true)
        {
            // Waits first, so the first hit can land no earlier than attackSpeed after the
            // coroutine starts.
            yield return new WaitForSeconds(attackSpeed);

            if (attacking && isAlive)
            {
                //play sound effect of attack
                if (audio.clip != shootAudio)
                {
                    audio.clip = shootAudio;
                    audio.loop = false;
                    audio.Play();
                }

                // Plays again even after the clip switch above, so the attack sound restarts on
                // every attack tick.
                audio.Play();
                // Damage needs a tighter range than the attack animation (1.7 and 0.5 against 2
                // and 1) and at least attackSpeed seconds since the last jump.
                if (distance <= 1.7f && ydistance < 0.5f && counter >= attackSpeed)
                {
                    GameManager.Instance.GetHit(CalcDamageToPlayer());

                    RaycastCharacterController hero = GameManager.Instance.player.GetComponent<RaycastCharacterController>();
					if(hero != null)
						hero.Velocity = new Vector2(GameManager.Instance.player.transform.position.x - thisTransform.position.x > 0 ? 5 : -5, 5);
                }

                // Cleared so the next hit needs OnEnemyUpdate to set attacking again.
                attacking = false;
            }
        }
    }
}
