/*
 * Heals the player one hit point every 1.5 seconds, never above the default maximum, while the set
 * is worn.
 */
using UnityEngine;
using System.Collections;

public class WearableItemSkeleton : WearableItem {

    private bool isRunning;

	// Use this for initialization
	void Start () {
        setDescription = "HURR DUUR! REGENERATION!";
    }

    public override void EquipBonus()
    {
        // The flag keeps a second loop from starting; re-equipping before a stopped loop wakes
        // lets the old loop carry on.
        if (!isRunning)
        {
            isRunning = true;
            StartCoroutine(Regeneration());
        }
        Debug.Log("Skeleton Set Equipped!");
    }
    
    public override void UnEquipBonus()
    {
        isRunning = false;
        Debug.Log("Skeleton Set UnEquipped!");
    }

    private IEnumerator Regeneration()
    {
        while (isRunning)
        {
            if (GameManager.Instance.HitPoints < PlayerGameData.Instance.defaultHitPoints)
                GameManager.Instance.HitPoints++;
            yield return new WaitForSeconds(1.5f);
        }
    }
}
