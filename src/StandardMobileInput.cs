/*
 * The left stick gives x and y; a rise in the right stick's tap count sets jump down, and an
 * unchanged nonzero count sets held.
 */
using UnityEngine;

public class StandardMobileInput : RaycastCharacterInput {
		// Use these for inputs on mobile device
	public Joystick right;
	public Joystick left;
	private int tapCount=0;

		void Update () {
			jumpButtonDown = false;
			jumpButtonHeld = false;
			if(tapCount==right.tapCount && tapCount>0){
				jumpButtonHeld=true;
			}
			else if (right.tapCount>tapCount){
				jumpButtonDown=true;
			}
		tapCount=right.tapCount;
			x = left.position.x;
			y = left.position.y;
		}
}
