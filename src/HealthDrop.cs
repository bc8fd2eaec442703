/*
 * Heals 10 hit points on pickup if below the default; 95 of 100 becomes 105.
 */
using UnityEngine;

public class HealthDrop : NormalPickableObject {


    public override void OnPickupAction()
    {
        if (GameManager.Instance.HitPoints < PlayerGameData.Instance.defaultHitPoints)
        {
            GameManager.Instance.HitPoints += 10;
        }
    }

}
