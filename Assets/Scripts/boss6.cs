/*
 * Runs a boss fight in which the boss periodically drops its two force fields and conjures new
 * blocks onto empty grid cells, and the ball can damage it only during that window. Update waits
 * two seconds after Start, then each frame lets popDaBlocks open a session every popBlockCD
 * seconds, while popBlockUpdate spaces the block spawns across the session. An iTween rotation of
 * 0.1 degrees serves as a timer: its onComplete calls popBlockComplete, which ends the session and
 * restores the force fields, or, while the score bonus is active, leaves that to
 * checkingForScoreEnd. After death, Update hands the win to the level manager once three seconds
 * have passed.
 */
using UnityEngine;
using System.Collections;

public class boss6 : MonoBehaviour {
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
	public GameObject blockToPop;
	public GameObject popEffect;
	private float lastBlockPop;
	private float lastBlockPopSession;
	/// <summary>
	/// Length of a spawning session in seconds; it drives both the iTween timer and the spacing
	/// between spawns.
	/// </summary>
	public float timeToPopAllBlocks = 3;
	/// <summary>
	/// Seconds between the starts of two sessions; since lastBlockPopSession starts at 0, the first
	/// session opens once game time passes this value.
	/// </summary>
	public float popBlockCD = 20;
	public int numberOfBlocksToPop = 10;
	private int blockPoped;
	private bool isPopingBlocks;
	private bool checkForScoreEnd;
	public GameObject forcefield;
	public float forcefieldScale = 1;
	/// <summary>
	/// Two copies of the force field, the second turned 180 degrees about Y; both are switched off
	/// together while blocks spawn, and ballHit ignores damage while ff is active.
	/// </summary>
	private GameObject ff;
	private GameObject ff2;
	
	public int hitsToDestroy = 1; 
	private float waitTimer = 2;
	private float currentLife = 1;
	private SoundController sounds;
	void Start () {
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
		sounds = GameObject.Find("SoundController").GetComponent<SoundController>();
		ff = Instantiate(forcefield,transform.position,Quaternion.identity) as GameObject;
		ff.transform.localScale *= forcefieldScale;
		ff2 = Instantiate(forcefield,transform.position,Quaternion.identity) as GameObject;
		ff2.transform.localScale *= forcefieldScale;
		ff2.transform.Rotate(0f,180f,0f);
		playAnim("activate");
		startTimer = Time.time;
		collider.isTrigger = false;
		// On difficulty 1 the boss takes two extra hits, e.g. 1 becomes 3.
		if(lvlMng.difficulty == 1){
			hitsToDestroy +=2;
		}
	}
	void Update(){
		if(!lvlMng.paused){
			if(Time.time - startTimer > waitTimer && !dead && lvlMng.isPlaying){
				playAnim("idle");
				popDaBlocks();
				if(checkForScoreEnd)
					checkingForScoreEnd();
				
				if(isPopingBlocks || checkForScoreEnd){
					popBlockUpdate();
					playAnim("invocation");
				}
				
			}
		}
		// Once dead, the win is reported after a three-second delay that lets the destruction
		// animation play; this check sits outside the pause and playing checks.
		if(dead && Time.time - deathTime > 3){
			lvlMng.win(transform);
		}	
	}
	
	void OnGUI(){
		if(!dead){
			Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
			// Screen Y counts up from the bottom while GUI Y counts down from the top, so the
			// boss's screen height is subtracted from 86% of the screen height.
			Rect r = new Rect(screenPos.x - Screen.width * 0.07f ,Screen.height * 0.86f- (int)screenPos.y, Screen.width * 0.12f,Screen.height * 0.045f);
			GUI.DrawTexture(new Rect(r.x,r.y,r.width,r.height),lifeBarBack);
			// The fill starts 26% into the back texture and its width shrinks with currentLife,
			// which runs from 1 down to 0.
			GUI.DrawTexture(new Rect(r.x + r.width*0.26f,r.y + r.height *0.21f , r.width * 0.73f * currentLife,r.height * 0.5f),lifeBarFull,ScaleMode.ScaleAndCrop,true,0);
		}
	}
	
	void popDaBlocks(){
		if(Time.time - lastBlockPopSession > popBlockCD){
			Hashtable tweenArgs = new Hashtable();
			tweenArgs.Add("time", timeToPopAllBlocks);
			tweenArgs.Add("onComplete", "popBlockComplete");
			tweenArgs.Add("onCompleteTarget", gameObject);
			// The 0.1 degree turn is barely visible; the tween exists so onComplete fires
			// popBlockComplete after timeToPopAllBlocks seconds.
			tweenArgs.Add("y",transform.eulerAngles.y + 0.1f);
			iTween.RotateTo(gameObject, tweenArgs);
			ff.SetActiveRecursively(false);
			ff2.SetActiveRecursively(false);
			lastBlockPopSession = Time.time;
			blockPoped = 0;
			isPopingBlocks = true;
		}
		// Runs every frame, not only when a session opens: with the score bonus the invocation
		// animation plays at 1× the session length, otherwise 7×, e.g. 3 and 21 with the default
		// of 3.
		if(lvlMng.activeBonuses.ContainsKey(bonus.bonusName.score)){
			transform.FindChild("Boss").animation["invocation"].speed = timeToPopAllBlocks *1;
		}else{
			transform.FindChild("Boss").animation["invocation"].speed = timeToPopAllBlocks *7;
		}
	}
	void popBlockUpdate(){
		if(!dead){
			// Adding one leaves a gap before the session ends: 3 seconds over 10 blocks gives a
			// spawn every 3/11 ≈ 0.27 s.
			float popInterval = timeToPopAllBlocks/(numberOfBlocksToPop+1);
			if(blockPoped < numberOfBlocksToPop && Time.time - lastBlockPop >popInterval){
				int x = 1; int y = 1; int count = 0;
				// Because && binds tighter than ||, the search retries while the cell is not air
				// and fewer than 20 tries are used, and also whenever it lands on one of the four
				// cells (10,19), (11,19), (10,20), (11,20). Random.Range on ints excludes the
				// upper bound, so picks run from 3 to 19.
				while(lvlMng.getCurrentLevel().grid[x,y] != (int)enumType.air && count <20 || (x==10 && y==20)||(x==11 && y==20)||(x==10 && y==19)||(x==11 && y==19)){
					x = Random.Range(3,20);
					y = Random.Range(3,20);
					count++;
				}
				// Twenty failed tries skip this frame's spawn; the next frame tries again.
				if(count <20){
					popBlock(x,y);
				}
			}
		}
	}
	
	void popBlock(int x,int y){
		// Grid cell (x,y) maps to world position (x,0,y).
		GameObject effect = Instantiate(popEffect, new Vector3(x,0,y), Quaternion.identity) as GameObject;
		GameObject popped = Instantiate(blockToPop, new Vector3(x,0,y), Quaternion.identity) as GameObject;
		popped.transform.parent = GameObject.Find("BlocksToWin").transform;
		popped.GetComponent<block>().position = new Vector2(x,y);
		// The block stays hidden while the effect plays and is shown by displayPopedBlock one
		// second later.
		popped.SetActiveRecursively(false);
		Hashtable tweenArgs = new Hashtable();
		tweenArgs.Add("time", 1f);
		tweenArgs.Add("onComplete", "displayPopedBlock");
		tweenArgs.Add("onCompleteParams", popped);
		tweenArgs.Add("onCompleteTarget", gameObject);
		tweenArgs.Add("y",transform.eulerAngles.y + 0.1f);
		iTween.RotateTo(effect, tweenArgs);
		// The cell is marked at once, so later searches skip it even before the block is visible.
		lvlMng.getCurrentLevel().grid[x,y] = blockToPop.GetComponent<block>().blockType;
		lastBlockPop = Time.time;
		blockPoped++;
	}
	
	void displayPopedBlock(GameObject block){
		// The boss's death destroys a block still waiting here.
		if(!block) return;
		block.SetActiveRecursively(true);
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		// A block that appears within 1.5 units of the player costs a life; none once the player is gone.
		if(player != null && Vector3.Distance(player.transform.position,block.transform.position) < 1.5f){
			lvlMng.loseLife(1);
		}
	}
	
	void popBlockComplete(){
		// With the score bonus still active the session stays open, and checkingForScoreEnd closes
		// it from Update once the bonus ends.
		if(lvlMng.activeBonuses.ContainsKey(bonus.bonusName.score)){	
			checkForScoreEnd = true;
		}else{	
			isPopingBlocks = false;
			activeFF();
		}
	}
	
	void checkingForScoreEnd(){
		if(!lvlMng.activeBonuses.ContainsKey(bonus.bonusName.score)){
			isPopingBlocks = false;
			checkForScoreEnd = false;
			activeFF();
		}
	
	}
	
	void OnCollisionEnter(Collision other){
		// Start makes the collider solid, so collision callbacks are forwarded to the trigger
		// handlers to share one code path.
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
		// Runs every physics step while touching, so a life is lost on each step; on boss levels 1
		// and 4 there is no push back.
		if (other.gameObject.CompareTag ("Player") && !dead) {
			lvlMng.loseLife (1);
			if(lvlMng.bossLevel == 1|| lvlMng.bossLevel == 4)
				return;
			
			float pushX = 0;
			float pushZ = 0;
			if(Mathf.Abs(other.transform.position.x - transform.position.x)
				>Mathf.Abs(other.transform.position.z - transform.position.z)){

		    	// Pushes the player away along the dominant axis. The push gets weaker with
		    	// distance: at 1 unit it is 0.05 / 1.01 ≈ 0.05.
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
		// Hits outside a spawning session, while invocation is not playing, do nothing; within
		// one, each hit raises the session's quota by 5 blocks, even when the force field then
		// blocks the damage.
		if(isPopingBlocks || transform.FindChild("Boss").animation.IsPlaying("invocation")){
			numberOfBlocksToPop+=5;
		}else {
			return;
		}
		if(ff.active)
			return;
			
		// A two-second grace period after each damaging hit stops one ball contact from counting
		// several times.
		if(Time.time - lastHit >2){
			hitByBall++;
			
			// hitsLeft is a float so the division is not integral: with 3 hits to destroy, one hit
			// leaves 2/3 ≈ 0.67 of the bar.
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
	/// Clears the board: the player and ball are disabled, every block under BlocksToWin is
	/// destroyed with repop set to 0, and enemies and bonuses are removed.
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
		// The destruction animation must start before dead is set, because playAnim does nothing
		// once dead is true.
		playAnim("destruction");
		dead = true;
	}

	/// <summary>
	/// Applies the request to each child that has the clip: idle starts only when nothing plays or
	/// walk plays, invocation and default clips are not restarted while playing, and default clips
	/// also wait out activate; walk crossfades when degats is not playing.
	/// </summary>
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
					if(child.animation.GetClip(anim) != null  && !child.animation.IsPlaying("activate") && !child.animation.IsPlaying(anim)){	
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
	/// <summary>
	/// Does nothing after death, so a session ending during the death sequence does not bring the
	/// force fields back.
	/// </summary>
	void activeFF(){
		if(!dead){
			ff.SetActiveRecursively(true);
			ff2.SetActiveRecursively(true);
		}
	}
	
}
