/*
 * Resets player data and sets the time scale back to 1 before the level scene loads.
 */
using UnityEngine;

public class CreateANewGame : AbstractPauseMenuButton {
	
	public string	sceneName = "Level";

	
	public override void Action() 
	{
		PlayerGameData.Instance.Reset();
		Time.timeScale = 1;
		Application.LoadLevel(sceneName);
	}
}
