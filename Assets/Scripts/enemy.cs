/*
 * Runs an enemy that, 2 seconds after Start, chases its target, takes damage from balls and death
 * blocks, and costs the player a life on contact. Its collider is a trigger, and collision events
 * are passed on to the same handlers. Touching blocks or walls puts the enemy in ghost mode and
 * leaving them ends it; OnTriggerStay sets isInTrigger and Update clears it, which prevents
 * switching back while another overlap remains. A killing hit or contact with the player calls
 * destroyBlock, which may drop a bonus and counts the kill toward achievements.
 */
using UnityEngine;

public class enemy : MonoBehaviour {

	[HideInInspector]
	public GameObject target;
	public float speed;
	public bool isMoving;
	public int hitsToDestroy = 1;
	public bool destructibleByBall=true;

	private levelManager lvlMng;
	public GameObject[] dropList;
	public float[] dropRates;
	private float startTimer;
	private float waitTimer=2;
	private float currentLife = 1;
	private float lastHit;
	private float deathTime;
	public bool dead=false;
	private int hitByBall;
	private bool ghostMode;
	private bool isInTrigger;

	private SoundController sounds;
	
	// Use this for initialization
	void Start () {
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
		sounds = GameObject.Find("SoundController").GetComponent<SoundController>();

		playAnim("activate");

		this.startTimer = Time.time;
		this.collider.isTrigger = true;

		// Unlike the boss, difficulty 1 adds speed only and leaves hitsToDestroy unchanged.
		if(lvlMng.difficulty==1) if(isMoving) this.speed+=1;
	}
	
	// Update is called once per frame
	void Update () {
			if(!lvlMng.paused){	
				if(Time.time - startTimer > waitTimer && !dead &&lvlMng.isPlaying){
					if(isMoving) move();
					else playAnim("idle");
				}
			}
			if(dead && Time.time - deathTime > 3){
				lvlMng.win(transform);
			}
			this.isInTrigger = false;
	}
	
	void move(){
		float timeNormalise = Time.deltaTime * 60;
		if(target!=null && !lvlMng.activeBonuses.ContainsKey(bonus.bonusName.score)){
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
	
	
	void OnCollisionEnter(Collision other){
		this.OnTriggerEnter(other.collider);
	}
	
	void OnTriggerEnter(Collider other) {
		// Death blocks damage the enemy the same way balls do and share the 2-second window.
		if (other.gameObject.CompareTag("deathBlock")) {
			this.impact(this.collider.ClosestPointOnBounds(other.transform.position));
			this.ballHit();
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
		if (other.gameObject.CompareTag("collidable") || other.gameObject.CompareTag("wall")) {
			this.isInTrigger = true;
			if (!this.ghostMode)
				this.activeGhost();	
		}
		if (other.gameObject.CompareTag("Player")) {
			// Contact with the player costs a life and destroys the enemy right away.
			if(!dead) lvlMng.loseLife(1);
			this.destroyBlock();
			return;
		}
	}
	
	void OnCollisionExit(Collision other){
		this.OnTriggerExit(other.collider);
	}
	
	void OnTriggerExit(Collider other) {
		if (other.gameObject.CompareTag("collidable") || other.gameObject.CompareTag("wall")) {
			if (this.ghostMode && !this.isInTrigger)
				this.unactiveGhost();	
		}
	}
	
	void ballHit(){
		print("hit");
		// An enemy that balls cannot destroy still shows damage feedback but never loses life.
		if((Time.time - this.lastHit)>2){
			if(destructibleByBall){
				hitByBall++;
				float life = hitsToDestroy - hitByBall;
				// Example: with hitsToDestroy 4, the first hit gives 3/4 = 0.75.
				currentLife = life / hitsToDestroy;
				
				sounds.PlaybossTouched();
				
				if(this.hitByBall == this.hitsToDestroy){
					this.destroyBlock();
					return;
				}
			}
			playAnim("degats");
			impact(transform.position);
			this.lastHit = Time.time;
		}
	}
	
	void destroyBlock(){
		// The entries are tried in order, each against its own rate, and at most one bonus spawns.
		// With rates [0.1, 0.5], the second entry's chance is 0.9 × 0.5 = 0.45. dropRates must be
		// at least as long as dropList.
		if (lvlMng.bonusActivated && dropList.Length > 0) {
			bool bonusDropped=false;
			for (int i = 0; i < dropList.Length; i++) {
				if (!bonusDropped && Random.value < dropRates [i]) {
					Instantiate (dropList [i], transform.position + Vector3.up * 0.3f, Quaternion.identity);
					bonusDropped=true;
				}
			}

		}

		Instantiate (lvlMng.impacts[5], transform.position, transform.rotation);
		sounds.PlayenemyExplode();
		Destroy(this.gameObject);
		
		PlayerData.addEnemyKilled(1);
		// These are exact equality checks after adding the kill, so each achievement is posted on
		// the kill that reaches 100 or 500.
		if (PlayerData.getEnemyKilled () == 100) {
			Achievements.postAchievement(Achievements.AchievementName.kill100enemies.ToString(), 100, lvlMng.texts.kill100enemies);
		}
		
		if (PlayerData.getEnemyKilled () == 500) {
			Achievements.postAchievement(Achievements.AchievementName.kill500enemies.ToString(), 100, lvlMng.texts.kill500enemies);
		}
	}
	
	void playAnim(string anim){
		if(!dead){
			foreach(Transform child in transform){
				if(anim=="walk"){
					if(child.animation.GetClip("walk")!=null){
						// Enemies play their walk clip at 0.4 speed.
						child.animation["walk"].speed = 0.4f;
					}
					if((child.animation.GetClip("walk")!=null && child.animation.GetClip("degats") == null) || (child.animation.GetClip("degats")!=null && !child.animation.IsPlaying("degats")))
						child.animation.CrossFade(anim);
				} else if(anim=="idle"){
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

	/// <summary>
	/// Sends unactiveShader to each child and its descendants; children without a receiver are
	/// skipped without error.
	/// </summary>
	public void activeGhost(){
		foreach(Transform child in transform){
			child.BroadcastMessage("unactiveShader", SendMessageOptions.DontRequireReceiver);
		}
		this.ghostMode = true;
	}
	
	/// <summary>
	/// Sends activeShader to undo ghost mode; this runs only after no blocking overlap was seen
	/// during the frame.
	/// </summary>
	public void unactiveGhost(){
		foreach(Transform child in transform){
			child.BroadcastMessage("activeShader", SendMessageOptions.DontRequireReceiver);
		}
		this.ghostMode = false;
	}
	
	void impact(Vector3 pos){
		Instantiate (lvlMng.impacts [0], pos, Quaternion.identity);
	}
	
	void go(){
		target = GameObject.FindGameObjectWithTag("Player");
	}
}
