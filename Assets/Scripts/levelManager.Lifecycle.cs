/*
 * Runs the game's level controller, which stays alive across scene loads. It reads the level list
 * from a text resource, starts asynchronous scene loads for normal and boss levels, and sets up
 * the grid, lives and camera once the scene arrives. During play, Update checks bonus keys against
 * per-type charges, watches for win, death and pause, and spawns enemies on a timer, while
 * FixedUpdate steps each ball. OnGUI draws the loading screen, the animated win/lose overlays and
 * the HUD, using rectangles that InitGUI recomputes from the screen size on every frame with no
 * level playing. bossLevel picks between the normal and boss paths throughout.
 */
using UnityEngine;
using System.Collections;

public partial class levelManager : MonoBehaviour
{
	public static int numberOfLevels = 80;
	public static int numberOfBosses = 8;

	/// <summary>
	/// Position and size of the editor window that OnGUI draws; GUI.Window returns the dragged
	/// rectangle, which is stored back here.
	/// </summary>
	Rect windowRect = new Rect (20, 20, 256, 512);

	/// <summary>
	/// Gates the per-frame call to checkBonuses in Update.
	/// </summary>
	public	bool					bonusActivated		= false;

	/// <summary>
	/// -1 during a normal level and the world number during a boss level; it keeps its initial 0
	/// until loadLevel or initLevel sets it.
	/// </summary>
	[HideInInspector] public int bossLevel = 0;
	[HideInInspector] public int playerLives;

	int		worldToLoad;
	[HideInInspector] public bool		focusPlayer	= false;

	string[] listProducts = new string[1];
	string blockList;

	/// <summary>
	/// Floors the aspect ratio to one decimal and maps it to a layout key; 1920x1080 gives 1.777…,
	/// then 17.77 floored to 17, then 1.7, so "16/9". If no ratio matches, resMode keeps whatever
	/// value it already had.
	/// </summary>
	private void	Awake()
	{	
		if ((Mathf.Floor((float)Screen.width/(float)Screen.height * 10.0f)/ 10.0f) == 1.7f) {
			resMode = "16/9";
		} if ((Mathf.Floor((float)Screen.width/(float)Screen.height * 10.0f)/ 10.0f) == 1.3f) {
			resMode = "4/3";
		} if ((Mathf.Floor((float)Screen.width/(float)Screen.height * 10.0f)/ 10.0f) == 1.6f) {
			resMode = "16/10";
		} if ((Mathf.Floor((float)Screen.width/(float)Screen.height * 10.0f)/ 10.0f) == 1.5f) {
			resMode = "3/2";
		} if ((Mathf.Floor((float)Screen.width/(float)Screen.height * 10.0f)/ 10.0f) == 1.4f) {
			resMode = "1/4";
		}
	}

	void Start ()
	{
		// Keeps this object across scene changes, so OnLevelWasLoaded can set up each scene that
		// loadLevel starts.
		DontDestroyOnLoad(this);
		blockList = (Resources.Load ("levels") as TextAsset).text;
		// Splits the comma-separated resource text into levelsContent.
		loadLevelFile ();

		//bonus
		activeBonuses = new Hashtable ();
		availableBonuses = new Hashtable ();
		deletableBonuses = new Hashtable ();
		// Each bonus type starts with three charges, which Update spends one at a time.
		availableBonuses.Add (bonus.bonusName.fireball, 3);
		availableBonuses.Add (bonus.bonusName.multiball, 3);
		availableBonuses.Add (bonus.bonusName.electric, 3);
		availableBonuses.Add (bonus.bonusName.score, 3);
		availableBonuses.Add (bonus.bonusName.shockWave, 3);

		repops = new ArrayList();

		Time.timeScale = 1f;

		sounds = GameObject.Find ("SoundController").GetComponent<SoundController> ();

		if(PlayerData.mute)
			muteSound ();

		texts = GameObject.Find ("Texts-FR").GetComponent<Texts> ();
		tuto = tutoPrefab.GetComponent <TutoManager> ();
		Debug.Log (texts);

		// Set unconditionally on every start, so any stored value for this key is overwritten.
		PlayerPrefs.SetInt ("alternateMove", 1);

		listProducts[0] = "TITANFULL_inapp01";
	}

	/// <summary>
	/// Polled by Update while isBuyingFreemium is set; once the store reports the product as
	/// bought, the flag is saved to PlayerPrefs and polling stops.
	/// </summary>
	void unlockFreemium() {
		if (InAppBilling.isPurchased (listProducts [0])) {
			PlayerPrefs.SetString ("FreemiumBuy", "true");
			isBuyingFreemium = false;
		}
	}

	void Update ()
	{
		if (isBuyingFreemium)
			unlockFreemium ();
		if (!isPlaying) 
		{
			// Rebuilds the GUI rectangles each frame while no level is playing, so they follow any
			// screen size change before play starts.
			InitGUI ();
		} 
		else {
			// Each bonus fires only with a charge left, its key or joystick button held, and no
			// bonus of that type already active. The active check stops a held key from spending a
			// charge every frame.
			if ((int)availableBonuses [bonus.bonusName.shockWave] > 0) {
				if (Input.GetKey (KeyCode.Alpha4) || Input.GetKey (KeyCode.JoystickButton1)) {
					if (!activeBonuses.ContainsKey (bonus.bonusName.shockWave)) {
						addBonus (shockWave.GetComponent<bonus> ());
						removeAvailableBonus (bonus.bonusName.shockWave);
						tuto.tryAddTuto (enumTuto.Shockball);
					}
				}
			} if ((int)availableBonuses [bonus.bonusName.score] > 0) {
				if (Input.GetKey (KeyCode.Alpha5) || Input.GetKey (KeyCode.JoystickButton0)) {
					if (!activeBonuses.ContainsKey (bonus.bonusName.score)) {
						addBonus (score.GetComponent<bonus> ());
						removeAvailableBonus (bonus.bonusName.score);
						tuto.tryAddTuto (enumTuto.Freezeball);
					}
				}
			} if ((int)availableBonuses [bonus.bonusName.multiball] > 0) {
				if (Input.GetKey (KeyCode.Alpha2) || Input.GetKey (KeyCode.JoystickButton2)) {
					if (!activeBonuses.ContainsKey (bonus.bonusName.multiball)) {
						addBonus (multiball.GetComponent<bonus> ());
						removeAvailableBonus (bonus.bonusName.multiball);
						tuto.tryAddTuto (enumTuto.Multiball);
					}
				}
			} if ((int)availableBonuses [bonus.bonusName.electric] > 0) {
				if (Input.GetKey (KeyCode.Alpha1) || Input.GetKey (KeyCode.JoystickButton5)) {
					if (!activeBonuses.ContainsKey (bonus.bonusName.electric)) {
						addBonus (electric.GetComponent<bonus> ());
						removeAvailableBonus (bonus.bonusName.electric);
						tuto.tryAddTuto (enumTuto.Electricball);
					}
				}
			} if ((int)availableBonuses [bonus.bonusName.fireball] > 0) {
				if (Input.GetKey (KeyCode.Alpha3) || Input.GetKey (KeyCode.JoystickButton4)) {
					if (!activeBonuses.ContainsKey (bonus.bonusName.fireball)) {
						addBonus (fireball.GetComponent<bonus> ());
						removeAvailableBonus (bonus.bonusName.fireball);
						tuto.tryAddTuto (enumTuto.Fireball);
					}
				}
			}
			// A queued panel shows once the one on screen is closed (closing ends the semi-pause).
			if (!semiPaused)
				tuto.DisplayTutoList ();
			if (bonusActivated) {
				checkBonuses ();
			}

			// The timer counts only while some bonus other than shockwave is active; it resets as
			// soon as none is active or only shockwave is.
			if (activeBonuses.Keys.Count == 0 || (activeBonuses.Keys.Count == 1 && activeBonuses.ContainsKey (bonus.bonusName.shockWave))) {
				totalBonusTime = 0f;
			} else {
				totalBonusTime += Time.deltaTime;
				// Once past 60 s, the achievement is posted again on every following frame until
				// the timer resets.
				if (totalBonusTime > 60f) {
					Achievements.postAchievement (Achievements.AchievementName.sameBonus1min.ToString(), 100, texts.sameBonus1min);
				}
			}
			//pop extra blocks
			if (getCurrentLevel ().enableEnemies) {
				checkEnemyPop ();
			}

			// A normal level is won when the BlocksToWin container has no children left.
			if(bossLevel == -1)//win condition when not boss
			{
				GameObject blocksToWin = GameObject.Find("BlocksToWin");
				if(blocksToWin.transform.GetChildCount() == 0)
				{
						win(GameObject.FindGameObjectWithTag("Player").transform);
				}
			}

			//if no more lives and level has started a little while ago
			if (Time.time - levelStartTime > 2f && playerLives <= 0) 
			{
				death ();
			}

			//hyper bug fix
			if (GameObject.FindGameObjectWithTag ("Player") != null) {
				if (GameObject.FindGameObjectWithTag ("Player").transform.position.x > 165f) {
					win (GameObject.FindGameObjectWithTag ("Player").transform);
				}
			}

			//key controls
			if (cInput.GetKeyUp ("Pause")) 
			{
				pause ();
			}

			if(chronoPaused)
			{
				freezeTime();
			}

			// Repops run only on boss levels (bossLevel > 0) and are held back while paused.
			if(!paused && bossLevel >0)
			{
				 checkRepops();
			}
		}
	}

	//called every fixedTime !!! needed for proper physics
	void FixedUpdate()
	{
		// Ball movement is driven from here at the physics rate instead of from each ball's own
		// update.
		GameObject[] balls = GameObject.FindGameObjectsWithTag ("ball");
		foreach ( GameObject ball in balls) {
			if (ball != null) {
				(ball.GetComponent ("ballMove") as ballMove).BallUpdate ();
			}
		}
	}

	void initLevel ()
	{
		sounds.PlaybipMenu();

		// Level numbers are 1-based and the grid index is 0-based.
		int[,] lines = generateLevelGrid (getCurrentLevel ().num - 1);
		if (lines != null)
			getCurrentLevel ().instanciateLevel (lines);

		focusPlayer = true;
		//make the camera adjust itself
		Camera.main.SendMessage ("init");

		isPlaying = true;

		// Levels 1, 11, 22, 33… in easy mode start with a flat 9 lives, because num % 11 is 0 for
		// them. Other levels raise the lives to at least the table value for their level; a higher
		// carried-over count is kept.
		if (getCurrentLevel().num > 1 && (getCurrentLevel().num % 11 > 0 || difficulty == 1)) {

			if (difficulty == 0) {
				if (playerLives < PlayerData.lives [getCurrentLevel ().num - 1]) {
					playerLives = PlayerData.lives [getCurrentLevel ().num - 1];
				} if (playerLives <= 0) {
					playerLives = PlayerData.lives [getCurrentLevel ().num - 1];
				}
			} else {
				if (playerLives < PlayerData.livesHM [getCurrentLevel ().num - 1]) {
					playerLives = PlayerData.livesHM [getCurrentLevel ().num - 1];
				} if (playerLives <= 0) {
					playerLives = PlayerData.livesHM [getCurrentLevel ().num - 1];
				}
			}
		} else
			playerLives = 9;
		
		levelStartTime = Time.time;
		chronoPaused = false;

		// Stores 5 % of the winning blocks, rounded up; 47 blocks gives 2.35, so 3.
		lastBlockCount = Mathf.CeilToInt (GameObject.Find ("BlocksToWin").transform.childCount * 0.05f);

		GameObject[] blobs = GameObject.FindGameObjectsWithTag("shadowBlob");
		foreach (GameObject blob in blobs) {
			blob.renderer.enabled = false;
		}

		// Marks a normal level for the win check in Update, whatever loadLevel set.
		bossLevel = -1;

		// These three levels start with one enemy right away, on top of any timed spawns.
		if (getCurrentLevel ().num == 31 || getCurrentLevel ().num == 36 || getCurrentLevel ().num == 60)
			popEnemy ();

		//buying level for full access
		if (getCurrentLevel ().num == 12) {
			// The purchase prompt is armed only on level 12; any other level clears it.
			if (isFreemium && PlayerPrefs.GetString ("FreemiumBuy") == "false") {
				isBuyingFreemium = true;
			}
		} else {
			isBuyingFreemium = false;
		}

	}

	void initBoss()
	{
		sounds.PlaybipMenu();

		int[,] lines = getCurrentLevel ().getBossGrid (bossLevel);
		if (lines != null)
			getCurrentLevel ().instanciateLevel (lines);

		//make the camera adjust itself
		Camera.main.SendMessage ("init");

		isPlaying = true;

		if (difficulty == 0) {
			// Boss numbers start at 1000 and each world has ten levels, so boss 1003 reads the
			// lives entry at index 30. Lives are only ever raised here, with no floor of 9.
			if (playerLives < (PlayerData.lives [(getCurrentLevel ().num - 1000) * 10])) {
				playerLives = PlayerData.lives [(getCurrentLevel ().num - 1000) * 10];
			}
		} else {
			if (playerLives < (PlayerData.livesHM [(getCurrentLevel ().num - 1000) * 10])) {
				playerLives = PlayerData.livesHM [(getCurrentLevel ().num - 1000) * 10];
			}
		}

		levelStartTime = Time.time;
		chronoPaused = false;
	}

	public level getCurrentLevel()
	{
		if(currentLevel != null)
			return (currentLevel.GetComponent("level") as level);
		else
			return null;
	}

	public void loadLevel(int level, int worldToLoad)
	{
		won = false;

		// Numbers from 1000 up are boss levels; below that, the number is the 1-based index into
		// levels.
		if(level < 1000)//normal level
		{
			// The intro scene plays only once per session, and only for level 1 of world 1 in easy
			// mode; after that, level 1 loads its world scene directly.
			if (level == 1 && worldToLoad == 1 && !introPlayed && difficulty == 0) {
				introPlayed = true;
				async = Application.LoadLevelAsync ("intro");
				this.worldToLoad = worldToLoad;
				currentLevel = levels [level - 1];
				bossLevel = -1;
			} else {
				async = Application.LoadLevelAsync ("world" + worldToLoad);

				this.worldToLoad = worldToLoad;
				currentLevel = levels [level - 1];

				bossLevel = -1;
			}
		}
		else//boss level
		{
			// For bosses, only the world number picks the scene and bossLevels entry; the level
			// argument decides the branch and nothing else.
			async = Application.LoadLevelAsync("boss"+worldToLoad);

			this.worldToLoad = worldToLoad;
			bossLevel = worldToLoad;
			currentLevel = bossLevels[worldToLoad - 1];
		}

	}

	/// <summary>
	/// Turns a level number inside the current world into a global one; world 3, level 4 gives (3 -
	/// 1) * 10 + 4 = 24. A boss number like 1000 becomes 1003, which takes the boss branch above.
	/// Nothing happens while worldToLoad is 0 or below.
	/// </summary>
	public void loadLevel(int level)
	{
		if(worldToLoad > 0)
		{
			if(level < 1000)//normal level
			{
				loadLevel ((worldToLoad - 1) * 10 + level, worldToLoad);
			}
			else//boss level
			{
				loadLevel (level + worldToLoad, worldToLoad);
			}
		}
	}

	public void setWorld(int world)
	{
		worldToLoad = world;
	}

	public int getWorld()
	{
		return worldToLoad;
	}

	//when a level is load, initialise the level and the camera
	void OnLevelWasLoaded(int world)
	{
		if(Application.loadedLevelName != "Menus" && Application.loadedLevelName != "outro" && Application.loadedLevelName != "credits")
		{
			// bossLevel is -1 on normal levels, so the boss ambiance plays only when it is
			// positive.
			if(bossLevel <= 0)
			{

			sounds.PlayAmbiance(world);
			}
			else
			{
				sounds.playBossAmbiance();
			}

			//normal level
			if(bossLevel == -1 && worldToLoad == world)
				initLevel();

			//boss
			if(bossLevel > 0)
				initBoss();

			// These flags are cleared on each gameplay scene load, so they never carry over from
			// the previous level.
			multiballActive = false;
			shockWaveAvailable = false;
		}
	}

	public void quitLevel()
	{
		// end runs before the menu load starts, while the level's objects still exist.
		end();
		async = Application.LoadLevelAsync ("Menus");
		isPlaying = false;
	}

	public void loadLevelFile()
	{
		if(blockList != null)
			levelsContent = blockList.Split(new char[] { ',' });
	}

    public void setDifficultyEasy()
	{
		PlayerData.isHardMode = false;
		difficulty = 0;
	}

	public void setDifficultyHard()
	{
		PlayerData.isHardMode = true;
		difficulty = 1;
	}

	void checkEnemyPop()
	{
		// Rolls once per ennemyCoolDown seconds; an enemy spawns when Random.value exceeds
		// ennemyPopChance, so a chance of 0.7 gives a 30 % spawn rate. The timer restarts whether
		// or not one spawned.
		if (Time.time - lastPopedEnemy > ennemyCoolDown) {//add enemy blocks
			if(Random.value > ennemyPopChance)
			{
				popEnemy();
			}
			lastPopedEnemy = Time.time;
		}
	}

	void popEnemy()
	{
		Vector3 pos = GameObject.FindGameObjectWithTag("Player").transform.position;
		float dist = 12f;
		float distMini = 9f;

		float xPos = pos.x;
		// Redraws until each axis offset is between 9 and 12 units from the player. Since x starts
		// equal to the player's position, at least one draw always happens.
		while(xPos < pos.x + distMini && xPos > pos.x - distMini)
			xPos = Random.Range(pos.x-dist, pos.x+dist);
		float zPos = pos.z;
		while(zPos < pos.z + distMini && zPos > pos.z - distMini)
			zPos = Random.Range(pos.z-dist, pos.z+dist);
		GameObject popedBlock = Instantiate(enemyBlock, new Vector3(xPos, 0f, zPos), Quaternion.identity) as GameObject;
		(popedBlock.GetComponent("enemy") as enemy).target = GameObject.FindGameObjectWithTag("Player");
	}
	//display GUI
	private void InitGUI()
	{
		//loadingScreen
		loadingScreenRect = new Rect(0f,0f, Screen.width, Screen.height);
		// All rectangles scale with the screen; the HUD parts are laid out as fractions of
		// guiRect.
		loadingTextRect = new Rect(Screen.width*0.3f,Screen.height*0.6f, Screen.width*0.4f, Screen.height*0.2f);

		guiRect = new Rect(Screen.width*0f, Screen.height*0f, Screen.width*0.35f, Screen.height*0.17f);
		lifeCrossRect = new Rect(guiRect.x + guiRect.width * 0.05f, guiRect.y + guiRect.height * 0.2f, guiRect.width * 0.2f, guiRect.height * 0.6f);
		timeToDisplayRect = new Rect(guiRect.x + guiRect.width * 0.53f, guiRect.y + guiRect.height * 0.73f, guiRect.width * 0.25f, guiRect.height * 0.25f);
		levelNameRect = new Rect(guiRect.x + guiRect.width * 0.63f, guiRect.y + guiRect.height * 0.14f, guiRect.width * 0.3f, guiRect.height * 0.2f);
		bossNameRect = new Rect(guiRect.x + guiRect.width * 0.63f, guiRect.y + guiRect.height * 0.14f, guiRect.width * 0.25f, guiRect.height * 0.2f);
		shockWaveRect = new Rect(Screen.width * 0.45f, Screen.height * 0.01f, Screen.height * 0.2f, Screen.height * 0.2f);

		barsRect = new Rect(Screen.width*0.33f, Screen.height*0.7f, Screen.width*0.3f, Screen.height*0.29f);

		bonusRect = new Rect(guiRect.x + guiRect.width*0.05f, guiRect.height, Screen.width*0.33f, Screen.height*0.33f);
		bonusRectTouch = new Rect(Screen.width*0.40f, Screen.height*0.02f, Screen.width*0.06f, Screen.height*0.1f);

		aimantRect = new Rect(Screen.width - (Screen.width*0.17f), Screen.height*0.76f, Screen.width*0.15f, Screen.height*0.2f);

		upsellRect = new Rect (0f, 0f, Screen.width, Screen.height);
		freemiumAlreadyBought = new Rect (Screen.width * 0.01f, Screen.height - (Screen.height / 10), Screen.width * 0.18f, Screen.height / 10);
		freemiumQuit = new Rect(Screen.width - (Screen.width * 0.05f), Screen.height * 0.001f, Screen.width * 0.05f, Screen.width * 0.05f);

			if (resMode == "16/9") {
				// Bonus buttons use Screen.width for both sides so they stay square on any ratio.
				// Only their vertical spots change with resMode; 3/2 and 1/4 take the nearest
				// ratio's spots.
				fireballRect = new Rect (Screen.width - (Screen.width * 0.234f), Screen.height * 0.565f, Screen.width * 0.06f, Screen.width * 0.06f);
				multiballRect = new Rect (Screen.width - (Screen.width * 0.2811f), Screen.height * 0.68f, Screen.width * 0.06f, Screen.width * 0.06f);
				shockballRect = new Rect (Screen.width - (Screen.width * 0.1633f), Screen.height * 0.50f, Screen.width * 0.06f, Screen.width * 0.06f);
				glaceballRect = new Rect (Screen.width - (Screen.width * 0.0787f), Screen.height * 0.52f, Screen.width * 0.06f, Screen.width * 0.06f);
				elecballRect = new Rect (Screen.width - (Screen.width * 0.2882f), Screen.height * 0.85f, Screen.width * 0.06f, Screen.width * 0.06f);
			} if (resMode == "4/3" || resMode == "1/4") {
				fireballRect = new Rect (Screen.width - (Screen.width * 0.234f), Screen.height * 0.679f, Screen.width * 0.06f, Screen.width * 0.06f);
				multiballRect = new Rect (Screen.width - (Screen.width * 0.2811f), Screen.height * 0.763f, Screen.width * 0.06f, Screen.width * 0.06f);
				shockballRect = new Rect (Screen.width - (Screen.width * 0.1633f), Screen.height * 0.633f, Screen.width * 0.06f, Screen.width * 0.06f);
				glaceballRect = new Rect (Screen.width - (Screen.width * 0.0787f), Screen.height * 0.643f, Screen.width * 0.06f, Screen.width * 0.06f);
				elecballRect = new Rect (Screen.width - (Screen.width * 0.2882f), Screen.height * 0.882f, Screen.width * 0.06f, Screen.width * 0.06f);
			} if (resMode == "16/10" || resMode == "3/2") {
				fireballRect = new Rect (Screen.width - (Screen.width * 0.234f), Screen.height * 0.615f, Screen.width * 0.06f, Screen.width * 0.06f);
				multiballRect = new Rect (Screen.width - (Screen.width * 0.2811f), Screen.height * 0.72f, Screen.width * 0.06f, Screen.width * 0.06f);
				shockballRect = new Rect (Screen.width - (Screen.width * 0.1633f), Screen.height * 0.56f, Screen.width * 0.06f, Screen.width * 0.06f);
				glaceballRect = new Rect (Screen.width - (Screen.width * 0.0787f), Screen.height * 0.57f, Screen.width * 0.06f, Screen.width * 0.06f);
				elecballRect = new Rect (Screen.width - (Screen.width * 0.2882f), Screen.height * 0.87f, Screen.width * 0.06f, Screen.width * 0.06f);
			}

		// Uses Screen.width for both its vertical offset and its size, so the arc stays square.
		arcBonusRect = new Rect (Screen.width - (Screen.width * 0.3027f), Screen.height - (Screen.width * 0.285f), Screen.width * 0.41f, Screen.width * 0.41f);
	

	}

	void OnGUI ()
	{
		// The loading screen covers everything until the async load reports full progress.
		if(async != null && async.progress < (1.0f))
		{
			GUI.DrawTexture(loadingScreenRect, loadindScreen);
			GUI.Label (loadingTextRect, texts.loading, GUITextsStyleFat);
		} else {
			if(over)
			{
				if(winScreen || loseScreen)
				{
					Matrix4x4 mat = GUI.matrix;
					// factor goes from 0.01 to 1 over the first second after endTime.
					float factor = (Time.time - endTime) / 1f;
					if(factor > 1f)
						factor = 1f;
					else if(factor < 0.01)
						factor = 0.01f;
					Vector2 pivot = new Vector2(Screen.width/2, Screen.height/2);
					float lowLimit = 0.6f;
					// Below 0.6, the dark background is squashed vertically by (factor/0.6)^0.75
					// to open it up. The saved matrix is restored so the scaling does not reach
					// the panel.
					if(factor < lowLimit)
						GUIUtility.ScaleAroundPivot(new Vector2(1f, Mathf.Pow(factor / lowLimit, 0.75f)), pivot);
					
					GUI.DrawTexture(new Rect(0f,0f, Screen.width, Screen.height), bgFilter);
					GUI.matrix = mat;
					
					float factorShift = 0.1f;
					
					if(factor > factorShift)
					{

						if(factor < 1f)
						{
							// The panel shows after 0.1 and grows by the tenth power; at 0.55 the
							// scale is 0.5^10 ≈ 0.001, and at 0.91 it is about 0.35, so it pops up
							// late in the second.
							factor = Mathf.Pow((factor-factorShift) / (1-factorShift), 10f);
							GUIUtility.ScaleAroundPivot(new Vector2(factor, factor), pivot);
						}

						if(winScreen)
							displayVictoryScreen();

						if(loseScreen)
							displayDefeatScreen();

						GUI.matrix = mat;
					}
					
				}
			}
			if(isPlaying)
			{
				if(paused)
					displayPauseGUI();
				else
					displayInGameGUI();
			}
			if(displayLevelEditor)
			{
				windowRect = GUI.Window (0, windowRect, DoWindow, "level editor du futur");
			}
			// If the tutorial reference is missing, it is fetched again from the prefab and drawn
			// from the next frame on.
			if(tuto != null)
				tuto.GuiDisplay ();
			else
				tuto = tutoPrefab.GetComponent <TutoManager> ();
		}
	}
	
	void DoWindow (int windowID)
	{
	}

	bool touchRectCollision(Touch touch, Rect rectCollider)
	{
		// Touch y counts from the bottom while GUI rectangles count from the top. On a 1080-pixel
		// screen, a touch at y = 1000 gives |1000 - 1080| = 80 pixels from the top. All four edges
		// are exclusive.
		float touchPosY =  touch.position.y - Screen.height;
		if(touch.position.x > rectCollider.x)
		{
			if(touch.position.x < rectCollider.x + rectCollider.width)
			{
				if(Mathf.Abs(touchPosY) > rectCollider.y)
				{
					if(Mathf.Abs(touchPosY) < rectCollider.y + rectCollider.height)
						return true;
				}
			}
		}
		return false;
	}


}
