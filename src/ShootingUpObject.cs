using UnityEngine;
using System.Collections;

/// <summary>
/// Cannon that fires one pooled fireball every 2 seconds in the direction given by its z rotation.
/// </summary>
public class ShootingUpObject : MonoBehaviour
{
    /// <summary>
    /// instance of the bullet
    /// </summary>
    public GameObject enemyBullet;

    /// <summary>
    /// player transform
    /// </summary>
    private Transform targetTransform;

    /// <summary>
    /// distance between player and the object
    /// </summary>
    private float distanceToPlayer;

    /// <summary>
    /// transform of the object
    /// </summary>
    private Transform thisTransform;

    /// <summary>
    /// temporary bullet
    /// </summary>
    private GameObject tempBullet;

    /// <summary>
    /// position which is object looks 
    /// </summary>
    public CannonPosition cannonPos;

    /// <summary>
    /// position of the shooting
    /// </summary>
    public Transform shootingPosition;

    /// <summary>
    /// mesh renderer
    /// </summary>
    private MeshRenderer mr;

    /// <summary>
    /// up velocity
    /// </summary>
    private Vector3 upVelocity;

    /// <summary>
    /// down velocity
    /// </summary>
    private Vector3 downVelocity;

    /// <summary>
    /// left velocity
    /// </summary>
    private Vector3 leftVelocity;

    /// <summary>
    /// right velocity
    /// </summary>
    private Vector3 rightVelocity;

    /// <summary>
    /// declares object alligment
    /// </summary>
    private bool isHorizontal = true;

    /// <summary>
    /// if object looking up or right
    /// </summary>
    private bool isLookingUpOrRight = true;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        //velocity init
        upVelocity = new Vector3(0, 16, 0);
        downVelocity = new Vector3(0, -16, 0);
        rightVelocity = new Vector3(16, 0, 0);
        leftVelocity = new Vector3(-16, 0, 0);
        targetTransform = GameManager.Instance.player.transform;
        thisTransform = transform;
        mr = GetComponent<MeshRenderer>();

        //sets the direction of the shooting
        Debug.Log(thisTransform.rotation.z.ToString());

        // Only exact whole angles 0, 180, 270 and 90 are matched; any other rotation keeps the
        // inspector value of cannonPos.
        if ((int)thisTransform.rotation.eulerAngles.z == 0)
        {
            cannonPos = CannonPosition.UP;
        }
        else if ((int)thisTransform.rotation.eulerAngles.z == 180)
        {
            cannonPos = CannonPosition.DOWN;
        }
        else if ((int)thisTransform.rotation.eulerAngles.z == 270)
        {
            // 270 degrees maps to RIGHT and 90 to LEFT.
            cannonPos = CannonPosition.RIGHT;
        }
        else if ((int)thisTransform.rotation.eulerAngles.z == 90)
        {
            cannonPos = CannonPosition.LEFT;
        }
        StartCoroutine(ShootLoop());

        //change to opposite when it is opened or closed via palyerGameSettings
        audio.volume = PlayerGameData.Instance.isSoundOn ? 1 : 0;
    }

    /// <summary>
    /// Shoots loop.
    /// </summary>
    /// <returns>intances of IEnumerator</returns>
    IEnumerator ShootLoop()
    {
        while (true)
        {
            distanceToPlayer = Vector3.Distance(thisTransform.position, targetTransform.position);

            if (distanceToPlayer < 15f && mr.enabled)
            {
                audio.Play();

                if (cannonPos == CannonPosition.UP)
                {
                    tempBullet = GameManager.Instance.objectPoolManager.fireballs.PeekObj(shootingPosition.position, Quaternion.identity);
                    tempBullet.rigidbody.velocity = upVelocity;
                }
                else if (cannonPos == CannonPosition.DOWN)
                {
                    tempBullet = GameManager.Instance.objectPoolManager.fireballs.PeekObj(shootingPosition.position, Quaternion.identity);
                    tempBullet.rigidbody.velocity = downVelocity;
                }
                else if (cannonPos == CannonPosition.RIGHT)
                {
                    tempBullet = GameManager.Instance.objectPoolManager.fireballs.PeekObj(shootingPosition.position, Quaternion.identity);
                    tempBullet.rigidbody.velocity = rightVelocity;
                }
                else if (cannonPos == CannonPosition.LEFT)
                {
                    tempBullet = GameManager.Instance.objectPoolManager.fireballs.PeekObj(shootingPosition.position, Quaternion.identity);
                    tempBullet.rigidbody.velocity = leftVelocity;
                }
                    
                // tempBullet holds the last fireball fired, and is null if the pool was empty.
                StartCoroutine(tempBullet.GetComponent<BulletWithGunfire>().SpawnSmoke());
            }
            
            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// Cannon position
    /// </summary>
    public enum CannonPosition
    {
        /// <summary>
        /// UP is 0, the default for a new field.
        /// </summary>
        UP = 0,
        DOWN,
        LEFT,
        RIGHT,
    }
}
