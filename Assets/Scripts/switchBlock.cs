/*
 * Shows a switch as on or off by swapping the texture on its first child. A ball, or the player
 * when bossLevel is 3, turns it off. An enemy touching it when bossLevel is 3 turns it back on,
 * retargets that enemy at the player and sends activeFF to the W3Boss(Clone) object.
 */
using UnityEngine;

public class switchBlock : MonoBehaviour {
	public bool on;
	public Texture2D activeT;
	public Texture2D unactiveT;
	
	private levelManager lvlMng;

	// Use this for initialization
	private void Start () {
		on = true;
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
	}
	
	private void ballHit () {
		on = false;
		transform.GetChild(0).renderer.material.mainTexture = unactiveT;
	}

	public void setOn (bool val) {
		on = val;
		if (on) {
			transform.GetChild(0).renderer.material.mainTexture = activeT;
		} else {
			transform.GetChild(0).renderer.material.mainTexture = unactiveT;
		}
	}

	private void OnTriggerEnter (Collider other) {
		if (other.gameObject.CompareTag("enemy") && (lvlMng.bossLevel == 3)) {
			this.setOn (true);
			other.gameObject.GetComponent<enemy>().target = GameObject.FindGameObjectWithTag("Player");
			GameObject.Find("W3Boss(Clone)").SendMessage("activeFF");
		}

		if (other.gameObject.CompareTag("ball") || (other.gameObject.CompareTag("Player") && (lvlMng.bossLevel == 3))) {
			this.setOn (false);
		}
	}
}
