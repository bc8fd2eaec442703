// The game's own character states (missing from the project), written from their callers.

/// <summary>
/// States a RaycastCharacterController raises through its CharacterAnimationEvent.
/// </summary>
public enum CharacterState {
	IDLE,
	WALKING,
	RUNNING,
	JUMPING,
	FALLING,
	CROUCHING,
	CROUCH_SLIDING,
	CLIMBING
}
