/*
 * Pause menu button that works only when a scene name is set: it restores normal time, destroys
 * the assigned camera, reloads saved data and loads that scene.
 */
using UnityEngine;

public class GoToMainMenuFromPause : AbstractPauseMenuButton
{
    public string sceneName;
    public GameObject camra;

     public override void Action()
    {
        if (sceneName != string.Empty)
        {
            Time.timeScale = 1.0f;
            Destroy(camra);
            PlayerGameData.Instance.LoadData();
            Application.LoadLevel(sceneName);
        }
    }
}
