/*
 * Runs a boss that chases its target, which go sets to the Player-tagged object. After waitTimer
 * seconds, Update calls move each frame, keeping the boss about 0.8 units from the target. Each
 * physics contact with the player costs one life, with no push. A ball hit outside the 2-second
 * cooldown lowers currentLife for the OnGUI bar and raises speed at set hit counts. The final hit
 * runs death, and Update calls win 3 seconds later.
 */
using UnityEngine;

public class boss4 : MonoBehaviour {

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
	
	SoundController sounds;
	
	// Use this for initialization
	void Start () {
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
		sounds = GameObject.Find("SoundController").GetComponent<SoundController>();
		
		playAnim("activate");
		startTimer = Time.time;
		collider.isTrigger = false;
		
		// The harder setting adds one speed step and 2 hits: for example, speed 2 and 1 hit become
		// 3 and 3.
		if(lvlMng.difficulty == 1) {
			speed ++;
			hitsToDestroy += 2;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!lvlMng.paused && Time.time - startTimer > waitTimer && !dead && lvlMng.isPlaying) {
			
			move();
			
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
		
		// Scales each step to a 60 fps baseline: at 60 fps the factor is 1, and speed 2 moves 0.02
		// units per frame, or 1.2 units per second.
		float timeNormalise = Time.deltaTime * 60;
		
		// Chasing stops, and idle plays instead, while no target is set or the score bonus is
		// active.
		if(target != null && !lvlMng.activeBonuses.ContainsKey(bonus.bonusName.score)) {
			
			// Inside 0.8 units the boss backs away instead, so it hovers around that distance
			// rather than sitting on the target.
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
			// This fires on every stay callback, so the player loses a life on each physics step
			// of contact.
			lvlMng.loseLife(1);
			return;
		}
	}
	
	void OnCollisionExit(Collision other) {
		OnTriggerExit(other.collider);
	}
	 void OnTriggerExit(Collider other) {
		
	}
	
	
	
	void ballHit() {
		
		print("hit");
		
			
		// hitByBall is read before this hit is counted, so speed rises by one on the 4th and 7th
		// accepted hits.
		if((Time.time - lastHit) > 2) {
			if(hitByBall == 3 || hitByBall == 6) {
				speed ++;
			}
		}
			
		if((Time.time - lastHit) > 2) {
			hitByBall ++;
			float hitsLeft = hitsToDestroy - hitByBall;
			// hitsLeft is a float, giving fractional life: with 3 hits needed, one hit leaves 2/3.
			currentLife = hitsLeft / hitsToDestroy;
	
			sounds.PlaybossTouched();
	
			if(hitByBall == hitsToDestroy)
				destroyBlock();	
			else {
				playAnim("degats");
				impact(transform.position);
				// lastHit opens the 2-second window in which later ball hits are ignored; the
				// final hit skips this along with the hurt animation.
				lastHit = Time.time;
			}
		}
	}
	
	void destroyBlock() {
		death();
	}
	
	/// <summary>
	/// Deactivates the player and ball, destroys the win blocks with repop 0, and removes enemies
	/// and bonuses. Destruction is played before dead is set because playAnim ignores calls once
	/// dead is true.
	/// </summary>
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
		
		// Starts the 3-second countdown that Update checks before calling win.
		deathTime = Time.time;
		transform.Translate(Vector3.up * 0.2f);
		
		
		playAnim("destruction");
		dead = true;
	}
	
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
