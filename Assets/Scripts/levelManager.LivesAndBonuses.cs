using UnityEngine;
using System.Collections;

public partial class levelManager : MonoBehaviour
{
	/// <summary>
	/// The three goals of the victory screen, set by WaitForEnd.
	/// </summary>
	int[] objective = new int[3];

	/// <summary>
	/// Takes lives and starts the red flash; Update calls death once none are left.
	/// Contacts call it every step: no life is taken while the flash runs or once the level is over.
	/// </summary>
	public void loseLife(int lives)
	{
		if(over || (displayHurt && numberOfFlashes < 1))
			return;
		playerLives -= lives;
		sounds.PlayloseLife();
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if(player != null)
			Instantiate(hurtEffect, player.transform.position, Quaternion.identity);
		displayHurt = true;
		flashTimer = Time.time;
		numberOfFlashes = 0;
	}

	/// <summary>
	/// Ends the level lost: the balls and the player wait and the defeat screen opens.
	/// </summary>
	public void death()
	{
		isPlaying = false;
		over = true;
		loseScreen = true;
		endTime = Time.time;
		sounds.PlaygameOver();
		foreach(GameObject ball in GameObject.FindGameObjectsWithTag("ball"))
			ball.SendMessage("wait");
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if(player != null)
			player.SendMessage("wait");
	}

	void displayWinScreen()
	{
		over = true;
		winScreen = true;
		endTime = Time.time;
	}

	/// <summary>
	/// Tidies a level that is left: nothing stays paused, running or queued for the next one.
	/// </summary>
	public void end()
	{
		isPlaying = false;
		over = false;
		paused = false;
		semiPaused = false;
		displayHurt = false;
		activeBonuses.Clear();
		repops.Clear();
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Keeps the chrono where it stands while chronoPaused is set.
	/// </summary>
	void freezeTime()
	{
		levelStartTime += Time.deltaTime;
	}

	public int getRemainingBlocks()
	{
		return GameObject.Find("BlocksToWin").transform.childCount;
	}

	/// <summary>
	/// A win brings the kill achievements nearer; three stars are posted by WaitForEnd.
	/// </summary>
	void checkAchievementsAtLevelWin()
	{
		int killed = PlayerData.getEnemyKilled();
		Achievements.postAchievement(Achievements.AchievementName.kill100enemies.ToString(), Mathf.Min(100, killed), texts.kill100enemies);
		Achievements.postAchievement(Achievements.AchievementName.kill500enemies.ToString(), Mathf.Min(100, killed / 5), texts.kill500enemies);
	}

	/// <summary>
	/// Starts a bonus: an extra life is given at once, the others run for their duration.
	/// </summary>
	public void addBonus(bonus b)
	{
		if(b.bonustype == bonus.bonusName.extraLife)
		{
			playerLives++;
			sounds.PlaylifeWin();
			return;
		}
		b.startTime = Time.time;
		activeBonuses[b.bonustype] = b;
		GameObject ball = GameObject.FindGameObjectWithTag("ball");
		if(b.bonustype == bonus.bonusName.fireball)
			sounds.PlayfireBall();
		if(b.bonustype == bonus.bonusName.score)
			sounds.PlayfreezeBall();
		if(b.bonustype == bonus.bonusName.multiball && ball != null)
		{
			sounds.PlaymultiBall();
			multiballActive = true;
			// Two more balls, sent off a quarter and half a turn from the first one's way.
			for(int i = 1; i <= 2; i++)
			{
				GameObject extra = Instantiate(ball, ball.transform.position, ball.transform.rotation) as GameObject;
				extra.SendMessage("go");
				extra.rigidbody.velocity = Quaternion.Euler(0f, 90f * i, 0f) * ball.rigidbody.velocity;
			}
		}
		if(b.bonustype == bonus.bonusName.shockWave && ball != null)
		{
			sounds.PlayshockBall();
			Instantiate(exploWave, ball.transform.position, Quaternion.identity);
			sounds.PlayexplosionShockBall();
			destroyBlocks(Mathf.FloorToInt(ball.transform.position.x + 0.5f) - 1, Mathf.FloorToInt(ball.transform.position.z + 0.5f) - 1, 2, 2);
		}
	}

	public void addAvailableBonus(bonus.bonusName name)
	{
		if(availableBonuses.ContainsKey(name))
			availableBonuses[name] = (int)availableBonuses[name] + 1;
	}

	public void removeAvailableBonus(bonus.bonusName name)
	{
		availableBonuses[name] = (int)availableBonuses[name] - 1;
	}

	/// <summary>
	/// Ends each bonus whose duration has run out; multiball takes its extra balls back.
	/// </summary>
	public void checkBonuses()
	{
		deletableBonuses.Clear();
		foreach(bonus b in activeBonuses.Values)
		{
			if(Time.time - b.startTime > b.duration)
				deletableBonuses[b.bonustype] = b;
		}
		foreach(bonus.bonusName name in deletableBonuses.Keys)
		{
			activeBonuses.Remove(name);
			if(name == bonus.bonusName.multiball)
			{
				multiballActive = false;
				foreach(GameObject ball in GameObject.FindGameObjectsWithTag("ball"))
				{
					if(ball.name != "W1B3(Clone)")
						Destroy(ball);
				}
			}
		}
	}

	/// <summary>
	/// Puts back each hidden block whose delay has passed, once its cell is free again.
	/// </summary>
	void checkRepops()
	{
		foreach(block b in repops.ToArray())
		{
			if(!b)
			{
				repops.Remove(b);
			}
			else if(Time.time - b.destroyTime > b.repop && getCurrentLevel().grid[(int)b.position.x, (int)b.position.y] == (int)enumType.air)
			{
				getCurrentLevel().grid[(int)b.position.x, (int)b.position.y] = b.blockType;
				b.gameObject.SetActiveRecursively(true);
				repops.Remove(b);
			}
		}
	}
}
