/*
 * Adds the picked object to the inventory, and Kill plays its removal: a sound, a magenta popup
 * naming the item, a jump upward and a growth in size before it is destroyed.
 */
using UnityEngine;
using System.Collections;

public class WearablePickableObject : PickableObject
{

	public GameObject popupMessage;
	public GameObject pickableItem;
	public float destructionAnimationTime = 0.5f;
    
	private float currentDestructionAnimationTime;
	private Vector3 upscaleVector;

    protected override void Start()
    {
        base.Start();

	upscaleVector = new Vector3(2f, 2f, 1f);
	}

    public override void OnPickupAction()
    {
        GameManager.Instance.AddInventoryItem(gameObject);
    }

    public override IEnumerator Kill()
    {
        audio.Play();
        //popup message call
        GameObject curPopupMes = (GameObject)Instantiate(popupMessage, new Vector3(thisTransform.position.x, thisTransform.position.y + 4f, thisTransform.position.z - 1f), Quaternion.identity);
        curPopupMes.GetComponent<PopupMessageScript>().SetMessageData(pickableItem.GetComponent<WearableItem>().itemName, Color.magenta);

        curPopupMes.GetComponent<PopupMessageScript>().lifeTime = 2f;
        thisRigidbody.velocity = new Vector3(0f, 16f, 0f);
        // The collider goes off at once so the item cannot be touched again while it flies.
        thisGameObject.collider.enabled = false;
        thisTransform.position = new Vector3(thisTransform.position.x, thisTransform.position.y, -5f);

        while (destructionAnimationTime > currentDestructionAnimationTime)
        {
			currentDestructionAnimationTime += Time.deltaTime;
			// Scale moves from one toward double in x and y by the counted time, which Lerp clamps
			// at one second: 0.25 s counted gives a scale of 1.25.
			thisTransform.localScale = Vector3.Lerp(Vector3.one, upscaleVector,currentDestructionAnimationTime);
			yield return new WaitForSeconds(.1f);
        }

        
        Destroy(gameObject);
    }
}
