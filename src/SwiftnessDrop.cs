/*
 * Picking up this drop adds its game object to the inventory.
 */
using UnityEngine;

public class SwiftnessDrop : PickableObject {

    public override void OnPickupAction()
    {
        GameManager.Instance.AddInventoryItem(gameObject);
	}

}
