using UnityEngine;

/// <summary>
/// The strings of one language; each Texts-XX object holds its own. The achievement strings are
/// named after Achievements.AchievementName.
/// </summary>
public class Texts : MonoBehaviour {

	public string loading;
	public string level;
	public string continued;
	public string replay;
	public string exits;
	public string worldOver;
	public string play;
	public string achievements;
	public string sameBonus1min;
	public string endLevel3stars;
	public string kill100enemies;
	public string kill500enemies;
	/// <summary>
	/// Fireball, electric, multiball, freeze, shockwave.
	/// </summary>
	public string[] tutoBonus;
	public string[] tutoInputPC;
	/// <summary>
	/// Question, yes, no, result.
	/// </summary>
	public string[] saveErasedConfirm;
}
