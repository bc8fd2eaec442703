/*
 * Keyboard input: each frame resets, then fills x, y and the jump flags from key state.
 */
using UnityEngine;

public class SimpleCharacterInput : RaycastCharacterInput {

	public bool alwaysRun = false;
	// Update is called once per frame
	void Update () {
		if (Input.GetKey("r"))
            Application.LoadLevel(0);
		jumpButtonHeld = false;
		jumpButtonDown = false;
		x = 0;
		y = 0;
			

		// getting x input
		if (Input.GetKey ("right")) {
			x = .5f;
		} else {
			if (Input.GetKey ("left")) {
				x = -.5f;
			}
		}

		// Walking gives ±0.5; Shift or alwaysRun doubles it to ±1.
		if (alwaysRun || Input.GetKey (KeyCode.LeftShift)) {
			x *= 2;
		}

		// getting y input
		if (Input.GetKey ("up")) {
			y = 1;
		} else {
			if (Input.GetKey ("down")) {
				y = -1;
			}
		}

		// getting jump input
		if (Input.GetKey(KeyCode.Space)) {
			jumpButtonHeld=true;
			// Down is set only on the frame Space is first pressed.
			if (Input.GetKeyDown(KeyCode.Space)) {
			jumpButtonDown=true;
			}
			else{
				jumpButtonDown=false;
			}
		} else {
			jumpButtonDown=false;
		}
	}
}
