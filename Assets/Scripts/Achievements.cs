using UnityEngine;

/// <summary>
/// Posting an achievement saves its completion (0 to 100) through PlayerData and, once complete,
/// shows its text for a few seconds. While displayWindowBool is set the window lists every
/// achievement with the completion PlayerData holds. It sits on the level manager, which lives
/// across scenes.
/// </summary>
public class Achievements : MonoBehaviour {

	public enum AchievementName { sameBonus1min, endLevel3stars, kill100enemies, kill500enemies }

	public static bool displayWindowBool = false;
	private static string postedText;
	private static float postedTime = -10f;

	public Texture2D windowBackground;
	public GUIStyle textStyle;

	private void Start () {
		PlayerData.initAllAchievements ();
		PlayerData.loadAchievements ();
	}

	/// <summary>
	/// A completion that is not above the saved one changes nothing, so a post repeated every frame
	/// is saved and shown once.
	/// </summary>
	public static void postAchievement (string id, int completion, string text) {
		object saved = PlayerData.getAchievements () [id];
		if (saved != null && (int)saved >= completion)
			return;
		PlayerData.saveAchievement (id, completion);
		if (completion >= 100) {
			postedText = text;
			postedTime = Time.time;
		}
	}

	private void OnGUI () {
		if (Time.time - postedTime < 3f)
			GUI.Label (new Rect (Screen.width * 0.3f, Screen.height * 0.02f, Screen.width * 0.4f, Screen.height * 0.1f), postedText, textStyle);
		if (displayWindowBool) {
			Rect window = new Rect (Screen.width * 0.2f, Screen.height * 0.15f, Screen.width * 0.6f, Screen.height * 0.6f);
			GUI.DrawTexture (window, windowBackground);
			Texts texts = GetComponent<levelManager> ().texts;
			int i = 0;
			foreach (AchievementName a in System.Enum.GetValues (typeof (AchievementName))) {
				// Texts holds each achievement's string under the achievement's own name.
				string text = (string)typeof (Texts).GetField (a.ToString ()).GetValue (texts);
				GUI.Label (new Rect (window.x + window.width * 0.1f, window.y + window.height * (0.1f + i * 0.2f), window.width * 0.8f, window.height * 0.15f), text + " : " + PlayerData.getAchievements () [a.ToString ()] + "%", textStyle);
				i++;
			}
		}
	}
}
