using UnityEngine;

// base class for all rope platforms
public abstract class Rope : Platform {
	/// <summary>
	/// Subclasses read their settings from this shared control.
	/// </summary>
	public RopeControl control;
}
