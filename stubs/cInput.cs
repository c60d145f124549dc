// Replacement for the cInput add-on (not available here): named keys with a primary and a
// secondary binding, and axes made of two named keys, read from UnityEngine.Input. Bindings that
// name no KeyCode (joystick axes) are kept but never pressed.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class cInput
{
	static Dictionary<string, KeyCode[]> keys = new Dictionary<string, KeyCode[]>();
	static Dictionary<string, string[]> axes = new Dictionary<string, string[]>();

	public static void SetKey(string name, string primary, string secondary)
	{
		keys[name] = new KeyCode[] { code(primary), code(secondary) };
	}

	/// <summary>The first key named drives the negative direction.</summary>
	public static void SetAxis(string name, string negative, string positive)
	{
		axes[name] = new string[] { negative, positive };
	}

	public static bool GetKey(string name) { return any(name, Input.GetKey); }
	public static bool GetKeyUp(string name) { return any(name, Input.GetKeyUp); }

	public static float GetAxisRaw(string name)
	{
		string[] axis;
		if (!axes.TryGetValue(name, out axis))
			return 0;
		return (GetKey(axis[1]) ? 1 : 0) - (GetKey(axis[0]) ? 1 : 0);
	}

	static KeyCode code(string name)
	{
		KeyCode key;
		return Enum.TryParse(name, out key) ? key : KeyCode.None;
	}

	static bool any(string name, Func<KeyCode, bool> test)
	{
		KeyCode[] bound;
		if (keys.TryGetValue(name, out bound))
			foreach (KeyCode key in bound)
				if (key != KeyCode.None && test(key))
					return true;
		return false;
	}
}
