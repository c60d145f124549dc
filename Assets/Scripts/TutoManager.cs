/*
 * Shows tutorial panels in two ways: a queue of one-time tutorials that pop up during play, and a
 * browsable window of tutorial images opened or closed through the static DisplayWindow methods.
 * tryAddTuto queues a tutorial only the first time it is seen. DisplayTutoList shows the front of
 * the queue through LoadTuto, and the close button in GuiDisplay calls DisplayTutoList again, so
 * queued panels appear one after another. Whether a tutorial was seen is kept in PlayerPrefs under
 * "TUTO" plus the enum name and read once in Start. The window state lives in static fields, so
 * every instance shares it and it can be toggled without a reference to one.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutoManager : MonoBehaviour {

    /// <summary>
    /// Static so DisplayWindow can toggle the window without an instance; OnGUI reads it on each
    /// pass.
    /// </summary>
    public static bool displayWindowBool = false;
	private static int displayWindowIndex = 0;
	/// <summary>
	/// Prefix for every Resources.Load path here; an enum name, "Text", "Cross" or "CrossHover" is
	/// appended.
	/// </summary>
	private static string pathRoot = "2D/Tuto/[TEX]tuto_";
	/// <summary>
	/// When null, OnGUI searches forward from displayWindowIndex for the next enum value that has a
	/// texture.
	/// </summary>
	private static Texture2D displayTexture = null;

	public GameObject goLevelManager;
	private levelManager lvlManager;

	private bool isTutoDisplayed;
	private Texture2D tutoTexture;
	private string tutoText;
	private string tutoInputText;
	private Rect tutoRect;
	private Rect arrowRectPlus;
	private Rect arrowRectMinus;
	private Rect closeButton;
	private GUIStyle closeStyle;
	public GUIStyle arrowStylePlus;
	public GUIStyle arrowStyleMinus;
	public GUIStyle GUITextStyle;
	public GUIStyle GUITextStyleRetina;
	
	private Texts texts; // In Start, we setup texts as global texts.
	
	/// <summary>
	/// Indexed by the enum's integer value. It is filled in Start from PlayerPrefs and set true
	/// when a tutorial is queued, so a tutorial is queued at most once per session.
	/// </summary>
	private List <bool> tutoAlreadyDisplayed;

	private List <enumTuto> tutoToDisplay;
	/// <summary>
	/// True while a queue is being shown, so closing a panel moves on to the next entry.
	/// </summary>
	private bool displayList;

	private void Start () {
		tutoToDisplay = new List<enumTuto> ();
		tutoAlreadyDisplayed = new List <bool> ();
		for (int i = 0 ; i < System.Enum.GetValues (typeof(enumTuto)).Length ; i++) {
            // Casting i to enumTuto assumes the enum's values run from 0 to count-1, so list index
            // i matches (int)value. A missing key reads as 0, meaning not seen.
            tutoAlreadyDisplayed.Add (PlayerPrefs.GetInt ("TUTO" + ((enumTuto)i), 0) == 1);
		}

		isTutoDisplayed = false;
		tutoTexture = null;
		displayList = false;
		
		lvlManager = goLevelManager.GetComponent <levelManager>();
		SetTexts ();	
	}
	//This function set up the text variable in case the user changes the language setting.
	public void SetTexts () {
		// Any other value leaves texts unchanged.
		if (EncryptedPlayerPrefs.GetInt("Language") == (int)menu.languages.EN) {
			// Each branch finds a scene object by name, so the matching Texts object must exist
			// when this runs.
			texts = GameObject.Find ("Texts-EN").GetComponent <Texts> ();
		}
		if (EncryptedPlayerPrefs.GetInt("Language") == (int)menu.languages.FR) {
			texts = GameObject.Find ("Texts-FR").GetComponent <Texts> ();
		}
		if (EncryptedPlayerPrefs.GetInt("Language") == (int)menu.languages.DE) {
			texts = GameObject.Find ("Texts-DE").GetComponent <Texts> ();
		}
		if (EncryptedPlayerPrefs.GetInt("Language") == (int)menu.languages.IT) {
			texts = GameObject.Find ("Texts-IT").GetComponent <Texts> ();
		}
		if (EncryptedPlayerPrefs.GetInt("Language") == (int)menu.languages.ES) {
			texts = GameObject.Find ("Texts-ES").GetComponent <Texts> ();
		}
	}
	
	private void OnGUI () {
		// Layout is recomputed from screen fractions only while the level is not playing; during
		// play the last rects are kept. At 1920x1080, tutoRect is (480, 270, 960, 540).
		if (!lvlManager.isPlaying) {
			// ratio uses tutoRect as it was after the previous pass, before it is reassigned on
			// the next line.
			float ratio = tutoRect.width * 0.1f;
			tutoRect = new Rect (Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f);
			arrowRectPlus = new Rect(Screen.width * 0.72f, Screen.height * 0.4f, Screen.width * 0.1f, Screen.height * 0.12f);
			arrowRectMinus = new Rect(Screen.width * 0.18f, Screen.height * 0.4f, Screen.width * 0.1f, Screen.height * 0.12f);
			
			// With a width of 960, ratio is 96, giving a 96-pixel button at x 480+960-144 = 1296
			// and y 270+96/1.7 ≈ 326.5.
			closeButton = new Rect (tutoRect.x + tutoRect.width - ratio * 1.5f, tutoRect.y + ratio / 1.7f, ratio, ratio);
			closeStyle = new GUIStyle ();
			closeStyle.normal.background = Resources.Load (pathRoot + "Cross") as Texture2D;
			closeStyle.hover.background = Resources.Load (pathRoot + "CrossHover") as Texture2D;
		}

        if (displayWindowBool)
            {
				if (displayTexture != null) {
				                GUI.DrawTexture(tutoRect, displayTexture);
				                
				            } else {
				            	// Steps forward and wraps until some enum value's texture loads,
				            	// skipping values that have no texture.
				            	while (displayTexture == null) {
				            		displayWindowIndex = (displayWindowIndex + 1) % System.Enum.GetValues (typeof(enumTuto)).Length;
					            	displayTexture = Resources.Load (pathRoot + ((enumTuto)displayWindowIndex).ToString ()) as Texture2D;
					            	}
				            }
				if (GUI.Button(arrowRectPlus, "", arrowStylePlus))
				{//Arrow right pressed
					displayWindowIndex = (displayWindowIndex + 1) % System.Enum.GetValues (typeof(enumTuto)).Length;
					displayTexture = Resources.Load(pathRoot + ((enumTuto)displayWindowIndex).ToString()) as Texture2D;
				}
				
				if (GUI.Button(arrowRectMinus, "", arrowStyleMinus))
				{//Arrow left pressed
					// Adding LENGTH-1 before the modulus steps back without going negative: with a
					// LENGTH of 10, index 0 becomes 9.
					displayWindowIndex = (displayWindowIndex + (int)enumTuto.LENGTH - 1) % (int)enumTuto.LENGTH;
					displayTexture = Resources.Load(pathRoot + ((enumTuto)displayWindowIndex).ToString()) as Texture2D;
				}
        }
	}
	
	/// <summary>
	/// Must run inside an OnGUI pass, because GUI.DrawTexture and GUI.Button only work there. It
	/// draws nothing while the level is paused.
	/// </summary>
	public void GuiDisplay () {
		if (isTutoDisplayed && !lvlManager.paused) {
			if (tutoTexture != null) {
				GUI.DrawTexture(tutoRect, tutoTexture);
				// Compares style references; the retina layout uses larger offsets (70 and 120
				// pixels instead of 45 and 65).
				if (GUITextStyle == GUITextStyleRetina) {
					GUI.Label (new Rect (tutoRect.x + 70, tutoRect.y + tutoRect.height / 4f, tutoRect.width / 1.2f, tutoRect.height), tutoText, GUITextStyle);
					GUI.Label (new Rect (tutoRect.x + 70, tutoRect.y + tutoRect.height - 120f, tutoRect.width / 1.2f, tutoRect.height), tutoInputText, GUITextStyle);
				} else {
					GUI.Label (new Rect (tutoRect.x + 45, tutoRect.y + tutoRect.height / 4f, tutoRect.width / 1.2f, tutoRect.height), tutoText, GUITextStyle);
					GUI.Label (new Rect (tutoRect.x + 45, tutoRect.y + tutoRect.height - 65f, tutoRect.width / 1.2f, tutoRect.height), tutoInputText, GUITextStyle);
				}
			}
			// Closing hides the panel, lifts the semi-pause that LoadTuto set, and moves on to the
			// next queued entry when a queue is being shown.
			if (GUI.Button (closeButton, "", closeStyle)) {
				isTutoDisplayed = false;
				if (lvlManager.semiPaused)
					lvlManager.semiPause ();
				if (displayList)
					DisplayTutoList ();
			}
		}
	}
	
	/// <summary>
	/// Fills tutoText and tutoInputText from the current language's Texts arrays for the five ball
	/// bonuses and blanks them for any other value. It then queues the tutorial if it has not been
	/// seen. The texts are set on every call, whether or not the tutorial is queued.
	/// </summary>
	public void tryAddTuto (enumTuto _enum) {
		if (_enum == enumTuto.Fireball) {
			tutoText = texts.tutoBonus [0];
			tutoInputText = texts.tutoInputPC [0];
		}
		if (_enum == enumTuto.Multiball) {
			tutoText = texts.tutoBonus [2];
			tutoInputText = texts.tutoInputPC [1];
		}
		if (_enum == enumTuto.Electricball) {
			tutoText = texts.tutoBonus [1];
			tutoInputText = texts.tutoInputPC [2];
		}
		if (_enum == enumTuto.Freezeball) {
			tutoText = texts.tutoBonus [3];
			tutoInputText = texts.tutoInputPC [3];
		}
		if (_enum == enumTuto.Shockball) {
			tutoText = texts.tutoBonus [4];
			tutoInputText = texts.tutoInputPC [5];
		}
		if (_enum != enumTuto.Fireball && _enum != enumTuto.Shockball && _enum != enumTuto.Electricball && _enum != enumTuto.Freezeball && _enum !=  enumTuto.Multiball) {
			tutoText = "";
			tutoInputText = "";
		}	
		if (!tutoAlreadyDisplayed[(int)_enum]) {
			tutoToDisplay.Add (_enum);
			tutoAlreadyDisplayed[(int)_enum] = true;
		}
	}

	/// <summary>
	/// Shows the front of the queue and records it as seen. When the queue is empty, it clears
	/// displayList and writes PlayerPrefs to disk.
	/// </summary>
	public void DisplayTutoList () {
		if (tutoToDisplay.Count > 0)
		{
			LoadTuto (tutoToDisplay[0]);
            // The seen flag is stored only when a tutorial is shown, not when it is queued.
            PlayerPrefs.SetInt ("TUTO" + tutoToDisplay[0].ToString (), 1);
			displayList = true;
			tutoToDisplay.RemoveAt (0);
		} else {
			displayList = false;
			PlayerPrefs.Save ();
		}
	}
	
	private void LoadTuto (enumTuto _enum) {
		// Sets the texts of the panel shown, not of the last one queued; it is queued already, so
		// tryAddTuto does not queue it again.
		tryAddTuto (_enum);
		// The five ball bonuses share the "Text" background and have their texts drawn over it.
		// Any other tutorial is a full image named after the enum and has no text.
		if (_enum == enumTuto.Fireball || _enum == enumTuto.Multiball || _enum == enumTuto.Electricball || _enum == enumTuto.Shockball || _enum == enumTuto.Freezeball) { 
			tutoTexture = Resources.Load (pathRoot + "Text") as Texture2D;
		} else {
			tutoTexture = Resources.Load (pathRoot + _enum.ToString ()) as Texture2D;
			tutoText = "";
		}
		isTutoDisplayed = true;
		
		// LoadTuto calls semiPause only when semiPaused is false, and GuiDisplay calls it on close
		// only when it is true.
		if (!lvlManager.semiPaused)
			lvlManager.semiPause ();
	}

	public static void DisplayWindow () {
		TutoManager.DisplayWindow (!TutoManager.displayWindowBool);
	}

	/// <summary>
	/// Resets the index to 0 while loading the BlueBlock texture, so the window opens on that image
	/// and the arrows step from index 0.
	/// </summary>
	public static void DisplayWindow (bool _display) {
		TutoManager.displayWindowBool = _display;
		TutoManager.displayWindowIndex = 0;
		TutoManager.displayTexture = Resources.Load(pathRoot + enumTuto.BlueBlock.ToString()) as Texture2D;
	}
}
