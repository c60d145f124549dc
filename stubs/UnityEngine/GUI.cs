// Stand-in for Unity's engine (the real one can't be had here): the immediate-mode GUI. Nothing is
// drawn; each OnGUI pass records what it would draw, and a button is true in the frame of a click
// inside its rect as GUI.matrix places it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter }

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.white;
		public Texture2D background;
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			alignment = other.alignment;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
			hover = new GUIStyleState { textColor = other.hover.textColor, background = other.hover.background };
		}
	}

	[Serializable]
	public class GUIContent { }

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		/// <summary>The click of this frame, in GUI points; taken by the first button under it.</summary>
		internal static Vector2? click;
		static List<string> pass = new List<string>();
		/// <summary>What the last complete OnGUI pass drew, one element a line.</summary>
		public static List<string> drawn = new List<string>();

		internal static void begin()
		{
			pass = new List<string>();
			color = Color.white;
			matrix = Matrix4x4.identity;
		}
		internal static void end()
		{
			drawn = pass;
			click = null;
		}
		internal static void reset() { drawn = new List<string>(); click = null; }

		static Rect place(Rect r)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x, r.y, 0)), b = matrix.MultiplyPoint3x4(new Vector3(r.x + r.width, r.y + r.height, 0));
			return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
		}

		static void record(string what, Rect r)
		{
			pass.Add(what + " " + place(r) + (color.a < 1 ? " alpha " + color.a.ToString("0.##") : ""));
		}

		public static void DrawTexture(Rect position, Texture image) { record("texture " + (image == null ? "none" : image.name), position); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { DrawTexture(position, image); }

		public static void Label(Rect position, string text) { record("label \"" + text + "\"", position); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			record("button " + (style.name == "" ? "-" : style.name) + " \"" + text + "\"", position);
			if (click == null || !place(position).Contains(click.Value))
				return false;
			click = null;
			return true;
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			record("window \"" + text + "\"", clientRect);
			func(id);
			return clientRect;
		}
	}

	public static class GUIUtility
	{
		public static int hotControl;

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Vector3 pivot = new Vector3(pivotPoint.x, pivotPoint.y, 0);
			GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.identity, new Vector3(scale.x, scale.y, 1))
				* Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
