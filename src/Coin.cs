/*
 * A pickup that adds its value to the score and a hundredth of it to the coin count.
 */
using UnityEngine;

public class Coin : PickableObject {

	public int coinValue;

	public override void OnPickupAction ()
	{
        GameManager.Instance.IncreaseScore(coinValue);

        if (GameManager.Instance.activeBonuses.isGoldBonusActive)
        {
            // Integer division truncates: with coinValue 150 and multiplier 2 this adds 3 coins,
            // and without the bonus it adds 1. Values under 100 add none.
            GameManager.Instance.IncreaseCoins(coinValue * GameManager.Instance.activeBonuses.goldBonusMultiplier / 100);
        }
        else
        {
            GameManager.Instance.IncreaseCoins(coinValue / 100);
        }
	}
};
