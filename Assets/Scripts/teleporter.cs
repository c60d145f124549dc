/*
 * When the player enters, moves the object named W1B3(Clone) to this teleporter's x and z, then
 * regrows that object's trail over 0.4 seconds.
 */
using UnityEngine;

public class teleporter : MonoBehaviour {
	
	private TrailRenderer tr;

	// Use this for initialization
	
	private void Start () {
		// Starts disabled so Update runs only while a trail is regrowing after a teleport.
		this.enabled = false;
	}
	
	private void OnTriggerEnter (Collider other) {
		if (other.gameObject.CompareTag("Player")) {
			teleportBall();
		}
	}
	
	private void teleportBall () {
		SoundController sounds = GameObject.Find("SoundController").GetComponent<SoundController>();
		sounds.PlayteleportBlock();


		GameObject ball = GameObject.Find ("W1B3(Clone)");
		Vector3 pos = ball.transform.position;
		pos.x = transform.position.x;
		pos.z = transform.position.z;
		ball.transform.position = pos;
		tr = ball.GetComponent("TrailRenderer") as TrailRenderer;
		// Setting the trail time to 0 clears the trail left along the jump.
		tr.time = 0;
		this.enabled = true;
	}
	
	private void Update () {
		tr.time += Time.deltaTime;
		// endWidth narrows as time grows: 0.35 at 0.2 s and 0.2 at 0.4 s, where both are clamped
		// and the component disables itself.
		tr.endWidth = 0.5f - ((tr.time / 4f) * 3f);
		if (tr.time >= 0.4f) {
			tr.time = 0.4f;
			tr.endWidth = 0.2f; 
			this.enabled = false;
		}
	}
}
