/*
 * Checks that progress and settings written to a run's prefs file survive a new start of the
 * player. Each test plays or sets something, then builds a new Run on the same file, which resets
 * static state, so only saved values are read back.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
	[Fact]
	public void AWonLevelIsKeptPerModeAcrossARestartAndAlteredValuesReadAsUnset()
	{
		Run run = new Run().Level(1, 1, true);
		GameObject.FindGameObjectWithTag("ball").SendMessage("wait");
		run.Do("seconds 2");
		Run.BreakAll();
		// Four seconds let the win be recorded: 3 stars and all 9 lives for level 1, and level 2
		// at progression 1, in the hard-mode arrays only.
		run.Do("seconds 4");
		Assert.Equal(3, PlayerData.starsHM[1]);
		Assert.Equal(9, PlayerData.livesHM[1]);
		Assert.True(PlayerData.progressionHM[1] > 1);
		Assert.True(PlayerData.progressionHM[2] == 1);

		// After the restart the easy-mode arrays still read 0, so hard and easy progress are saved
		// apart.
		new Run(run.prefs).Title();
		Assert.Equal(3, PlayerData.starsHM[1]);
		Assert.True(PlayerData.progressionHM[2] == 1);
		Assert.Equal(0, PlayerData.stars[1]);
		Assert.Equal(0, PlayerData.progression[2]);
		PlayerData.isHardMode = true;
		Run.Manager.setWorld(1);
		Engine.find("LevelPlane1").SendMessage("reload");
		Assert.Equal("texture3Stars", Engine.find("LevelPlane1").renderer.sharedMaterial.mainTexture.name);

		// In the saved file, only the hard-mode level 2 entry has its f1: part changed to f9:.
		string[] lines = File.ReadAllLines(run.prefs);
		for (int i = 0; i < lines.Length; i++)
			if (lines[i].StartsWith("s\tlevelHM2score\t"))
				lines[i] = lines[i].Replace("\tf1:", "\tf9:");
		File.WriteAllLines(run.prefs, lines);
		// With that entry altered, level 2 reads as locked in hard mode, while level 1 keeps its 3
		// stars.
		new Run(run.prefs).Title();
		PlayerData.isHardMode = true;
		Assert.False(PlayerData.isLevelUnlocked(2));
		Assert.Equal(3, PlayerData.starsHM[1]);
	}

	[Fact]
	public void LanguageMuteKillsAndBlocksAreKeptAcrossARestart()
	{
		Run run = new Run().Title();
		run.Do("click 50 680\nclick 50 680\nclick 1230 20");
		PlayerData.addEnemyKilled(3);
		PlayerData.addBlockDestroyed(5);
		run.Do("frames 1");
		Run again = new Run(run.prefs);
		// Set after the new Run is built and before its title loads, so the saved language must
		// win over an English system language.
		Application.systemLanguage = SystemLanguage.English;
		again.Title();
		Assert.Equal(2, PlayerData.language);
		Assert.Same(Run.Get<Texts>("Texts-DE"), Run.Manager.texts);
		Assert.True(PlayerData.mute);
		Assert.Equal(3, PlayerData.getEnemyKilled());
		Assert.Equal(5, PlayerData.getBlockDestroyed());
	}

	[Fact]
	public void LockAllRelocksEverythingButTheFirstLevelAndUnlockAllOpensEverything()
	{
		Run run = new Run().Title();
		// unlockAll reloads the Menus scene, so the log names it a second time after the start's
		// load.
		PlayerData.unlockAll();
		run.Do("frames 2");
		Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(run.log.ToString(), "scene Menus").Count);
		for (int i = 1; i <= 80; i++)
			Assert.True(PlayerData.isLevelUnlocked(i));
		for (int b = 1; b <= 8; b++)
			Assert.True(PlayerData.isBossUnlocked(b));
		PlayerData.lockAll();
		Assert.True(PlayerData.isLevelUnlocked(1));
		Assert.False(PlayerData.isLevelUnlocked(2));
		Assert.False(PlayerData.isBossUnlocked(1));
		Assert.Equal(9, PlayerData.getLives(1));
		Assert.Equal(9, PlayerData.getLives(11));
		Assert.Equal(0, PlayerData.getStars(5));
		new Run(run.prefs).Title();
		Assert.False(PlayerData.isLevelUnlocked(2));
		Assert.True(PlayerData.isLevelUnlocked(1));
	}

	[Fact]
	public void APostedAchievementIsSavedShownAndListedAfterARestart()
	{
		Run run = new Run().Title();
		Achievements.postAchievement("endLevel3stars", 100, "All the stars!");
		run.Do("frames 1");
		Assert.Contains("label \"All the stars!\"", run.Screen);
		// A second post of the same achievement while its label shows; 3.1 seconds later its text
		// is gone.
		Achievements.postAchievement("endLevel3stars", 100, "All the stars!");
		run.Do("seconds 3.1");
		Assert.DoesNotContain("All the stars!", run.Screen);
		Achievements.postAchievement("kill500enemies", 20, "500 enemies destroyed");
		run.Do("frames 1");
		Assert.DoesNotContain("500 enemies destroyed", run.Screen);
		// The list opened after the restart uses its own titles, shows saved percents, and lists
		// unposted achievements at 0%.
		string screen = new Run(run.prefs).Title().Do("click 1200 660\nscreen");
		Assert.Contains("label \"Three stars on a level : 100%\"", screen);
		Assert.Contains("label \"500 enemies destroyed : 20%\"", screen);
		Assert.Contains("label \"Same bonus for a minute : 0%\"", screen);
	}
}
