using UnityEngine;

/// <summary>
/// object pool manager pattern
/// </summary>
public class ObjectPoolManager : MonoBehaviour
{
    /// <summary>
    /// all object pools which stored in the manager
    /// </summary>
    public ObjectPool playerBullets, bulletHits, smokes, fireballs;

    /// <summary>
    /// instances of gameobjects 
    /// </summary>
    public GameObject bulletEffect, bulletHitEffect, smokeEffect, fireballEffect;

    /// <summary>
    /// Every pool holds 20 objects, made once here.
    /// </summary>
    void Start () {

        //init every objectpools
        playerBullets = new ObjectPool();
        // Uses the player's bullet at Start time; a later weapon change does not rebuild this
        // pool.
        playerBullets.InitObjects(GameManager.Instance.player.GetComponent<PlayerWeapons>().currentBullet, 20);        

        bulletHits = new ObjectPool();
        bulletHits.InitObjects(bulletHitEffect, 20);

        smokes = new ObjectPool();
        smokes.InitObjects(smokeEffect, 20);

        fireballs = new ObjectPool();
        fireballs.InitObjects(fireballEffect, 20);
    }
}
