/*
 * Base for upgradable shop items: Start caches the text meshes of the Amount and UpgradePrice
 * children and of the scene object named Coins, for subclasses to use in increaseValue and
 * decreaseValue.
 */
using UnityEngine;

public abstract class AbstractUpgradableItem : MonoBehaviour
{
	private GameObject amount;
	private GameObject price;
	
	protected int currentAmount;
	protected int startAmount;
	public int minimumPrice; 
	
	protected tk2dTextMesh amountTextMesh;
	protected tk2dTextMesh priceTextMesh;
	protected tk2dTextMesh coinsTextMesh;
	
	
	/// <summary>
	/// Subclasses that override Start must call this before they touch any of the three text
	/// meshes, or those fields stay null.
	/// </summary>
	protected virtual void Start()
	{
		amount = gameObject.transform.FindChild("Amount").gameObject;
		price = gameObject.transform.FindChild("UpgradePrice").gameObject;
		
		amountTextMesh = amount.GetComponent<tk2dTextMesh>();
		priceTextMesh = price.GetComponent<tk2dTextMesh>();
		coinsTextMesh = GameObject.Find("Coins").GetComponent<tk2dTextMesh>();
	}
	
	public  abstract void increaseValue();
	
	public  abstract void decreaseValue();
}
