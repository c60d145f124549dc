/*
 * Central audio player that survives scene loads and routes every game sound to one of three
 * AudioSources: ambiance/music, one-shot effects, and a single-clip enemy/boss channel. Callers
 * invoke the public Play methods by name; each effect method plays its inspector-assigned clip on
 * the matching source. Pause and resume are paired per source through saved playback times, and
 * the muted flag stops the ambiance and boss-target methods from raising the volume again while
 * muted.
 */
using UnityEngine;
using System.Collections;

public class SoundController : MonoBehaviour
{
	//audio sources
	private AudioSource audioAmbianceSource;
	private AudioSource audioFXSource;
	private AudioSource audioEnemies;

	//ambiance vector
	public AudioClip[] ambiances ;
	public AudioClip ambianceMenu;
	public AudioClip ambianceBoss ;

	//FX sounds
	public AudioClip explosionBlock;
	public AudioClip ballCollideBlock;
	public AudioClip fissureBlock;
	public AudioClip blockPlayerCollision;
	public AudioClip loseLife;
	public AudioClip gameOver;
	public AudioClip levelWin;
	public AudioClip cubeRotating;
	public AudioClip enemyExplode;
	public AudioClip bossTouched;
	public AudioClip bossLazzers;
	public AudioClip bossDeath;
	public AudioClip freezeBall;
	public AudioClip multiBall;
	public AudioClip fireBall;
	public AudioClip shockBall;
	public AudioClip explosionShockBall;
	public AudioClip lifeWin;
	public AudioClip exitBlock;
	public AudioClip teleportBlock;
	public AudioClip movableBlock;
	public AudioClip hardBlock;
	public AudioClip switchCamera;
	public AudioClip bipMenu;
	public AudioClip bossTarget;
	public AudioClip warning;
	public AudioClip splashLorvevik;
	public AudioClip splash3Dduo;

	/// <summary>
	/// Set only by mute; read by the methods that would otherwise restore volume to 1.
	/// </summary>
	bool muted;
	
	/// <summary>
	/// Playback positions in seconds saved by the stop methods and reapplied by the matching resume
	/// methods; they start at 0 if no pause has happened yet.
	/// </summary>
	float currentMusicTime;
	float currentFxTime;
	float currentEnemiesTime;
	

	void Awake()
	{
		// Keeps this object alive across scene changes, so the sources looked up in Start must
		// also persist or the references go stale.
		DontDestroyOnLoad(this);

	}

	// Use this for initialization
	void Start () {

		// Sources are found by GameObject name, so those three objects must exist when Start runs;
		// until then every method that touches a source would throw.
		audioAmbianceSource = GameObject.Find("SoundAmbianceSource").GetComponent<AudioSource>();
		audioFXSource = GameObject.Find("SoundFXSource").GetComponent<AudioSource>();
		audioEnemies = GameObject.Find("SoundEnemies").GetComponent<AudioSource>();



	}

	public void stopAllAudioSources(){
		audioFXSource.Stop();
		audioAmbianceSource.Stop();
		audioEnemies.Stop();
	}

	public void stopCurrentFx(){

		// Pauses rather than stops, so resumeFX can continue from currentFxTime.
		if(audioFXSource.isPlaying){
			currentFxTime = audioFXSource.time;
			audioFXSource.Pause();
		}
		
	}
	public void stopCurrentMusic(){

		if(audioAmbianceSource.isPlaying){
			this.currentMusicTime =  audioAmbianceSource.time;
			audioAmbianceSource.Pause();
		}
	}
	
	public void stopCurrentEnemiesFx(){
		
		if(audioEnemies.isPlaying){
			currentEnemiesTime = audioEnemies.time;
			audioEnemies.Pause();
		}		
	}
	
	public void resumeFX(){

		// Seeks back to the saved time before playing; a source with no clip assigned is left
		// alone.
		if(audioFXSource.clip != null){
			audioFXSource.time = this.currentFxTime;
			audioFXSource.Play();
		}
	}
	
	public void resumeMusic(){

		if(audioAmbianceSource.clip != null){
			audioAmbianceSource.time = this.currentMusicTime;
			audioAmbianceSource.Play();
		}
	}
	
	public void resumeEnemies(){
		
		if(audioEnemies.clip != null){
			audioEnemies.time = this.currentEnemiesTime;
			audioEnemies.Play();
		}
	}

	/// <summary>
	/// Volume is binary here: 0 when muted, full 1 otherwise, applied to all three sources at once.
	/// </summary>
	public void mute(bool ismute){
		this.muted=ismute;
		if(ismute){

			audioAmbianceSource.volume = 0f;
			audioFXSource.volume = 0f;
			audioEnemies.volume = 0f;



		}else{
			audioAmbianceSource.volume = 1f;
			audioFXSource.volume = 1f;
			audioEnemies.volume = 1f;


		}
		
	}
	
	//AMBIANCE
	
	
	public void PlayAmbiance(int world){

		
		fadeOut();
		// Worlds 18, 19 and 20 reuse world 2's track; otherwise world is 1-based, so world 1 uses
		// ambiances[0] and any world outside 1..ambiances.Length throws.
		if(world == 18 || world == 19 || world == 20)
			world = 2;
		
		// The track is not restarted if the requested clip is already loaded.
		if(audioAmbianceSource.clip != ambiances[world-1]){
			audioAmbianceSource.clip = ambiances[world-1];
			audioAmbianceSource.Play();
			if(!muted){
				audioAmbianceSource.volume = 1f;
			}
		}
		
	}
	
	public void PlayMenuAmbiance(){
		if(audioAmbianceSource.clip != ambianceMenu)
		{
			fadeOut();
			
			audioAmbianceSource.clip = ambianceMenu;
			if(!muted){
				audioAmbianceSource.volume = 1f;
			}
			audioAmbianceSource.Play();
		}
		
		
	}


	public void playBossAmbiance(){
		fadeOut();
		
		// Unlike the other ambiance methods, always restarts, even when the boss track is already
		// loaded.
		audioAmbianceSource.clip = ambianceBoss;
		if(!muted){
			audioAmbianceSource.volume = 1f;
		}
		audioAmbianceSource.Play();
		
	}
	
	//FX SOUNDS
	
	public void PlayexplosionBlock(){
		
		audioFXSource.PlayOneShot(explosionBlock);
	}
	
	public void PlayballCollideBlock(){
		
		audioFXSource.PlayOneShot(ballCollideBlock);
	}
	public void PlayfissureBlock(){
		
		audioFXSource.PlayOneShot(fissureBlock);
	}
	
	public void PlayblockPlayerCollision(){
		
		audioFXSource.PlayOneShot(blockPlayerCollision);
	}
	
	public void PlayloseLife(){
		
		audioFXSource.PlayOneShot(loseLife);
	}

	public void PlayWarning(){
		
		// The second argument scales the volume relative to the source's volume; 3.0 makes this
		// and the power-up sounds louder than the plain effects.
		audioFXSource.PlayOneShot(warning,3.0f);
	}
	
	public void PlaygameOver(){
		audioFXSource.PlayOneShot(gameOver);	
	}
	
	public void PlaylevelWin(){
		
		audioFXSource.PlayOneShot(levelWin);
		
	}
	
	public void PlaycubeRotating(){
		
		audioFXSource.PlayOneShot(cubeRotating);
		
	}
	
	public void PlayenemyExplode(){
		
		// The enemy channel holds one clip at a time; this replaces it and only calls Play when
		// the source is idle.
		audioEnemies.clip = this.enemyExplode;
		if(!audioEnemies.isPlaying){
			audioEnemies.Play();
		}
	}
	
	
	public void PlaybossTouched(){
		
		
		audioEnemies.clip = this.bossTouched;
		// Always restarts, unlike the explosion and lazzer sounds.
		audioEnemies.Play();
		
	}
	public void PlaybossLazzers(){
		
		audioEnemies.clip = this.bossLazzers;
		if(!audioEnemies.isPlaying){
			audioEnemies.Play();
		}
	}
	public void PlaybossDeath(){
		
		audioEnemies.clip = bossDeath;
		audioEnemies.Play();
	}
	
	public void PlayfreezeBall(){
		audioFXSource.PlayOneShot(freezeBall,3.0f);
	}
	
	public void PlaymultiBall(){
		audioFXSource.PlayOneShot(multiBall,3.0f);
	}
	public void PlayfireBall(){
		audioFXSource.PlayOneShot(fireBall,3.0f);
	}
	
	public void PlayshockBall(){
		audioFXSource.PlayOneShot(shockBall,3.0f);
	}
	
	public void PlayexplosionShockBall(){
		audioFXSource.PlayOneShot(explosionShockBall);
	}
	
	public void PlaylifeWin(){
		audioFXSource.PlayOneShot(lifeWin);	}
	
	public void PlayexitBlock(){
		audioFXSource.PlayOneShot(exitBlock);
	}
	
	public void PlayteleportBlock(){
		audioFXSource.PlayOneShot(teleportBlock);
	}
	public void PlaymovableBlock(){
		audioFXSource.PlayOneShot(movableBlock);
	}
	public void PlayhardBlock(){
		audioFXSource.PlayOneShot(hardBlock);
	}
	public void PlayswitchCamera(){
		audioFXSource.PlayOneShot(switchCamera);
	}
	
	public void PlaybipMenu(){
		audioFXSource.PlayOneShot(bipMenu);
	}

	public void PlaybossTarget(){

		// Keeps the current clip if it is already the target sound, and only starts playback when
		// the source is idle.
		if(audioEnemies.clip!=bossTarget){
			audioEnemies.clip = bossTarget;
		}
		if(!muted)audioEnemies.volume = 1f;
		if(!audioEnemies.isPlaying){
			audioEnemies.Play();
		}
	}
	public void PlayLorveVikplash(){
		
		// Splash clips go on the ambiance source and leave its volume unchanged.
		audioAmbianceSource.clip = splashLorvevik;
		audioAmbianceSource.Play();
		
	}
	
	public void PlaySplash3dduo(){
		
		audioAmbianceSource.clip = splash3Dduo;
		audioAmbianceSource.Play();
		
	}
	
	IEnumerator fadeOut(){


		// When run as a coroutine, sets all three volumes to 1.0, 0.8, 0.6, 0.4, 0.2, waiting 0.5
		// s after each, so it ends at 0.2 after 2.5 s.
		for(int i =5; i > 0; --i){
			
		audioAmbianceSource.volume = i*0.2f;
		audioEnemies.volume = i*0.2f;
		audioFXSource.volume = i*0.2f;
		
		yield return new WaitForSeconds(0.5f);	
		}
		
	}
	
	
	IEnumerator fadeIn(){
		// Steps all volumes through 0, 0.1, 0.2, 0.3, 0.4 at 0.5 s intervals, ending at 0.4 rather
		// than full volume.
		for(int i= 0; i < 5; ++i){
		audioAmbianceSource.volume = i*0.1f;

			audioEnemies.volume = i*0.1f;
			audioFXSource.volume = i*0.1f;
			
		yield return new WaitForSeconds(0.5f);}
		
	}
	
	
}
