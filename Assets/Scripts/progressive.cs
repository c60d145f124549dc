/*
 * A block that changes stage each time the player passes over it. Entering its trigger arms
 * increase, and leaving advances step, which shows only the children whose lowercased name
 * contains that step. When step reaches maxStep, the block replaces itself with the level's
 * hardBlock and marks its grid cell as hardBlock.
 */
using UnityEngine;
using System;

public class progressive : MonoBehaviour {

	private levelManager lvlMng;

	private bool increase;

	[HideInInspector]
	public int step = 1;
	public int maxStep = 4;

	// Use this for initialization
	
	private void Start () {
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
		init ();
	}
	private void OnTriggerEnter (Collider other) {
		Debug.Log ("[Progressive] OnTriggerEnter - gameObject: " + other.gameObject.tag);
		if (other.gameObject.CompareTag("Player")) {
			increase = true;
		}
	}
	
	private void OnTriggerExit (Collider other) {
		Debug.Log ("[Progressive] OnTriggerExit - gameObject: " + other.gameObject.tag);
		// Because increase is required, a step counts only for an exit that follows an enter this
		// object saw.
		if (other.gameObject.CompareTag("Player") && increase) {
			increase = false;
			setStep (step + 1);
		}
	}

	private void init () {
		increase = false;
		setStep (1);
	}

	private void setStep (int step) {
		this.step = step;
		SoundController sounds = GameObject.Find("SoundController").GetComponent<SoundController>();
		// Step 1 is set at load, when the player has taken no step.
		if (step > 1)
			sounds.PlayhardBlock();

		// With maxStep at 4, steps 1 to 3 show child stages, and the third exit reaches 4, which
		// converts the block.
		if (step < maxStep) {
			foreach (Transform child in transform) {
				if (child.gameObject.name.ToLower ().Contains ("step" + step.ToString ())) {
					child.gameObject.SetActiveRecursively (true);
				} else {
					// The child named W1B17 keeps whatever state it has.
					if(child.gameObject.name != "W1B17") child.gameObject.SetActiveRecursively (false);
				}
			}
		} else {
			Instantiate (lvlMng.hardBlock, transform.position, Quaternion.identity);
			block b = gameObject.GetComponent("block") as block;
			lvlMng.getCurrentLevel().grid[(int)b.position.x, (int)b.position.y] = (int)enumType.hardBlock;
			Destroy (gameObject);
		}
	}
}
