// Runs the game as the example joins it: the example's scene registration and commands, a
// PlayerPrefs file of the run's own, and the game's static state as at a fresh start of the player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Run
{
	static Dictionary<FieldInfo, object> statics = new Dictionary<FieldInfo, object>();

	static Run()
	{
		foreach (Type t in typeof(levelManager).Assembly.GetTypes())
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly && !t.IsGenericTypeDefinition)
					statics[f] = f.GetValue(null);
	}

	public StringWriter log = new StringWriter();
	public readonly string prefs;

	/// <summary>A new start of the player; give the prefs file of an earlier run to carry its progress.</summary>
	public Run(string prefsFile = null)
	{
		Engine.stop();
		foreach (var s in statics)
			s.Key.SetValue(null, s.Value is IEnumerable && !(s.Value is string) ? Activator.CreateInstance(s.Value.GetType()) : s.Value);
		prefs = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		Engine.reset();
		Engine.output = log;
		Scenes.register();
		Engine.start();
	}

	/// <summary>Runs example commands, one a line; returns what they print.</summary>
	public string Do(string commands)
	{
		StringWriter output = new StringWriter();
		foreach (string line in commands.Split('\n'))
			Assert.True(Commands.run(line, output), line);
		return output.ToString();
	}

	public static T Get<T>(string name) where T : Component { return Engine.find(name).GetComponent<T>(); }
	/// <summary>A private field of a script, read as the scene holds it.</summary>
	public static object Field(Component c, string name) { return c.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c); }
	public static levelManager Manager { get { return Get<levelManager>("levelManager"); } }
	public string Screen { get { return Do("screen"); } }

	/// <summary>From the start to the title screen.</summary>
	public Run Title() { Do("seconds 15"); return this; }

	/// <summary>
	/// Level n of world w (1000: the boss) started as its tile starts it, once the level before has
	/// been won with 9 lives, with the tutorial panels closed.
	/// </summary>
	public Run Level(int world, int n, bool hard = false)
	{
		Title();
		Manager.SendMessage(hard ? "setDifficultyHard" : "setDifficultyEasy");
		int before = n == 1000 ? world * 10 : (world - 1) * 10 + n - 1;
		if (before > 0)
			PlayerData.setScoreLevel(before, 20, 1, 9);
		Manager.setWorld(world);
		Manager.loadLevel(n);
		Do("frames 3");
		if (Application.loadedLevelName == "intro")
			Do("key Escape\nframes 3");
		return ClosePanels();
	}
	public Run Boss(int b) { return Level(b, 1000); }

	public Run ClosePanels()
	{
		for (int i = 0; i < 20 && Manager.semiPaused; i++)
			Do("click 896 250\nframes 2");
		return this;
	}

	/// <summary>Breaks every block a win needs, as the ball would.</summary>
	public static void BreakAll()
	{
		foreach (Transform t in GameObject.Find("BlocksToWin").transform)
			t.GetComponent<block>().destroyBlock();
	}

	public void NoErrors() { Assert.True(Engine.errors == 0, log.ToString()); }
}
