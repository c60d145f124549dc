/*
 * Exercises levels from loading to winning: how the levels file becomes a grid and blocks, the
 * intro comic, level setup rules, player movement, ball physics, special blocks, losing lives, the
 * victory screen, stars, tutorial panels and the camera. Each test enters a level with
 * Run.Level(world, number, mode) or through the menu, then plays a Do script of held keys, clicks
 * and time steps. Results are read from levelManager, PlayerData, the level grid and scene
 * transforms. Grid cells are indexed [x, z] and hold block type numbers; a block in cell (5, 3)
 * stands at world position (5, 0, 3).
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
	static Transform Find(string name) { return Engine.find(name).transform; }
	static levelManager Manager { get { return Run.Manager; } }

	[Fact]
	public void TheLevelsFileIsPlacedCellByCellUnderBlocksAndBlocksToWin()
	{
		new Run().Level(1, 2);
		level l = Manager.getCurrentLevel();
		Assert.Equal(2, l.num);
		// Spot checks of five grid cells against the values read from the levels file for world 1,
		// level 2.
		Assert.Equal(new[] { 4, 18, 0, 2, 1 }, new[] { l.grid[0, 0], l.grid[5, 3], l.grid[6, 4], l.grid[4, 7], l.grid[2, 8] });
		Transform movable = Find("W1B18(Clone)");
		Assert.Equal(new Vector3(5, 0, 3), movable.position);
		// The block's position field holds the grid cell, with its y being the grid z, and
		// blockType matches the grid value 18.
		Assert.Equal(new Vector2(5, 3), movable.GetComponent<block>().position);
		Assert.Equal(18, movable.GetComponent<block>().blockType);
		Assert.Equal("Blocks", movable.parent.name);
		// BlocksToWin holds exactly as many children as destroyableBlocks counts, 14 here.
		Assert.Equal(14, Find("BlocksToWin").childCount);
		Assert.Equal(14, l.destroyableBlocks);
		// The ball is the clone of block type 3, which is why other tests find it as
		// "W1B3(Clone)".
		Assert.Equal("W1B3(Clone)", GameObject.FindGameObjectWithTag("ball").name);
	}

	[Fact]
	public void TheFirstEasyStartPlaysTheComicThenLevelOne()
	{
		Run run = new Run().Title();
		run.Do("click 640 400\nseconds 1.2\nmouse DifficultyItemEasy\nseconds 1.2\nmouse World1\nseconds 1.2\nmouse LevelPlane1\nframes 2");
		Assert.Equal("intro", Application.loadedLevelName);
		// Each click moves the comic on: the camera reaches waypoint wp1, then page1 fades out
		// while page2 fades in, and two more clicks start world1 at level 1.
		run.Do("seconds 2\nclick 640 360\nseconds 2");
		Assert.Equal(Find("wp1").position, Camera.main.transform.position);
		run.Do("click 640 360\nseconds 2");
		Assert.True(Find("page1").renderer.material.color.a < 1 && Find("page2").renderer.material.color.a > 0);
		run.Do("click 640 360\nframes 1\nclick 640 360\nframes 3");
		Assert.Equal("world1", Application.loadedLevelName);
		Assert.Equal(1, Manager.getCurrentLevel().num);
		// Quitting and calling loadLevel(1) loads world1 again, so a level can be restarted after
		// a quit.
		Manager.quitLevel();
		run.Do("frames 2");
		Manager.loadLevel(1);
		run.Do("frames 2");
		Assert.Equal("world1", Application.loadedLevelName);
	}

	[Fact]
	public void StartingALevelSetsItsMusicCameraLivesAndLevelRules()
	{
		Run run = new Run().Level(1, 1, true);
		Assert.Contains("sound ambiances0", run.log.ToString());
		Assert.Equal(9, Manager.playerLives);
		Assert.True(Manager.isPlaying);
		// Level 1 starts with one block counted, its ambiance, nine lives, shadowBlob hidden, the
		// camera at x 3 and no enemy.
		Assert.Equal(1, Manager.lastBlockCount);
		Assert.False(GameObject.Find("shadowBlob").renderer.enabled);
		Assert.Equal(3, Camera.main.transform.position.x, 1);
		Assert.Null(GameObject.FindGameObjectWithTag("enemy"));

		PlayerData.setScoreLevel(11, 40, 1, 6);
		// With world 1 still selected, level 2 starts with nine lives despite the stored score
		// above.
		Manager.loadLevel(2);
		run.Do("frames 3");
		run.ClosePanels();
		Assert.Equal(9, Manager.playerLives);
		Manager.playerLives = 0;
		Manager.setWorld(2);
		Manager.loadLevel(2);
		run.Do("frames 3");
		run.ClosePanels();
		// With world 2 selected the same loadLevel(2) starts with six lives, equal to the last
		// argument stored above, and raises the purchase flag.
		Assert.Equal(6, Manager.playerLives);
		Assert.True(levelManager.isBuyingFreemium);

		Manager.setWorld(4);
		Manager.loadLevel(1);
		run.Do("frames 3");
		// World 4 levels spawn an enemy and clear the purchase flag.
		Assert.NotNull(GameObject.FindGameObjectWithTag("enemy"));
		Assert.False(levelManager.isBuyingFreemium);
	}

	[Fact]
	public void ArrowsMoveThePlayerUpToSolidCellsAndADragSteersIt()
	{
		Run run = new Run().Level(1, 1, true);
		// The 1.3 s wait comes before any input; holding Down for 1 s then leaves the player near
		// z 1 and logs the walk_Up animation.
		run.Do("seconds 1.3\nhold DownArrow\nseconds 1\nrelease DownArrow\nframes 1");
		float z = Find("Player").position.z;
		Assert.InRange(z, 0.8f, 1.2f);
		Assert.Contains("animation walk_Up on normal", run.log.ToString());
		run.Do("hold RightArrow\nframes 10\nrelease RightArrow\nframes 1");
		Assert.InRange(Find("Player").position.z, 0.8f, 1.2f);
		// Holding Right keeps z inside 0.8 to 1.2 and moves x past 4, so the player moves along a
		// single axis.
		Assert.True(Find("Player").position.x > 4);
		run.Do("hold LeftArrow\nseconds 2\nrelease LeftArrow\nhold UpArrow\nframes 10\nrelease UpArrow\nframes 1");
		// Two seconds of Left stop the player near x 1, the last reachable cell, and Up then lifts
		// z past 2.
		Assert.InRange(Find("Player").position.x, 0.8f, 1.2f);
		Assert.True(Find("Player").position.z > 2);
		run.Do("hold RightArrow\nframes 10\nrelease RightArrow");
		float x = Find("Player").position.x;
		// A click at 900,360 held for 20 frames drags the player more than one unit right.
		run.Do("click 900 360\nhold Mouse0\nframes 20\nrelease Mouse0\nframes 1");
		Assert.True(Find("Player").position.x > x + 1);
		Find("Player").SendMessage("wait");
		run.Do("hold LeftArrow\nframes 10");
		// After "wait", holding Left for ten frames does not bring the player back within one unit
		// of x.
		Assert.True(Find("Player").position.x > x + 1);
	}

	[Fact]
	public void TheBallKeepsItsSpeedBouncesAndBreaksWhatAWinNeeds()
	{
		Run run = new Run().Level(1, 1, true);
		Rigidbody ball = Engine.find("W1B3(Clone)").rigidbody;
		Vector3 start = ball.transform.position;
		run.Do("frames 10");
		// Speed stays at 6 units per second after ten frames.
		Assert.Equal(6, ball.velocity.magnitude, 3);
		Assert.NotEqual(start, ball.transform.position);
		run.Do("seconds 2");
		Assert.True(Find("BlocksToWin").childCount < 14);
		Assert.Contains("sound explosionBlock", run.log.ToString());
		// Every win block removed is counted by PlayerData as destroyed.
		Assert.Equal(14 - Find("BlocksToWin").childCount, PlayerData.getBlockDestroyed());
		int air = 0;
		for (int x = 2; x <= 10; x++)
			air += Manager.getCurrentLevel().grid[x, 8] == 0 ? 1 : 0;
		Assert.Equal(9 - BlocksToWinInRow(8), air);
		run.Do("seconds 20");
		// After 20 s the ball stays inside x 0.5 to 11.5 and z 0.5 to 9.5.
		Assert.InRange(ball.transform.position.x, 0.5f, 11.5f);
		Assert.InRange(ball.transform.position.z, 0.5f, 9.5f);
		// Along a wall the ball turns back on one axis only, whichever cells it meets.
		for (float x = 6; x < 7; x += 0.1f)
		{
			// From x 6 to about 7 in 0.1 steps the ball starts at z 1.6 moving down-left at 45
			// degrees; after 20 frames it must be moving left and up.
			ball.transform.position = new Vector3(x, 0, 1.6f);
			ball.velocity = new Vector3(-4.2f, 0, -4.2f);
			run.Do("frames 20");
			Assert.True(ball.velocity.x < 0 && ball.velocity.z > 0, x + ": " + ball.velocity);
		}
	}

	static int BlocksToWinInRow(int row)
	{
		int n = 0;
		foreach (Transform t in GameObject.Find("BlocksToWin").transform)
			n += t.GetComponent<block>().position.y == row ? 1 : 0;
		return n;
	}

	[Fact]
	public void MovableProgressiveAndTeleportBlocksAnswerThePlayer()
	{
		Run run = new Run().Level(1, 2, true);
		run.Do("seconds 1.3\nhold RightArrow\nframes 12\nrelease RightArrow\nframes 15");
		// Walking right into the movable block pushes it from cell (5, 3) to (6, 3), and both grid
		// cells follow.
		Assert.Equal(new Vector3(6, 0, 3), Find("W1B18(Clone)").position);
		Assert.Equal(0, Manager.getCurrentLevel().grid[5, 3]);
		Assert.Equal(18, Manager.getCurrentLevel().grid[6, 3]);

		run = new Run().Level(1, 3, true);
		// Three passes walking right and back over cell (4, 3) turn it into type 4: the W1B17
		// block is gone and a wall stands at (4, 0, 3).
		for (int pass = 0; pass < 3; pass++)
			run.Do("seconds 1.3\nhold RightArrow\nframes 25\nrelease RightArrow\nhold LeftArrow\nframes 25\nrelease LeftArrow");
		Assert.Equal(4, Manager.getCurrentLevel().grid[4, 3]);
		Assert.Null(Engine.find("W1B17(Clone)"));
		Assert.Contains(GameObject.FindGameObjectsWithTag("wall"), w => w.transform.position == new Vector3(4, 0, 3));

		run = new Run().Level(1, 4, true);
		run.Do("seconds 1.3\nhold RightArrow\nframes 15\nrelease RightArrow");
		Assert.Contains("sound teleportBlock", run.log.ToString());
		// Walking onto the teleport block logs its sound and puts the ball within 1.5 units of (5,
		// 0, 3); a second later the ball trail's end width is 0.2.
		Assert.True(Vector3.Distance(new Vector3(5, 0, 3), Find("W1B3(Clone)").position) < 1.5f);
		run.Do("seconds 1");
		Assert.Equal(0.2f, Find("W1B3(Clone)").GetComponent<TrailRenderer>().endWidth, 3);
	}

	[Fact]
	public void SlidingTrapAndSwitchBlocksDoTheirPart()
	{
		Run run = new Run().Level(1, 5, true);
		run.Do("seconds 2.1");
		// After 2.1 s the sliding block already has cell (10, 3), and a second later its transform
		// has reached z 3, so the cell changes before the move is drawn.
		Assert.Equal(new Vector2(10, 3), Find("W1B8(Clone)").GetComponent<block>().position);
		run.Do("seconds 1");
		Assert.Equal(3, Find("W1B8(Clone)").position.z, 2);

		run = new Run().Level(1, 6, true);
		run.Do("seconds 1.3\nhold RightArrow\nframes 11\nrelease RightArrow\nseconds 1.5");
		// Walking right for 11 frames onto the trap costs two of the nine lives.
		Assert.Equal(7, Manager.playerLives);

		run = new Run().Level(1, 7, true);
		// Placing the ball at (9, 0, 5) turns the switch off within two frames and gives the light
		// the unactiveT texture.
		Find("W1B3(Clone)").position = new Vector3(9, 0, 5);
		run.Do("frames 2");
		Assert.False(Find("W1B10(Clone)").GetComponent<switchBlock>().on);
		Assert.Equal("unactiveT", Find("light").renderer.sharedMaterial.mainTexture.name);
	}

	[Fact]
	public void LostLivesFlashRedAndAtNoneTheDefeatScreenOffersReplayAndExit()
	{
		Run run = new Run().Level(1, 1, true);
		// Two separate loseLife calls, 2 then 1, leave 7 lives and show the red flash, which is
		// gone 1.1 s later.
		Manager.loseLife(2);
		run.Do("frames 2");
		Manager.loseLife(1);
		Assert.Equal(7, Manager.playerLives);
		Assert.Contains("sound loseLife", run.log.ToString());
		Assert.Contains("texture redFlash", run.Screen);
		run.Do("seconds 1.1");
		Assert.DoesNotContain("redFlash", run.Screen);
		// Taking all seven remaining lives ends play within 2 s and plays gameOver; the loseBg
		// screen follows a second later.
		Manager.loseLife(7);
		run.Do("seconds 2");
		Assert.False(Manager.isPlaying);
		Assert.Contains("sound gameOver", run.log.ToString());
		run.Do("seconds 1");
		Assert.Contains("texture loseBg", run.Screen);
		// Replay at 700,290 reloads world1 after the last loseLife entry and restores nine lives.
		run.Do("click 700 290\nframes 3");
		Assert.Contains("scene world1\n", run.log.ToString().Substring(run.log.ToString().LastIndexOf("loseLife")));
		Assert.Equal(9, Manager.playerLives);
		Manager.loseLife(9);
		run.Do("seconds 3.5");
		// One more loss at zero lives leaves playerLives at 0, not below.
		Manager.loseLife(1);
		Assert.Equal(0, Manager.playerLives);
		run.Do("click 820 290\nframes 2");
		Assert.Equal("Menus", Application.loadedLevelName);
	}

	[Fact]
	public void AnEmptyBlocksToWinWinsSavesAndNextGoesOnToTheBossAfterTheTenth()
	{
		Run run = new Run().Level(1, 10, true);
		// BreakAll empties BlocksToWin; two frames later the level is won and the field of view
		// has narrowed below 60.
		Run.BreakAll();
		run.Do("frames 2");
		Assert.True(Manager.won);
		Assert.True(Camera.main.fieldOfView < 60);
		run.Do("seconds 3");
		string screen = run.Screen;
		Assert.Contains("texture victoryBg", screen);
		Assert.Contains("label \"Level 10\"", screen);
		// The victory screen shows the level number and 14 destroyed blocks, level 10 earns three
		// stars and unlocks the world-1 boss, and Space loads boss1.
		Assert.Contains("label \" x 14\"", screen);
		Assert.Contains("button GUINextButtonStyle", screen);
		Assert.Equal(3, PlayerData.getStars(10));
		Assert.True(PlayerData.isBossUnlocked(1));
		run.Do("key Space\nframes 3");
		Assert.Equal("boss1", Application.loadedLevelName);

		run = new Run().Level(1, 4, true);
		Run.BreakAll();
		// From the victory screen 600,470 replays level 4 with won cleared, 760,470 goes on to
		// level 5, and 460,470 returns to Menus with level 6 unlocked.
		run.Do("seconds 4\nclick 600 470\nframes 3");
		Assert.Equal(4, Manager.getCurrentLevel().num);
		Assert.False(Manager.won);
		Run.BreakAll();
		run.Do("seconds 4\nclick 760 470\nframes 3");
		Assert.Equal(5, Manager.getCurrentLevel().num);
		Run.BreakAll();
		run.Do("seconds 4\nclick 460 470\nframes 3");
		Assert.Equal("Menus", Application.loadedLevelName);
		Assert.True(PlayerData.isLevelUnlocked(6));
	}

	[Fact]
	public void StarsFollowTheBlockAndTimeGoalsOfEachMode()
	{
		foreach (bool hard in new[] { false, true })
		{
			Run run = new Run().Level(1, 8, hard);
			Find("W1B3(Clone)").SendMessage("wait");
			// Breaking one block and walking down to the exit wins with zero stars; the screen
			// shows 6 destroyed blocks in the hard mode run and 4 in the easy one.
			Find("W1B1(Clone)").GetComponent<block>().destroyBlock();
			run.Do("seconds 1.3\nhold DownArrow\nseconds 1\nseconds 3");
			Assert.True(Manager.won);
			Assert.Equal(0, Manager.stars);
			Assert.Contains(hard ? "label \" x 6\"" : "label \" x 4\"", run.Screen);
		}
		Run slow = new Run().Level(1, 1, true);
		Find("W1B3(Clone)").SendMessage("wait");
		// A 93 s run that then breaks every win block earns one star, so the time goal costs
		// stars.
		slow.Do("seconds 90");
		slow.Do("seconds 3");
		Run.BreakAll();
		slow.Do("seconds 3");
		Assert.Equal(1, Manager.stars);
	}

	[Fact]
	public void TutorialPanelsShowOneAtATimeWhileSemiPausedAndOnlyOnce()
	{
		Run run = new Run().Title();
		// The first hard-mode start of level 1 opens the red-block panel, semi-paused at time
		// scale 0, and it stays up over frames until clicked.
		Manager.SendMessage("setDifficultyHard");
		Manager.setWorld(1);
		Manager.loadLevel(1);
		run.Do("frames 3");
		Assert.True(Manager.semiPaused);
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("texture [TEX]tuto_RedBlock", run.Screen);
		run.Do("frames 5");
		Assert.Contains("texture [TEX]tuto_RedBlock", run.Screen);
		run.Do("click 896 250\nframes 2");
		Assert.Contains("texture [TEX]tuto_BlueBlock", run.Screen);
		// The second click closes the last panel, restoring time scale 1 with no tuto_ texture
		// drawn.
		run.Do("click 896 250\nframes 2");
		Assert.False(Manager.semiPaused);
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("tuto_", run.Screen);
		// A new Run with the saved prefs starts the same level without the semi-pause, so the
		// panels are shown only once.
		run = new Run(run.prefs).Title();
		Manager.SendMessage("setDifficultyHard");
		Manager.setWorld(1);
		Manager.loadLevel(1);
		run.Do("frames 3");
		Assert.False(Manager.semiPaused);
	}

	[Fact]
	public void TheCameraFollowsZoomsAndPansToTheBallAndBack()
	{
		Run run = new Run().Level(1, 1, true);
		// Walking up for 0.4 s moves the following camera to a z between -2 and 0.
		run.Do("seconds 1.3\nhold UpArrow\nseconds 0.4\nrelease UpArrow\nseconds 1");
		Assert.InRange(Camera.main.transform.position.z, -2f, 0f);
		// Plus zooms to a field of view of 40 and saves camZoom as 2; scrolling down returns to
		// 60.
		run.Do("key Plus\nseconds 1.2");
		Assert.Equal(40, Camera.main.fieldOfView);
		Assert.Equal(2, PlayerPrefs.GetInt("camZoom"));
		run.Do("scroll -1\nseconds 1.2");
		Assert.Equal(60, Camera.main.fieldOfView);
		// Plus followed twenty frames later by Minus ends at 60 with orthographic size 6.
		run.Do("key Plus\nframes 20\nkey Minus\nseconds 1.2");
		Assert.Equal(60, Camera.main.fieldOfView);
		Assert.Equal(6, Camera.main.orthographicSize);
		// LeftAlt pauses the chrono and after 3 s the camera leaves the player to centre within
		// one unit of the ball; a click at 80,180 brings focus back.
		run.Do("key LeftAlt\nframes 5");
		Assert.True(Manager.chronoPaused);
		run.Do("seconds 2\nseconds 1");
		Assert.False(Manager.focusPlayer);
		Assert.InRange(Camera.main.transform.position.x - Find("W1B3(Clone)").position.x, -1f, 1f);
		run.Do("click 80 180\nseconds 2.5");
		Assert.True(Manager.focusPlayer);
	}
}
