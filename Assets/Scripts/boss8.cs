/*
 * Runs a boss that chases its target, fires telegraphed lasers and loses life when a ball hits it,
 * with a life bar drawn on screen above it. Start caches the level manager and sound controller
 * and makes the boss harder on difficulty 1. Update does nothing until 2 seconds after Start, and
 * only while the level is playing and not paused. A ball hit goes through OnTriggerEnter to
 * ballHit, and the last hit leads to death and then nextPhase, which spawns copies of nextBoss and
 * advances lvlMng.finalBossPhase. When a boss with no nextBoss dies, Update calls lvlMng.win three
 * seconds later.
 */
using System.Collections;
using UnityEngine;

public class boss8 : MonoBehaviour {

	[HideInInspector]
	public GameObject target;
	public float speed;
	public int hitsToDestroy = 1;
	public bool destroyBlocks;
	public bool isMoving;
	public bool isShootingLazzers;

	private levelManager lvlMng;
	private float startTimer;
	/// <summary>
	/// Seconds after Start before the boss begins to act.
	/// </summary>
	private float waitTimer=2;
	/// <summary>
	/// Fraction of life left, from 1 down to 0, which scales the filled part of the life bar.
	/// </summary>
	private float currentLife = 1;
	public Texture2D lifeBarBack;
	public Texture2D lifeBarFull;
	private float lastHit;
	private float deathTime;
	public bool dead=false;
	/// <summary>
	/// Counts the hits that were accepted; the boss dies when this equals hitsToDestroy.
	/// </summary>
	private int hitByBall;
	public GameObject lazzersPreparation;
	public GameObject lazzers;
	private float lastLazzer;
	public float lazzersCD = 5;
	/// <summary>
	/// True from the start of a volley until lazerDuration + 0.5 seconds later; it stops the
	/// phase-2 LookAt and tells death to clear lasers.
	/// </summary>
	private bool shooting;
	public float lazerDuration =1;
	private bool finalBoss=false;
	public GameObject nextBoss;
	
	private SoundController sounds;
	
	// Use this for initialization
	void Start () {
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
		sounds = GameObject.Find("SoundController").GetComponent<SoundController>();

		playAnim("activate");

		this.startTimer = Time.time;
		finalBoss=true;
		// The collider is solid, so contacts arrive as OnCollision* events and are passed on to
		// the trigger handlers.
		this.collider.isTrigger=false;

		// Example: on difficulty 1 a boss with hitsToDestroy 1 needs 3 hits, and a moving boss
		// also gains 1 speed.
		if(lvlMng.difficulty==1){
			if(this.isMoving) this.speed+=1;
			this.hitsToDestroy+=2;
		}
	}
	
	// Update is called once per frame
	void Update () {
			if(!lvlMng.paused){	
				if(Time.time - startTimer > waitTimer && !dead && lvlMng.isPlaying){
					if(isMoving) move();
					else playAnim("idle");
		
					if(isShootingLazzers) shootLazzers();
		
					// In boss level 8, phase 2, each boss keeps turning toward its target unless a
					// volley is active, so LookAt does not override the tween's rotation.
					if(this.lvlMng.bossLevel==8 && lvlMng.finalBossPhase==2 && !this.shooting) transform.LookAt(target.transform);
				}
			}
				
			// Only the last boss in the chain, the one with no nextBoss, ends the level, 3 seconds
			// after deathTime.
			if(dead && Time.time - deathTime > 3 && nextBoss==null){
				lvlMng.win(this.transform);
			}
	}
	
	void OnGUI(){
		if(!dead){
			Vector3 pos = Camera.main.WorldToScreenPoint(this.transform.position);
			// WorldToScreenPoint counts y from the bottom and GUI counts from the top, so 0.86H -
			// y places the bar 0.14 of the screen height above the boss's point. The bar starts 7%
			// of the screen width left of the boss.
			Rect r = new Rect(pos.x-Screen.width*0.07f, Screen.height*0.86f-(int)pos.y, Screen.width*0.12f, Screen.height*0.045f);
			GUI.DrawTexture(new Rect(r.x,r.y,r.width,r.height), lifeBarBack);
			// The fill is inset in the background, and its width is 73% of the bar times
			// currentLife; for example, 0.5 gives 36.5%.
			GUI.DrawTexture(new Rect(r.x+r.width*0.26f, r.y+r.height*0.21f, r.width*0.73f*currentLife, r.height*0.5f),lifeBarFull, ScaleMode.ScaleAndCrop);
		}
	}
	
	void move(){
		// Scales each step to a 60 fps baseline: at 30 fps deltaTime is about 0.033, so this is
		// about 2 and each frame moves twice as far.
		float timeNormalise = Time.deltaTime * 60;
		if(target!=null && !lvlMng.activeBonuses.ContainsKey(bonus.bonusName.score)){
					// Inside 0.8 units the boss backs away, so it hovers near that distance from
					// the target.
					if(Vector3.Distance(transform.position,target.transform.position)>0.8f){
						transform.LookAt(target.transform);
						transform.Translate(Vector3.forward * 0.01f * speed * timeNormalise);
					}
					else {
		
						transform.LookAt(target.transform);
						transform.Translate(-Vector3.forward * 0.01f * speed * timeNormalise);
					}
					playAnim("walk");
		} else playAnim("idle");
	}
	
	void shootLazzers(){
		
		// In the last 2 seconds of the cooldown, the targeting sound is requested every frame
		// until the volley resets lastLazzer.
		if(Time.time - lastLazzer > lazzersCD-2){
			sounds.PlaybossTarget();
		}
		// The warning effect is parented to the boss and lasts half of lazerDuration, the same
		// time as the rotation tween.
		if(Time.time - lastLazzer > lazzersCD){
			GameObject prepa = Instantiate(lazzersPreparation, transform.position, transform.localRotation) as GameObject;
			prepa.GetComponent<destroyAfter>().timeBeforeDestruct = lazerDuration/2;
			prepa.transform.parent=transform;
			
			Hashtable ht = new Hashtable() ;
			ht.Add("time",lazerDuration/2);
			// iTween calls shootBeams on this object when the rotation ends, so the beam follows
			// the warning.
			ht.Add("oncomplete","shootBeams");
			if(lvlMng.bossLevel==5){
				// Random.Range with ints excludes the maximum, so the yaw is between 0 and 179;
				// other boss levels give the tween no rotation target.
				ht.Add("y",Random.Range(0,180));
			}
			iTween.RotateTo(this.gameObject, ht);
			
			lastLazzer = Time.time;
			shooting = true;
		}
		// Example: with lazerDuration 1, shooting clears 1.5 seconds after the volley starts.
		if(Time.time - lastLazzer > lazerDuration+0.5){
			shooting = false;
		}
		
	}
	
	void shootBeams(){
		
		// The tween can finish after the boss has died, so this check keeps a dead boss from
		// firing.
		if(!dead){
			sounds.PlaybossLazzers();
		
			GameObject beam = Instantiate(lazzers, transform.position, transform.localRotation) as GameObject;
			beam.GetComponent<destroyAfter>().timeBeforeDestruct = lazerDuration/2;
			playAnim("laser");
		}
	}
	
	void OnCollisionEnter(Collision other){
		this.OnTriggerEnter(other.collider);
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.CompareTag("collidable")) {
			if (this.destroyBlocks)
				other.gameObject.GetComponent<block>().destroyBlock();
		}

		if (other.gameObject.CompareTag("ball")) {
			this.impact(this.collider.ClosestPointOnBounds(other.transform.position));
			this.ballHit();
		}
	}
	
	void OnCollisionStay(Collision other){
		this.OnTriggerStay(other.collider);
	}
	
	void OnTriggerStay(Collider other) {
		
		// A life is lost on every physics step while the player stays in contact, not once per
		// touch.
		if (other.gameObject.CompareTag("Player")&& !dead) {
			lvlMng.loseLife(1);
			return;
		}
	}
	
	void OnCollisionExit(Collision other){
		this.OnTriggerExit(other.collider);
	}
	
	void OnTriggerExit(Collider other) {
	}
	
	void ballHit(){
		print("hit");
		// The speed rise depends on the count before this hit is added, so it happens when the
		// count is 3 or 6.
		if((Time.time - lastHit)>2){
			if(isMoving){
				if(hitByBall==3 || hitByBall==6) speed+=1;
			}
		}
		// Hits within 2 seconds of the last non-fatal hit are ignored completely.
		if((Time.time - this.lastHit)>2){
			hitByBall++;
			float hitsLeft = hitsToDestroy - hitByBall;
			// Float division: with hitsToDestroy 3, the first hit gives 2/3, about 0.667.
			currentLife = hitsLeft / hitsToDestroy;
			
			sounds.PlaybossTouched();
			
			if(this.hitByBall == this.hitsToDestroy){
				this.destroyBlock();
				if(finalBoss){
					// The collider is turned off so no more hits register. The next phase starts
					// only when no boss-tagged object is still alive; this boss already counts as
					// dead because death has run.
					if(this.lvlMng.finalBossPhase==2) {
						this.collider.enabled=false;
						GameObject[] bosses= GameObject.FindGameObjectsWithTag("boss");
						int alive=0;
						foreach(GameObject g in bosses){
							if(!g.GetComponent<boss8>().dead) alive++;
						}
						if(alive==0) nextPhase();
					}
					else{
						nextPhase();
						
					}
				}
			}else{
				// A hit that does not kill plays the damage animation and restarts the 2-second
				// window.
				playAnim("degats");
				impact(transform.position);
				this.lastHit = Time.time;
			}
		}
	}
	
	/// <summary>
	/// Each call moves finalBossPhase up by one. Phase 0 spawns one nextBoss, phase 1 clears blocks
	/// and spawns four, and phase 2 clears blocks. Each spawned boss is given the Player as its
	/// target.
	/// </summary>
	void nextPhase(){
		if(lvlMng.finalBossPhase==0){
			GameObject b = Instantiate(nextBoss, new Vector3(116.4f,-0.1f,13.3f), Quaternion.identity) as GameObject;
			b.GetComponent<boss8>().target= GameObject.FindGameObjectWithTag("Player");
			this.collider.enabled=false;
		}
		if(lvlMng.finalBossPhase==1){
			lvlMng.destroyBlocks(113,10,8,8);
			GameObject b = Instantiate(nextBoss, new Vector3(152f,-0.1f,28f), Quaternion.identity) as GameObject;
			b.GetComponent<boss8>().target= GameObject.FindGameObjectWithTag("Player");
			b.transform.Rotate(Vector3.up*180);
			GameObject b2 = Instantiate(nextBoss, new Vector3(137.3f,-0.1f,28.3f), Quaternion.identity) as GameObject;
			b2.GetComponent<boss8>().target= GameObject.FindGameObjectWithTag("Player");
			b2.transform.Rotate(Vector3.up*180);
			GameObject b3 = Instantiate(nextBoss, new Vector3(137.3f,-0.1f,2.7f), Quaternion.identity) as GameObject;
			b3.GetComponent<boss8>().target= GameObject.FindGameObjectWithTag("Player");
			GameObject b4 = Instantiate(nextBoss, new Vector3(152f,-0.1f,2.7f), Quaternion.identity) as GameObject;
			b4.GetComponent<boss8>().target= GameObject.FindGameObjectWithTag("Player");
			
			this.collider.enabled=false;
		}
		if(lvlMng.finalBossPhase==2){
			lvlMng.destroyBlocks(154,10,0,2);
		}
		
		lvlMng.finalBossPhase+=1;
	}
	
	void destroyBlock(){
		this.death();
	}
	
	/// <summary>
	/// For the last boss, death ends the level: the camera turns toward it, the player and ball are
	/// deactivated, enemies and bonuses are removed, and deathTime is recorded for the delayed win.
	/// </summary>
	void death(){
		sounds.PlaybossDeath();
		Instantiate (lvlMng.impacts [5], transform.position, Quaternion.identity);
		if(nextBoss==null){
			Camera.main.transform.LookAt(transform);
			GameObject.FindGameObjectWithTag("Player").SetActiveRecursively(false);
			GameObject.FindGameObjectWithTag("ball").SetActiveRecursively(false);
			foreach(Transform t in GameObject.Find("BlocksToWin").transform){
				block b=t.GetComponent("block") as block;
				b.repop=0;
				b.destroyBlock();
			}
			
			foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("enemy")) {
				Destroy(enemy);
			}

			foreach (GameObject bonus in GameObject.FindGameObjectsWithTag("bonus")) {
				Destroy(bonus);
			}
			
			deathTime=Time.time;
		}
		// This removes every lazzer-tagged object, including lasers from other bosses.
		if(isShootingLazzers && shooting){
			foreach (GameObject lazer in GameObject.FindGameObjectsWithTag("lazzer")) {
				Destroy(lazer);
			}
		}
		transform.Translate(Vector3.up*0.2f);
		if ((lvlMng.bossLevel == 6) || (this.lvlMng.bossLevel == 7) || (this.lvlMng.bossLevel == 8))
			transform.Rotate(Vector3.up*180);
		playAnim("destruction");
		// This must come after playAnim, which does nothing once dead is true.
		dead=true;		
	}
	
	/// <summary>
	/// Walk cross-fades unless a damage clip is playing. Idle plays only when nothing is playing or
	/// walk is playing. Any other clip plays if it exists and is not already running, and not while
	/// activate is running.
	/// </summary>
	void playAnim(string anim){
		if(!dead){
			foreach(Transform child in transform){
				if(anim=="walk"){
					if((child.animation.GetClip("walk")!=null && child.animation.GetClip("degats") == null) || (child.animation.GetClip("degats")!=null && !child.animation.IsPlaying("degats")))
						child.animation.CrossFade(anim);
				}else if(anim=="idle"){
					if(child.animation.GetClip("idle")!=null){
						if(!child.animation.isPlaying || child.animation.IsPlaying("walk")){
							if(!dead) child.animation.Play(anim);
						}
					}
				}else if(anim=="levite"){
					if(child.animation.GetClip("levite")!=null && !dead)child.animation.Play(anim);
				}else if(anim=="invocation"){
					if(child.animation.GetClip(anim)!=null && !child.animation.IsPlaying("invocation") && !child.animation.IsPlaying(anim))
						child.animation.Play(anim);
				}else{
					if(child.animation.GetClip(anim)!=null && !child.animation.IsPlaying("activate") && !child.animation.IsPlaying(anim))
						child.animation.Play(anim);
				}
			}
		}
	}
	
	void impact(Vector3 pos){
		Instantiate (lvlMng.impacts [0], pos, Quaternion.identity);
	}
	
	void go(){
		target = GameObject.FindGameObjectWithTag("Player");
	}
}
