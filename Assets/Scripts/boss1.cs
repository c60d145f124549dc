/*
 * A chasing boss that, after a 2-second wait from Start, walks toward its target and backs away
 * once within 0.8 units. Ball hits count at most once per 2 seconds. Each counted hit lowers
 * currentLife, which OnGUI draws as a bar above the boss. The hit that reaches hitsToDestroy runs
 * death, which clears the level's blocks, enemies and bonuses, and 3 seconds later Update hands
 * over to lvlMng.win. Collision callbacks forward to the trigger handlers, so contact logic runs
 * the same way through either path.
 */
using UnityEngine;

public class boss1 : MonoBehaviour {
	public int hitsToDestroy = 1;
	private float waitTimer = 2.0f;
	private float currentLife = 1.0f;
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
	private bool ghostMode;
	private bool isInTrigger;
	private SoundController sounds;
	// Use this for initialization
	void Start () {
		// Update dereferences lvlMng and ballHit dereferences sounds, so both lookups must succeed
		// here.
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
		sounds = GameObject.Find("SoundController").GetComponent<SoundController>();
		playAnim("activate");
		startTimer = Time.time;
		collider.isTrigger = false;
		// On difficulty 1 the boss gets 1 more speed and 2 more hits, so the default of 1 hit
		// becomes 3.
		if(lvlMng.difficulty == 1){
			speed ++;
			hitsToDestroy +=2;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Movement starts only once waitTimer seconds have passed since Start, and stops while
		// paused, dead or not playing.
		if(!lvlMng.paused && Time.time - startTimer > waitTimer && !dead && lvlMng.isPlaying){
			move();
		}
		if(dead && Time.time - deathTime>3)
			lvlMng.win(transform);

		isInTrigger = false;
	}
	void OnGUI(){
		if(!dead){
			Vector3 bossPos = Camera.main.WorldToScreenPoint(transform.position);
			// The bar is 12% of the screen wide and starts 7% of the width left of the boss.
			// WorldToScreenPoint measures y from the bottom while GUI measures from the top, hence
			// the flip: with a height of 1000 and a boss at y 600, the top is at 260.
			Rect r = new Rect(bossPos.x-Screen.width*0.07f, (Screen.height*0.86f)-(int)bossPos.y, Screen.width*0.12f, Screen.height*0.045f);
			GUI.DrawTexture(new Rect(r.x, r.y, r.width, r.height), lifeBarBack);
			// The fill starts 26% in and 21% down the back texture, and its width is 73% of the
			// bar times currentLife. At life 0.5 on a 120 px bar, that is about 43.8 px.
			GUI.DrawTexture(new Rect(r.x+r.width*0.26f, r.y+r.height*0.21f, r.width*0.73f*currentLife, r.height*0.50f), lifeBarFull, ScaleMode.ScaleAndCrop);
		}
	}
	void move(){
		// Scales each step to a 60 fps frame: at 30 fps deltaTime is about 0.033, giving 2, so
		// speed per second stays the same.
		float timeNormalise = Time.deltaTime*60;
		if(target!=null && !lvlMng.activeBonuses.ContainsKey(bonus.bonusName.score)){//si la cible existe, il se dirige vers elle et l'attaque en se dirigeant vers elle
			// Beyond 0.8 units it advances. Inside that range it steps backward while still facing
			// the target, so it hovers around that distance.
			if(Vector3.Distance(transform.position, target.transform.position) > 0.8){
				transform.LookAt(target.transform);
				transform.Translate(Vector3.forward * 0.01f * speed * timeNormalise);
			}else{
				transform.LookAt(target.transform);
				transform.Translate(-Vector3.forward * 0.01f * speed * timeNormalise);
			}
			playAnim("walk");
		}else{
			playAnim("idle");
		}
	}
	void displayPopedBlock(GameObject block){
		block.SetActiveRecursively(true);
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		// A block reappearing within 1.5 units of the player costs one life.
		if(Vector3.Distance(player.transform.position, block.transform.position)<1.5f){
			lvlMng.loseLife(1);
		}
	}
	void OnCollisionEnter(Collision other){
		OnTriggerEnter(other.collider);
	}
	void OnTriggerEnter(Collider other){
		if(other.gameObject.CompareTag("collidable")){
			other.gameObject.GetComponent<block>().destroyBlock();
		}
		if(other.gameObject.CompareTag("ball")){
			impact(collider.ClosestPointOnBounds(other.transform.position));
			ballHit();
		}
	}
	void OnCollisionStay(Collision other){
		OnTriggerStay(other.collider);
	}
	
	void OnTriggerStay(Collider other){
		if(other.gameObject.CompareTag("Player") && !dead){
			// Runs on every physics step of contact while alive, calling loseLife each time.
			lvlMng.loseLife(1);
		}
	}
	void OnCollisionExit(Collision other){
		OnTriggerExit(other.collider);
	}
	
	void OnTriggerExit(Collider other){
	}
	void ballHit(){
		print("hit");
		// The count is read before this hit adds to it, so speed rises on the 4th and 7th counted
		// hits.
		if(Time.time-lastHit > 2 && (hitByBall==3 || hitByBall==6))
		   speed++;
		if (Time.time-lastHit > 2 ){//pour pas que la balle le tue trop vite
			hitByBall++;
			// hitsLeft is a float so the division is not integer: with 3 hits to kill and 1 taken,
			// life is 0.67.
			float hitsLeft = hitsToDestroy-hitByBall;
			currentLife = hitsLeft/hitsToDestroy;
			sounds.PlaybossTouched();
			if(hitByBall == hitsToDestroy)
				destroyBlock();
			else{
				playAnim("degats");
				impact(transform.position);
				lastHit = Time.time;
			}
		}
	}
	void destroyBlock(){
		death();
	}
	void death(){
		sounds.PlaybossDeath();
		Instantiate(lvlMng.impacts[5], transform.position, Quaternion.identity);
		Camera.main.transform.LookAt(transform);
		GameObject.FindGameObjectWithTag("Player").SetActiveRecursively(false);
		GameObject.FindGameObjectWithTag("ball").SetActiveRecursively(false);
		foreach(Transform t in GameObject.Find("BlocksToWin").transform){
			block blck = t.GetComponent<block>();
			blck.repop = 0;
			blck.destroyBlock();
		}
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("enemy")){
			Destroy(go);
		}
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("bonus")){
			Destroy(go);
		}
		deathTime = Time.time;
		transform.Translate(Vector3.up * 0.2f);
		playAnim("destruction");
		// dead is set last so that playAnim("destruction") above still plays; after this, playAnim
		// does nothing.
		dead = true;
	}
	void playAnim(string anim){
		if(!dead){
		foreach(Transform mesh in transform){
			switch(anim){
			case "walk":
				// "walk" cross-fades only when there is no "degats" clip, or that clip is not
				// playing, so a hurt animation is not cut short.
				if((mesh.animation.GetClip("walk")!=null && mesh.animation.GetClip("degats") == null) || mesh.animation.GetClip("degats") != null && !mesh.animation.IsPlaying("degats"))
					mesh.animation.CrossFade(anim);
				break;
			case "idle":
				if(mesh.animation.GetClip("idle")!=null){
					// "idle" starts only when nothing is playing or "walk" is, so it never
					// interrupts other clips.
					if(!mesh.animation.isPlaying || mesh.animation.IsPlaying("walk")){
						if(!dead)
							mesh.animation.Play(anim);
					}
				}
				break;
			case "levite":
				if(mesh.animation.GetClip("levite")!=null && !dead)
					mesh.animation.Play(anim);
				break;
			case "invocation":
				if(mesh.animation.GetClip(anim)!=null && !mesh.animation.IsPlaying("invocation") && !mesh.animation.IsPlaying(anim))
					mesh.animation.Play(anim);
				break;
			default:
				// Other clips wait until "activate" has finished and are not restarted while
				// already playing.
				if(mesh.animation.GetClip(anim)!=null && !mesh.animation.IsPlaying("activate") && !mesh.animation.IsPlaying(anim))
					mesh.animation.Play(anim);
				break;
			}
		}
		}
	}
	void impact(Vector3 pos){
		Instantiate(lvlMng.impacts[0], pos, Quaternion.identity);
	}
	void go(){
		// Until this runs, target is null and move only plays idle.
		target = GameObject.FindGameObjectWithTag("Player");
	}
}
