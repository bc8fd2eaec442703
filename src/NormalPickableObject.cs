/*
 * On pickup the item adds itself to the inventory. Its Kill coroutine then shows a label, plays a
 * sound and an optional effect, launches the item upward with its collider off, grows it, hides it
 * and destroys it two seconds later.
 */
using UnityEngine;
using System.Collections;

public class NormalPickableObject : PickableObject
{
	public string itemName;
	
	public float destructionAnimationTime = 0.5f;
	private float currentDestructionAnimationTime;
	private Vector3 upscaleVector;

	public GameObject popupMessage;
	public string itemMessage = string.Empty;

	public GameObject pickableItem;

	protected override void Start()
	{
		base.Start();
		upscaleVector = new Vector3(2.0f, 2.0f, 1);
	}

	public override void OnPickupAction()
	{
		GameManager.Instance.AddInventoryItem(thisGameObject);
	}
	public override IEnumerator Kill()
	{
		if (pickupEffect != null)
		{
			pickupEffect = (GameObject)Instantiate(pickupEffect, transform.position, Quaternion.identity);
		}
		audio.Play();
		PopupMessageScript curPopupMes = (Instantiate(popupMessage, new Vector3(thisTransform.position.x, thisTransform.position.y + 4, thisTransform.position.z-1), Quaternion.identity) as GameObject).GetComponent<PopupMessageScript>();
		// When no itemMessage is set, the label shows itemName instead.
		curPopupMes.SetMessageData(itemMessage == string.Empty ? itemName : itemMessage, Color.green);

		thisRigidbody.velocity = new Vector3(0, 16, 0);
		thisGameObject.collider.enabled = false;
		thisTransform.position = new Vector3(thisTransform.position.x, thisTransform.position.y, -5);
			
		while (destructionAnimationTime > currentDestructionAnimationTime)
		{
			// Each step adds just over 0.1. With the default 0.5, the loop runs about five times
			// and the scale ends near 1.5, not 2.
			currentDestructionAnimationTime += Time.deltaTime + 0.1f;
			thisTransform.localScale = Vector3.Lerp(Vector3.one, upscaleVector, currentDestructionAnimationTime);
			yield return new WaitForSeconds(0.1f);
		}
		gameObject.GetComponent<MeshRenderer>().enabled = false;
		yield return new WaitForSeconds(2);
		Destroy(thisGameObject);
	}
}
