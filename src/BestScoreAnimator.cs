/*
 * Counts a text mesh up from 0 to the saved best score while the animation runs.
 */
using UnityEngine;

public class BestScoreAnimator : AbstractScoreAnimator {
	
	public int bestScore;
	
	// Use this for initialization
	void Start () 
	{
		bestScore = PlayerPrefs.GetInt("bestScore");	
	}
	
	public override void ActionInAnimationFrame() 
	{
		// The shown value grows with the elapsed fraction and is truncated: at 0.5 of 1 second
		// with a best score of 400, it shows 200.
		textMesh.text = prefixText + ((int)((currentAnimationTime / animationTime) * bestScore)).ToString();
	}
	
	public override void ActionAfterAnimationCompleted() 
	{
		textMesh.text = prefixText + bestScore.ToString();
	}
}
