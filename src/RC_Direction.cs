/// <summary>
/// Which way a RaycastCharacterController ray was cast.
/// </summary>
public enum RC_Direction {
	UP,
	DOWN,
	LEFT,
	RIGHT
}
