using UnityEngine;

public class ResumeFromPause : AbstractPauseMenuButton {
	
	public	GameObject	pauseScreen2;
	
	
	public override void Action() 
	{
		// Sets time going again and hides both pages the pause button showed.
		Time.timeScale = 1;
		pauseScreen.SetActive(false);
		pauseScreen2.SetActive(false);
	}
}
