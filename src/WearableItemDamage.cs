/*
 * Turns the attack bonus flag on when the set is equipped and off when it is removed.
 */
using UnityEngine;

public class WearableItemDamage : WearableItem {

	// Use this for initialization
	void Start () {
        setDescription = "DAMAGE INCREASED BY 20%";
    }

    public override void EquipBonus()
    {
        // Without an active bonus holder, equipping changes nothing.
        if(GameManager.Instance.activeBonuses != null)
        {
            GameManager.Instance.activeBonuses.isAttackBonusActive = true;
        }
    }
    
    public override void UnEquipBonus()
    {
        if (GameManager.Instance.activeBonuses != null)
        {
            GameManager.Instance.activeBonuses.isAttackBonusActive = false;
        }
    }
}
