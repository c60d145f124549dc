/*
 * Runs a boss with no movement of its own that can only be hurt while its forcefield is down.
 * Start spawns two copies of the forcefield prefab on the boss, the second turned 180 degrees.
 * While the level runs on boss level 3, Update spawns enemies aimed at switches that are off. Once
 * every switch is off, it drops both forcefield copies and sends ballHit to all enemy-tagged
 * objects. A ball hit outside the 2-second cooldown turns every switch back on, lowers currentLife
 * and raises the forcefield again, until the last hit calls death; Update then hands victory to
 * the level manager 3 seconds later.
 */
using UnityEngine;

public class boss3 : MonoBehaviour
{

	[HideInInspector] public GameObject target;
	public float speed;
	public int hitsToDestroy = 1;

	levelManager lvlMng;
	float startTimer;
	/// <summary>
	/// currentLife is a 0 to 1 fraction that OnGUI uses for the bar width; waitTimer is the number
	/// of seconds after Start before Update acts.
	/// </summary>
	float waitTimer = 2, currentLife = 1;
	public Texture2D lifeBarBack;
	public Texture2D lifeBarFull;
	float lastHit, deathTime;
	public bool dead;
	int hitByBall;

	public GameObject forcefield;
	GameObject ff, ff2;
	public float forcefieldScale = 1;
	public GameObject goToPop;
	public float goPopTimer;
	/// <summary>
	/// Time of the last enemy spawn. It starts at 0, so the first spawn waits until Time.time
	/// passes goPopTimer.
	/// </summary>
	float lastEnemyPop;

	SoundController sounds;

	// Use this for initialization
	void Start()
	{
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
		sounds = GameObject.Find("SoundController").GetComponent<SoundController>();

		ff = Instantiate(forcefield, transform.position, Quaternion.identity) as GameObject;
		ff.transform.localScale = ff.transform.localScale * forcefieldScale;

		ff2 = Instantiate(forcefield, transform.position, Quaternion.identity) as GameObject;
		ff2.transform.localScale = ff2.transform.localScale * forcefieldScale;
		ff2.transform.Rotate(0, 180, 0);

		playAnim("activate");
		startTimer = Time.time;
		// The collider is solid, so contacts arrive as collision messages, which the OnCollision
		// handlers forward to the trigger handlers.
		collider.isTrigger = false;

		// The harder setting adds 2 hits and shortens the spawn timer by 5 seconds: for example, 1
		// hit and a 12-second timer become 3 hits and 7 seconds.
		if (lvlMng.difficulty == 1)
		{
			hitsToDestroy += 2;
			goPopTimer -= 5;
		}

	}

	// Update is called once per frame
	void Update()
	{

		// Nothing runs during the first waitTimer seconds, while paused, after death or outside
		// play.
		if (!lvlMng.paused && Time.time - startTimer > waitTimer && !dead && lvlMng.isPlaying)
		{
			playAnim("idle");
			if (lvlMng.bossLevel == 3)
			{
				checkSwitchOffToSendPop();
				checkSwitches();
			}
		}


		// deathTime is set in death, so win is called on every frame from 3 seconds after death
		// onward.
		if (dead && Time.time - deathTime > 3)
			lvlMng.win(transform);

	}

	void OnGUI()
	{
		if (!dead)
		{
			Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);

			// GUI y runs down from the top while screen-space y runs up, hence a height fraction
			// minus pos.y. The bar is 12% of screen width and starts 7% of screen width left of
			// the boss.
			Rect rect = new Rect(pos.x - (Screen.width * 0.07f), Screen.height * 0.86f - (int)pos.y, Screen.width * 0.12f, Screen.height * 0.045f);
			GUI.DrawTexture(new Rect(rect.x, rect.y, rect.width, rect.height), lifeBarBack);
			// The fill starts 26% into the back texture and spans up to 73% of its width, scaled
			// by currentLife: at 0.5 life it covers 36.5%.
			GUI.DrawTexture(new Rect(rect.x + rect.width * 0.26f, rect.y + rect.height * 0.21f, rect.width * 0.73f * currentLife, rect.height * 0.5f), lifeBarFull, ScaleMode.ScaleToFit);

		}

	}

	void checkSwitches()
	{

		// allOff stays true only when no switch reports on. It is also true when no switch exists.
		bool allOff = true;

		foreach (GameObject o in GameObject.FindGameObjectsWithTag("switch"))
			if (o.GetComponent<switchBlock>().on)
				allOff = false;

		// With every switch off, all enemies get ballHit and both forcefield copies are disabled,
		// which is what lets ballHit below do damage.
		if (allOff)
		{
			foreach (GameObject o in GameObject.FindGameObjectsWithTag("enemy"))
				o.SendMessage("ballHit");
			ff.SetActiveRecursively(false);
			ff2.SetActiveRecursively(false);
		}


	}

	/// <summary>
	/// Once goPopTimer seconds have passed, spawns one enemy for each switch that is off while the
	/// forcefield is up, targeting that switch. Several off switches each get an enemy in the same
	/// frame.
	/// </summary>
	void checkSwitchOffToSendPop()
	{

		if (Time.time - lastEnemyPop > goPopTimer)
		{
			foreach (GameObject o in GameObject.FindGameObjectsWithTag("switch"))
				if (o.GetComponent<switchBlock>().on == false && ff.active)
				{
					popEnemy(o);
					lastEnemyPop = Time.time;
				}
		}
	}



	void checkEnemyPop()
	{

		if (Time.time - lastEnemyPop > goPopTimer)
		{

			if (goToPop.CompareTag("enemy"))
			{
				GameObject target = GameObject.FindGameObjectWithTag("Player");
				if (!dead)
					popEnemy(target);
			}

			if (goToPop.CompareTag("enemyBall"))
				popEnemyBall();
		}
	}

	/// <summary>
	/// Enemies spawn 0.51 units above the boss and speed up as life drops: speed 3 below 0.8 life
	/// and 4 below 0.4. Above 0.8 they keep the prefab's speed.
	/// </summary>
	void popEnemy(GameObject target)
	{
		GameObject enm = Instantiate(goToPop, transform.position + Vector3.up * 0.51f, transform.localRotation) as GameObject;
		enm.GetComponent<enemy>().target = target;
		if (currentLife < 0.8f)
			enm.GetComponent<enemy>().speed = 3;
		if (currentLife < 0.4f)
			enm.GetComponent<enemy>().speed = 4;

		lastEnemyPop = Time.time;
	}

	void popEnemyBall()
	{
		GameObject enm = Instantiate(goToPop, transform.position, transform.localRotation) as GameObject;
		enm.SendMessage("go");

		lastEnemyPop = Time.time;
	}



	void OnCollisionEnter(Collision other)
	{
		OnTriggerEnter(other.collider);
	}
	void OnTriggerEnter(Collider other)
	{

		if (other.gameObject.CompareTag("ball"))
		{
			impact(collider.ClosestPointOnBounds(other.transform.position));
			ballHit();
		}

	}

	void OnCollisionStay(Collision other)
	{
		OnTriggerStay(other.collider);
	}
	void OnTriggerStay(Collider other)
	{

		if (other.gameObject.CompareTag("Player") && !dead)
		{
			// This is charged on every stay callback while touching, not once per contact.
			lvlMng.loseLife(1);

			//Power up of levelboss injure

			if (lvlMng.bossLevel == 1 || lvlMng.bossLevel == 4)
				return;

			float pushX = 0;
			float pushZ = 0;

			// The push runs along the axis where the player is farther from the boss, signed away
			// from it and growing as the gap shrinks. A gap of 0.5 on x gives 0.05/0.51, about
			// 0.098 units per step.
			if (Mathf.Abs(other.transform.position.x - transform.position.x) > Mathf.Abs(other.transform.position.z - transform.position.z))
				pushX = 0.05f / (other.transform.position.x - transform.position.x + 0.01f);
			else
				pushZ = 0.05f / (other.transform.position.z - transform.position.z + 0.01f);

			other.transform.Translate(new Vector3(pushX, 0, pushZ), Space.World);
		}
	}

	void OnCollisionExit(Collision other)
	{
		OnTriggerExit(other.collider);
	}
	void OnTriggerExit(Collider other)
	{

		if (!other.gameObject.CompareTag("collidable") && other.gameObject.CompareTag("wall"))
		{

		}


	}



	void ballHit()
	{

		print("hit");

		// While the forcefield is up, ball hits do nothing beyond the impact effect OnTriggerEnter
		// already spawned.
		if (ff.active)
			return;

		// Both blocks test the same 2-second window, so an accepted hit first turns every switch
		// back on and then counts the damage.
		if ((Time.time - lastHit) > 2)
		{
			foreach (GameObject o in GameObject.FindGameObjectsWithTag("switch"))
				o.GetComponent<switchBlock>().setOn(true);

		}

		if ((Time.time - lastHit) > 2)
		{
			hitByBall++;
			float hitsLeft = hitsToDestroy - hitByBall;
			// hitsLeft is a float, so the division is fractional: with 3 hits needed, the first
			// hit leaves 2/3.
			currentLife = hitsLeft / hitsToDestroy;

			sounds.PlaybossTouched();

			if (hitByBall >= hitsToDestroy)
			{
				if (!dead)
					destroyBlock();
			}
			else
			{
				// Raising the forcefield again means every switch must be turned off before the
				// next hit can land.
				activeFF();
				playAnim("degats");
				impact(transform.position);
				lastHit = Time.time;
			}
		}
	}

	void destroyBlock()
	{
		death();
	}

	void death()
	{
		sounds.PlaybossDeath();

		Instantiate(lvlMng.impacts[5], transform.position, Quaternion.identity);
		Camera.main.transform.LookAt(transform);
		GameObject.FindGameObjectWithTag("Player").SetActiveRecursively(false);
		GameObject.FindGameObjectWithTag("ball").SetActiveRecursively(false);

		// Each child of BlocksToWin has repop set to 0 before destroyBlock is called, and each
		// child needs a block component.
		foreach (Transform t in GameObject.Find("BlocksToWin").transform)
		{
			block blo = t.GetComponent<block>();
			blo.repop = 0;
			blo.destroyBlock();
		}

		foreach (GameObject o in GameObject.FindGameObjectsWithTag("enemy"))
			Destroy(o);
		foreach (GameObject o in GameObject.FindGameObjectsWithTag("bonus"))
			Destroy(o);

		deathTime = Time.time;
		transform.Translate(Vector3.up * 0.2f);

		// This must run before dead is set, because playAnim does nothing once dead is true.
		playAnim("destruction");
		dead = true;
	}

	/// <summary>
	/// Applies the named clip to every child transform, each of which needs an Animation component.
	/// Walk is skipped while the hurt clip plays, idle only replaces silence or walk, and other
	/// clips never interrupt activate or restart themselves.
	/// </summary>
	void playAnim(string anim)
	{
		if (!dead)
			foreach (Transform transformChild in transform)
			{
				switch (anim)
				{
					case "walk":
						if ((transformChild.animation.GetClip("walk") != null && transformChild.animation.GetClip("degats") == null) || (transformChild.animation.GetClip("degats") != null && !transformChild.animation.IsPlaying("degats")))
							transformChild.animation.CrossFade(anim);
						break;
					case "idle":
						if (transformChild.animation.GetClip("idle") != null)
							if (!transformChild.animation.isPlaying || transformChild.animation.IsPlaying("walk"))
								if (!dead)
									transformChild.animation.Play(anim);
						break;
					case "levite":
						if (transformChild.animation.GetClip("levite") != null && !dead)
							transformChild.animation.Play(anim);
						break;
					case "invocation":
						if (transformChild.animation.GetClip(anim) != null && !transformChild.animation.IsPlaying("invocation") && !transformChild.animation.IsPlaying(anim))
							transformChild.animation.Play(anim);
						break;
					default:
						if (transformChild.animation.GetClip(anim) != null && !transformChild.animation.IsPlaying("activate") && !transformChild.animation.IsPlaying(anim))
							transformChild.animation.Play(anim);
						break;
				}
			}
	}

	void impact(Vector3 pos)
	{
		Instantiate(lvlMng.impacts[0], pos, Quaternion.identity);
	}

	void go()
	{
		target = GameObject.FindGameObjectWithTag("Player");
	}



	void activeFF()
	{

		ff.SetActiveRecursively(true);
		ff2.SetActiveRecursively(true);
	}
}
