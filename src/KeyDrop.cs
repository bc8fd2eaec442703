/*
 * Picking this drop up adds its game object to the inventory.
 */
using UnityEngine;

public class KeyDrop : NormalPickableObject
{
	public override void OnPickupAction()
	{
		GameManager.Instance.AddInventoryItem(gameObject);
	}
}
