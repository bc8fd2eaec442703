using UnityEngine;

/// <summary>
/// The player's bullet, taken from the playerBullets pool; it goes back to the pool after
/// bulletLifeTime seconds or when it hits a wall or something it damages; other triggers it passes.
/// </summary>
public class Bullet : MonoBehaviour
{
    public float bulletLifeTime;

    private float lifeCounter;

    void Update()
    {
        lifeCounter += Time.deltaTime;

        if (lifeCounter >= bulletLifeTime)
            BackToPool();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject != GameManager.Instance.player && (!other.isTrigger || other.GetComponent<AbstractDestructableObject>() != null))
            BackToPool();
    }

    void BackToPool()
    {
        lifeCounter = 0;
        GameManager.Instance.objectPoolManager.playerBullets.PutObj(gameObject);
    }
}
