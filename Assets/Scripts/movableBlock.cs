/*
 * Lets the player push a block one grid cell at a time. On contact, pushBlock takes a direction
 * that the level manager reports as held and checks that the target cell in the level grid is air
 * and that the player is on the far side. It then tweens the block with iTween and moves its grid
 * mark at once. isMoving blocks further pushes until iTween's oncomplete calls isMovingOver. If a
 * moving block hits a deathBlock of type laserOff, cancelMove tweens it back to lastPos and
 * restores the grid.
 */
using UnityEngine;
using System.Collections;

public class movableBlock : MonoBehaviour {
	
	private block b;
	private levelManager lvlMng;
	private bool isMoving; // Is block already moving.
	/// <summary>
	/// Holds the cell from before the current move as (grid x, world y, grid y), so it also serves
	/// as cancelMove's tween target.
	/// </summary>
	private Vector3 lastPos;
	private SoundController sounds;

	// Use this for initialization
	
	private void Start () {
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
		b = gameObject.GetComponent("block") as block;
		sounds = GameObject.Find("SoundController").GetComponent<SoundController>();
	}

	
	/// <summary>
	/// Directions are tried in the order up, down, right, left, and the first that applies wins.
	/// Grid y maps to world z.
	/// </summary>
	private void pushBlock (Collider other) {
		if (other.gameObject.CompareTag("Player") && !isMoving) {
			// The player must be more than 0.51 units past the block's centre on the push axis.
			// With the block at z 5, a player at z 4.4 pushes it up (5 - 0.51 = 4.49 > 4.4), but a
			// player at z 4.6 does not.
			float offset = 0.51f;
			if (lvlMng.moveUp && this.checkGrid (0)) {
				if (transform.position.z - offset > other.gameObject.transform.position.z) {
					lastPos = new Vector3 (b.position.x, transform.position.y, b.position.y);
					this.moveUp();
					return;
				}
			}
			if (lvlMng.moveDown && this.checkGrid (2)) {
				if (transform.position.z + offset < other.gameObject.transform.position.z) {
					lastPos = new Vector3 (b.position.x, transform.position.y, b.position.y);
					moveDown();
					return;
				}
			}
			if (lvlMng.moveRight && this.checkGrid (1)) {
				if (transform.position.x - offset > other.gameObject.transform.position.x) {
					lastPos = new Vector3 (b.position.x, transform.position.y, b.position.y);
					moveRight();
					return;
				}
			}
			if (lvlMng.moveLeft && this.checkGrid (3)) {
				if (transform.position.x + offset < other.gameObject.transform.position.x) {
					lastPos = new Vector3 (b.position.x, transform.position.y, b.position.y);
					moveLeft();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Checked on every frame of contact, so holding a direction against the block pushes it as
	/// soon as the previous move ends.
	/// </summary>
	private void OnTriggerStay (Collider other) {
		pushBlock (other);
	}
	
	private void OnCollisionEnter (Collision other) {
		// Applies only in the middle of a move; hitting a laserOff block while idle does nothing
		// here.
		if (isMoving && other.gameObject.CompareTag("deathBlock") && other.gameObject.GetComponent<block>().blockType == (int)enumType.laserOff) {
			cancelMove();
		}
		pushBlock (other.collider);
	}

	/// <summary>
	/// The return tween (0.1 s) is faster than a push (0.2 s). isMoving stays true until the return
	/// tween's oncomplete.
	/// </summary>
	private void cancelMove () {
		Hashtable args = new Hashtable();
		args.Add("time", .1f);
		args.Add("easetype", iTween.EaseType.easeOutSine);
		
		args.Add("position", lastPos);
		args.Add("oncomplete","isMovingOver");
		iTween.MoveTo(gameObject, args);
		isMoving = true;
		// Undoes the push's grid change: the current cell goes back to air and the previous cell
		// is marked as a movable block again.
		lvlMng.getCurrentLevel().grid[(int)b.position.x, (int)b.position.y] = (int)enumType.air;
		lvlMng.getCurrentLevel().grid[(int)lastPos.x, (int)lastPos.z] = (int)enumType.movableBlock;
		
		b.position.y = (int)lastPos.z;
		b.position.x = (int)lastPos.x;
	}

	private void moveUp () {
		Hashtable args = new Hashtable();
		args.Add("time", .2f);
		args.Add("easetype", iTween.EaseType.easeOutSine);
		args.Add("position", new Vector3(b.position.x, transform.position.y, b.position.y + 1));
		// iTween calls isMovingOver by name on this object when the tween finishes.
		args.Add("oncomplete","isMovingOver");
		iTween.MoveTo(gameObject, args);
		// The grid changes when the move starts, not when the tween ends, so checkGrid already
		// sees the target cell as taken.
		lvlMng.getCurrentLevel().grid[(int)b.position.x, (int)b.position.y] = (int)enumType.air;
		lvlMng.getCurrentLevel().grid[(int)b.position.x, (int)b.position.y + 1] = (int)enumType.movableBlock;

		++b.position.y;
		isMoving = true;
		sounds.PlaymovableBlock();
	}
	
	private void moveDown () {
		Hashtable args = new Hashtable();
		args.Add("time", .2f);
		args.Add("easetype", iTween.EaseType.easeOutSine);
		args.Add ("position", new Vector3(b.position.x, transform.position.y, b.position.y - 1));
		args.Add("oncomplete","isMovingOver");
		lvlMng.getCurrentLevel ().grid [(int)b.position.x, (int)b.position.y] = (int)enumType.air;
		lvlMng.getCurrentLevel().grid[(int)b.position.x, (int)b.position.y - 1] = (int)enumType.movableBlock;
		iTween.MoveTo(gameObject, args);
		--b.position.y;
		isMoving = true;
		sounds.PlaymovableBlock();
	}
	
	private void moveLeft () {
		Hashtable args = new Hashtable();
		args.Add("time", .2f);
		args.Add("easetype", iTween.EaseType.easeOutSine);
		args.Add ("position", new Vector3(b.position.x - 1, transform.position.y, b.position.y));
		args.Add("oncomplete","isMovingOver");
		lvlMng.getCurrentLevel ().grid [(int)b.position.x, (int)b.position.y] = (int)enumType.air;
		lvlMng.getCurrentLevel().grid[(int)b.position.x - 1, (int)b.position.y] = (int)enumType.movableBlock;
		iTween.MoveTo(gameObject, args);
		--b.position.x;
		isMoving = true;
		sounds.PlaymovableBlock();
	}
	private void moveRight () {
		Hashtable args = new Hashtable();
		args.Add("time", .2f);
		args.Add("easetype", iTween.EaseType.easeOutSine);
		args.Add ("position", new Vector3(b.position.x + 1, transform.position.y, b.position.y));
		args.Add("oncomplete","isMovingOver");
		lvlMng.getCurrentLevel ().grid [(int)b.position.x, (int)b.position.y] = (int)enumType.air;
		lvlMng.getCurrentLevel().grid[(int)b.position.x + 1, (int)b.position.y] = (int)enumType.movableBlock;
		iTween.MoveTo(gameObject, args);
		++b.position.x;
		isMoving = true;
		sounds.PlaymovableBlock();
	}

	private void isMovingOver () {
		isMoving = false;
	}
	
	/// <summary>
	/// dir 0 is +y, 1 is +x, 2 is -y and 3 is -x in grid cells; any other value refuses the move.
	/// </summary>
	private bool checkGrid (int dir) {
		if (dir == 0) {
			return (lvlMng.getCurrentLevel().grid[(int)b.position.x, (int)b.position.y + 1] == (int)enumType.air);
		} else if (dir == 1) {
			return (lvlMng.getCurrentLevel().grid[(int)b.position.x + 1, (int)b.position.y] == (int)enumType.air);
		} else if (dir == 2) {
			return (lvlMng.getCurrentLevel().grid[(int)b.position.x, (int)b.position.y - 1] == (int)enumType.air);
		} else if (dir == 3) {
			return (lvlMng.getCurrentLevel().grid[(int)b.position.x - 1, (int)b.position.y] == (int)enumType.air);
		} else {
			return false;
		}
	}
}
