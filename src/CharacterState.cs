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
