/*
 * Runs a boss fight that alternates between a flying phase, in which the boss cannot be hurt and
 * spawns enemies, and a grounded phase, in which the ball can damage it. The boss starts flying,
 * and checkSwitches lands it once no object tagged switch is on, on boss level 7. A damaging hit
 * turns every switch back on, sends the boss flying again and shortens the spawn interval, so the
 * switches must be turned off again before the next hit. Update waits two seconds after Start, and
 * after death reports the win three seconds later.
 */
using UnityEngine;

public class boss7 : MonoBehaviour {
	[HideInInspector]
	public GameObject target;
	public float speed;
	private levelManager lvlMng;
	private float startTimer;
	public Texture2D lifeBarBack;
	public Texture2D lifeBarFull;
	private float lastHit;
	private float deathTime;
	public bool dead;
	private int hitByBall;
	public GameObject goToPop;
	/// <summary>
	/// Seconds between spawns; each damaging hit lowers it by 2.
	/// </summary>
	public float goPopTimer;
	private float lastEnemyPop;
	public GameObject flyEffect;
	/// <summary>
	/// Starts true, so the fight opens in the flying phase.
	/// </summary>
	private bool isFlying = true;
	public int hitsToDestroy = 1; 
	private float waitTimer = 2;
	private float currentLife = 1;
	private SoundController sounds;
	
	void Start () {
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
		sounds = GameObject.Find("SoundController").GetComponent<SoundController>();
		playAnim("activate");
		startTimer = Time.time;
		collider.isTrigger = false;
		if(lvlMng.difficulty == 1){
			hitsToDestroy +=2;
		}
	}
	void Update(){
		if(!lvlMng.paused){
			if(Time.time - startTimer>waitTimer &&!dead && lvlMng.isPlaying){
				if(!isFlying)
					playAnim("idle");
				checkSwitches();
				if(isFlying){
					fly();
					if(!dead)
						checkEnemyPop();
				}else{
					// Grounded, the boss sinks 0.01 units per frame down to y=0 and its flight
					// effect is removed.
					if(transform.position.y>0)
						transform.Translate(-Vector3.up* 0.01f);
					// Unity names instances after the prefab with (Clone) appended, which is how
					// the effect is found again without keeping a reference.
					if(GameObject.Find(flyEffect.name+"(Clone)")!=null){
						Destroy(GameObject.Find(flyEffect.name+"(Clone)"));
					}
				}
			}
		}
		if(dead && Time.time - deathTime > 3){
			lvlMng.win(transform);
		}	
	}
	
	void OnGUI(){
		if(!dead){
			Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
			Rect r = new Rect(screenPos.x - Screen.width * 0.07f ,Screen.height * 0.86f- (int)screenPos.y, Screen.width * 0.12f,Screen.height * 0.045f);
			GUI.DrawTexture(new Rect(r.x,r.y,r.width,r.height),lifeBarBack);
			GUI.DrawTexture(new Rect(r.x + r.width*0.26f,r.y + r.height *0.21f , r.width * 0.73f * currentLife,r.height * 0.5f),lifeBarFull,ScaleMode.ScaleAndCrop,true,0);
		}
	}
	
	void fly(){
		playAnim("levite");
		// Rises 0.01 units per frame until it reaches y=1; the effect is parented to the boss so
		// it follows it, and only one is created.
		if(transform.position.y<1f){
			transform.Translate(Vector3.up * 0.01f);
		}
		if(GameObject.Find(flyEffect.name+"(Clone)") == null){
			GameObject effect = Instantiate(flyEffect,transform.position + Vector3.up *1, transform.localRotation) as GameObject;
			effect.transform.parent = transform;
		}
	}
	void checkSwitches(){
		bool allOff = true;
		foreach(GameObject  b in GameObject.FindGameObjectsWithTag("switch")){
			if(b.GetComponent<switchBlock>().on){
				allOff = false;
			}
		}
		// With no switch objects at all, allOff stays true and the boss lands at once on level 7;
		// on other boss levels it never lands here.
		if(allOff && lvlMng.bossLevel == 7 && isFlying)
			isFlying = false;
	}
	
	void checkSwitchOffToSendPop(){
		if(Time.time - lastEnemyPop > goPopTimer){
			foreach(GameObject  b in GameObject.FindGameObjectsWithTag("switch")){
				if(!b.GetComponent<switchBlock>().on && isFlying ){
					popEnemy(b);
					lastEnemyPop = Time.time;
				}
			}
		}
		
	}
	void checkEnemyPop(){
		if(Time.time - lastEnemyPop > goPopTimer){
			// The spawned prefab's tag picks the attack: enemy walks at the player, enemyBall is
			// sent go. Any other tag spawns nothing and leaves the timer unchanged, so the check
			// repeats each frame.
			if(goToPop.CompareTag("enemy")){
				GameObject player = GameObject.FindGameObjectWithTag("Player");
				if(!dead){
					popEnemy(player);
				}
			}
			if(goToPop.CompareTag("enemyBall")){
				popEnemyBall();
			}
		}
	}
	void popEnemy(GameObject target){
		// Spawned at the boss's X and Z, at a fixed height of 0.51.
		GameObject enm = Instantiate(goToPop, new Vector3(transform.position.x,0.51f,transform.position.z),transform.localRotation) as GameObject;
		enm.GetComponent<enemy>().target = target;
		// Enemies speed up as the boss weakens: with 3 hits to destroy, one hit leaves 0.67 and
		// gives speed 3, two leave 0.33 and give 4, since the second check overrides the first.
		if(currentLife <0.8f)
			enm.GetComponent<enemy>().speed =3;
		if(currentLife <0.4f)
			enm.GetComponent<enemy>().speed =4;
		lastEnemyPop = Time.time;
	}
	
	void popEnemyBall(){
		GameObject enm = Instantiate(goToPop, transform.position,transform.localRotation) as GameObject;
		enm.SendMessage("go");
		lastEnemyPop = Time.time;
	}
	
	void OnCollisionEnter(Collision other){
		OnTriggerEnter (other.collider);
	}
	void OnTriggerEnter(Collider other){
		if(other.gameObject.CompareTag("ball")){
			impact(collider.ClosestPointOnBounds(other.transform.position));	
			ballHit();
		}
	}
	void OnCollisionStay(Collision other){
		OnTriggerStay(other.collider);
	}
	void OnTriggerStay(Collider other){
		if (other.gameObject.CompareTag ("Player") && !dead) {
			lvlMng.loseLife (1);
			if(lvlMng.bossLevel == 1|| lvlMng.bossLevel == 4)
				return;
			
			float pushX = 0;
			float pushZ = 0;
			if(Mathf.Abs(other.transform.position.x - transform.position.x)
				>Mathf.Abs(other.transform.position.z - transform.position.z)){

		    	// Pushes the player away along the dominant axis: 0.5 units away on X gives
		    	// 0.05/0.51 ≈ 0.098 per step, and a player on the negative side gets a negative
		    	// push.
		    	pushX = 0.05f / (other.transform.position.x - transform.position.x+0.01f);
			}else{
				pushZ = 0.05f / (other.transform.position.z - transform.position.z+0.01f);
			}
		    other.transform.Translate (new Vector3 (pushX,0,pushZ), Space.World); 
		}
	}
	void OnCollisionExit(Collision other){
		OnTriggerExit (other.collider);
	}
	void OnTriggerExit(Collider other){
	}
	
	void ballHit(){
		print("hit");
		// While flying the ball only shows an impact and does no damage; hits count only after the
		// switches have landed the boss.
		if(isFlying){
			impact(transform.position);
			return;
		}
		if(Time.time - lastHit >2){
			// A hit forces all switches back on and relaunches the boss, and spawns come 2 seconds
			// sooner; once goPopTimer drops to 0 or below, the interval check passes every frame.
			isFlying = true;
			foreach(GameObject  b in GameObject.FindGameObjectsWithTag("switch")){
				b.GetComponent<switchBlock>().setOn(true);
			}
			goPopTimer -=2;
		}
		// Same condition as above, checked before lastHit is updated below, so both blocks run for
		// the same hit; hitsLeft is a float, so 3 hits with one taken gives 2/3.
		if(Time.time - lastHit >2){
			hitByBall++;
			float hitsLeft = hitsToDestroy - hitByBall;
			currentLife = hitsLeft/hitsToDestroy;
			
			sounds.PlaybossTouched();
			
			if(hitByBall == hitsToDestroy){
				destroyBlock();
			}else{
				playAnim("degats");
				impact(transform.position);
				lastHit = Time.time;
			}
		}
	}
	
	void destroyBlock(){
		death();
	}
	/// <summary>
	/// Clears the board like boss6; the destruction animation is started before dead is set because
	/// playAnim ignores requests once dead.
	/// </summary>
	void death(){
		sounds.PlaybossDeath();
		Instantiate(lvlMng.impacts[5], transform.position,Quaternion.identity);
		Camera.main.transform.LookAt(transform);
		GameObject.FindGameObjectWithTag("Player").SetActiveRecursively(false);
		GameObject.FindGameObjectWithTag("ball").SetActiveRecursively(false);
		foreach (Transform child in (GameObject.Find("BlocksToWin").transform)){
			block b = child.GetComponent<block>();
			b.repop = 0;
			b.destroyBlock();
		}
		
		foreach(GameObject b in GameObject.FindGameObjectsWithTag("enemy")){
			Destroy(b);
		}
		foreach(GameObject b in GameObject.FindGameObjectsWithTag("bonus")){
			Destroy(b);
		}
		deathTime = Time.time;
		transform.Translate(Vector3.up*0.2f);
		transform.Rotate(Vector3.up * 180);
		playAnim("destruction");
		dead = true;
	}

	void playAnim(string anim){ 
		if(!dead){
			foreach (Transform child in transform){
				switch(anim){
				case "walk":
					if((child.animation.GetClip("walk") != null && child.animation.GetClip("degats") == null) || (child.animation.GetClip("degats")!=null && !child.animation.IsPlaying("degats"))){
						child.animation.CrossFade(anim);
					}
					break;
				case "idle":
					if(child.animation.GetClip("idle")!=null){
						if(!child.animation.isPlaying || child.animation.IsPlaying("walk")){
							if(!dead)
								child.animation.Play(anim);
						}
					}
					break;
				case "levite":
					if(child.animation.GetClip("levite")!=null && !dead)
						child.animation.Play(anim);
					break;
				case "invocation":
					if(child.animation.GetClip(anim)!=null && !child.animation.IsPlaying("invocation") && !child.animation.IsPlaying(anim))
						child.animation.Play(anim);
					break;	
				default:
					if(child.animation.GetClip(anim) != null && !child.animation.IsPlaying("activate") && !child.animation.IsPlaying(anim)){	
						child.animation.Play(anim);
					}
					break;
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
