/*
 * The base class for collectibles. Each frame, it pulls its rigidbody toward the player once the
 * player is within 5 units. On the first trigger or collision with an object tagged Player, it
 * runs the subclass's OnPickupAction and then starts Kill. Kill plays the sound, disables the
 * collider, and removes the object after a short delay.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(AudioSource))]
public abstract class PickableObject : MonoBehaviour
{
    public enum PickableType
    {
        DISAPPEAR_IMMEDIATE,
        PERMANENT,
        DISAPPEAR_OVER_TIME,
        WEARABLE
    };

    public GameObject pickupEffect;

    public PickableType pickableType;

    protected Transform thisTransform;
    protected Rigidbody thisRigidbody;

    protected Transform playerTransform;
    Vector3 dir;
    bool isPickedUp;
    protected GameObject thisGameObject;

    /// <summary>
    /// This needs GameManager.Instance.player to exist before any pickup starts. The volume is set
    /// once here, so later sound setting changes do not reach pickups that are already spawned.
    /// </summary>
    protected virtual void Start()
    {
        thisTransform = transform;
        playerTransform = GameManager.Instance.player.transform;
        thisRigidbody = rigidbody;
        thisGameObject = gameObject;
        audio.playOnAwake = false;
        audio.volume = PlayerGameData.Instance.isSoundOn ? 1 : 0;
    }

    void Update()
    {
        // The pull stops once isPickedUp is set, so the upward launch in Kill is not fought by the
        // attraction.
        if (Vector3.Distance(thisTransform.position, playerTransform.position) < 5.0f && !isPickedUp)
        {
            dir = playerTransform.position - thisTransform.position;
            if (rigidbody != null)
            {
                // The force grows with the distance: at 4 units away, it is 4000 times deltaTime
                // along that direction.
                rigidbody.AddForce(dir * 1000f * Time.deltaTime);
            }
        }
    }

    public void OnTriggerEnter(Collider obj)
    {
        // Trigger and collision entry share this path, so both kinds of collider setup can be
        // picked up.
        if (obj.tag == "Player")
        {
            OnPickupAction();
            isPickedUp = true;
            StartCoroutine(Kill());
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            OnPickupAction();
            isPickedUp = true;
            StartCoroutine(Kill());
        }
    }

    /// <summary>
    /// The pickup effect instance is stored over the prefab reference. The object is then moved to
    /// z -5, the mesh is hidden after 0.5 seconds, and the object is destroyed 2 seconds later,
    /// giving the audio time to play.
    /// </summary>
    public virtual IEnumerator Kill()
    {
        if (pickupEffect != null)
        {
            pickupEffect = Instantiate(pickupEffect, transform.position, Quaternion.identity) as GameObject;
        }

        audio.Play();
        // With the collider disabled, no second trigger or collision can run OnPickupAction again.
        thisGameObject.collider.enabled = false;
        thisTransform.position = new Vector3(thisTransform.position.x, thisTransform.position.y, -5);
        // An object without a rigidbody is hidden where it stands.
        if (thisRigidbody != null)
        {
            thisRigidbody.drag = 0;
            thisRigidbody.velocity = new Vector3(0, 10, 0);
        }
        yield return new WaitForSeconds(0.5f);
        gameObject.GetComponent<MeshRenderer>().enabled = false;
        yield return new WaitForSeconds(2f);
        Destroy(thisGameObject);
    }


    /// <summary>
    /// Subclasses apply their effect here, before the removal sequence begins.
    /// </summary>
    public abstract void OnPickupAction();
}
