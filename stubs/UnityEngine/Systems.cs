// Stand-in for Unity's engine (the real one can't be had here): time, input, screen, application,
// resources, player preferences, logging and local file reads, as far as the game's calls need them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static partial class Engine
	{
		// The host feeds input through these; each takes effect at the start of the next frame.
		public static void press(KeyCode key) { Input.pressed.Add(key); }
		public static void release(KeyCode key) { Input.released.Add(key); }
		/// <summary>A left press at a GUI point (top-left origin); release it with release(KeyCode.Mouse0).</summary>
		public static void click(float x, float y)
		{
			Input.mousePosition = new Vector3(x, Screen.height - y, 0);
			GUI.click = new Vector2(x, y);
			press(KeyCode.Mouse0);
		}
		public static void scroll(float amount) { Input.scrollNext = amount; }
	}

	public static class Time
	{
		static double now;
		public static float time { get { return (float)now; } }
		public static float deltaTime { get; private set; }
		public static float timeScale = 1;
		public static int frameCount { get; private set; }

		/// <summary>One frame is 0.02 s of game time, scaled.</summary>
		internal static void advance()
		{
			frameCount++;
			// Each frame adds a fixed 0.02 s times timeScale, unlike Unity, where deltaTime is the
			// real time since the last frame, scaled.
			deltaTime = 0.02f * timeScale;
			now += deltaTime;
		}
		internal static void reset() { now = 0; deltaTime = 0; timeScale = 1; frameCount = 0; }
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
		internal static float scrollNext;
		static float scroll;

		public static Vector3 mousePosition;
		/// <summary>
		/// No touch is ever reported here, while Unity lists the fingers on a touch screen.
		/// </summary>
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		/// <summary>
		/// Every axis but the scroll wheel reads 0 in this stub, where Unity reads the axis from
		/// the input settings and throws for a name that is not set up.
		/// </summary>
		public static float GetAxis(string axis) { return axis == "Mouse ScrollWheel" ? scroll : 0; }

		internal static void beginFrame()
		{
			down = new HashSet<KeyCode>(pressed);
			up = new HashSet<KeyCode>(released);
			held.UnionWith(pressed);
			held.ExceptWith(released);
			pressed.Clear();
			released.Clear();
			scroll = scrollNext;
			scrollNext = 0;
		}
		internal static void endFrame() { down.Clear(); up.Clear(); scroll = 0; }
		internal static void reset() { held.Clear(); pressed.Clear(); released.Clear(); endFrame(); mousePosition = Vector3.zero; }
	}

	public enum KeyCode
	{
		None, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Escape, Space, Plus, Minus, KeypadPlus, KeypadMinus,
		LeftArrow, RightArrow, UpArrow, DownArrow, LeftAlt,
		JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton4, JoystickButton5, JoystickButton8,
		Joystick1Button0, Joystick1Button3, Joystick1Button7, Mouse0, Mouse1, Mouse2
	}

	public enum SystemLanguage { Unknown, English, French, German, Italian, Spanish }

	public static class Screen
	{
		/// <summary>1280 x 720 unless the host sets another display.</summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public class AsyncOperation
	{
		public float progress;
		public bool isDone { get { return progress >= 1; } }
	}

	public static class Application
	{
		static string assets;
		public static string loadedLevelName { get; internal set; }
		public static int targetFrameRate;
		/// <summary>The device's language: none unless the host names one.</summary>
		public static SystemLanguage systemLanguage { get; set; }

		/// <summary>The project's Assets folder, found above the running program or the working folder.</summary>
		public static string dataPath
		{
			get
			{
				foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
					for (string d = start; assets == null && d != null; d = Path.GetDirectoryName(d))
						if (Directory.Exists(Path.Combine(d, "Assets", "Resources")))
							assets = Path.Combine(d, "Assets");
				return assets;
			}
		}

		public static void LoadLevel(string name) { Engine.loadLater(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.loadLater(name); }
		public static void Quit()
		{
			Engine.quit = true;
			Engine.report("quit");
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>Reads Assets/Resources/path.*: text files as TextAsset, anything else as a Texture2D named after the file.</summary>
	public static class Resources
	{
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object found;
			if (loaded.TryGetValue(path, out found))
				return found;
			string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir))
					if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
					{
						string name = Path.GetFileNameWithoutExtension(file);
						found = Path.GetExtension(file) == ".txt" ? (Object)new TextAsset { name = name, text = File.ReadAllText(file) } : new Texture2D(1, 1) { name = name };
					}
			loaded[path] = found;
			return found;
		}
		internal static void reset() { loaded.Clear(); }
	}

	/// <summary>Kept in memory, read from and written to the file that PLAYERPREFS_FILE names.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static bool dirty;

		static string file
		{
			get
			{
				return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin-playerprefs");
			}
		}

		static Dictionary<string, object> all
		{
			get
			{
				if (values != null)
					return values;
				values = new Dictionary<string, object>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						string[] f = line.Split('\t');
						if (f.Length == 3)
							values[f[1]] = f[0] == "i" ? int.Parse(f[2]) : f[0] == "f" ? float.Parse(f[2], CultureInfo.InvariantCulture) : (object)f[2];
					}
				return values;
			}
		}

		public static bool HasKey(string key) { return all.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return all.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { object v; return all.TryGetValue(key, out v) && v is float ? (float)v : 0; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return all.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { set(key, value); }
		public static void SetFloat(string key, float value) { set(key, value); }
		public static void SetString(string key, string value) { set(key, value); }
		static void set(string key, object value) { all[key] = value; dirty = true; }

		/// <summary>Writes the file when something changed since it was last written.</summary>
		public static void Save()
		{
			if (!dirty)
				return;
			List<string> lines = new List<string>();
			foreach (var p in all)
				lines.Add((p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
			string dir = Path.GetDirectoryName(Path.GetFullPath(file));
			Directory.CreateDirectory(dir);
			File.WriteAllLines(file, lines);
			dirty = false;
		}
		internal static void reset() { values = null; dirty = false; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.report("log " + message); }
		public static void LogError(object message)
		{
			Engine.errors++;
			Engine.report("error " + message);
		}
	}

	/// <summary>Reads local file:// addresses at once; error is set when the file is missing.</summary>
	public class WWW
	{
		public string text, error;
		public WWW(string url)
		{
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (File.Exists(path))
				text = File.ReadAllText(path);
			else
				error = "Couldn't open file " + path;
		}
	}
}
