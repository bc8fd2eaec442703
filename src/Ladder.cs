using UnityEngine;

// base class for all climbing platforms
public abstract class Ladder : Platform {
	public LadderControl control;
	/// <summary>
	/// This reads from control, so every ladder needs one assigned.
	/// </summary>
	public float LedgeClimbHeight{get{return control.LedgeClimbHeight;}}
}
