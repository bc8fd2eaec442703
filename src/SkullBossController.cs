/*
 * Drives a flying boss that, while alive, pushes itself toward the player whenever it is 3 to 30
 * units away with a clear line of sight, turning to face the player's side. A coroutine started in
 * Start fires for the boss's whole life, alternating shots from its two eyes at where the player
 * was. Touching the boss hurts the player and knocks it back, and Start lowers the bullet damage
 * by the player's defence first.
 */
using UnityEngine;
using System.Collections;

public class SkullBossController : MonoBehaviour
{
    /// <summary>
    /// Force per second before the frame scaling in Update; at a 0.02 s frame it adds a force of 50
    /// toward the player.
    /// </summary>
    private float speed = 2500;
    public GameObject bullet;
    public float bulletVelocity = 500;
    public int bulletDamage = 15;
    private float movingTime = 5;
    private float attackTime = 1;
    public float attackSpeed = 0.25f;
    public Transform eye1;
    public Transform eye2;
    public Animator animator;

    private Transform myTransform;
    private Rigidbody myRigidbody;
    private float direction;
    private float activationDistance = 30;
    private float minDistance = 3;
    private float minimunOneDirectionRunTime = 0.5f;
    private float curMovingTime;
    private float curAttackTime;
    private float curDistance;
    private float curOneDirectionRunTime;
    private Vector3 dir;
    private Transform playerTransform;
    private RaycastHit hitInfo;
    private RaycastCharacterController playerController;
    private Vector3 startupScale;
    public AudioSource flyingAudioSource;
    public AudioSource shootAudioSource;
    public AudioClip attackClip;
    public AudioClip flyingClip;

    void Start()
    {
        myTransform = transform;
        myRigidbody = rigidbody;
        startupScale = myTransform.localScale;
        playerTransform = GameManager.Instance.player.transform;
        playerController = GameManager.Instance.player.GetComponent<RaycastCharacterController>();
        if (audio != null)
        {
            // Volume is 1 or 0 according to the sound setting.
            flyingAudioSource.volume = PlayerGameData.Instance.isSoundOn ? 1 : 0;
            shootAudioSource.volume = PlayerGameData.Instance.isSoundOn ? 1 : 0;
        }
        
        flyingAudioSource.clip = flyingClip;
        flyingAudioSource.loop = true;
        flyingAudioSource.Play();
        
        shootAudioSource.clip = attackClip;
        shootAudioSource.loop = false;
        StartCoroutine(ShootingCoroutine());
        // Defence is subtracted with a floor of 5, and the result goes onto the bullet template,
        // so every shot and the contact damage below use it.
        bulletDamage = bulletDamage - PlayerGameData.Instance.defence;
        bulletDamage = bulletDamage >= 5 ? bulletDamage : 5;
        bullet.GetComponent<EnemyBulletFX>().bulletDamage = bulletDamage;
    }

    void Update()
    {
        if (animator.GetBool("isAlive"))
        {
            curDistance = Vector3.Distance(playerTransform.position, myTransform.position);
            if (curDistance < activationDistance && curDistance > minDistance)
            {
                if (Physics.Linecast(myTransform.position, playerTransform.position, out hitInfo))
                {
                    // Acts only when the first thing the line from the boss meets is the player
                    // itself, so walls hide the player from the boss.
                    if (hitInfo.collider.transform == playerTransform)
                    {
                    direction = GetDirection();
                        // Turns only when the facing recorded in the z scale differs, mirroring
                        // through the z scale and a 180 degree turn about y.
                        if (direction != Mathf.Sign(myTransform.localScale.z))
                        {
                    myTransform.localScale = new Vector3(startupScale.x, startupScale.y, direction * startupScale.z);
                    myTransform.rotation = Quaternion.Euler(0, direction == -1 ? 180 : 0, 0);
                }
                    
                    dir = playerTransform.position - myTransform.position;
                    dir = dir.normalized;
                    // The force grows with the frame time, so the push per second stays steady
                    // across frame rates.
                    rigidbody.AddForce(dir * speed * Time.deltaTime);
                }
            }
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

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag==playerTransform.tag)
    {
            GameManager.Instance.GetHit(bulletDamage);
            // Knockback sends the player 10 away from the boss on x and 5 up.
            playerController.Velocity = new Vector2(GetDirection()*10, 5);
    }
    }

    private IEnumerator ShootingCoroutine()
    {
        // Bullets spawn half a unit toward negative z from each eye.
        Vector3 eyePosDif = new Vector3(0, 0, -0.5f);
        while (true)
        {
            // Fires only with a clear line to the player; otherwise rechecks every 0.1 second. A
            // dead boss fires no more.
            if (Physics.Linecast(myTransform.position, playerTransform.position, out hitInfo))
            {
                if (hitInfo.collider.transform == playerTransform)
                {
                    // Aim is taken before the delay, so each shot flies at where the player stood
                    // attackSpeed seconds earlier.
                    Vector3 curPlayerPosition = playerTransform.position;
                    yield return new WaitForSeconds(attackSpeed);
                    if (!animator.GetBool("isAlive"))
                        yield break;
                    GameObject shot;
                    shot = Instantiate(bullet, eye1.position + eyePosDif, Quaternion.identity) as GameObject;
                    // A single force along the unit direction sets the shot moving; the speed it
                    // reaches depends on the bullet's mass.
                    shot.rigidbody.AddForce(Vector3.Normalize(curPlayerPosition - (eye1.position + eyePosDif)) * bulletVelocity);
                    shootAudioSource.Play();

                    curPlayerPosition = playerTransform.position;
                    yield return new WaitForSeconds(attackSpeed);
                    if (!animator.GetBool("isAlive"))
                        yield break;
                    shot = Instantiate(bullet, eye2.position + eyePosDif, Quaternion.identity) as GameObject;
                    shot.rigidbody.AddForce(Vector3.Normalize(curPlayerPosition - (eye2.position + eyePosDif)) * bulletVelocity);
                    shootAudioSource.Play();
                }
                else
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
