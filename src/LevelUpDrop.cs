/*
 * Picking this drop up gives the player one extra life.
 */
using UnityEngine;

public class LevelUpDrop : NormalPickableObject
{
	public override void OnPickupAction()
	{
		GameManager.Instance.Lives++;
	}
}
