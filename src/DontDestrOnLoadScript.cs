using UnityEngine;

public class DontDestrOnLoadScript : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// Keeps this component across scene loads.
		DontDestroyOnLoad(this);
	}
}
