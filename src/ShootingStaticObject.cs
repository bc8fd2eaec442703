using UnityEngine;
using System.Collections;

/// <summary>
/// Cannon that fires two pooled fireballs in opposite directions every 2 seconds, left and right or
/// up and down depending on its rotation.
/// </summary>
public class ShootingStaticObject : MonoBehaviour
{
    /// <summary>
    /// instance of bullet object
    /// </summary>
    public GameObject enemyBullet;

    /// <summary>
    /// position of the shooting
    /// </summary>
    public Transform shootingPosition;

    /// <summary>
    /// player transform
    /// </summary>
    private Transform targetTransform;

    /// <summary>
    /// distance of the player
    /// </summary>
    private float distanceToPlayer;

    /// <summary>
    /// temporary bullet
    /// </summary>
    private GameObject tempBullet;

    /// <summary>
    /// transform of this object
    /// </summary>
    private Transform thisTransform;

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

        // Any z rotation other than 0 or 180 (truncated to whole degrees) is treated as vertical;
        // for example, 90 or 270 fire up and down.
        if ((int)thisTransform.rotation.eulerAngles.z != 0)
        {
            if ((int)thisTransform.rotation.eulerAngles.z != 180)
                isHorizontal = false;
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

                if (isHorizontal)
                {
                    // PeekObj returns null when the pool is used up, which throws on the next
                    // line.
                    tempBullet = GameManager.Instance.objectPoolManager.fireballs.PeekObj(shootingPosition.position, Quaternion.identity);
                    StartCoroutine(tempBullet.GetComponent<BulletWithGunfire>().SpawnSmoke());

                    tempBullet.rigidbody.velocity = rightVelocity;
                }
                else
                {
                    tempBullet = GameManager.Instance.objectPoolManager.fireballs.PeekObj(shootingPosition.position, Quaternion.identity);
                    StartCoroutine(tempBullet.GetComponent<BulletWithGunfire>().SpawnSmoke());
                    
                    tempBullet.rigidbody.velocity = upVelocity;
                }


                if (isHorizontal)
                {
                    tempBullet = GameManager.Instance.objectPoolManager.fireballs.PeekObj(shootingPosition.position, Quaternion.identity);
                    StartCoroutine(tempBullet.GetComponent<BulletWithGunfire>().SpawnSmoke());

                    tempBullet.rigidbody.velocity = leftVelocity;

                }
                else
                {
                    tempBullet = GameManager.Instance.objectPoolManager.fireballs.PeekObj(shootingPosition.position, Quaternion.identity);
                    StartCoroutine(tempBullet.GetComponent<BulletWithGunfire>().SpawnSmoke());
                    
                    tempBullet.rigidbody.velocity = downVelocity;
                }
            }

            // Fixed 2-second period between volleys.
            yield return new WaitForSeconds(2f);
        }
    }
}
