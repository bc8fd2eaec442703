using UnityEngine;

/// <summary>
/// Pause menu button that plays the selection sound on the player and runs Action when clicked.
/// </summary>
public abstract class AbstractPauseMenuButton : MonoBehaviour {


    /// <summary>
    /// pause screen
    /// </summary>
    public GameObject pauseScreen;

    /// <summary>
    /// ray for pointing gameobject
    /// </summary>
    Ray ray;

    /// <summary>
    /// the hit of the ray
    /// </summary>
    RaycastHit hit;

    /// <summary>
    /// the clip of the audio
    /// </summary>
    AudioClip selectionAudio;
	
	// Update is called once per frame
	void Update () {
	
		// Works through the main camera raycast, and does not depend on the time scale.
		if(Input.GetMouseButtonDown(0))
		{
			ray =  Camera.main.ScreenPointToRay(Input.mousePosition);
			
			if (Physics.Raycast(ray, out hit))
			{
				//check if the gameobject is this
                if (hit.transform.name == name)
				{

                    // The sound uses the player's AudioSource, replacing any clip it had; a menu scene
                    // has no GameManager.
                    if ((GameManager.Instance != null) && (GameManager.Instance.player.audio != null) && (selectionAudio != null))
                    {
                        GameManager.Instance.player.audio.clip = selectionAudio;
                        GameManager.Instance.player.audio.Play();
                    }

					//do the job given
					Action();					
				}
			}
		}
	}

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected virtual void Awake()
    {
        selectionAudio = Resources.Load("Audio/MenuSelection") as AudioClip;
    }

    /// <summary>
    /// Action this instance.
    /// </summary>
    public abstract void Action();

}
