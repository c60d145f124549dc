/*
 * A stationary boss that, after a 2-second wait, faces its target each frame and runs a laser
 * cycle. A sound warns 2 seconds before the cooldown ends. Then a preparation effect appears, and
 * an iTween rotation lasting half of lazerDuration calls shootBeams when it finishes. Teleports
 * are delayed too: a popEffect tween at the current point calls teleportNextPos when it completes.
 * Death, the life bar and animation choice follow the same pattern as boss1.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Stays on a TPPositions point facing the player and fires a laser every lazzersCD seconds. It is
/// hurt only by balls behind it, and each such hit but the last while life is above 0.3 teleports
/// it to the next point.
/// </summary>
public class boss2 : MonoBehaviour {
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
	public GameObject lazzersPreparation;
	public GameObject lazzers;
	private float lastLazzer;
	public float lazzersCD = 5;
	private bool shooting;
	public float lazerDuration;
	public GameObject popEffect;
	public Vector3[] TPPositions;
	private int currentTPPosition = 0;
	private SoundController sounds;
	// Use this for initialization
	void Start () {
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
		sounds = GameObject.Find("SoundController").GetComponent<SoundController>();
		// The boss starts at TPPositions[0], and each teleport advances one index.
		transform.position = TPPositions[currentTPPosition];
		playAnim("activate");
		startTimer = Time.time;
		collider.isTrigger = false;
		if(lvlMng.difficulty == 1){
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!lvlMng.paused && Time.time - startTimer > waitTimer && !dead && lvlMng.isPlaying){
			playAnim("idle");
			// target is dereferenced here, so go must have run before the wait ends. Skipping
			// rotation while shooting keeps the beam's aim.
			if(!shooting)
				transform.LookAt(target.transform);
			shootLazzers();
		}
		if(dead && Time.time - deathTime>3)
			lvlMng.win(transform);
	}
	void OnGUI(){
		if(!dead){
			Vector3 bossPos = Camera.main.WorldToScreenPoint(transform.position);
			Rect r = new Rect(bossPos.x-Screen.width*0.07f, (Screen.height*0.86f)-(int)bossPos.y, Screen.width*0.12f, Screen.height*0.045f);
			GUI.DrawTexture(new Rect(r.x, r.y, r.width, r.height), lifeBarBack);
			GUI.DrawTexture(new Rect(r.x+r.width*0.26f, r.y+r.height*0.21f, r.width*0.73f*currentLife, r.height*0.50f), lifeBarFull, ScaleMode.ScaleAndCrop);
		}
	}
	void OnCollisionEnter(Collision other){
		OnTriggerEnter(other.collider);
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
		if(other.gameObject.CompareTag("Player") && !dead){
			lvlMng.loseLife(1);
			float bounceX = 0.0f;
			float bounceZ = 0.0f;
			// The push runs along the axis where the player is farther off, by 0.05/(offset+0.01),
			// with the 0.01 keeping the divisor nonzero at offset 0. An offset of 0.5 gives about
			// 0.098 units; an offset of 0.1 gives about 0.45, so closer players are pushed harder.
			if(Mathf.Abs(other.transform.position.x - transform.position.x) > Mathf.Abs(other.transform.position.z - transform.position.z))//si il est plus à l'est ou ouest
				bounceX = 0.05f/(other.transform.position.x - transform.position.x + 0.01f);
			else
				bounceZ = 0.05f/(other.transform.position.z - transform.position.z + 0.01f);
			other.transform.Translate(new Vector3(bounceX, 0, bounceZ), Space.World);
		}
	}
	void OnCollisionExit(Collision other){
		OnTriggerExit(other.collider);
	}
	
	void OnTriggerExit(Collider other){
	}
	void ballHit(){
		print("hit");
		// A ball in front still spawned an impact in OnTriggerEnter but does no damage.
		if(!ballBehindBoss()) return;
		// Uses life from before this hit: with 5 hits to kill, the 4th hit (life 0.4) still
		// teleports. The killing hit never does.
		if(Time.time-lastHit > 2 && currentLife > 0.3f && hitByBall+1 < hitsToDestroy){
			// This needs an entry at currentTPPosition+1. The effect at the current point grows to
			// scale 1 over 1.5 seconds, then calls teleportNextPos, so the move happens 1.5
			// seconds after the hit.
			Instantiate(popEffect, TPPositions[currentTPPosition+1], Quaternion.identity);
			GameObject effect = Instantiate(popEffect, TPPositions[currentTPPosition], Quaternion.identity) as GameObject;
			Hashtable iTweenHashTable = new Hashtable();
			iTweenHashTable.Add("time", 1.5f);
			iTweenHashTable.Add("onComplete", "teleportNextPos");
			iTweenHashTable.Add("onCompleteTarget", gameObject);
			iTweenHashTable.Add("scale", new Vector3(1,1,1));
			iTween.ScaleTo(effect,iTweenHashTable);
		}
		// lastHit is not updated on the killing hit, and it gates both the teleport above and the
		// damage here.
		if (Time.time-lastHit > 2 ){//pour pas que la balle le tue trop vite
			hitByBall++;
			float hitsLeft = hitsToDestroy-hitByBall;
			// With 5 hits and 2 taken, life is 3/5 = 0.6.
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
	void teleportNextPos(){
		currentTPPosition++;
		// Objects tagged lazzer are moved along so active beams follow the boss.
		transform.position = TPPositions[currentTPPosition];
		transform.LookAt(target.transform);
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("lazzer")){
			go.transform.position = TPPositions[currentTPPosition];
		}
	}
	void shootLazzers(){
		// lastLazzer starts at 0, so the first warning comes at lazzersCD-2 seconds of game time.
		// From then on PlaybossTarget is called every frame until the shot.
		if(Time.time - lastLazzer > lazzersCD - 2)
			sounds.PlaybossTarget();
		if(Time.time - lastLazzer > lazzersCD){
			GameObject prepa = Instantiate(lazzersPreparation, transform.position, transform.localRotation) as GameObject;
			prepa.GetComponent<destroyAfter>().timeBeforeDestruct = lazerDuration/2;
			// Parenting keeps the preparation effect on the boss; it is destroyed after half of
			// lazerDuration.
			prepa.transform.parent = transform;
			Hashtable tweenHash = new Hashtable();
			tweenHash.Add("time", lazerDuration/2);
			tweenHash.Add("oncomplete", "shootBeams");
			// iTween sends oncomplete to the tweened gameObject, so shootBeams fires after
			// lazerDuration/2 seconds.
			iTween.RotateTo(gameObject, tweenHash);
			lastLazzer = Time.time;
			shooting = true;
		}
		// shooting stays true for both halves plus 0.5 seconds, e.g. 2.5 seconds for a
		// lazerDuration of 2.
		if(Time.time - lastLazzer > lazerDuration+0.5f)
			shooting = false;
	}
	void shootBeams(){
		// The boss may have died during the rotation tween.
		if(!dead){
			sounds.PlaybossLazzers();
			GameObject laz = Instantiate(lazzers, transform.position, transform.localRotation) as GameObject;
			laz.GetComponent<destroyAfter>().timeBeforeDestruct = lazerDuration/2;
			playAnim("laser");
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
		// Beams are removed only if a shot was in progress.
		if(shooting){
			foreach(GameObject go in GameObject.FindGameObjectsWithTag("lazzer")){
				Destroy(go);
			}
		}
		transform.Translate(Vector3.up * 0.2f);
		playAnim("destruction");
		// dead is set last so the destruction animation still plays.
		dead = true;
	}
	void playAnim(string anim){
		if(!dead){
		foreach(Transform mesh in transform){
			switch(anim){
			case "walk":
				if((mesh.animation.GetClip("walk")!=null && mesh.animation.GetClip("degats") == null) || mesh.animation.GetClip("degats") != null && !mesh.animation.IsPlaying("degats"))
					mesh.animation.CrossFade(anim);
				break;
			case "idle":
				if(mesh.animation.GetClip("idle")!=null){
					// "idle" only starts when no clip is playing or "walk" is, so laser and hurt
					// clips are not cut off.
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
				if(mesh.animation.GetClip(anim)!=null && !mesh.animation.IsPlaying("activate") && !mesh.animation.IsPlaying(anim))
					mesh.animation.Play(anim);
				break;
			}
		}
		}
	}
	/// <summary>
	/// This is true only when an object named backColliderCheck exists and its world-space renderer
	/// bounds contain the ball. Without that object, no hit ever counts.
	/// </summary>
	public bool ballBehindBoss(){
		GameObject ball = GameObject.FindGameObjectWithTag("ball");
		GameObject backColliderCheck = GameObject.Find("backColliderCheck");
		if(backColliderCheck!=null){
			if(backColliderCheck.renderer.bounds.Contains(ball.transform.position)){
				return true;
			}
			else{
				return false;
			}
		}
		return false;
	}
	void impact(Vector3 pos){
		Instantiate(lvlMng.impacts[0], pos, Quaternion.identity);
	}
	void go(){
		target = GameObject.FindGameObjectWithTag("Player");
	}
}
