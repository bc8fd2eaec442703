using UnityEngine;

/// <summary>
/// Abstract button script.
/// </summary>
public abstract class AbstractButtonScript : MonoBehaviour {

	/// <summary>
    /// ray
	/// </summary>
	Ray ray;

	/// <summary>
    /// hit
	/// </summary>
	RaycastHit hit;

	/// <summary>
    /// Update this instance.
	/// </summary>
	void Update () {

		if(Input.GetMouseButtonDown(0))
		{
			ray =  Camera.main.ScreenPointToRay(Input.mousePosition);
			
			if (Physics.Raycast(ray, out hit))
			{ 
				// Only the nearest hit counts, so another collider in front of the button blocks
				// the click.
				if (hit.transform.gameObject == gameObject)
				{
					Action();					
				}
			}
		}
	}

	/// <summary>
	/// Action this instance.
	/// </summary>
	public abstract void Action ();
}
