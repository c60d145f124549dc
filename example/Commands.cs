// The host's commands: input for the game, frames to run, and what to print.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Commands
{
	/// <summary>Runs one command line; false for a line it can't read.</summary>
	public static bool run(string line, TextWriter output)
	{
		// Splits off the first word only, so everything after the first space stays together as
		// one argument. RemoveEmptyEntries makes a blank or all-space line give no words, which
		// counts as done.
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		// A command given without an argument gets an empty string, which the parses below reject
		// by throwing rather than by returning false.
		string arg = words.Length > 1 ? words[1].Trim() : "";
		KeyCode key;
		switch (words[0])
		{
			case "frames":
				Engine.frames(int.Parse(arg));
				return true;
			case "seconds":
				// Seconds become a count of 0.02 s frames, rounded: "seconds 1.5" gives 1.5 / 0.02
				// = 75 frames. InvariantCulture keeps the decimal point a dot whatever the
				// machine's locale.
				Engine.frames((int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / 0.02f));
				return true;
			case "key":
			case "hold":
			case "release":
				// The argument must spell a KeyCode name exactly as the enum does, such as Space
				// or Alpha3; anything else falls through to the "can't do" reply.
				if (!Enum.TryParse(arg, out key))
					break;
				// "key" presses, runs a frame, releases and runs another, so the key is seen down
				// for one frame and up on the next. "hold" only presses and "release" only lets
				// go, and neither runs a frame.
				if (words[0] != "release")
					Engine.press(key);
				if (words[0] == "key")
					Engine.frames(1);
				if (words[0] != "hold")
					Engine.release(key);
				if (words[0] == "key")
					Engine.frames(1);
				return true;
			case "click":
				// "click 120 340" gives x 120 and y 340. Taking the first and last pieces lets
				// extra spaces between the numbers pass, and a single number serves for both.
				string[] point = arg.Split(' ');
				Engine.click(float.Parse(point[0], CultureInfo.InvariantCulture), float.Parse(point[point.Length - 1], CultureInfo.InvariantCulture));
				Engine.frames(1);
				// Mouse0 is let go a frame after the click, and one more frame is run, as "key"
				// does.
				Engine.release(KeyCode.Mouse0);
				Engine.frames(1);
				return true;
			case "scroll":
				Engine.scroll(float.Parse(arg, CultureInfo.InvariantCulture));
				Engine.frames(1);
				return true;
			case "mouse":
				// An object that can't be found under that name gives the "can't do" reply.
				GameObject target = Engine.find(arg);
				if (target == null)
					break;
				Engine.mouse(target);
				return true;
			case "screen":
				// Prints what GUI.drawn holds, without running a frame.
				foreach (string drawn in GUI.drawn)
					output.WriteLine(drawn);
				return true;
			case "show":
				return show(arg, output);
		}
		// Reached both by an unknown word and by the breaks above.
		output.WriteLine("can't do: " + line.Trim());
		return false;
	}

	static bool show(string name, TextWriter output)
	{
		GameObject go = Engine.find(name);
		if (go == null)
		{
			output.WriteLine("no object " + name);
			return false;
		}
		output.WriteLine(name + " at " + go.transform.position + " turned " + go.transform.eulerAngles + (go.activeInHierarchy ? " active" : " inactive") + ", " + go.transform.childCount + " children");
		foreach (Component c in go.GetComponents<Component>())
			if (!(c is Transform))
				output.WriteLine("  " + (c is MonoBehaviour ? script((MonoBehaviour)c) : c.ToString()));
		return true;
	}

	/// <summary>A script with its fields of plain values and its tables.</summary>
	static string script(MonoBehaviour c)
	{
		string s = c.GetType().Name + (c.enabled ? "" : " (disabled)");
		// Walks from the script's own class up through its base classes and stops at the first one
		// in Engine's assembly, so fields from there up are left out. Each class lists only its
		// own fields, public or not, instance or static.
		for (Type t = c.GetType(); t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// A constant gets null here, which matches none of the kinds below, so it is
				// skipped.
				object v = f.IsLiteral ? null : f.GetValue(c);
				if (v is IDictionary)
				{
					string entries = "";
					foreach (DictionaryEntry e in (IDictionary)v)
						entries += (entries == "" ? "" : ",") + e.Key + (e.Value is UnityEngine.Object ? "" : ":" + e.Value);
					v = "{" + entries + "}";
				}
				else if (!(v is bool || v is int || v is float || v is string || v is Enum || v is Vector2 || v is Vector3) || (v is string && ((string)v).Length > 40))
					continue;
				s += " " + f.Name + "=" + v;
			}
		return s;
	}
}
