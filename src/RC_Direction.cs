// The game's own direction of a controller ray (missing from the project), written from its callers.

/// <summary>
/// Which way a RaycastCharacterController ray was cast.
/// </summary>
public enum RC_Direction {
	UP,
	DOWN,
	LEFT,
	RIGHT
}
