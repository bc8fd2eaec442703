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
