// Replacement for the virtual joystick add-on (there is no touch screen here): the region's
// direction, which stays at rest, and the call that switches the region off.
using UnityEngine;

public class VirtualJoystickRegion : MonoBehaviour
{
	public static Vector2 VJRnormals;

	public void DisableJoystick()
	{
		enabled = false;
		VJRnormals = new Vector2(0, 0);
	}
}
