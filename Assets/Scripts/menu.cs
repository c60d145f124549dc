/*
 * Runs the title menu. Start finds the level manager, sound controller and tutorial manager, picks
 * a language and points lvlMng.texts at the matching Texts object, then starts a chain of splash
 * movies. The chain is stepped by endSplash. Each tap calls it, and so does each iTween
 * completion. When the chain ends, lvlMng.splashDisplayed is set and OnGUI switches from the movie
 * to the menu. OnGUI draws the screen chosen by camPosition. switchCamRight and switchCamLeft
 * tween the main camera 10 units along x and keep camPosition and wantedCamPosition in step. World
 * items reach displayLevels through SendMessage by name, and difficulty items send whatever method
 * name is set on them.
 */
using UnityEngine;
using System.Collections;

public class menu : MonoBehaviour
{
	private levelManager lvlMng;
	public string play;
	public bool canChangeLanguage = true;
	private GameObject[] worldsItems;
	public SoundController sounds;
	private bool menuEnabled = true;
	/// <summary>
	/// Time from which the main menu fades in over 2 seconds. It is reset after the splashes, when
	/// returning to the main screen, and when a window button is pressed.
	/// </summary>
	private float splashFadeTimer;
	/// <summary>
	/// Index of the current screen, read by OnGUI: 0 is the main menu, and higher values show the
	/// back button.
	/// </summary>
	private int camPosition = 0;
	public int maxCamPosition=4;
	/// <summary>
	/// Target camera x. It changes by 10 per screen, so it equals camPosition * 10 as long as only
	/// the two switch methods move the camera.
	/// </summary>
	private int wantedCamPosition = 0;
	public Texture2D difficultyHard;
	public Texture2D difficultyHardLocked;
	public Texture2D gameLogo;
	public Texture2D tapToPlay;
	public Texture2D saveErased;
	public Texture2D fondPopUp;
	public bool saveMenuDisplayed;
	public bool saveErasedConfirmed;
	public GUIStyle playButtonStyle;
	public GUIStyle backButtonStyle;
	public GUIStyle nextButtonStyle;
	public GUIStyle exitButtonStyle;
	public GUIStyle saveButtonStyle;
	public GUIStyle menuTextSkin;
	public GUIStyle menuTextSkinFat;
	public GUIStyle achButtonStyle;
	public GUIStyle tutoButtonStyle;

	/// <summary>
	/// The integer values are the indices into flags and the cycle order of the flag button;
	/// changeSelectedLangage maps 0 to 4 back to these members.
	/// </summary>
	public enum languages { FR = 1, EN = 0, DE = 2, IT = 3, ES = 4 }
	
	/// <summary>
	/// Set only by LoadLanguage, when Lang.txt names a single language.
	/// </summary>
	public static string langue;
	private int selectedLanguage;
	public Texture2D[] flags;
	public Texture2D flagCorner;
	public Texture2D flagCornerOver;
	/// <summary>
	/// Bound of the flag cycle. flags needs at least this many entries, because
	/// flags[selectedLanguage] is drawn.
	/// </summary>
	public int numberOfLangages=5;
	/// <summary>
	/// Shows the flag button when true. In Start it also decides whether the saved PlayerPrefs
	/// language is used.
	/// </summary>
	public bool changeCountry;
	public int defaultLanguage;
	public Font JPFont;
	public Font JPFontSmall;
	public Font normalFont;
	public Font normalSmallFont;
	
	//tuto
	TutoManager tutoManager;
	
	private MovieTexture splash;
	
	void Start ()
	{
		// Load texture
		fondPopUp = (Texture2D)Resources.Load("2D/Tuto/[TEX]saveErase_Text");
		// These scene objects must exist, otherwise calling GetComponent on the null result throws
		// a NullReferenceException.
		tutoManager = GameObject.Find("TutoManager").GetComponent<TutoManager>();
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent<levelManager>();
		sounds = GameObject.Find("SoundController").GetComponent<SoundController>();
		splashFadeTimer = Time.time;
		sounds.PlayMenuAmbiance();

		GameObject difficulty = GameObject.Find("DifficultyItemHard");
		// The hard difficulty item shows the locked texture until PlayerData.hardModeUnlocked is
		// true.
		if(PlayerData.hardModeUnlocked)
			difficulty.renderer.material.mainTexture=difficultyHard;
		else
			difficulty.renderer.material.mainTexture=difficultyHardLocked;
		
		// avant le chargement du fichier lang, si pas de playerpref language
		bool savedLanguage = changeCountry && PlayerPrefs.HasKey("Language");
		// A language saved by the player wins over the stored iOS code and the device language,
		// but only when changeCountry is true.
		if(savedLanguage)
		{
			selectedLanguage=PlayerData.language;
		}
		else if(PlayerPrefs.HasKey("IOSlanguage"))
		{
			// The stored code is upper-cased first. An unknown code leaves selectedLanguage at its
			// default 0, which is EN.
			switch(PlayerPrefs.GetString("IOSlanguage","EN").ToUpper())
			{
			case "EN":
				selectedLanguage=(int)languages.EN;
				break;
			case "FR":
				selectedLanguage=(int)languages.FR;
				break;
			case "IT":
				selectedLanguage=(int)languages.IT;
				break;
			case "ES":
				selectedLanguage=(int)languages.ES;
				break;
			case "DE":
				selectedLanguage=(int)languages.DE;
				break;
			}
		}
			
		
		// These checks run after the branches above, so a matching device language replaces a
		// stored iOS choice, but never the language the player saved.
		if(!savedLanguage)
		{
			// A device language other than these five leaves the earlier choice in place.
			if(Application.systemLanguage==SystemLanguage.French)
			{
				selectedLanguage=(int)languages.FR;
			}
			if(Application.systemLanguage==SystemLanguage.English)
			{
				selectedLanguage=(int)languages.EN;
			}
			if(Application.systemLanguage==SystemLanguage.Spanish)
			{
				selectedLanguage=(int)languages.ES;
			}
			if(Application.systemLanguage==SystemLanguage.German)
			{
				selectedLanguage=(int)languages.DE;
			}
			if(Application.systemLanguage==SystemLanguage.Italian)
			{
				selectedLanguage=(int)languages.IT;
			}
		}

		string path = "file://" + Application.dataPath + "/Conf/Lang.txt";
		WWW lang = new WWW(path);
		// LoadLanguage reads Conf/Lang.txt asynchronously and may replace the choice made above.
		// Until it finishes, lvlMng.texts keeps its previous value. Without it, the current choice
		// is applied at once.
		if(canChangeLanguage)
		{			
			StartCoroutine("LoadLanguage");
		}
		else
		{
			changeSelectedLangage();
		}
		// fin chargement fichier lang
		
		if(!lvlMng.splashDisplayed)
		{
			endSplash();			
		}		
	}
	IEnumerator playIosVideo()
	{
		yield return new WaitForSeconds(0.1f);
		lvlMng.splashDisplayed=true;
		GameObject.Find("Background").active=true;
		sounds.PlayMenuAmbiance();
	}
	IEnumerator LoadLanguage() {
		string path = "file://" + Application.dataPath + "/Conf/Lang.txt";
		WWW lang = new WWW(path);
		// Waits until the file read finishes or fails.
		yield return lang;
		if (lang.error == null)
		{
			// A file whose whole text is exactly one of the five codes fixes that language and
			// hides the flag button. The switch matches exactly, so "EN" followed by a newline
			// falls to default. "EFIGS", any other text, or a read error shows the button with 5
			// languages and keeps the language chosen in Start.
			changeCountry=false;
			
			switch(lang.text)
			{
			case "EN":
				selectedLanguage=(int)languages.EN;
				langue="EN";
				break;
			case "FR":
				selectedLanguage=(int)languages.FR;
				langue="FR";
				break;
			case "DE":
				selectedLanguage=(int)languages.DE;
				langue="DE";
				break;
			case "IT":
				selectedLanguage=(int)languages.IT;
				langue="IT";
				break;
			case "ES":
				selectedLanguage=(int)languages.ES;
				langue="ES";
				break;				
			case "EFIGS":
				changeCountry=true;
				numberOfLangages=5;
				break;
			default:
				changeCountry=true;
				numberOfLangages=5;
				break;
			}
			
		}
		else
		{
			changeCountry=true;
			numberOfLangages=5;
		}
		// The final choice is saved in both cases, including a language kept from Start.
		PlayerData.language=selectedLanguage;
		PlayerData.saveLanguage(selectedLanguage);
		
		changeSelectedLangage();
	}

	void Update()
	{
		// A tap during the splashes skips to the next one through the same step function that the
		// tween callback uses.
		if (Input.GetMouseButtonDown(0) && !lvlMng.splashDisplayed)
			endSplash();

	}
	
	void OnGUI ()
	{
		// The movie covers the whole screen until the chain ends.
		if(!lvlMng.splashDisplayed)
		{
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),splash);
		}
		else if (menuEnabled)
		{
			if(camPosition==0)
			{
				displayMainMenu();
			}
			if(camPosition==1)
			{
				displayDifficultyMenu();
			}
			if(camPosition==2)
			{
				displayWorldMenu();
			}
			// Every screen past the main one gets a back button.
			if(camPosition>0 )
				displayBack();
		}
	}

	private void displayMenu()
	{
		menuEnabled = true;
	}

	private void displayMainMenu()
	{
		// The title, play area, flags and sound button are hidden while the achievements or
		// tutorial window is open.
		if(!Achievements.displayWindowBool && !TutoManager.displayWindowBool)
		{
			Color tmp = GUI.color;
			// Alpha rises linearly from 0 to 1 over 2 seconds. For example, 1 second after
			// splashFadeTimer the alpha is 0.5, and from 2 seconds on it stays 1.
			tmp.a = Mathf.Clamp01((Time.time - splashFadeTimer) / 2f);
			GUI.color=tmp;
			Rect btn = new Rect(Screen.width*0.0f, Screen.height*0.35f, Screen.width*1f, Screen.height*0.5f);
			// This is an invisible button over the middle half of the screen. Because of
			// short-circuiting, it is not even created while either save popup is showing, so taps
			// there cannot leave the main screen.
			if(!saveMenuDisplayed && !saveErasedConfirmed && GUI.Button(btn, string.Empty,new GUIStyle()))
				switchCamRight();

			GUI.DrawTexture(new Rect(Screen.width*0.33f, Screen.height*0.515f, Screen.width*0.33f, Screen.height*0.15f),tapToPlay);

			GUI.Label(btn, lvlMng.texts.play,playButtonStyle);
			
			// **** GAME LOGO ****//
			GUI.DrawTexture(new Rect(Screen.width*0.15f, Screen.height*0.25f, Screen.width*0.7f, Screen.height*0.3f),gameLogo);

			// Alpha is restored so the exit, flag and sound buttons drawn below are not faded; the
			// logo above still fades.
			tmp.a = 1f;
			GUI.color=tmp;
			// Width and height both use Screen.height so the button stays square on any aspect
			// ratio.
			btn = new Rect(Screen.width*0.0f, Screen.height*0.0f, Screen.height*0.08f,Screen.height*0.08f);
			if(GUI.Button(btn, string.Empty,exitButtonStyle))
			{
				Application.Quit();
			}
			
			if(changeCountry)
			{
				GUI.DrawTexture(new Rect(Screen.width*0.0f, Screen.height*0.87f, Screen.height*0.15f,Screen.height*0.15f),flagCorner);
				Rect btnFlag = new Rect(Screen.width*0.0205f, Screen.height*0.912f, Screen.height*0.075f,Screen.height*0.055f);
				GUI.DrawTexture(btnFlag,flags[selectedLanguage]);
				
				// The overlay is drawn after the flag so it sits on top of it.
				GUI.DrawTexture(new Rect(Screen.width*0.0f, Screen.height*0.87f, Screen.height*0.15f,Screen.height*0.15f),flagCornerOver);
				if(GUI.Button(new Rect(Screen.width*0, Screen.height*0.87f, Screen.width*0.15f,Screen.height*0.15f), string.Empty,new GUIStyle()))
				{
					// Cycles through the languages. For example, with numberOfLangages 5, ES (4)
					// becomes 5, which wraps to EN (0). The new texts are then applied, saved and
					// pushed to the tutorial.
					selectedLanguage++;
					sounds.PlaybipMenu();
					if(selectedLanguage==numberOfLangages)
					{
						selectedLanguage=0;
					}
					changeSelectedLangage();
					PlayerData.saveLanguage(selectedLanguage);
					tutoManager.SetTexts();
				}
			}
			
			GUIStyle btnStyle = lvlMng.GUISoundOnButton;
			if(lvlMng.mute)
				btnStyle = lvlMng.GUISoundOffButton;
			if(GUI.Button(new Rect(Screen.width - Screen.height*0.1f, Screen.height*0,  Screen.height*0.08f, Screen.height*0.08f), string.Empty,btnStyle))
			{
				lvlMng.muteSound();
			}
			
		}

		// Opening achievements closes the tutorial and restarts the fade. The button is sized with
		// Screen.width on both axes to stay square.
		if(!TutoManager.displayWindowBool)
		{
			Rect btnAch = new Rect(Screen.width*0.91f, Screen.height*0.87f, Screen.width*0.08f, Screen.width*0.08f);
			if(GUI.Button(btnAch, lvlMng.texts.achievements, achButtonStyle))
			{
				Achievements.displayWindowBool = !Achievements.displayWindowBool;
				TutoManager.DisplayWindow(false);
				splashFadeTimer = Time.time;
			}
		}
		
		// The tutorial and achievements buttons each hide while the other window is open.
		if(!Achievements.displayWindowBool)
		{
			Rect btnTuto = new Rect(Screen.width*0.81f, Screen.height*0.87f, Screen.width*0.08f, Screen.width*0.08f);
			if(GUI.Button(btnTuto, string.Empty, tutoButtonStyle))
			{
				TutoManager.DisplayWindow();
				Achievements.displayWindowBool = false;
				splashFadeTimer = Time.time;
			}
		}
		
		
		// Drawn even while the windows are open.
		if(GUI.Button(new Rect(Screen.width*0.0f, Screen.height*0.08f, Screen.height*0.08f,Screen.height*0.08f), string.Empty,saveButtonStyle))
		{
			saveMenuDisplayed = true;
		}
		
		// Uses texts.saveErasedConfirm[0] as the question, [1] as confirm, [2] as cancel and [3]
		// as the message after confirming, so that array needs at least 4 entries.
		if(saveMenuDisplayed)
		{
			GUI.DrawTexture(new Rect(Screen.width*0.0f, Screen.height*0.35f, Screen.width*1f, Screen.height*0.5f), fondPopUp);
			GUI.Label(new Rect(Screen.width*0.0f + Screen.width/3.9f,Screen.height*0.35f + (Screen.height*0.35f)/2f,Screen.width*1f, Screen.height*0.5f), lvlMng.texts.saveErasedConfirm[0] , menuTextSkin);
			if(GUI.Button(new Rect(Screen.width*0+Screen.width/3,Screen.height*0.4f+ (Screen.height*0.4f)/2f,Screen.width*0.07f,Screen.height*0.1f), lvlMng.texts.saveErasedConfirm[1], menuTextSkin))
			{
				saveMenuDisplayed = false;
				saveErasedConfirmed = true;
				// Confirming swaps the question popup for the done popup and calls
				// PlayerData.lockAll.
				PlayerData.lockAll();
			}
			if(GUI.Button(new Rect(Screen.width*0+Screen.width/1.5f,Screen.height*0.4f+ (Screen.height*0.4f)/2f,Screen.width*0.07f,Screen.height*0.1f), lvlMng.texts.saveErasedConfirm[2], menuTextSkin))
			{
				saveMenuDisplayed = false;
			}
		}
		
		if(saveErasedConfirmed)
		{
			GUI.DrawTexture(new Rect(Screen.width*0.0f, Screen.height*0.35f, Screen.width*1f, Screen.height*0.5f), fondPopUp);
			GUI.Label(new Rect(Screen.width*0.0f + Screen.width/3,Screen.height*0.35f + (Screen.height*0.35f)/2f, Screen.width*1f, Screen.height*0.5f), lvlMng.texts.saveErasedConfirm[3], menuTextSkin);
			if(GUI.Button(new Rect(Screen.width*0.0f + Screen.width/3,Screen.height*0.4f+ (Screen.height*0.4f)/2f,Screen.width*0.07f,Screen.height*0.1f), string.Empty,exitButtonStyle))
			{
				saveErasedConfirmed = false;
			}
		}
	}

	private void changeSelectedLangage()
	{
		// An index outside 0 to 4 leaves lvlMng.texts unchanged.
		switch(selectedLanguage)
		{
		case 0:
			selectLangage(languages.EN);
			break;
			
		case 1:
			selectLangage(languages.FR);
			break;
			
		case 2:
			selectLangage(languages.DE);
			break;
			
		case 3:
			selectLangage(languages.IT);
			break;
			
		case 4:
			selectLangage(languages.ES);
			break;
		}
	}
	private void selectLangage(languages lang)
	{
		// Each language needs a scene object named Texts-XX with a Texts component; every menu
		// label reads lvlMng.texts.
		if(lang == languages.DE)
		{
			lvlMng.texts = GameObject.Find("Texts-DE").GetComponent<Texts>();
		}
		if(lang == languages.FR)
		{
			lvlMng.texts = GameObject.Find("Texts-FR").GetComponent<Texts>();
		}
		if(lang == languages.EN)
		{
			lvlMng.texts = GameObject.Find("Texts-EN").GetComponent<Texts>();
		}
		if(lang == languages.IT)
		{
			lvlMng.texts = GameObject.Find("Texts-IT").GetComponent<Texts>();
		}
		if(lang == languages.ES)
		{
			lvlMng.texts = GameObject.Find("Texts-ES").GetComponent<Texts>();
		}
	}

	private void displayDifficultyMenu()
	{
	}

	private void displayWorldMenu()
	{
	}

	private void displayBack()
	{
		// **** BACK ****//
		Rect btn = new Rect(0f, Screen.height*0.85f, Screen.height*0.15f,Screen.height*0.15f);
		if(GUI.Button(btn,string.Empty, backButtonStyle))
		{
			switchCamLeft();
		}
	}
	
	private void displayWorldsEasy()
	{
		// The broadcast refreshes the locked or unlocked look of each world item before the camera
		// moves to them.
		GameObject[] worldsItems = GameObject.FindGameObjectsWithTag("menuWorldItem");
		foreach (GameObject worldItem in worldsItems) {
			worldItem.BroadcastMessage("reload", SendMessageOptions.DontRequireReceiver);
		}
		displayWorlds(true);
	}
	private void displayWorldsHard()
	{
		GameObject[] worldsItems = GameObject.FindGameObjectsWithTag("menuWorldItem");
		foreach (GameObject worldItem in worldsItems) {
			worldItem.BroadcastMessage("reload", SendMessageOptions.DontRequireReceiver);
		}
		displayWorlds(false);
	}
	private void displayWorlds(bool easy)
	{
		switchCamRight();
	}
	private void displayLevels(int world)
	{
		// setWorld runs before the reload broadcast, because level items compute their level index
		// from lvlManager.getWorld().
		switchCamRight();
		lvlMng.setWorld(world);
		GameObject[] levelsItems = GameObject.FindGameObjectsWithTag("menuLevelitem");
		foreach (GameObject levelItem in levelsItems) {
			levelItem.BroadcastMessage("reload", SendMessageOptions.DontRequireReceiver);
		}
	}
	void OnLevelWasLoaded(int world) {
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent<levelManager>();
		// When loadWorlds is set, the menu jumps two screens right to the world screen.
		// switchCamRight skips its sound while loadWorlds is true, so clearing the flag only after
		// both moves keeps the jump silent.
		if(lvlMng != null && lvlMng.loadWorlds)
		{
			GameObject[] worldsItems = GameObject.FindGameObjectsWithTag("menuWorldItem");
			foreach (GameObject worldItem in worldsItems) {
				worldItem.BroadcastMessage("reload", SendMessageOptions.DontRequireReceiver);
			}
			switchCamRight();
			switchCamRight();
			lvlMng.loadWorlds = false;
		}
		
	}

	/// <summary>
	/// Moves through the states null, then the first splash (11 s), then the second splash (3 s),
	/// then done.
	/// </summary>
	private void endSplash()
	{
		
		// This branch is reached only while the chain has not yet finished.
		if(splash==null && !lvlMng.splashDisplayed)
		{
			splash=lvlMng.lorvevikSplash;
		}
		else if(splash==lvlMng.lorvevikSplash)
		{
			splash=lvlMng.norrarioSplash;
		}
		else if(splash==lvlMng.norrarioSplash)
		{
			lvlMng.splashDisplayed=true;
			splashFadeTimer = Time.time;
			splash=null;
		}
		
		if(!lvlMng.splashDisplayed)
		{
			// The iTween MoveTo on the menu object is set up with only a time and an oncomplete
			// callback, so endSplash runs again when the movie's time is up unless a tap comes
			// first.
			Hashtable args = new Hashtable();
			args.Add("oncomplete", "endSplash");
			if(splash==lvlMng.lorvevikSplash)
			{
				args.Add("time", 11);
				sounds.PlayLorveVikplash();
			}
			else
			{
				args.Add("time", 3);
				sounds.PlaySplash3dduo();
			}
			iTween.MoveTo(this.gameObject, args);
			if(!splash.isPlaying)
				splash.Play();
		}
		else
		{
			// After the last splash, the background is shown and the menu ambiance starts.
			GameObject.Find("Background").active=true;
			sounds.PlayMenuAmbiance();
		}
	}

	void switchCamRight()
	{
		if(!lvlMng.loadWorlds)
			sounds.PlaybipMenu();
		// Adding to the stored target rather than the camera's current x makes quick repeated taps
		// land on whole screens. For example, two steps from 0 target x = 20 and set camPosition
		// to 2.
		wantedCamPosition+=10;
		Hashtable arg = new Hashtable();
		arg.Add("time", 1);
		arg.Add("easetype", iTween.EaseType.easeInOutExpo);
		arg.Add("position", new Vector3(wantedCamPosition,Camera.main.transform.position.y,-10));
		iTween.MoveTo(Camera.main.gameObject,arg);
		camPosition+=1;
	}

	void switchCamLeft()
	{
		sounds.PlaybipMenu();
		wantedCamPosition-=10;
		Hashtable arg = new Hashtable();
		arg.Add("time", 1);
		arg.Add("easetype", iTween.EaseType.easeInOutExpo);
		arg.Add("position", new Vector3(wantedCamPosition,Camera.main.transform.position.y,-10));
		iTween.MoveTo(Camera.main.gameObject,arg);
		camPosition-=1;
		// Returning to the main screen restarts its fade-in.
		if(camPosition==0)
			splashFadeTimer = Time.time;
	}

}
