using UnityEngine;
using System;


[Serializable]
public class MovementDetails
{
	public float walkSpeed			= 3;
    public float runSpeed			= 5;
    public float acceleration       = 75;
    public float drag				= 1.15f;
    /// <summary>
    /// Negative cap on downward speed; falling never gets faster than 12 units per second.
    /// </summary>
    public float terminalVelocity	= -12f;
    public float skinSize  			= 0.001f;
}

[Serializable]
public class WallDetails
{
	// Public Editor Fields ----------------------------------
	public bool canWallJump;
	public bool canWallSlide					= false;
	public Vector2 edgeDetectionOffset;
	public bool easyWallJump					= true;
	public bool wallJumpOnlyInOppositeDirection	= true;
	/// <summary>
	/// Multiplier on gravity while sliding down a wall, so 0.33 falls at about a third of normal
	/// speed.
	/// </summary>
	public float wallSlideGravityFactor	        = 0.33f;
	public float oppositeDirectionTime			= 0.5f;
	public float wallSlideAdditionalDistance	= 0.05f;
	public float wallJumpTime					= 0.33f;
}

/// <summary>
/// Moves a character by casting rays against the colliders around it. Each frame the input becomes
/// a velocity, rays up, down and to the sides stop the character at ground, ceilings and walls, and
/// every Platform a ray touches gets DoAction with that ray.
/// </summary>
public class RaycastCharacterController : MonoBehaviour
{
	public delegate void CharacterControllerEventDelegate(CharacterState state, CharacterState previousState);
	/// <summary>
	/// Raised whenever the state changes.
	/// </summary>
	public event CharacterControllerEventDelegate CharacterAnimationEvent;

	// Public Editor Fields ----------------------------------
	public bool controllerActive = true;
	/// <summary>
	/// Taken from the same object at Start when left empty.
	/// </summary>
	public RaycastCharacterInput characterInput;
	public MovementDetails movement = new MovementDetails();
	public WallDetails wall = new WallDetails();
	public float jumpVelocity = 10f;
	public float gravity = -25f;

	// How far inside the box the outer rays start, so side rays miss the ground stood on and down
	// rays miss the wall leant on.
	private const float inset = 0.05f;

	private Vector2 velocity;
	private bool grounded;
	private bool climbing;
	private bool touchingWall;
	private CharacterState state = CharacterState.IDLE;
	private bool measured;
	private Vector3 centerOffset;
	private Vector3 extents;
	private RaycastCollider upRay = new RaycastCollider(RC_Direction.UP);
	private RaycastCollider downRay = new RaycastCollider(RC_Direction.DOWN);
	private RaycastCollider leftRay = new RaycastCollider(RC_Direction.LEFT);
	private RaycastCollider rightRay = new RaycastCollider(RC_Direction.RIGHT);
	private System.Collections.Generic.List<Platform> touched = new System.Collections.Generic.List<Platform>();
	private System.Collections.Generic.List<Collider> passed = new System.Collections.Generic.List<Collider>();

	public Vector2 Velocity {
		get { return velocity; }
		set { velocity = value; }
	}

	/// <summary>
	/// While above zero, passthrough platforms are not ground. Counts down each frame.
	/// </summary>
	public float FallThroughTimer { get; set; }

	/// <summary>
	/// True while the character is on a ladder climbing.
	/// </summary>
	public bool StartedClimbing {
		get { return climbing; }
	}

	public static float FrameTime {
		get { return Time.deltaTime; }
	}

	void Start () {
		if (characterInput == null)
			characterInput = GetComponent<RaycastCharacterInput>();
	}

	void Update () {
		float dt = Time.deltaTime;
		if (!controllerActive || dt <= 0)
			return;
		// The box is measured once, the first time the character moves, so crouching (which shrinks
		// the collider) and the death spin do not change where the feet are.
		if (!measured) {
			Bounds b = collider.bounds;
			centerOffset = b.center - transform.position;
			extents = b.extents;
			measured = true;
		}
		if (FallThroughTimer > 0)
			FallThroughTimer -= dt;

		Vector3 center = transform.position + centerOffset;
		LadderCollider ladder = OnLadder(center);
		bool mounting = !climbing;
		climbing = ladder != null && (characterInput.y > 0 || (!grounded && (climbing || characterInput.y < 0)));
		// Sideways input leaves a ladder that dismounts with the arrows, unless it lets the character move sideways.
		if (climbing && characterInput.x != 0 && ladder.control.dismountWithArrows && !ladder.control.canMoveSideWays)
			climbing = false;
		bool crouching = grounded && !climbing && characterInput.y < 0;

		// Input pulls x toward the walk or run speed with the acceleration; any speed beyond that
		// (no input, crouching, knockbacks) is divided by the drag once per 1/60 s.
		float speed = Mathf.Abs(characterInput.x) > 0.5f ? movement.runSpeed : movement.walkSpeed;
		float targetX = (characterInput.x == 0 || crouching) ? 0 : Mathf.Sign(characterInput.x) * speed;
		if (targetX != 0 && velocity.x * Mathf.Sign(targetX) < Mathf.Abs(targetX)) {
			velocity.x = Mathf.Sign(targetX) * Mathf.Min(velocity.x * Mathf.Sign(targetX) + movement.acceleration * dt, Mathf.Abs(targetX));
		} else {
			velocity.x = targetX + (velocity.x - targetX) / Mathf.Pow(movement.drag, dt * 60f);
			if (Mathf.Abs(velocity.x - targetX) < 0.01f)
				velocity.x = targetX;
		}

		if (climbing) {
			if (characterInput.jumpButtonDown) {
				climbing = false;
				velocity.y = jumpVelocity;
			} else {
				velocity.y = characterInput.y * movement.walkSpeed;
			}
			if (!ladder.control.canMoveSideWays)
				velocity.x = 0;
		} else if (grounded && !crouching && characterInput.jumpButtonDown) {
			velocity.y = jumpVelocity;
		} else {
			// Falling while pushing against a wall uses the wall slide gravity factor.
			float factor = (wall.canWallSlide && touchingWall && !grounded && velocity.y <= 0) ? wall.wallSlideGravityFactor : 1;
			velocity.y = Mathf.Max(velocity.y + gravity * factor * dt, movement.terminalVelocity * factor);
		}

		Vector3 move = new Vector3(velocity.x * dt, velocity.y * dt, 0);
		// A ladder that snaps to its middle puts the character there as it gets on.
		if (climbing && mounting && ladder.control.snapToMiddle)
			move.x = ladder.collider.bounds.center.x - center.x;

		// Sideways: toward the move, or toward the input when standing still.
		float side = move.x != 0 ? Mathf.Sign(move.x) : (characterInput.x != 0 ? Mathf.Sign(characterInput.x) : 0);
		touchingWall = false;
		if (side != 0) {
			float hit = Cast(side > 0 ? rightRay : leftRay, new Vector3(side, 0, 0), center, new Vector3(0, extents.y - inset, 0), extents.x, extents.x + Mathf.Abs(move.x) + movement.skinSize);
			if (hit >= 0) {
				touchingWall = true;
				move.x = side * (hit - extents.x);
				if (velocity.x * side > 0)
					velocity.x = 0;
			}
		}
		center.x += move.x;

		grounded = false;
		if (move.y <= 0) {
			float hit = Cast(downRay, Vector3.down, center, new Vector3(extents.x - inset, 0, 0), extents.y, extents.y - move.y + movement.skinSize);
			if (hit >= 0) {
				grounded = true;
				move.y = extents.y - hit;
				velocity.y = 0;
			}
		} else {
			float hit = Cast(upRay, Vector3.up, center, new Vector3(extents.x - inset, 0, 0), extents.y, extents.y + move.y + movement.skinSize);
			if (hit >= 0) {
				move.y = hit - extents.y;
				velocity.y = 0;
			}
		}
		transform.position += move;

		CharacterState newState;
		if (climbing)
			newState = CharacterState.CLIMBING;
		else if (!grounded)
			newState = velocity.y > 0 ? CharacterState.JUMPING : CharacterState.FALLING;
		else if (characterInput.y < 0)
			newState = velocity.x != 0 ? CharacterState.CROUCH_SLIDING : CharacterState.CROUCHING;
		else if (velocity.x == 0)
			newState = CharacterState.IDLE;
		else
			newState = Mathf.Abs(velocity.x) > movement.walkSpeed ? CharacterState.RUNNING : CharacterState.WALKING;
		if (newState != state) {
			CharacterState previousState = state;
			state = newState;
			if (CharacterAnimationEvent != null)
				CharacterAnimationEvent(state, previousState);
		}
	}

	/// <summary>
	/// Casts three parallel rays (center, center - spread, center + spread) up to reach and hands
	/// every platform they touch to DoAction. Returns the distance to the nearest collider that
	/// stops the character, or -1.
	/// </summary>
	private float Cast(RaycastCollider ray, Vector3 dir, Vector3 center, Vector3 spread, float halfSize, float reach) {
		float nearest = -1;
		touched.Clear();
		for (int i = -1; i <= 1; i++) {
			Vector3 start = center + spread * i;
			Vector3 origin = start;
			float travelled = 0;
			float stop = -1;
			passed.Clear();
			RaycastHit hit;
			// A collider that does not stop the character is passed by casting again from just
			// inside it (a collider holding the origin is not hit). Colliders beginning at the same
			// spot as the one hit are looked at with it, as the next cast would miss them.
			for (int n = 0; n < 8 && stop < 0 && Physics.Raycast(origin, dir, out hit, reach - travelled); n++) {
				float distance = travelled + hit.distance;
				passed.Add(hit.collider);
				if (Touch(hit.collider, ray, distance, halfSize))
					stop = distance;
				foreach (Collider other in Physics.OverlapSphere(origin + dir * hit.distance, 0.001f)) {
					if (passed.Contains(other) || Holds(other.bounds, start))
						continue;
					passed.Add(other);
					if (Touch(other, ray, distance, halfSize))
						stop = distance;
				}
				travelled = distance + 0.001f;
				origin += dir * (hit.distance + 0.001f);
			}
			if (stop >= 0 && (nearest < 0 || stop < nearest))
				nearest = stop;
		}
		foreach (Platform platform in touched.ToArray())
			platform.DoAction(ray, this);
		return nearest;
	}

	/// <summary>
	/// Notes the platform of a collider a ray reached and tells whether it stops the character.
	/// </summary>
	private bool Touch(Collider other, RaycastCollider ray, float distance, float halfSize) {
		Platform platform = other.GetComponent<Platform>();
		if (platform != null && !touched.Contains(platform))
			touched.Add(platform);
		return Stops(other, platform, ray.direction, distance, halfSize);
	}

	/// <summary>
	/// Triggers, the character's own collider and rigidbodies never stop it. Passthrough platforms
	/// and ladders are only ground, and only when the feet were above them; a platform whose
	/// overrideX is set (after ParentOnStand) is not ground.
	/// </summary>
	private bool Stops(Collider other, Platform platform, RC_Direction direction, float distance, float halfSize) {
		if (other.isTrigger || other == collider || other.attachedRigidbody != null)
			return false;
		if (platform == null)
			return true;
		bool oneWay = platform is PassthroughPlatform || platform is LadderCollider;
		if (direction != RC_Direction.DOWN)
			return !oneWay;
		platform.ParentOnStand(this);
		if (platform.overrideX)
			return false;
		if (!oneWay)
			return true;
		return distance >= halfSize - inset && !(platform is PassthroughPlatform && FallThroughTimer > 0);
	}

	private static bool Holds(Bounds b, Vector3 p) {
		return p.x > b.min.x && p.x < b.max.x && p.y > b.min.y && p.y < b.max.y && p.z > b.min.z && p.z < b.max.z;
	}

	/// <summary>
	/// The LadderCollider just above the feet, or null.
	/// </summary>
	private LadderCollider OnLadder(Vector3 center) {
		foreach (Collider other in Physics.OverlapSphere(center - new Vector3(0, extents.y - 0.03f, 0), 0.02f)) {
			if (other.GetComponent<LadderCollider>() != null)
				return other.GetComponent<LadderCollider>();
		}
		return null;
	}
}
