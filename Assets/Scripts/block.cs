using UnityEngine;

/// <summary>
/// A placed cell: its grid cell (x, row), its grid value, and the seconds after which it comes
/// back on a boss level once destroyed (0: never).
/// </summary>
public class block : MonoBehaviour {

	[HideInInspector]
	public Vector2 position;
	[HideInInspector]
	public int blockType;
	public float repop = 0;
	/// <summary>
	/// When a block waiting to come back was destroyed; checkRepops reads it.
	/// </summary>
	[HideInInspector]
	public float destroyTime;

	/// <summary>
	/// Also sent as a message. The grid cell goes back to air; on boss levels a block with a repop
	/// delay is only hidden and queued in levelManager.repops.
	/// </summary>
	public void destroyBlock () {
		levelManager lvlMng = GameObject.FindGameObjectWithTag ("levelManager").GetComponent<levelManager> ();
		GameObject.Find ("SoundController").GetComponent<SoundController> ().PlayexplosionBlock ();
		Instantiate (lvlMng.impacts[1], transform.position, Quaternion.identity);
		PlayerData.addBlockDestroyed (1);
		lvlMng.getCurrentLevel ().grid[(int)position.x, (int)position.y] = (int)enumType.air;
		if (repop > 0 && lvlMng.bossLevel > 0) {
			destroyTime = Time.time;
			gameObject.SetActiveRecursively (false);
			lvlMng.repops.Add (this);
		} else {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// The exit cell (grid value 14) ends the level when the player walks into it.
	/// </summary>
	private void OnTriggerEnter (Collider other) {
		if (blockType == 14 && other.CompareTag ("Player")) {
			GameObject.Find ("SoundController").GetComponent<SoundController> ().PlayexitBlock ();
			GameObject.FindGameObjectWithTag ("levelManager").GetComponent<levelManager> ().win (other.transform);
		}
	}
}
