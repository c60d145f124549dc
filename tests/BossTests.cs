/*
 * Checks the boss levels from end to end: unlocking and entering world 1's boss from the menus,
 * the skins and life bar of all eight bosses, how single bosses can be hurt and what they do, a
 * blue block's return, and the victory screen leading back to the menus or on to the outro and
 * credits. Most tests open a fight with new Run().Boss(n) and land hits through Hit; asserts read
 * the level manager, boss script fields through Run.Get and Run.Field, the current level's grid
 * and the sound and animation lines in run.log.
 */
using UnityEngine;
using Xunit;

public class BossTests
{
	static levelManager Manager { get { return Run.Manager; } }
	static Transform Find(string name) { return Engine.find(name).transform; }

	/// <summary>The ball lands on the boss (at the given offset), with the player kept away from it.</summary>
	static void Hit(Run run, Transform boss, Vector3 offset)
	{
		// The player goes 9 units from the boss on each axis, on the side of 12: a boss at (16, 0,
		// 6) puts it at (7, 0, 15).
		Find("Player").position = boss.position + new Vector3(boss.position.x > 12 ? -9 : 9, 0, boss.position.z > 12 ? -9 : 9);
		Find("W1B3(Clone)").position = boss.position + offset;
		run.Do("frames 2");
		// Moving the ball off to (3, 0, 12) after two frames and waiting 2.1 seconds makes each
		// call land one hit.
		Find("W1B3(Clone)").position = new Vector3(3, 0, 12);
		run.Do("seconds 2.1");
	}

	[Fact]
	public void TheBossTileStartsTheWorldsBossOnceItsTenthLevelIsWon()
	{
		Run run = new Run().Title();
		// Title, easy, world 1, then the boss tile, 1.2 seconds apart; the tile only logs Locked
		// until level 10 has a saved score.
		run.Do("click 640 400\nseconds 1.2\nmouse DifficultyItemEasy\nseconds 1.2\nmouse World1\nseconds 1.2\nmouse LevelBoss");
		Assert.Contains("log Locked", run.log.ToString());
		PlayerData.setScoreLevel(10, 30, 2, 7);
		run.Do("mouse LevelBoss\nframes 3");
		// With level 10 scored the tile loads boss1: level number 1001, a grid 24 cells wide, play
		// running and the boss aimed at the player.
		Assert.Equal("boss1", Application.loadedLevelName);
		Assert.Contains("sound ambianceBoss", run.log.ToString());
		Assert.Equal(1, Manager.bossLevel);
		Assert.Equal(1001, Manager.getCurrentLevel().num);
		Assert.Equal(7, Manager.playerLives);
		Assert.Equal(24, Manager.getCurrentLevel().grid.GetLength(0));
		Assert.True(Manager.isPlaying);
		Assert.Same(GameObject.FindGameObjectWithTag("Player"), Run.Get<boss1>("W1Boss(Clone)").target);
	}

	[Fact]
	public void EveryBossFightsUnderItsLifeBarInItsOwnSkin()
	{
		for (int b = 1; b <= 8; b++)
		{
			Run run = new Run().Boss(b);
			run.Do("seconds 6");
			Assert.Contains("texture lifeBarBack", run.Screen);
			// Boss b wears texture b - 1, so boss 1 uses textures0.
			Assert.Equal("textures" + (b - 1), Find("bosstitan").renderer.sharedMaterial.mainTexture.name);
			Assert.Contains("animation activate on Boss", run.log.ToString());
			run.NoErrors();
		}
	}

	[Fact]
	public void BossOneChasesAndDiesOfThreeHitsThenTheLevelIsWon()
	{
		Run run = new Run().Boss(1);
		Transform boss = Find("W1Boss(Clone)");
		Vector3 start = boss.position;
		run.Do("seconds 3");
		Assert.True(Vector3.Distance(boss.position, Find("Player").position) < Vector3.Distance(start, Find("Player").position));
		// Three hits on the boss's center kill it, hide the player and empty BlocksToWin; the win
		// comes 4 seconds later.
		for (int i = 0; i < 3; i++)
			Hit(run, boss, Vector3.zero);
		Assert.True(Run.Get<boss1>("W1Boss(Clone)").dead);
		Assert.Contains("sound bossDeath", run.log.ToString());
		Assert.Equal(0, Find("BlocksToWin").childCount);
		Assert.False(Engine.find("Player").activeSelf);
		run.Do("seconds 4");
		Assert.True(Manager.won);
	}

	[Fact]
	public void BossTwoIsHurtOnlyFromBehindAndThenTeleportsAndItShoots()
	{
		Run run = new Run().Boss(2);
		Transform boss = Find("W2Boss(Clone)");
		run.Do("seconds 3");
		// A ball 0.6 ahead of the boss is ignored, leaving hitByBall at 0; the same distance
		// behind counts, and the boss jumps to (6, 0, 16).
		Hit(run, boss, boss.rotation * Vector3.forward * 0.6f);
		Assert.Equal(0, (int)Run.Field(Run.Get<boss2>("W2Boss(Clone)"), "hitByBall"));
		Find("W1B3(Clone)").position = boss.position - boss.rotation * Vector3.forward * 0.6f;
		run.Do("frames 2\nseconds 2");
		Assert.Contains("animation degats on Boss", run.log.ToString());
		Assert.Equal(new Vector3(6, 0, 16), boss.position);
		run.Do("seconds 4");
		Assert.Contains("animation laser on Boss", run.log.ToString());
		// Each bossLazzers sound is one shot, and every shot so far has cost one of the 9 lives.
		int shots = Shots(run);
		Assert.True(shots > 0);
		Assert.Equal(9 - shots, Manager.playerLives);
		// Up to 300 frames pass until the boss is shooting; a player 4 units behind it then adds
		// one more shot to the log but loses no life.
		for (int i = 0; i < 300 && !(bool)Run.Field(Run.Get<boss2>("W2Boss(Clone)"), "shooting"); i++)
			run.Do("frames 1");
		Find("Player").position = boss.position - boss.rotation * Vector3.forward * 4;
		run.Do("seconds 2");
		Assert.Equal(shots + 1, Shots(run));
		Assert.Equal(9 - shots, Manager.playerLives);

		// The third hit kills it where it stands: no teleport to the fourth point.
		for (int i = 0; i < 2; i++)
			Hit(run, boss, boss.rotation * Vector3.forward * -0.6f);
		Assert.True(Run.Get<boss2>("W2Boss(Clone)").dead);
		run.Do("seconds 2");
		Assert.InRange(Vector3.Distance(new Vector3(16, boss.position.y, 6), boss.position), 0, 0.5f);
	}

	static int Shots(Run run) { return System.Text.RegularExpressions.Regex.Matches(run.log.ToString(), "sound bossLazzers").Count; }

	[Fact]
	public void BossThreeIsHurtOnlyWithItsFieldsDownByTheSwitches()
	{
		Run run = new Run().Boss(3);
		Transform boss = Find("W3Boss(Clone)");
		boss3 script = Run.Get<boss3>("W3Boss(Clone)");
		run.Do("seconds 3");
		// With the fields up a hit plays no damage animation.
		Hit(run, boss, Vector3.zero);
		Assert.DoesNotContain("animation degats on Boss", run.log.ToString());
		foreach (string s in new[] { "Switch1", "Switch2" })
		{
			// Touching Switch1 and Switch2 with the ball drops the field; a hit then hurts the
			// boss and puts the field and the switches back on.
			Find("W1B3(Clone)").position = Find(s).position;
			run.Do("frames 2");
		}
		Assert.False(Engine.find("forcefield(Clone)").activeSelf);
		Hit(run, boss, Vector3.zero);
		Assert.Contains("animation degats on Boss", run.log.ToString());
		Assert.True(Engine.find("forcefield(Clone)").activeSelf);
		Assert.True(Run.Get<switchBlock>("Switch1").on);
		// A ball on a switch that is on turns it off, and 12 seconds later it and the field are on
		// again.
		Find("W1B3(Clone)").position = Find("Switch1").position;
		run.Do("frames 2");
		Find("W1B3(Clone)").position = new Vector3(3, 0, 12);
		Assert.False(Run.Get<switchBlock>("Switch1").on);
		run.Do("seconds 12");
		Assert.True(Run.Get<switchBlock>("Switch1").on);
		Assert.True(Engine.find("forcefield(Clone)").activeSelf);
		run.NoErrors();

		// The ball starts 0.8 past Guard1 on the line from the boss, heading back toward it at 6;
		// a velocity change above 1 within two frames shows the guard bounced it.
		Transform guard = Find("Guard1"), ball = Find("W1B3(Clone)");
		Vector3 way = (guard.position - boss.position).normalized;
		ball.position = guard.position + way * 0.8f;
		ball.rigidbody.velocity = -way * 6;
		run.Do("frames 2");
		Assert.True(Vector3.Distance(ball.rigidbody.velocity, -way * 6) > 1);
		Assert.Contains("sound ballCollideBlock", run.log.ToString());
	}

	[Fact]
	public void BossSevenFliesUntilTheSwitchesAreOffAndTakesOffAgainWhenHit()
	{
		Run run = new Run().Boss(7);
		Transform boss = Find("W7Boss(Clone)");
		run.Do("seconds 5");
		// Precision 1 compares to one decimal place, so the boss only has to hover at about y 1
		// while an enemy is out.
		Assert.Equal(1, boss.position.y, 1);
		Assert.NotNull(GameObject.FindGameObjectWithTag("enemy"));
		foreach (string s in new[] { "Switch1", "Switch2" })
		{
			Find("W1B3(Clone)").position = Find(s).position;
			run.Do("frames 2");
		}
		// With both switches off the boss lands below y 0.5; a hit puts Switch1 back on and it
		// rises to about 1 again.
		run.Do("seconds 2");
		Assert.True(boss.position.y < 0.5f);
		Hit(run, boss, Vector3.zero);
		Assert.True(Run.Get<switchBlock>("Switch1").on);
		run.Do("seconds 2");
		Assert.Equal(1, boss.position.y, 1);
	}

	[Fact]
	public void BossSixRaisesBlocksInSessions()
	{
		Run run = new Run().Boss(6);
		Find("W1B3(Clone)").SendMessage("wait");
		// The held ball sits in the far corner, so nothing is hit: at 6 seconds the field is down
		// for the summoning, and 3 seconds later 10 more blocks are in BlocksToWin with the field
		// up.
		Find("W1B3(Clone)").position = new Vector3(21, 0, 21);
		int before = Find("BlocksToWin").childCount;
		run.Do("seconds 6");
		Assert.False(Engine.find("forcefield(Clone)").activeSelf);
		Assert.Contains("animation invocation on Boss", run.log.ToString());
		run.Do("seconds 3");
		Assert.Equal(before + 10, Find("BlocksToWin").childCount);
		Assert.True(Engine.find("forcefield(Clone)").activeSelf);

		run = new Run().Boss(6);
		Find("W1B3(Clone)").SendMessage("wait");
		run.Do("seconds 7");
		// Sending destroyBlock to the boss ends the fight, and the win follows 4 seconds later.
		Run.Get<boss6>("W6Boss(Clone)").SendMessage("destroyBlock");
		run.Do("seconds 4");
		Assert.True(Manager.won);
		run.NoErrors();
	}

	[Fact]
	public void BossEightGoesThroughItsPhasesAndTheWayOutWins()
	{
		Run run = new Run().Boss(8);
		run.Do("seconds 3");
		for (int i = 0; i < 3; i++)
			Hit(run, Find("W8Boss(Clone)"), Vector3.zero);
		// Three hits bring phase 1 and set cell [121, 14] to 7; hitting the phase 1 form brings
		// phase 2, clears that cell and leaves six objects tagged boss, each hit until dead, which
		// brings phase 3 and clears [154, 11].
		Assert.Equal(1, Manager.finalBossPhase);
		Assert.Equal(7, Manager.getCurrentLevel().grid[121, 14]);
		Hit(run, Find("boss8-phase1(Clone)"), Vector3.zero);
		Assert.Equal(2, Manager.finalBossPhase);
		Assert.Equal(0, Manager.getCurrentLevel().grid[121, 14]);
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("boss").Length - 2);
		foreach (GameObject b in GameObject.FindGameObjectsWithTag("boss"))
			if (!b.GetComponent<boss8>().dead)
				Hit(run, b.transform, Vector3.zero);
		Assert.Equal(3, Manager.finalBossPhase);
		Assert.Equal(0, Manager.getCurrentLevel().grid[154, 11]);
		Assert.False(Manager.won);
		// Phase 3 is not yet a win: from x 160, after 1.3 seconds, a second of RightArrow walks
		// the player out and wins.
		Find("Player").position = new Vector3(160, 0, 11);
		run.Do("seconds 1.3\nhold RightArrow\nseconds 1");
		Assert.True(Manager.won);
	}

	[Fact]
	public void ABlueBlockComesBackOnBossLevelsOnceItsCellIsFree()
	{
		Run run = new Run().Boss(4);
		Find("W1B3(Clone)").SendMessage("wait");
		block blue = Find("W1B1(Clone)").GetComponent<block>();
		block red = Find("W1B2(Clone)").GetComponent<block>();
		int[,] grid = Manager.getCurrentLevel().grid;
		// Destroying both blocks only deactivates the blue one and frees its cell; the red one is
		// gone for good, its cell [17, 5] left at 0.
		blue.destroyBlock();
		red.destroyBlock();
		run.Do("frames 1");
		Assert.False(blue.gameObject.activeSelf);
		Assert.Equal(0, grid[17, 4]);
		// While the cell holds 2 the blue block stays away even after 6 seconds; once it is 0
		// again the block is back within two frames and writes 1 into the cell.
		grid[17, 4] = 2;
		run.Do("seconds 6");
		Assert.False(blue.gameObject.activeSelf);
		grid[17, 4] = 0;
		run.Do("frames 2");
		Assert.True(blue.gameObject.activeSelf);
		Assert.Equal(1, grid[17, 4]);
		Assert.False(red);
		Assert.Equal(0, grid[17, 5]);
	}

	[Fact]
	public void AfterABossTheResultIsSavedAndNextLeadsBackToTheWorldsOrToTheOutro()
	{
		Run run = new Run().Boss(2);
		Run.Get<boss2>("W2Boss(Clone)").SendMessage("destroyBlock");
		// Nine seconds after the boss dies the victory screen shows, entry 2 of progressionBosses
		// is above 1 and level 21 is unlocked.
		run.Do("seconds 9");
		string screen = run.Screen;
		Assert.Contains("texture victoryBossBg", screen);
		Assert.Contains("label \"World over!\"", screen);
		Assert.True(PlayerData.progressionBosses[2] > 1);
		Assert.True(PlayerData.isLevelUnlocked(21));
		// Space loads the menus with the camera at about x 20.
		run.Do("key Space\nseconds 2.5");
		Assert.Equal("Menus", Application.loadedLevelName);
		Assert.Equal(20, Camera.main.transform.position.x, 1);

		run = new Run().Boss(8);
		// Phase 3 with the player at x 166 leaves the boss 8 level at once; after 6 seconds Space
		// loads the outro, not the menus.
		Run.Manager.finalBossPhase = 3;
		Find("Player").position = new Vector3(166, 0, 11);
		run.Do("seconds 6\nkey Space\nframes 2");
		Assert.Equal("outro", Application.loadedLevelName);
	}

	[Fact]
	public void TheOutroShowsTheChosenLanguageThenTheCreditsRollBackToTheMenus()
	{
		Run run = new Run().Title();
		// Two clicks at (50, 680) on the title screen pick the language; the outro's first page
		// then wears pagesDE0.
		run.Do("click 50 680\nclick 50 680");
		Application.LoadLevel("outro");
		run.Do("frames 2");
		Assert.Equal("pagesDE0", Find("page1").renderer.sharedMaterial.mainTexture.name);
		// Four clicks page through to the credits, which scroll above y 4 within 5 seconds and
		// give way to the menus 8 seconds later; Escape leaves them at once.
		run.Do("click 640 360\nclick 640 360\nclick 640 360\nclick 640 360\nframes 1");
		Assert.Equal("credits", Application.loadedLevelName);
		run.Do("seconds 5");
		Assert.True(Find("credits").position.y > 4);
		run.Do("seconds 8");
		Assert.Equal("Menus", Application.loadedLevelName);
		Application.LoadLevel("credits");
		run.Do("frames 2\nkey Escape\nframes 1");
		Assert.Equal("Menus", Application.loadedLevelName);
		run.NoErrors();
	}
}
