/*
 * Turns the armor bonus flag on while the set is worn and off on removal, only when a bonus holder
 * exists.
 */
using UnityEngine;

public class WearableItemMilitary : WearableItem
{
	private int healthOnBonus;

	void Start ()
	{
		setDescription = "ARMOR INCREASED BY 20%";
	}

	public override void EquipBonus ()
	{
		if (GameManager.Instance.activeBonuses != null) {
			GameManager.Instance.activeBonuses.isArmorBonusActive = true;
		}
	}

	public override void UnEquipBonus ()
	{
		if (GameManager.Instance.activeBonuses != null) {
			GameManager.Instance.activeBonuses.isArmorBonusActive = false;
		}
	}
}
