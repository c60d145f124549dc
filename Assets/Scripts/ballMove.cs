using UnityEngine;

/// <summary>
/// Keeps the ball going at a constant speed on the grid plane; levelManager calls BallUpdate at
/// each fixed step. Blocks are triggers, so the ball turns back from walls and blocks itself, on
/// the axis it came in by, and breaks the blocks a win needs ("collidable"); with the fireball
/// bonus it goes straight through those. It starts held, and wait/go hold and release it.
/// </summary>
public class ballMove : MonoBehaviour {

	public float speed = 6;

	private bool waiting = true;
	private Vector3 heldVelocity = new Vector3 (1, 0, 1);
	// Where the ball was before this physics step.
	private Vector3 before;
	private levelManager lvlMng;
	private SoundController sounds;

	private void Start () {
		lvlMng = GameObject.FindGameObjectWithTag ("levelManager").GetComponent<levelManager> ();
		sounds = GameObject.Find ("SoundController").GetComponent<SoundController> ();
	}

	public void BallUpdate () {
		before = transform.position;
		if (waiting)
			return;
		Vector3 velocity = rigidbody.velocity;
		velocity.y = 0;
		if (velocity == Vector3.zero)
			velocity = heldVelocity;
		rigidbody.velocity = velocity.normalized * speed;
	}

	private void OnTriggerEnter (Collider other) {
		if (!other.CompareTag ("collidable") && !other.CompareTag ("wall"))
			return;
		if (other.CompareTag ("collidable")) {
			other.GetComponent<block> ().destroyBlock ();
			if (lvlMng.activeBonuses.ContainsKey (bonus.bonusName.fireball))
				return;
		}
		Vector3 velocity = rigidbody.velocity;
		// Where the ball already faced the block on x before this step, it came in along z, and
		// the other way round; one met by its corner leaves the turn to the cell beside it.
		float reach = (transform.lossyScale.x + other.bounds.size.x) / 2;
		Vector3 toBlock = other.transform.position - transform.position;
		if (Mathf.Abs (before.x - other.transform.position.x) < reach) {
			if (velocity.z * toBlock.z > 0)
				velocity.z = -velocity.z;
		} else if (Mathf.Abs (before.z - other.transform.position.z) < reach && velocity.x * toBlock.x > 0) {
			velocity.x = -velocity.x;
		}
		rigidbody.velocity = velocity;
		sounds.PlayballCollideBlock ();
	}

	private void wait () {
		if (waiting)
			return;
		heldVelocity = rigidbody.velocity;
		rigidbody.velocity = Vector3.zero;
		waiting = true;
	}

	private void go () {
		if (!waiting)
			return;
		waiting = false;
		rigidbody.velocity = heldVelocity;
	}
}
