/*
 * Only while gameOn is set does this item turn opaque white and load its scene when chosen.
 */
using UnityEngine;

public class ContinueMenuItemScript : AbstractMenuItemScript 
{
	
	void Start () 
	{
		if(PlayerGameData.Instance.gameOn) 
		{
			GetComponent<tk2dTextMesh>().color = new Color(1, 1, 1, 1);
		}	
	}
	
	
	public override void Action() 
	{
		if(PlayerGameData.Instance.gameOn) 
		{
			Application.LoadLevel(sceneName);
		}
	}
}
