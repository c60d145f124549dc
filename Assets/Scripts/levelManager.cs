/*
 * Holds the state of a Unity MonoBehaviour that runs a level. This covers level prefabs and their
 * text, difficulty, timing and enemy spawn tuning, bonus tables, flags for pause, win and lose,
 * movement input flags, and the textures, styles and rectangles used for GUI drawing. Public
 * fields are serialized by Unity and set per instance in the editor. Private fields are not
 * serialized and start from their initializers or type defaults each time the component is
 * created.
 */
using UnityEngine;
using System.Collections;

public partial class levelManager : MonoBehaviour
{
    /// <summary>
    /// Unity stores this public value with the scene or prefab, so the initializer only applies
    /// when the component is first added; changing it here does not change instances that already
    /// exist.
    /// </summary>
    public bool isFreemium = true;
    /// <summary>
    /// Being static, this flag is shared by every levelManager and is not serialized, so its value
    /// carries across instances and scene loads until code sets it again.
    /// </summary>
    static public bool isBuyingFreemium = false;
    public GUIContent upsellButton;
    public bool displayLevelEditor = false;
    public GameObject tutoPrefab;
    private TutoManager tuto;
    private bool magnetActive = false;
    /// <summary>
    /// Both magnet colors default to white, so active and inactive look the same until different
    /// colors are set in the inspector.
    /// </summary>
    public Color magnetActiveColor = Color.white;
    public Color magnetInactiveColor = Color.white;

    private bool magnetTouched = false;

    public GameObject[] levels;
    public GameObject[] bossLevels;

    GameObject currentLevel;
    string[] levelsContent;

    /// <summary>
    /// HideInInspector only hides the field; Unity still serializes it, so a saved value can
    /// replace the initializer of 0.
    /// </summary>
    [HideInInspector]
    public int difficulty = 0;

    float levelStartTime = 0.0f;
    float winTime = 0.0f;
    public GameObject hardBlock;
    public float ennemyCoolDown = 1;
    public float ennemyPopChance = 3000;
    public bool mute = true;
    private SoundController sounds;

    //Bonuses
    public Hashtable availableBonuses = new Hashtable();
    /// <summary>
    /// Like availableBonuses above, these non-generic Hashtables store keys and values as object,
    /// so readers must cast what they take out; each is created with the component and stays
    /// non-null unless reassigned.
    /// </summary>
    public Hashtable activeBonuses = new Hashtable();
    public Hashtable deletableBonuses = new Hashtable();

    [HideInInspector]
    public bool multiballActive = false;
    [HideInInspector]
    public bool shockWaveAvailable = false;

    public GameObject exploWave;
    public GameObject healthFeedback;

    float totalBonusTime;

    public int stars;

    [HideInInspector]
    public int lastBlockCount;

    /// <summary>
    /// Only moveDown has an initializer, but bool fields default to false, so all four movement
    /// flags start false.
    /// </summary>
    [HideInInspector]
    public bool moveLeft, moveRight, moveUp, moveDown = false;

    public GameObject hurtEffect;
    public GameObject enemyBlock;
    float lastPopedEnemy;

    private bool over = false;

    [HideInInspector]
    public bool isPlaying = false;

    private bool winScreen = false;
    private bool loseScreen = false;
    [HideInInspector]
    public bool paused = false;
    public bool semiPaused = false;
    [HideInInspector]
    public bool chronoPaused = false;

    private GameObject joystick;
    private VirtualJoystickRegion joystickManager;

    /// <summary>
    /// Private and unserialized, this field starts at the default value of its type.
    /// </summary>
    bonus.bonusName bonusToDel;
    //GUI

    public string GUIElements;

    public Texture2D fondScore;
    public Texture2D lifeBlue;
    public Texture2D lifeRed;
    public Texture2D crossBlue;
    public Texture2D crossRed;

    public Texture2D victoryBg;
    public Texture2D victoryBossBg;
    public Texture2D victoryButton;
    public Texture2D starActive;
    public Texture2D starUnactive;

    public Texture2D bgFilter;
    public Texture2D emptyBonusBar;
    public Texture2D topBonusBar;
    public Texture2D[] bonusBars;
    public Texture2D[] bonusIcons;
    public GameObject[] bonusTexts;
    public Texture2D redFlash;

    public Texture2D pauseImage;
    public Texture2D loseBg;
    public Texture2D loadindScreen;

    //GUI Textures
    public Texture2D ico_block;
    public Texture2D ico_timer;
    public Texture2D auraControlIcon;
    public Texture2D arcBonus;

    //GUI Styles
    public GUIStyle GUIButtonStyle;

    public GUIStyle GUITextsStyle;
    public GUIStyle GUITextsButtonStyle;
    public GUIStyle GUITextsButtonStyleFat;
    public GUIStyle GUITextsStyleLeft;
    public GUIStyle GUITextsStyleFat;

    public GUIStyle GUIShockWaveButton;
    public GUIStyle GUICameraSwitchFromP;
    public GUIStyle GUICameraSwitchFromB;

    public GUIStyle GUISoundOnButton;
    public GUIStyle GUISoundOffButton;

    public GUIStyle GUIContinueButton;
    public GUIStyle GUINextButtonStyle;
    public GUIStyle GUIPauseExitButton;
    public GUIStyle GUIExitButton;

    public GUIStyle GUIPauseReplayButton;
    public GUIStyle GUIReplayButton;

    public GUIStyle GUIIGPauseButton;
    public GUIStyle leftKeyArrow;
    public GUIStyle rightKeyArrow;
    public GUIStyle upKeyarrow;

    public GUIStyle botKeyArrow;
    public GUIStyle leftBotKeyArrow;
    public GUIStyle righBottKeyArrow;
    public GUIStyle upLeftKeyarrow;
    public GUIStyle upRightKeyArrow;

    public GUIStyle keyPadButtonRight;
    public GUIStyle keyPadButtonLeft;

    public GUIStyle cam2DStyle;
    public GUIStyle cam3DStyle;
    public GUIStyle controlA;
    public GUIStyle controlB;

    public GUIStyle continueStyle;
    public GUIStyle replayStyle;
    public GUIStyle exitStyle;

    public GUIStyle soundOnStyle;
    public GUIStyle soundOffStyle;



    public bool keyPadLeft;


    //Impacts
    public GameObject[] impacts;
    public GameObject impactBlue;
    public GameObject impactPurple;

    float pauseTimer;
    /// <summary>
    /// Unity's AsyncOperation handle for work running in the background; it is null until an
    /// operation is started and assigned here.
    /// </summary>
    private AsyncOperation async;

    float flashTimer;

    bool displayHurt;
    int numberOfFlashes = 0;

    public bool loadWorlds = false;

    private bool introPlayed = false;
    /// <summary>
    /// ArrayList holds untyped elements, so items read from it need casts; it starts empty when the
    /// component is created.
    /// </summary>
    public ArrayList repops = new ArrayList();
    public int finalBossPhase;

    //Menu

    public Texts texts;
    public MovieTexture lorvevikSplash;
    public MovieTexture norrarioSplash;

    [HideInInspector]
    public bool splashDisplayed = false;

    float endTime;

    int fingerID;

    public GameObject fireball;
    public GameObject score;
    public GameObject electric;
    public GameObject multiball;

    public GameObject healthBallPrefab;
    public GameObject shockWave;
    public GameObject cheatPrefab;

    //Aimant a bonus
    bool fireballTouched = false;
    bool freezeballTouched = false;
    bool multiBallTouched = false;
    bool electricBallTouched = false;
    bool shockwaveTouched = false;

    //UI/UX

    [HideInInspector]
    public int blocksDestroyed;
    public int blocksDestroyedLimits;
    public bool areBlocksTriggers;
    string backPathRoot;
    string buttonPathRoot;
    string resMode;

    //Freemium Levels

    Texture2D freemiumBackground;
    Texture2D freemiumButton;
    bool upsellButtonHover;
    Rect loadingScreenRect;
    Rect loadingTextRect;

    /// <summary>
    /// These private Rects are not serialized and start at the origin with zero width and height,
    /// so they cover no area until code assigns them.
    /// </summary>
    Rect guiRect;
    Rect lifeCrossRect;
    Rect timeToDisplayRect;
    Rect levelNameRect;
    Rect bossNameRect;
    Rect shockWaveRect;
    Rect barsRect;
    Rect bonusRect;
    Rect aimantRect;

    Rect bonusRectTouch;
    Rect freemiumAlreadyBought;
    Rect freemiumQuit;

    /// <summary>
    /// Unlike the private Rects above, these public Rects are serialized and can be positioned per
    /// instance in the inspector.
    /// </summary>
    public Rect fireballRect;
    public Rect elecballRect;
    public Rect shockballRect;
    public Rect glaceballRect;
    public Rect multiballRect;
    public Rect arcBonusRect;

    Rect upsellRect;

    /// <summary>
    /// Hidden from the inspector but still serialized, so a saved value can replace this false
    /// default.
    /// </summary>
    [HideInInspector]
    public bool won = false;
}
