/*
 * Runs a boss that acts only while the Animator's "isAlive" flag is set and the player is within
 * activationDistance, and cycles through three states kept as Animator bools: running back and
 * forth ("isMoving"), a roar pause after running for movingTime ("isRunningToLong"), and an attack
 * pause after striking the player ("isMoving" false). Start caches transforms, scales the probe
 * vectors to the initial scale and lowers bulletDamage by the player's defence. Each frame Update
 * reads those flags, probes ahead with linecasts to turn at walls and ledges, and swaps the
 * running and roar clips to match the state. Leaving range resets facing, direction and horizontal
 * speed.
 */
using UnityEngine;

public class YettiBossController : MonoBehaviour 
{
    public Animator animator;
    public AudioSource runningAudioSource;
    public AudioSource roarAudioSource;
    public AudioClip runningRoarClip;
    public AudioClip attackingRoarClip; 
    public AudioClip runningClip;

    public float movingTime = 5;
    public float roarTime = 2; 
    public float attackTime = 1;

    /// <summary>
    /// Reduced once in Start by the player's defence and clamped to at least 5, so later defence
    /// changes are not reflected.
    /// </summary>
    public int bulletDamage = 20;

    private Transform myTransform;
    private Rigidbody myRigidbody;

    private float activationDistance = 15;
    private float speed = 10;
    /// <summary>
    /// Either -1 or 1 while chasing, or 0 meaning not yet chosen; GetDirection never returns 0
    /// because Mathf.Sign(0) is 1.
    /// </summary>
    private float direction;
    private Vector3 vectorVerticalChecker;
    private Vector3 vectorHorizontalChecker;

    private float bulletVelocity = 15;

    private float curMovingTime;
    private float curRoarTime;
    private float curAttackTime;

    private Transform playerTransform;

    private RaycastHit hitInfo;

    private RaycastCharacterController playerController;

    private Vector3 startupScale;

    /// <summary>
    /// Only the open-ground ledge check waits for this minimum; curOneDirectionRunTime starts at 1,
    /// above it, so the first ledge turn can happen at once.
    /// </summary>
    private float minimunOneDirectionRunTime = 0.5f;
    private float curOneDirectionRunTime = 1f;

	// Use this for initialization
	void Start () 
    {
        myTransform = transform;
        myRigidbody = rigidbody;

        startupScale = myTransform.localScale;

        // Probe offsets scale with the starting scale: with scale (2, 2, 1) the ground probe sits
        // 1 unit ahead and reaches 2 down, and the forward probe ends 3 ahead and 1.6 down; x is
        // multiplied by direction when used.
        vectorVerticalChecker = new Vector3(0.5f * startupScale.x, -1 * startupScale.y, 0 * startupScale.z);
        vectorHorizontalChecker = new Vector3(1.5f * startupScale.x, -0.8f * startupScale.y, 0 * startupScale.z);

        playerTransform = GameManager.Instance.player.transform;

        playerController = GameManager.Instance.player.GetComponent<RaycastCharacterController>();

        if(audio != null)
        {
            runningAudioSource.volume = PlayerGameData.Instance.isSoundOn ? 1 : 0;

            roarAudioSource.volume = PlayerGameData.Instance.isSoundOn ? 1 : 0;
        }

        // Example: 20 damage against defence 18 gives 2, which the next line raises to 5.
        bulletDamage -= PlayerGameData.Instance.defence;

        bulletDamage = bulletDamage >= 5 ? bulletDamage : 5;

        // The boss passes through the player; damage comes from the forward linecast hitting the
        // player instead of from collisions.
        Physics.IgnoreCollision(collider, GameManager.Instance.player.collider);
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (animator.GetBool("isAlive"))
        {
            if (Vector3.Distance(playerTransform.position, myTransform.position) < activationDistance)
            {
                // Direction is picked toward the player only on entering range, since leaving
                // range sets it back to 0.
                if (direction == 0)
                {
                    direction = GetDirection();
                }

                // True only on the first frame in range, because the flag is set right after, so
                // the loops are started once rather than restarted every frame.
                if (!animator.GetBool("isPlayerClose"))
                {
                    runningAudioSource.clip = runningClip;

                    runningAudioSource.loop = true;

                    runningAudioSource.Play();

                    roarAudioSource.clip = runningRoarClip;

                    roarAudioSource.loop = true;

                    roarAudioSource.Play();
                }

                animator.SetBool("isPlayerClose", true);
                if(animator.GetBool("isMoving") && !animator.GetBool("isRunningToLong"))
                {
                    bool inTheAir = false;

                    curOneDirectionRunTime += Time.deltaTime;

                    Debug.DrawLine(myTransform.position + new Vector3(direction * vectorVerticalChecker.x, 0, 0), myTransform.position + new Vector3(direction * vectorVerticalChecker.x, vectorVerticalChecker.y, 0));

                    Debug.DrawLine(myTransform.position, myTransform.position + new Vector3(direction * vectorHorizontalChecker.x, vectorHorizontalChecker.y, 0));

                    // The forward probe runs diagonally ahead and down; a player hit starts an
                    // attack, and any other hit is treated as a wall or a drop unless it is tagged
                    // "bullet" or "enemy".
                    if (Physics.Linecast(myTransform.position, myTransform.position + new Vector3(direction * vectorHorizontalChecker.x, vectorHorizontalChecker.y, 0), out hitInfo))
                    {
                        if (hitInfo.collider.gameObject.tag == "Player")
                        {
                            // Clearing isMoving puts the boss into the attack pause handled by the
                            // last branch below, and the player is knocked 5 away horizontally and
                            // 10 up.
                            animator.SetBool("isMoving", false);

                            playerController.Velocity = new Vector2((playerTransform.position.x - myTransform.position.x) > 0 ? 5 : -5, 10);

                            GameManager.Instance.GetHit(bulletDamage);

                            runningAudioSource.clip = runningClip;

                            runningAudioSource.loop = true;

                            runningAudioSource.Stop();

                            roarAudioSource.clip = attackingRoarClip;

                            roarAudioSource.loop = false;

                            roarAudioSource.Play();
                        }
                        else if (!Physics.Linecast(myTransform.position + new Vector3(direction * vectorVerticalChecker.x, 0, 0), myTransform.position + new Vector3(direction * vectorVerticalChecker.x, vectorVerticalChecker.y, 0)) && hitInfo.collider.gameObject.tag != "bullet" && hitInfo.collider.gameObject.tag != "enemy")
                        {
                            // Something was hit ahead but there is no ground under the front edge,
                            // so the boss turns; inTheAir keeps the sprite from flipping this
                            // frame.
                            inTheAir = true;
                            direction *= -1;
                            curOneDirectionRunTime = 0;
                            Debug.Log("falling");
                        }
                        else if (hitInfo.collider.gameObject.tag != "bullet" && hitInfo.collider.gameObject.tag != "enemy")
                        {
                            // Ground exists under the front edge, so the hit is a wall and the
                            // boss turns around.
                            direction *= -1;
                            curOneDirectionRunTime = 0;
                            Debug.Log("Wait time ended. Sides");
                        }
                    }
                    else if (!Physics.Linecast(myTransform.position + new Vector3(direction * vectorVerticalChecker.x, 0, 0), myTransform.position + new Vector3(direction * vectorVerticalChecker.x, vectorVerticalChecker.y, 0)) && curOneDirectionRunTime > minimunOneDirectionRunTime)
                    {
                        // Nothing ahead and no ground below the front edge means a ledge; turning
                        // waits until the boss has run at least minimunOneDirectionRunTime since
                        // its last turn.
                        direction *= -1;
                        curOneDirectionRunTime = 0;
                        Debug.Log("Wait time ended. Down");
                    }

                    if (!inTheAir)
                    {
                        // Facing is shown by the sign of the x scale.
                        myTransform.localScale = new Vector3(direction * startupScale.x, myTransform.localScale.y, myTransform.localScale.z);
                    }

                    // The vertical velocity is kept so gravity still acts while running.
                    myRigidbody.velocity = new Vector3(direction * speed, myRigidbody.velocity.y, 0);

                    // Accumulates only while running and is reset only on reaching movingTime, so
                    // time spent before an attack pause still counts toward the next roar.
                    curMovingTime += Time.deltaTime;

                    if (curMovingTime >= movingTime)
                    {
                        animator.SetBool("isRunningToLong", true);
                        
                        myRigidbody.velocity = new Vector3(0, myRigidbody.velocity.y, 0);

                        curMovingTime = 0;

                        runningAudioSource.clip = runningClip;

                        runningAudioSource.loop = true;

                        runningAudioSource.Stop();

                        roarAudioSource.clip = attackingRoarClip;

                        roarAudioSource.loop = false;

                        roarAudioSource.Play();
                    }
                }
                else if (animator.GetBool("isMoving") && animator.GetBool("isRunningToLong"))
                {
                    // Roar pause: the boss faces the player and, after roarTime, resumes running
                    // with both loops restarted.
                    myTransform.localScale = new Vector3(GetDirection() * startupScale.x, myTransform.localScale.y, myTransform.localScale.z);
                    curRoarTime += Time.deltaTime;

                    if(curRoarTime >= roarTime)
                    {
                        curRoarTime = 0;
                        animator.SetBool("isRunningToLong", false);

                        runningAudioSource.clip = runningClip;
                
                        runningAudioSource.loop = true;
                
                        runningAudioSource.Play();
                        
                        roarAudioSource.clip = runningRoarClip;
                
                        roarAudioSource.loop = true;
                
                        roarAudioSource.Play();
                    }
                }
                else if (!animator.GetBool("isMoving"))
                {
                    // Attack pause: the boss faces the player and, after attackTime, resumes
                    // running; isRunningToLong is cleared too so running restarts cleanly.
                    myTransform.localScale = new Vector3(GetDirection() * startupScale.x, myTransform.localScale.y, myTransform.localScale.z);

                    curAttackTime += Time.deltaTime;

                    if (curAttackTime >= attackTime)
                    {
                        curAttackTime = 0;
                        animator.SetBool("isMoving", true);

                        animator.SetBool("isRunningToLong", false);

                        runningAudioSource.clip = runningClip;
                
                        runningAudioSource.loop = true;
                
                        runningAudioSource.Play();
                
                        roarAudioSource.clip = runningRoarClip;
                
                        roarAudioSource.loop = true;
                
                        roarAudioSource.Play();
                    }
                }
            }
            else if(animator.GetBool("isPlayerClose"))
            {
                // Runs once on leaving range because isPlayerClose is cleared here; direction 0
                // makes the next approach choose a fresh direction toward the player.
                animator.SetBool("isPlayerClose", false);

                myTransform.localScale = new Vector3(startupScale.x, myTransform.localScale.y, myTransform.localScale.z);

                direction = 0;

                myRigidbody.velocity = new Vector3(0, myRigidbody.velocity.y, 0);

                runningAudioSource.clip = runningClip;
                
                runningAudioSource.loop = true;
                
                runningAudioSource.Stop();
                
                roarAudioSource.clip = attackingRoarClip;
                
                roarAudioSource.loop = false;
                
                roarAudioSource.Play();
            }
        }
	}

    private float GetDirection()
    {
        return Mathf.Sign(playerTransform.position.x - myTransform.position.x);
    }

    private void OnBossDeath()
    {
        Destroy(gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        // Collision with each touching enemy is switched off for that pair, so other enemies do
        // not block the boss after first contact.
        if(collision.gameObject.tag == "enemy")
        {
            Physics.IgnoreCollision(collision.collider, collider);
        }
    }
}
