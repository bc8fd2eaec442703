/*
 * Kill zone: a Player-tagged collider goes to GameManager.Instance.Die, and any other collider's
 * object is destroyed.
 */
using UnityEngine;

public class FallDown : MonoBehaviour
{

    public void OnTriggerEnter(Collider obj)
    {
        Debug.Log(obj.name + " deleted!");

        if (obj.tag == "Player")
        {

            GameManager.Instance.Die(obj.gameObject);
        }

        else
        {
            Destroy(obj.gameObject);
        }
    }

}
