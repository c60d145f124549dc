using UnityEngine;

/// <summary>
/// A bonus kind and how long it runs once addBonus has started it.
/// </summary>
public class bonus : MonoBehaviour {

	public enum bonusName { fireball, multiball, electric, score, shockWave, extraLife }

	public bonusName bonustype;
	public float duration = 10;
	[HideInInspector]
	public float startTime;
}
