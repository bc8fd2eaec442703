using UnityEngine;
using ThinksquirrelSoftware.Thinkscroller;

/// <summary>
/// This makes it so that you can attach scrollable objects to things without worrying about their position.
/// This will grab the object's transform and keep record of its scrolling vector and move the scene accordingly.
/// </summary>
[AddComponentMenu("Thinkscroller Example Project/Scroll With Transform")]
public class ScrollWithTransform : MonoBehaviour {

	/// <summary>
	/// The transform of the object that is to be scrolled.
	/// </summary>
	private Transform myTransform;

	/// <summary>
	/// The previous position of the object.
	/// </summary>
	private Vector3 oldPosition;

	/// <summary>
	/// The scroll vector of the object.
	/// </summary>
	private Vector3 scrollVector;

	/// <summary>
	/// We need the transform to determine how far it has moved.
	/// </summary>
	private void Start() {
		// Caches the transform once so each Update avoids the property lookup.
		this.myTransform = transform;
	}

	/// <summary>
	/// We calculate the scroll vector for the object only by the x and y axes. We then feed that scroll vector to Parallax.Scroll(float, float).
	/// The old position is then updated to the current position for the next frame's calculations.
	/// </summary>
	private void Update() {
		// oldPosition starts at zero, so the first frame scrolls by the whole starting position;
		// placing it at (3, 1) scrolls by 3 and 1.
		this.scrollVector = this.myTransform.position - this.oldPosition;
		// Only x and y are passed, so movement along z never scrolls the layers.
		Parallax.Scroll(this.scrollVector.x, this.scrollVector.y);
		this.oldPosition = this.myTransform.position;
	}

}
