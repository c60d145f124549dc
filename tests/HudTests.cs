/*
 * Checks the in-level HUD and the pause and tutorial overlays by matching run.Screen, a text dump
 * of drawn textures, labels and buttons with positions, sizes and alpha. Manager state such as
 * lives, paused, chronoPaused and the purchase flag is set directly between frames to force a
 * case, then the next frame's screen is read. Tests rely on the ball ("W1B3(Clone)") receiving
 * "wait" so that time can pass without the level ending.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class HudTests
{
	static levelManager Manager { get { return Run.Manager; } }
	static Transform Find(string name) { return Engine.find(name).transform; }
	/// <summary>
	/// Counts regex matches in a screen dump, used here to count drawn life icons.
	/// </summary>
	static int Count(string text, string pattern) { return Regex.Matches(text, pattern).Count; }

	[Fact]
	public void TheHudShowsLivesChronoLevelBonusesAndRunningBars()
	{
		Run run = new Run().Level(1, 1, true);
		Find("W1B3(Clone)").SendMessage("wait");
		run.Do("seconds 2.5");
		string hud = run.Screen;
		Assert.Contains("texture fondScore", hud);
		Assert.Equal(9, Count(hud, "texture lifeBlue"));
		// The chrono label is whole seconds, a double quote, then three digits, so after 2.5 s it
		// reads 2"5 followed by two more digits.
		Assert.Matches("label \"2\"5\\d\\d\"", hud);
		Assert.Contains("label \"Level 1\"", hud);
		Assert.Contains("button GUICameraSwitchFromP", hud);
		// Twelve lives still draw nine blue icons, so the row is capped at nine.
		Manager.playerLives = 12;
		run.Do("frames 1");
		Assert.Equal(9, Count(run.Screen, "texture lifeBlue"));
		Manager.playerLives = 2;
		run.Do("frames 1");
		// At two lives the icons switch to red and a red cross is drawn.
		Assert.Equal(2, Count(run.Screen, "texture lifeRed"));
		Assert.Contains("texture crossRed", run.Screen);

		// Each round presses Alpha3, closes any tutorial panel and waits 10.1 s; after three
		// rounds one counter label shows "3" and another shows "0" at alpha 0.4.
		for (int i = 0; i < 3; i++)
		{
			run.Do("key Alpha3");
			run.ClosePanels();
			run.Do("seconds 10.1");
		}
		Assert.Contains("label \"0\" 980,407 77x77 alpha 0.4", run.Screen);
		Assert.Contains("label \"3\" 920,490 77x77\n", run.Screen);
		run.Do("key Alpha2");
		run.ClosePanels();
		foreach (GameObject ball in GameObject.FindGameObjectsWithTag("ball"))
			ball.SendMessage("wait");
		// The width of the bonusBars2 texture is captured one frame after Alpha2; after 5 s it
		// must be below 60 percent of that width, so the bar shrinks as the bonus runs.
		string bar = Regex.Match(run.Do("frames 1\nscreen"), "texture bonusBars2 \\S+ (\\d+)x").Groups[1].Value;
		run.Do("seconds 5");
		Assert.True(int.Parse(Regex.Match(run.Screen, "texture bonusBars2 \\S+ (\\d+)x").Groups[1].Value) < int.Parse(bar) * 0.6);

		// The top-right click pauses only while the purchase flag is false.
		levelManager.isBuyingFreemium = true;
		run.Do("click 1220 40");
		Assert.False(Manager.paused);
		levelManager.isBuyingFreemium = false;
		run.Do("click 1220 40");
		Assert.True(Manager.paused);

		run = new Run();
		Screen.width = 1080;
		// Awake is sent again after changing the width so the manager works out its layout for
		// 1080 pixels; 77 × 1080 / 1280 ≈ 65 is the smaller counter size checked below.
		Manager.SendMessage("Awake");
		run.Level(1, 1, true);
		Assert.Contains("label \"3\" 827,443 65x65", run.Screen);
	}

	[Fact]
	public void PauseStopsEverythingAndItsButtonsContinueSwitchMuteReplayAndExit()
	{
		Run run = new Run().Level(1, 1, true);
		Rigidbody ball = Find("W1B3(Clone)").rigidbody;
		run.Do("key Escape");
		Assert.True(Manager.paused);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(Vector3.zero, ball.velocity);
		// Pause zeroes the time scale and the ball's velocity and stops the ambiance source.
		Assert.False(Run.Get<AudioSource>("SoundAmbianceSource").isPlaying);
		string screen = run.Screen;
		foreach (string button in new[] { "button continueStyle", "label \"Continue\"", "button cam3DStyle", "button soundOnStyle", "label \"Replay\"", "label \"Exit\"" })
			Assert.Contains(button, screen);
		Vector3 at = ball.transform.position;
		run.Do("frames 20");
		Assert.Equal(at, ball.transform.position);

		// In the pause menu, 440,400 switches to the orthographic camera and saves cam3D as 0,
		// 840,400 mutes, and 640,250 continues, restoring time scale 1, ball speed 6 and ambiance.
		run.Do("click 440 400");
		Assert.True(Camera.main.orthographic);
		Assert.Equal(0, PlayerPrefs.GetInt("cam3D"));
		run.Do("click 840 400");
		Assert.True(Manager.mute);
		run.Do("click 640 250\nframes 1");
		Assert.False(Manager.paused);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(6, ball.velocity.magnitude, 3);
		Assert.True(Run.Get<AudioSource>("SoundAmbianceSource").isPlaying);

		run.Do("key Escape\nclick 200 660\nframes 2");
		Assert.False(Manager.paused);
		Assert.Equal(1, Time.timeScale);
		// The log is searched from 40 characters before the last bipMenu entry, so only the replay
		// just clicked counts when "scene world1" is expected.
		Assert.Contains("scene world1", run.log.ToString().Substring(run.log.ToString().LastIndexOf("bipMenu") - 40));

		run.ClosePanels();
		run.Do("key Escape\nclick 1000 660\nframes 2");
		// Exit leaves playerLives at -1 and returns to Menus with isPlaying false.
		Assert.Equal(-1, Manager.playerLives);
		Assert.Equal("Menus", Application.loadedLevelName);
		Assert.False(Manager.isPlaying);
	}

	[Fact]
	public void TheChronoStandsStillWhileChronoPausedAndGoesOnFromThere()
	{
		Run run = new Run().Level(1, 1, true);
		Find("W1B3(Clone)").SendMessage("wait");
		run.Do("seconds 1");
		Manager.chronoPaused = true;
		run.Do("seconds 3");
		// Three seconds with chronoPaused still shows 1"0.., and a further second unpaused shows
		// 2"0.., so the chrono resumes from where it stopped.
		Assert.Matches("label \"1\"0\\d\\d\"", run.Screen);
		Manager.chronoPaused = false;
		run.Do("seconds 1");
		Assert.Matches("label \"2\"0\\d\\d\"", run.Screen);
	}

	[Fact]
	public void ATutorialPanelSemiPausesWithoutHoldingSoundBallOrPlayer()
	{
		Run run = new Run().Level(1, 1, true);
		Rigidbody ball = Find("W1B3(Clone)").rigidbody;
		// Holding Alpha3 and Alpha2 in the same frame opens a tutorial panel, which semi-pauses.
		run.Do("hold Alpha3\nhold Alpha2\nframes 1\nrelease Alpha3\nrelease Alpha2\nframes 1");
		Assert.True(Manager.semiPaused);
		Assert.False(Manager.paused);
		Assert.Equal(0, Time.timeScale);
		// Unlike a full pause, the ball keeps its velocity and the ambiance keeps playing, yet
		// with time scale 0 the ball does not move over ten frames.
		Assert.NotEqual(Vector3.zero, ball.velocity);
		Assert.True(Run.Get<AudioSource>("SoundAmbianceSource").isPlaying);
		Vector3 at = ball.transform.position;
		run.Do("frames 10");
		Assert.Equal(at, ball.transform.position);
		Assert.Contains("texture [TEX]tuto_Text", run.Screen);
		Assert.Contains("label \"Multiball: two more balls\"", run.Screen);
		// 896,250 is the panel's next button, which shows the fireball text.
		run.Do("click 896 250\nframes 2");
		Assert.Contains("label \"Fireball: breaks through blocks\"", run.Screen);
		run.ClosePanels();
		Assert.Equal(1, Time.timeScale);
		run.Do("frames 2");
		Assert.NotEqual(at, ball.transform.position);
	}
}
