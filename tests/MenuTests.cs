/*
 * Drives the title menus through clicks and hovers: intro movies, the tap-to-play and back steps,
 * quit, mute, the language flag, erasing progress, achievements, the tutorial browser, difficulty,
 * world and level tiles, returning from a boss and the full-version purchase. The menu panels are
 * told apart by the camera's x, 0, 10, 20 and 30 in these tests, read through CameraX. Look
 * returns a named object's shared material so tile states can be compared by material or texture
 * name. Passing run.prefs into a new Run checks what a later start keeps.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	static float CameraX { get { return Camera.main.transform.position.x; } }
	static Material Look(string name) { return Engine.find(name).renderer.sharedMaterial; }

	[Fact]
	public void AClickSkipsEachIntroVideoThenTheMenuMusicStarts()
	{
		Run run = new Run();
		// The first click skips the splash movie without setting splashDisplayed; a second click
		// five frames later sets it, starts ambianceMenu and draws the logo.
		run.Do("frames 20\nclick 640 100");
		Assert.Contains("movie norrarioSplash", run.log.ToString());
		Assert.False(Run.Manager.splashDisplayed);
		run.Do("frames 5\nclick 640 100\nframes 2");
		Assert.True(Run.Manager.splashDisplayed);
		Assert.EndsWith("sound ambianceMenu", run.log.ToString().Trim());
		Assert.Contains("texture gameLogo", run.Screen);
	}

	[Fact]
	public void TapToPlayStepsRightAndBackReplaysTheFade()
	{
		Run run = new Run().Title();
		run.Do("seconds 3\nclick 640 400\nseconds 1.2");
		Assert.Equal(10, CameraX, 2);
		Assert.Contains("button backButtonStyle", run.Screen);
		run.Do("click 50 660\nseconds 1.2");
		Assert.Equal(0, CameraX, 2);
		// Back at 50,660 returns the camera to x 0 and replays the logo fade, caught here at an
		// alpha starting 0.6.
		Assert.Matches("texture gameLogo 192,180 896x216 alpha 0\\.6", run.Screen);
	}

	[Fact]
	public void TheExitButtonQuits()
	{
		new Run().Title().Do("click 20 20");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void TheSoundButtonMutesAndTheNextStartMutesAgain()
	{
		Run run = new Run().Title();
		run.Do("click 1230 20");
		// Muting sets the ambiance volume to 0 and shows the sound-off button; a new start with
		// the same prefs mutes all three sources.
		Assert.Equal(0, Run.Get<AudioSource>("SoundAmbianceSource").volume);
		Assert.Contains("button GUISoundOffButton", run.Screen);
		new Run(run.prefs).Do("frames 2");
		Assert.True(Run.Manager.mute);
		foreach (string source in new[] { "SoundAmbianceSource", "SoundFXSource", "SoundEnemies" })
			Assert.Equal(0, Run.Get<AudioSource>(source).volume);
	}

	[Fact]
	public void TheFlagStepsThroughTheFiveLanguagesAndWraps()
	{
		Run run = new Run().Title();
		run.Do("click 50 680");
		// One click on the flag selects French, language 1, and hands the same Texts to
		// TutoManager.
		Assert.Same(Run.Get<Texts>("Texts-FR"), Run.Manager.texts);
		Assert.Contains("label \"Jouer\"", run.Screen);
		Assert.Equal(1, PlayerData.language);
		Assert.Same(Run.Get<Texts>("Texts-FR"), Run.Field(Run.Get<TutoManager>("TutoManager"), "texts"));
		// Three more clicks reach Spanish and a fifth wraps back to language 0, drawing flags0.
		run.Do("click 50 680\nclick 50 680\nclick 50 680");
		Assert.Contains("label \"Jugar\"", run.Screen);
		Assert.Same(Run.Get<Texts>("Texts-ES"), Run.Field(Run.Get<TutoManager>("TutoManager"), "texts"));
		run.Do("click 50 680");
		Assert.Equal(0, PlayerData.language);
		Assert.Contains("texture flags0", run.Screen);
	}

	[Fact]
	public void EraseAsksThenRelocksAndReportsAndNoKeepsTheProgress()
	{
		Run run = new Run().Title();
		PlayerData.setScoreLevel(1, 20, 2, 9);
		PlayerData.isHardMode = true;
		// Level 1 is scored in both modes so erasing can be checked for each.
		PlayerData.setScoreLevel(1, 20, 2, 9);
		PlayerData.isHardMode = false;
		// Erase at 20,80 then No at 890,460 keeps level 2 unlocked and closes the question.
		run.Do("click 20 80\nclick 890 460");
		Assert.True(PlayerData.isLevelUnlocked(2));
		Assert.DoesNotContain("Erase your progress?", run.Screen);
		run.Do("click 20 80");
		Assert.Contains("label \"Erase your progress?\"", run.Screen);
		// Yes at 470,460 relocks level 2, clears the stars and shows "Progress erased", and a
		// click on the same spot dismisses it.
		run.Do("click 470 460");
		Assert.False(PlayerData.isLevelUnlocked(2));
		Assert.Equal(0, PlayerData.getStars(1));
		Assert.Contains("label \"Progress erased\"", run.Screen);
		run.Do("click 470 460");
		Assert.DoesNotContain("Progress erased", run.Screen);
		run.NoErrors();
		new Run(run.prefs).Title();
		PlayerData.isHardMode = true;
		// A new start in hard mode also finds level 2 locked and no stars, so both modes were
		// erased and saved.
		Assert.False(PlayerData.isLevelUnlocked(2));
		Assert.Equal(0, PlayerData.getStars(1));
	}

	[Fact]
	public void TheAchievementsButtonTogglesTheWindow()
	{
		Run run = new Run().Title();
		PlayerData.saveAchievement("kill100enemies", 40);
		run.Do("click 1200 660");
		string screen = run.Screen;
		Assert.Contains("texture windowBackground", screen);
		// Achievement progress is shown as a percentage, 40 for the saved value and 0 for one
		// never saved.
		Assert.Contains("label \"100 enemies destroyed : 40%\"", screen);
		Assert.Contains("label \"Three stars on a level : 0%\"", screen);
		run.Do("click 1200 660");
		Assert.DoesNotContain("windowBackground", run.Screen);
	}

	[Fact]
	public void TheTutorialBrowserStepsThroughThePanelsAndWrapsBothWays()
	{
		Run run = new Run().Title();
		run.Do("click 1080 660\nframes 1");
		Assert.Contains("texture [TEX]tuto_BlueBlock", run.Screen);
		// 980,330 steps forward and 290,330 back; two backward steps from the second panel land on
		// the last, tuto_Exit, and one forward step from there wraps to the first.
		run.Do("click 980 330\nframes 1");
		Assert.Contains("texture [TEX]tuto_Magnet", run.Screen);
		run.Do("click 290 330\nclick 290 330\nframes 1");
		Assert.Contains("texture [TEX]tuto_Exit", run.Screen);
		run.Do("click 980 330\nframes 2");
		Assert.Contains("texture [TEX]tuto_BlueBlock", run.Screen);
	}

	[Fact]
	public void ADifficultyTileSetsTheModeAndShowsTheReloadedWorlds()
	{
		Run run = new Run().Title();
		run.Do("click 640 400\nseconds 1.2\nmouse DifficultyItemHard");
		// Hovering a difficulty tile shows its hover texture, and after 1.2 s hard mode is set
		// with the camera on the worlds at x 20.
		Assert.Equal("textureHover", Look("DifficultyItemHard").mainTexture.name);
		run.Do("seconds 1.2");
		Assert.True(Run.Manager.isHM());
		Assert.Equal(20, CameraX, 2);
		// In hard mode world 1 counts 0/30, spins on hover and world 2 shows its locked look, with
		// spinning disabled.
		Assert.Equal("0/30", Run.Get<TextMesh>("Text1").text);
		Assert.True(Run.Get<SpinOnMouseOver>("World1").enabled);
		Assert.False(Run.Get<SpinOnMouseOver>("World2").enabled);
		Assert.Equal("texture2", Look("Plane2").mainTexture.name);
		Assert.Equal("unactive", Look("Cube2").name);
		run.Do("click 50 660\nseconds 1.2\nmouse DifficultyItemEasy");
		// Going back and hovering Easy turns hard mode off in the manager and in PlayerData.
		Assert.False(Run.Manager.isHM());
		Assert.False(PlayerData.isHardMode);
	}

	[Fact]
	public void AnUnlockedWorldOpensItsLevelsAndALockedOneRaisesThePurchase()
	{
		Run run = new Run().Title();
		run.Do("click 640 400\nseconds 1.2\nmouse DifficultyItemEasy\nseconds 1.2\nmouse World2");
		// In easy mode World2 raises the purchase flag and the camera stays on the worlds.
		Assert.True(levelManager.isBuyingFreemium);
		Assert.Equal(20, CameraX, 2);
		run.Do("mouse World1\nseconds 1.2");
		Assert.Equal(1, Run.Manager.getWorld());
		// World1 moves the camera to the level tiles at x 30: level 1 is active with no stars and
		// nine lives, level 2 is locked with its plane hidden.
		Assert.Equal(30, CameraX, 2);
		Assert.Equal("activeMat", Look("LevelCube1").name);
		Assert.Equal("unactive", Look("LevelCube2").name);
		Assert.Equal("textureNoStar", Look("LevelPlane1").mainTexture.name);
		Assert.Equal("texture9Lives", Look("LevelLives1").mainTexture.name);
		Assert.False(Engine.find("LevelPlane2").renderer.enabled);
	}

	[Fact]
	public void ALevelTileStartsItsLevelOnlyWhenUnlockedInItsOwnWorld()
	{
		Run run = new Run().Title();
		PlayerData.setScoreLevel(1001, 50, 0, 9);
		Run.Manager.setWorld(2);
		PlayerData.lockAll();
		// lockAll after the score call leaves level 11 locked, so each of the three tiles logs
		// "Not activated : 0" instead of starting.
		Assert.False(PlayerData.isLevelUnlocked(11));
		foreach (string tile in new[] { "LevelPlane1", "LevelLives1", "Level1" })
			run.Do("mouse " + tile + "\nframes 1");
		Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(run.log.ToString(), "log Not activated : 0").Count);
		PlayerData.setScoreLevel(1001, 50, 0, 9);
		// The same score call unlocks level 11 again; the tile shows the loading screen for one
		// frame and then loads world2 at level 11.
		run.Do("mouse LevelPlane1");
		run.Do("frames 1");
		Assert.Contains("texture loadindScreen", run.Screen);
		run.Do("frames 1");
		Assert.Equal("world2", Application.loadedLevelName);
		Assert.Equal(11, Run.Manager.getCurrentLevel().num);
	}

	[Fact]
	public void BackFromABossTheMenuOpensOnTheWorlds()
	{
		Run run = new Run().Title();
		Run.Manager.loadWorlds = true;
		Application.LoadLevel("Menus");
		run.Do("seconds 1.2");
		// With loadWorlds set, reloading Menus opens on the worlds at x 20 and clears the flag.
		Assert.Equal(20, CameraX, 2);
		Assert.False(Run.Manager.loadWorlds);
	}

	[Fact]
	public void TheFullVersionIsUnlockedOnlyOnceTheStoreSaysItIsBought()
	{
		Run run = new Run().Title();
		run.Do("click 640 400\nseconds 1.2\nmouse DifficultyItemEasy\nseconds 1.2\nmouse World3\nseconds 1");
		Assert.True(levelManager.isBuyingFreemium);
		Assert.Equal("false", PlayerPrefs.GetString("FreemiumBuy"));
		// The purchase flag and the "false" pref hold until the store reports the item as bought;
		// one frame later the flag is cleared and the pref reads "true".
		InAppBilling.setPurchasedForTest("TITANFULL_inapp01");
		run.Do("frames 1");
		Assert.False(levelManager.isBuyingFreemium);
		Assert.Equal("true", PlayerPrefs.GetString("FreemiumBuy"));
	}
}
