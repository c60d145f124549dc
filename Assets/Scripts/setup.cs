/*
 * Registers named input actions, each bound to a keyboard key and a first-joystick input, then
 * builds two axes from them.
 */
using UnityEngine;

public class setup : MonoBehaviour {
	/// <summary>
	/// Awake runs before any Start, so other scripts' Start methods already see these bindings.
	/// </summary>
	void Awake() {
		cInput.SetKey("Left", "LeftArrow", "Joy1 Axis 1-");
		cInput.SetKey("Right", "RightArrow", "Joy1 Axis 1+");
		cInput.SetKey("Up", "UpArrow", "Joy1 Axis 2-");
		cInput.SetKey("Down", "DownArrow", "Joy1 Axis 2+");
		cInput.SetKey("Zoom +", "Plus", "Joy1 Axis 3+");
		cInput.SetKey("Zoom -", "Minus", "Joy1 Axis 3-");
		cInput.SetKey("Pause", "Escape", "Joystick1Button7");
		cInput.SetKey("Camera focus", "LeftAlt", "Joystick1Button3");
		cInput.SetKey("Shock", "Space", "Joystick1Button0");
		// Axes reuse the action names defined above, negative direction first.
		cInput.SetAxis("Horizontal", "Left", "Right");
		cInput.SetAxis("Vertical", "Down", "Up");
	}
}
