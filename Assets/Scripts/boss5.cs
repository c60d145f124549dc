/*
 * Runs a boss that turns in place and fires timed laser volleys. After waitTimer seconds, Update
 * plays idle and calls shootLazzers each frame. A warning sound leads each volley. A preparation
 * effect is then parented to the boss while iTween turns it to a random heading, and the tween's
 * completion calls shootBeams to spawn the beams. Ball hits outside a 2-second cooldown lower
 * currentLife for the OnGUI bar, and player contact costs lives and pushes the player away. The
 * final hit runs death, which also clears lasers mid-volley, and Update calls win 3 seconds later.
 */
using UnityEngine;
using System.Collections;

public class boss5 : MonoBehaviour {

	[HideInInspector] public GameObject target;
	public float speed;
	public int hitsToDestroy = 1;
		
	levelManager lvlMng; 
	float startTimer;
	float waitTimer = 2, currentLife = 1;
	public Texture2D lifeBarBack;
	public Texture2D lifeBarFull;
	float lastHit, deathTime;
	public bool dead;
	int hitByBall;
	
	public GameObject lazzersPreparation, lazzers;
	/// <summary>
	/// Time the last volley started. It starts at 0, so the first volley fires once Time.time
	/// passes lazzersCD.
	/// </summary>
	float lastLazzer;
	public float lazzersCD = 5;
	/// <summary>
	/// True from a volley's start until lazerDuration plus 0.5 seconds later; death uses it to
	/// decide whether to clear lazzer-tagged objects.
	/// </summary>
	bool shooting;
	public float lazerDuration;
	
	SoundController sounds;
	
	// Use this for initialization
	void Start () {
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
		sounds = GameObject.Find("SoundController").GetComponent<SoundController>();
		
		playAnim("activate");
		startTimer = Time.time;
		collider.isTrigger = false;
		
		// The harder setting shortens the cooldown by 2 seconds, for example from 5 to 3, which
		// also moves the warning sound from 3 seconds to 1.
		if(lvlMng.difficulty == 1) {
			lazzersCD -= 2;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!lvlMng.paused && Time.time - startTimer > waitTimer && !dead && lvlMng.isPlaying) {
		
			playAnim("idle");
			shootLazzers();
			
		}
		
		
		if(dead && Time.time - deathTime	> 3)
			lvlMng.win(transform);
			
	}
	
	void OnGUI() {
		if(!dead) {
			Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
		
			Rect rect = new Rect(pos.x - (Screen.width*0.07f), Screen.height * 0.86f - (int)pos.y, Screen.width * 0.12f, Screen.height * 0.045f);
			GUI.DrawTexture(new Rect(rect.x, rect.y, rect.width, rect.height), lifeBarBack);
			GUI.DrawTexture(new Rect(rect.x + rect.width * 0.26f, rect.y + rect.height * 0.21f, rect.width * 0.73f * currentLife, rect.height * 0.5f), lifeBarFull, ScaleMode.ScaleToFit);
		
		}
		
	}
	
	void move() {
		
		float timeNormalise = Time.deltaTime * 60;
		
		if(target != null && !lvlMng.activeBonuses.ContainsKey(bonus.bonusName.score)) {
			
			if(Vector3.Distance(transform.position, target.transform.position) > 0.8f) {
				transform.LookAt(target.transform);
				transform.Translate(Vector3.forward * 0.01f * speed * timeNormalise);
			}
			else {
				transform.LookAt(target.transform);
				transform.Translate(-Vector3.forward * 0.01f * speed * timeNormalise);
			}
			
			
			playAnim("walk");
		}
		else {
			playAnim("idle");
		}
		
	}
	
	void shootLazzers() {
		// The warning sound is requested on every Update from lazzersCD minus 2 seconds onward,
		// until the volley resets lastLazzer.
		if((Time.time - lastLazzer) > lazzersCD - 2) {
			sounds.PlaybossTarget();
		}
		// With lazzersCD 5 and lazerDuration 4, the volley starts at 5 s, the turn and preparation
		// run 2 s, the beams run 2 s, and shooting clears 4.5 s after the start.
		if((Time.time - lastLazzer) > lazzersCD) {
			GameObject prepa = Instantiate(lazzersPreparation, transform.position, transform.localRotation) as GameObject;
			// The preparation effect lives for the first half of lazerDuration, matching the
			// rotation time, and follows the boss as its child.
			prepa.GetComponent<destroyAfter>().timeBeforeDestruct = lazerDuration/2;
			prepa.transform.parent = transform;
			Hashtable args = new Hashtable();
			args.Add("time", lazerDuration/2);
			args.Add("oncomplete", "shootBeams");
			// Random.Range with int arguments returns 0 to 179, used as the absolute y angle
			// iTween turns to.
			args.Add("y", Random.Range(0, 180));
			// iTween calls shootBeams by name on this object when the rotation ends, so the beams
			// fire only after the turn completes.
			iTween.RotateTo(gameObject, args);
			lastLazzer = Time.time;
			shooting = true;
		}
		
		if((Time.time - lastLazzer) > lazerDuration + 0.5f)
			shooting = false;
	}
	
	void shootBeams() {
		// This covers a rotation that completes after the boss has died.
		if(!dead) {
			sounds.PlaybossLazzers();
			GameObject beam = Instantiate(lazzers, transform.position, transform.localRotation) as GameObject;
			// The beams last half of lazerDuration, covering the second half of the volley.
			beam.GetComponent<destroyAfter>().timeBeforeDestruct = lazerDuration/2;
			playAnim("laser");
		}
	}
	
	
	
	void OnCollisionEnter(Collision other) {
		OnTriggerEnter(other.collider);
	}
	void OnTriggerEnter(Collider other) {
		
		if(other.gameObject.CompareTag("ball")) {
			impact(collider.ClosestPointOnBounds(other.transform.position));
			ballHit();
		}
		
	}
	
	void OnCollisionStay(Collision other) {
		OnTriggerStay(other.collider);
	}
	void OnTriggerStay(Collider other) {
		 
		if(other.gameObject.CompareTag("Player") && !dead) {
			// The player loses a life on every stay callback, not once per contact.
			lvlMng.loseLife(1);
			//Power up of levelboss injure
			if(lvlMng.bossLevel == 1 || lvlMng.bossLevel == 4)
				return;
			
			float pushX = 0;
			float pushZ = 0;
			
			// The push runs along the axis of greater separation, signed away from the boss and
			// growing as the gap shrinks: a z gap of 0.5 gives about 0.098 units per step.
			if(Mathf.Abs(other.transform.position.x - transform.position.x) > Mathf.Abs(other.transform.position.z - transform.position.z))
				pushX = 0.05f/(other.transform.position.x - transform.position.x+0.01f);
			else
				pushZ = 0.05f/(other.transform.position.z - transform.position.z+0.01f);
			
			other.transform.Translate(new Vector3(pushX, 0, pushZ), Space.World);
		}
	}
	
	void OnCollisionExit(Collision other) {
		OnTriggerExit(other.collider);
	}
	 void OnTriggerExit(Collider other) {
		
	}
	
	
	
	void ballHit() {
		
		print("hit");
			
		// Every ball hit past the 2-second window counts. hitsLeft is a float, so with 4 hits
		// needed the first hit leaves 0.75 life.
		if((Time.time - lastHit) > 2) {
			hitByBall ++;
			float hitsLeft = hitsToDestroy - hitByBall;
			currentLife = hitsLeft / hitsToDestroy;
	
			sounds.PlaybossTouched();
	
			if(hitByBall == hitsToDestroy)
				destroyBlock();	
			else {
				playAnim("degats");
				impact(transform.position);
				lastHit = Time.time;
			}
		}
	}
	
	void destroyBlock() {
		death();
	}
	
	void death() {
		sounds.PlaybossDeath();
		
		Instantiate(lvlMng.impacts[5], transform.position, Quaternion.identity);
		Camera.main.transform.LookAt(transform);
		GameObject.FindGameObjectWithTag("Player").SetActiveRecursively(false);
		GameObject.FindGameObjectWithTag("ball").SetActiveRecursively(false);
		
		foreach (Transform t in GameObject.Find("BlocksToWin").transform)	{
			block blo = t.GetComponent<block>();
			blo.repop = 0;
			blo.destroyBlock();
		}
		
		foreach(GameObject o in GameObject.FindGameObjectsWithTag("enemy"))
			Destroy(o);
		foreach(GameObject o in GameObject.FindGameObjectsWithTag("bonus"))
			Destroy(o);
		
		deathTime = Time.time;
		
		// Lasers are only searched for while a volley is in progress.
		if(shooting)
			foreach(GameObject o in GameObject.FindGameObjectsWithTag("lazzer"))
				Destroy(o);
		
		transform.Translate(Vector3.up * 0.2f);
		
		
		// This must come before dead is set, since playAnim does nothing once dead is true.
		playAnim("destruction");
		dead = true;
	}
	
	/// <summary>
	/// Applies the named clip to every child, each needing an Animation component. The laser and
	/// destruction clips take the default branch, which never interrupts activate.
	/// </summary>
	void playAnim(string anim) {
		if(!dead)
			foreach(Transform transformChild in transform){
				
				switch(anim) {
					case "walk" :
						if((transformChild.animation.GetClip("walk") != null && transformChild.animation.GetClip("degats") == null) ||  (transformChild.animation.GetClip("degats") != null && !transformChild.animation.IsPlaying("degats")))
							transformChild.animation.CrossFade(anim);
					break;
					
					case "idle":
						if(transformChild.animation.GetClip("idle") != null)
							if(!transformChild.animation.isPlaying || transformChild.animation.IsPlaying("walk"))
								if(!dead)
									transformChild.animation.Play(anim);
						break;
						
					case "levite":
						if(transformChild.animation.GetClip("levite") != null && !dead)
									transformChild.animation.Play(anim);
						break;
						
					case "invocation":
						if(transformChild.animation.GetClip(anim) != null && !transformChild.animation.IsPlaying("invocation") && !transformChild.animation.IsPlaying(anim))
							transformChild.animation.Play(anim);
					break;
			
					default :
						if(transformChild.animation.GetClip(anim) != null && !transformChild.animation.IsPlaying("activate") && !transformChild.animation.IsPlaying(anim))
							transformChild.animation.Play(anim);
					break;
				}
			}
	}
	
	void impact(Vector3 pos) {
		Instantiate(lvlMng.impacts[0], pos, Quaternion.identity);
	}
	
	void go() {
		target = GameObject.FindGameObjectWithTag("Player");
	}
	
	
	
}
