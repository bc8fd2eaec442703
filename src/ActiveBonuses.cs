/*
 * Holds shared bonus flags and values; timed pickups toggle the flags, and Coin reads the gold
 * multiplier.
 */
using UnityEngine;

public class ActiveBonuses : MonoBehaviour
{
    public bool isGoldBonusActive;
    public int goldBonusMultiplier = 2;
    public bool isAttackBonusActive;
    public bool isArmorBonusActive;
    public float attackBonus = 1.2f;
    public float armorBonus = 1.2f;
}
