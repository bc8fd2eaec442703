/*
 * While active, heals the player one hit point every half second, up to defaultHitPoints. The
 * isRunning flag keeps a single loop running and ends it when the item expires.
 */
using UnityEngine;
using System.Collections;

public class RegenerationOverTime : AbstractOverTimePickableActionBehaviour
{
	bool isRunning;
	public override void OnBeginAction()
	{
		if(!isRunning)
		{
			isRunning = true;
			StartCoroutine(Regeneration());
		}
		Debug.Log("Skeleton Set Equipped!");
	}

	public override void OnElapsedAction()
	{
		isRunning = false;
		Debug.Log("Skeleton Set UnEquipped!");
	}

	IEnumerator Regeneration()
	{
		while(isRunning)
		{
			if(GameManager.Instance.HitPoints < PlayerGameData.Instance.defaultHitPoints)
			{
				GameManager.Instance.HitPoints++;
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

}
