/*
 * Turns the gold bonus flag on when the set is equipped and off when it is removed; with no bonus
 * holder nothing changes.
 */
using UnityEngine;

public class WearableItemGoldBonus : WearableItem {

	// Use this for initialization
	void Start () {
        setDescription = "TWICE MORE GOLD!";
    }

    public override void EquipBonus()
    {
        if (GameManager.Instance.activeBonuses != null)
        {
            GameManager.Instance.activeBonuses.isGoldBonusActive = true;
        }
    }
    
    public override void UnEquipBonus()
    {
        if (GameManager.Instance.activeBonuses != null)
        {
            GameManager.Instance.activeBonuses.isGoldBonusActive = false;
        }
    }
}
