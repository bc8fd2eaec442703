using UnityEngine;

/// <summary>
/// Plays the animations of the player's skeleton through the Animation on the same object.
/// </summary>
public class PlayerSkelAnimator : MonoBehaviour
{
    public void Shoot()
    {
        GetComponent<Animation>().Play("Shoot");
    }
}
