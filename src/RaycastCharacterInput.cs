using UnityEngine;

/// <summary>
/// Base for input fed to a RaycastCharacterController. Push values through the
/// properties below and call CancelJump to release the jump button.
/// </summary>
public abstract class RaycastCharacterInput : MonoBehaviour
{
    /// <summary>
    /// The horizontal movement input.
    /// </summary>
    public virtual float x
    {
        get;
        set;
    }

    /// <summary>
    /// The vertical movement input.
    /// </summary>
    public virtual float y
    {
        get;
        set;
    }



    /// <summary>
    /// Is the jump button held that is bound for jumping?
    /// </summary>
	public virtual bool jumpButtonHeld
    {
        get;
        set;
    }

    /// <summary>
    /// Is the jump button just pressed this frame?
    /// </summary>
	public virtual bool jumpButtonDown
    {
        get;
        set;
    }





    /// <summary>
    /// Releases the jump button press.
    /// </summary>
    public virtual void CancelJump()
    {
		// Clears both flags so a held jump cannot carry into a new jump.
		jumpButtonDown = false;
		jumpButtonHeld = false;
    }
}
