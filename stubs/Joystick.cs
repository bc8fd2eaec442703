// Stand-in for the touch joystick of the engine's mobile assets: position and tapCount are set by the host.
using UnityEngine;

public class Joystick : MonoBehaviour
{
	public Vector2 position;
	public int tapCount;
}
