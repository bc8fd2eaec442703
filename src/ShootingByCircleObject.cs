using UnityEngine;
using System.Collections;

/// <summary>
/// Trap that fires four pooled fireballs at once, up, down, right and left at 16 units per second,
/// every 2 seconds while the player is within range.
/// </summary>
public class ShootingByCircleObject : MonoBehaviour
{
    /// <summary>
    /// bullet object
    /// </summary>
    public GameObject enemyBullet;

    /// <summary>
    /// player transform
    /// </summary>
    private Transform targetTransform;

    /// <summary>
    /// distance between player and this object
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
        // Must be set before the coroutine starts, because ShootLoop reads thisTransform on its
        // first run.
        thisTransform = transform;
        mr = GetComponent<MeshRenderer>();
        // StartCoroutine runs the loop up to its first yield right away, so the first volley can
        // fire during Start, before the volume line below.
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
            //calculate distance between player and this object
            distanceToPlayer = Vector3.Distance(thisTransform.position, targetTransform.position);
            //if distance is closer to given distance
            if (distanceToPlayer < 15f && mr.enabled)
            {
                audio.Play();
                // PeekObj returns null when all 20 fireballs are active, and the next line then
                // throws, ending this coroutine.
                tempBullet = GameManager.Instance.objectPoolManager.fireballs.PeekObj(new Vector3(thisTransform.position.x, thisTransform.position.y, -0.5f), Quaternion.identity);
                tempBullet.rigidbody.velocity = upVelocity;
                // SpawnSmoke is run on this object, so the smoke timer is not tied to the bullet's
                // own active state.
                StartCoroutine(tempBullet.GetComponent<BulletWithGunfire>().SpawnSmoke());

                tempBullet = GameManager.Instance.objectPoolManager.fireballs.PeekObj(new Vector3(thisTransform.position.x, thisTransform.position.y, -0.5f), Quaternion.identity);
                tempBullet.rigidbody.velocity = downVelocity;
                StartCoroutine(tempBullet.GetComponent<BulletWithGunfire>().SpawnSmoke());

                tempBullet = GameManager.Instance.objectPoolManager.fireballs.PeekObj(new Vector3(thisTransform.position.x, thisTransform.position.y, -0.5f), Quaternion.identity);
                StartCoroutine(tempBullet.GetComponent<BulletWithGunfire>().SpawnSmoke());
                tempBullet.rigidbody.velocity = rightVelocity;

                tempBullet = GameManager.Instance.objectPoolManager.fireballs.PeekObj(new Vector3(thisTransform.position.x, thisTransform.position.y, -0.5f), Quaternion.identity);
                StartCoroutine(tempBullet.GetComponent<BulletWithGunfire>().SpawnSmoke());
                tempBullet.rigidbody.velocity = leftVelocity;
            }

            // Fixed 2-second period regardless of whether a volley was fired.
            yield return new WaitForSeconds(2f);
        }
    }
}
