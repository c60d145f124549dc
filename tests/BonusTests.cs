/*
 * Plays levels through Run scripts to check the five bonus keys, what each bonus does to the
 * player, the balls and the enemies, pick-ups, enemy popping and the magnet. Each test starts from
 * a new Run, opens a level, then alternates Do scripts of key presses, holds, releases and frame
 * or second steps with asserts on the level manager's bonus tables, objects found by tag, the
 * sound and animation lines in run.log and the drawn screen text. ClosePanels follows every bonus
 * key before play goes on, and Manager reads the level manager of whichever Run is current.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class BonusTests
{
	static levelManager Manager { get { return Run.Manager; } }
	static Transform Find(string name) { return Engine.find(name).transform; }
	static int Charges(bonus.bonusName b) { return (int)Manager.availableBonuses[b]; }

	[Fact]
	public void EachBonusKeySpendsOneChargeAndRunsItsBonusForItsDuration()
	{
		Run run = new Run().Level(1, 1, true);
		// Keys 1 to 5 match, index for index, the electric, multiball, fireball, shockWave and
		// score bonuses and the sound each one plays.
		string[] keys = { "Alpha1", "Alpha2", "Alpha3", "Alpha4", "Alpha5" };
		bonus.bonusName[] kinds = { bonus.bonusName.electric, bonus.bonusName.multiball, bonus.bonusName.fireball, bonus.bonusName.shockWave, bonus.bonusName.score };
		string[] sounds = { "bipMenu", "multiBall", "fireBall", "shockBall", "freezeBall" };
		for (int i = 0; i < 5; i++)
		{
			run.Do("key " + keys[i]);
			run.ClosePanels();
			// Held balls break nothing, so the level runs on.
			foreach (GameObject ball in GameObject.FindGameObjectsWithTag("ball"))
				ball.SendMessage("wait");
			// One press leaving 2 means every kind starts the level with 3 charges.
			Assert.Equal(2, Charges(kinds[i]));
			Assert.True(Manager.activeBonuses.ContainsKey(kinds[i]));
			Assert.Contains("sound " + sounds[i], run.log.ToString());
		}
		// The bar texture is drawn while bonuses run; 11 seconds outlast every bonus fired here,
		// so the table empties, the bars go and multiball's extra balls leave a single ball.
		Assert.Contains("texture bonusBars0", run.Screen);
		run.Do("seconds 11");
		Assert.Empty(Manager.activeBonuses);
		Assert.DoesNotContain("bonusBars", run.Screen);
		Assert.Single(GameObject.FindGameObjectsWithTag("ball"));
	}

	[Fact]
	public void BonusesChangeWhatThePlayerTheBallsAndTheEnemiesDo()
	{
		Run run = new Run().Level(1, 9, true);
		// After 1.3 seconds, 20 frames of UpArrow leave the player below z 4; once the electric
		// bonus hides the normal object, 15 more frames take it past z 5.
		run.Do("seconds 1.3\nhold UpArrow\nframes 20\nrelease UpArrow");
		Assert.True(Find("Player").position.z < 4);
		run.Do("key Alpha1");
		run.ClosePanels();
		Assert.False(Engine.find("normal").activeSelf);
		run.Do("hold UpArrow\nframes 15\nrelease UpArrow");
		Assert.True(Find("Player").position.z > 5);

		run.Do("key Alpha2");
		run.ClosePanels();
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("ball").Length);

		run.Do("key Alpha3");
		run.ClosePanels();
		Transform ball = Find("W1B3(Clone)");
		// The ball starts 0.1 short of (6, 0, 7) moving +z at 6; with the fireball its z speed is
		// still positive three frames later instead of bouncing back.
		ball.position = new Vector3(6, 0, 6.9f);
		ball.rigidbody.velocity = new Vector3(0, 0, 6);
		run.Do("frames 3");
		Assert.True(ball.rigidbody.velocity.z > 0);
		// The expression gives the red block only when one stands exactly at (6, 0, 7), so
		// Assert.Null requires that spot to be clear.
		Assert.Null(Engine.find("W1B2(Clone)") is GameObject red && red.transform.position == new Vector3(6, 0, 7) ? red : null);

		run.Do("key Alpha4");
		run.ClosePanels();
		Assert.NotNull(Engine.find("exploWave(Clone)"));
		Assert.Equal(0, Manager.getCurrentLevel().grid[6, 8]);

		// A world 4 level has an enemy to act on: after Alpha5 its position is unchanged three
		// seconds later.
		run = new Run().Level(4, 1);
		run.Do("key Alpha5");
		run.ClosePanels();
		Transform enemy = GameObject.FindGameObjectWithTag("enemy").transform;
		Vector3 before = enemy.position;
		run.Do("seconds 3");
		Assert.Equal(before, enemy.position);
	}

	[Fact]
	public void AHeldMultiballKeySpendsOneChargeOnly()
	{
		Run run = new Run().Level(1, 1, true);
		// GetKeyDown is true only in the frame after the press, so twelve frames of holding count
		// as one use: 3 charges less one leaves 2.
		run.Do("hold Alpha2\nframes 2");
		run.ClosePanels();
		run.Do("frames 10\nrelease Alpha2\nframes 1");
		Assert.Equal(2, Charges(bonus.bonusName.multiball));
	}

	[Fact]
	public void ABonusRunningForAMinutePostsTheAchievement()
	{
		Run run = new Run().Level(1, 1, true);
		// A 70-second duration keeps the fireball running past the checks at 59 and 61 seconds,
		// which straddle the minute: progress reads 0, then 100 with its label on screen.
		Manager.fireball.GetComponent<bonus>().duration = 70;
		Find("W1B3(Clone)").SendMessage("wait");
		run.Do("key Alpha3");
		run.ClosePanels();
		run.Do("seconds 59");
		Assert.Equal(0, PlayerData.getAchievements()["sameBonus1min"]);
		run.Do("seconds 2");
		Assert.Equal(100, PlayerData.getAchievements()["sameBonus1min"]);
		Assert.Contains("label \"Same bonus for a minute\"", run.Screen);
	}

	[Fact]
	public void PickUpsAddAChargeOrALife()
	{
		Run run = new Run().Level(1, 1, true);
		GameObject[] drops = Manager.enemyBlock.GetComponent<enemy>().dropList;
		// A drop spawned on the player is taken within two frames: the first adds a fireball
		// charge (3 to 4) and vanishes, the second raises lives from 9 to 10 with no extraLife
		// entry in the charge table.
		Object.Instantiate(drops[0], Find("Player").position, Quaternion.identity);
		run.Do("frames 2");
		Assert.Equal(4, Charges(bonus.bonusName.fireball));
		Assert.Null(GameObject.FindGameObjectWithTag("bonus"));
		Object.Instantiate(drops[1], Find("Player").position, Quaternion.identity);
		run.Do("frames 2");
		Assert.Equal(10, Manager.playerLives);
		Assert.False(Manager.availableBonuses.ContainsKey(bonus.bonusName.extraLife));
		Assert.Contains("sound lifeWin", run.log.ToString());
	}

	[Fact]
	public void EnemiesPopNearThePlayerWaitThenChaseAndCostALifeOnContact()
	{
		Run run = new Run();
		// A pop chance of 2 keeps any enemy from appearing while the level opens; at -1 one
		// appears between 3.9 and 4.1 seconds, 9 to 12 units from the player on both axes.
		Run.Manager.ennemyPopChance = 2;
		run.Level(4, 2);
		Find("W1B3(Clone)").SendMessage("wait");
		Assert.Null(GameObject.FindGameObjectWithTag("enemy"));
		Manager.ennemyPopChance = -1;
		run.Do("seconds 3.9");
		Assert.Null(GameObject.FindGameObjectWithTag("enemy"));
		run.Do("seconds 0.2");
		Transform enemy = GameObject.FindGameObjectWithTag("enemy").transform;
		Vector3 player = Find("Player").position;
		Assert.InRange(Mathf.Abs(enemy.position.x - player.x), 9, 12);
		Assert.InRange(Mathf.Abs(enemy.position.z - player.z), 9, 12);
		// Back at 2 no other enemy pops; this one stands still for 1.4 seconds, then closes in,
		// and 16 seconds on it has walked, cost one life (9 to 8) and gone.
		Manager.ennemyPopChance = 2;
		Vector3 start = enemy.position;
		run.Do("seconds 1.4");
		Assert.Equal(start, enemy.position);
		run.Do("seconds 1");
		Assert.True(Vector3.Distance(enemy.position, player) < Vector3.Distance(start, player));
		run.Do("seconds 16");
		Assert.Contains("animation walk on mesh", run.log.ToString());
		Assert.Equal(8, Manager.playerLives);
		Assert.Null(GameObject.FindGameObjectWithTag("enemy"));
	}

	[Fact]
	public void EnemiesTakeBallHitsDropABonusAndCountTheKills()
	{
		Run run = new Run();
		Run.Manager.ennemyPopChance = 2;
		run.Level(4, 1);
		Find("W1B3(Clone)").SendMessage("wait");
		enemy e = GameObject.FindGameObjectWithTag("enemy").GetComponent<enemy>();
		// Drop rates of 1 make the drop certain, and 99 earlier kills make this kill the
		// hundredth, filling kill100enemies.
		e.dropRates = new[] { 1f, 1f };
		PlayerData.enemyKilled = 99;
		run.Do("seconds 1");
		Find("W1B3(Clone)").position = e.transform.position;
		run.Do("frames 2");
		Assert.Contains("animation degats on mesh", run.log.ToString());
		// The ball is moved away for 2.1 seconds before the second contact; after it the enemy
		// compares false as destroyed and a fireball pick-up lies in its place.
		Find("W1B3(Clone)").position = new Vector3(6, 0, 5);
		run.Do("seconds 2.1");
		Find("W1B3(Clone)").position = e.transform.position;
		run.Do("frames 2");
		Assert.False(e);
		Assert.Equal("pickUp-fireball(Clone)", GameObject.FindGameObjectWithTag("bonus").name);
		Assert.Equal(100, PlayerData.getEnemyKilled());
		Assert.Equal(100, PlayerData.getAchievements()["kill100enemies"]);
		Assert.NotNull(Engine.find("impact5(Clone)"));
	}

	[Fact]
	public void TheMagnetPullsTheBallTowardThePlayerFromLevelFour()
	{
		Run run = new Run().Level(1, 4, true);
		Transform ball = Find("W1B3(Clone)");
		run.Do("hold Space\nframes 2");
		Assert.True(Engine.find("aura1").activeSelf);
		// With Space held on level 4 the aura shows, and a ball at (9, 0, 8) moving +x at 6 is
		// pulled within one frame: its x speed drops below 6 and its z speed turns negative.
		ball.position = new Vector3(9, 0, 8);
		ball.rigidbody.velocity = new Vector3(6, 0, 0);
		run.Do("frames 1");
		Assert.True(ball.rigidbody.velocity.x < 6 && ball.rigidbody.velocity.z < 0);
		run.Do("release Space\nframes 2");
		Assert.False(Engine.find("aura1").activeSelf);

		// On level 3 holding Space shows no aura.
		run = new Run().Level(1, 3, true);
		run.Do("hold Space\nframes 2");
		Assert.False(Engine.find("aura1").activeSelf);
	}
}
