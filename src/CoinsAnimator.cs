/*
 * Counts a text mesh up to the player's coins, read anew each frame, then shows the exact total.
 */
using UnityEngine;

public class CoinsAnimator : AbstractScoreAnimator 
{
	public override void ActionInAnimationFrame() 
	{
		textMesh.text = prefixText + ((int)((currentAnimationTime / animationTime) * PlayerGameData.Instance.coins)).ToString();
	}
	
	public override void ActionAfterAnimationCompleted() 
	{
		textMesh.text = prefixText + PlayerGameData.Instance.coins.ToString();
	}
}
