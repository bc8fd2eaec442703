/*
 * A piece of gear whose health, damage and armor bonuses are added to the player's stats on Equip
 * and taken off on Unequip. The set name is compared by timed effects to keep their bonuses while
 * the head and body items match.
 */
using UnityEngine;

public class WearableItem : MonoBehaviour
{
    public enum WearableType
    {
        HAT,
        ARMOR
    }

    public WearableType wearableType;
    public int healthBonus;
    public int damageBonus;
    public int armorBonus;

    public string setName = "NONE";
    public string setDescription = "NOTHING";

    public string itemName;
    public int itemLevel;

    public GameObject gloves;
    public GameObject legs;

    public GameObject bullet;

    /// <summary>
    /// The current bonuses are multiplied rather than the base values, so calling this with 2 and
    /// then 3 leaves them at 6 times their starting values.
    /// </summary>
    public void SetNewItemLevel(int level)
    {
        itemLevel = level;
        healthBonus *= itemLevel;
        damageBonus *= itemLevel;
        armorBonus *= itemLevel;
    }

    /// <summary>
    /// The health bonus raises both current hit points and the default maximum. Unequip must
    /// subtract the same values, so the level must not change in between.
    /// </summary>
    public virtual void Equip()
    {
        GameManager.Instance.HitPoints += healthBonus;
        PlayerGameData.Instance.defaultHitPoints += healthBonus;
        PlayerGameData.Instance.damage += damageBonus;
        PlayerGameData.Instance.defence += armorBonus;
    }

    public virtual void EquipBonus()
    {

    }

    public virtual void UnEquipBonus()
    {

    }

    public virtual void Unequip()
    {
        // Hit points never drop to zero from unequipping: with 20 hit points and a bonus of 30,
        // they are set to 1.
        if (GameManager.Instance.HitPoints - healthBonus <= 0)
        {
            GameManager.Instance.HitPoints = 1;
        }
        else
        {
            GameManager.Instance.HitPoints -= healthBonus;
        }

        PlayerGameData.Instance.defaultHitPoints -= healthBonus;
        PlayerGameData.Instance.damage -= damageBonus;
        PlayerGameData.Instance.defence -= armorBonus;
    }
}
