/*
 * Draws the immediate-mode GUI screens of a level (the in-game HUD, the pause menu, and the
 * victory and defeat panels) and runs the level flow behind their buttons: pausing, replaying,
 * loading the next level or going back to the Menus scene. The GUI calls here only work during an
 * OnGUI pass, and every rectangle is a fraction of the screen or of a panel rect, so the layout
 * follows the screen size. WaitForEnd is started once through win. It computes the stars and the
 * objective goals, saves the score through PlayerData, and then calls displayWinScreen.
 * displayVictoryScreen later reads those same objective and stars fields. Level grids are built
 * from the flat levelsContent table, which holds 2214 two-character cells per level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class levelManager : MonoBehaviour
{
	/// <summary>
	/// Draws the HUD each GUI pass: lives, the chronometer, the level name, the bonus stock, the
	/// active bonus timers, the camera and pause buttons, and the hurt flash.
	/// </summary>
	void displayInGameGUI()
	{
		// GUI.color is shared by every later draw, so it is reset to opaque white before anything
		// is drawn.
		GUI.color = new Color(1,1,1,1);
		GUI.DrawTexture(guiRect, fondScore);

		Texture2D crossCurrent = crossBlue;
		// With fewer than 3 lives, both the cross and the life icons switch to their red textures.
		if(playerLives < 3)
		{
			crossCurrent = crossRed;
		}
		GUI.DrawTexture(lifeCrossRect, crossCurrent);
		
		Texture2D lifeHUD = lifeBlue;
		if(playerLives < 3)
		{
			lifeHUD = lifeRed;
		}
		for(int i = 0;i < playerLives;i++)
		{
			// Only the first 9 lives get an icon, each 0.071 of the panel width right of the last,
			// so the ninth (i = 8) starts at 0.28 + 8 × 0.071 = 0.848 of the width.
			if(i < 9)
			{
				GUI.DrawTexture(new Rect(guiRect.x + guiRect.width * (0.28f + i *0.071f) , guiRect.y + guiRect.height * 0.35f, guiRect.width * 0.07f, guiRect.height * 0.26f), lifeHUD);
			}
		}
		
		// Shows the seconds since levelStartTime, frozen at winTime once won; the decimal point
		// becomes a double quote, so 12.3456 shows as 12"346.
		float currentTime = Time.time - levelStartTime;
		string chronoTime = currentTime.ToString("0.000").Replace('.','"');
		if(won) {chronoTime = winTime.ToString("0.000").Replace('.','"');}
		GUI.Label(timeToDisplayRect,chronoTime,GUITextsStyleLeft);
		
		string levelInfo = string.Empty;
		// A bossLevel of 0 or less means a normal level, labelled with its number; a positive
		// value is a boss fight.
		if(bossLevel <= 0)
		{
			levelInfo = texts.level+" "+getCurrentLevel().num.ToString();
		}
		else {levelInfo = "Boss "+bossLevel.ToString();}
		
		if(bossLevel <= 0)
		{GUI.Label(levelNameRect,texts.level+" "+getCurrentLevel().num.ToString(),GUITextsStyle);}
		else {GUI.Label(bossNameRect,levelInfo,GUITextsStyle);}
		
		//gestion de l'affichage des bonus
		int counter = 0;

		GUI.DrawTexture(arcBonusRect,arcBonus);
		// A stock count of 0 or below is drawn at 0.4 alpha, so the color goes back to opaque
		// before every bonus; each icon is drawn after its count in the same rect.
		GUI.color = new Color(1,1,1,1);
		if((int)availableBonuses[bonus.bonusName.fireball] <= 0) {GUI.color = new Color(1,1,1,0.4f);}
		GUI.Label(fireballRect, availableBonuses[bonus.bonusName.fireball].ToString(), GUITextsButtonStyle);
		GUI.DrawTexture(fireballRect,bonusIcons[0]);

		GUI.color = new Color(1,1,1,1);
		if((int)availableBonuses[bonus.bonusName.multiball] <= 0) {GUI.color = new Color(1,1,1,0.4f);}
		GUI.Label(multiballRect, availableBonuses[bonus.bonusName.multiball].ToString(), GUITextsButtonStyle);
		GUI.DrawTexture(multiballRect,bonusIcons[2]);
		
		GUI.color = new Color(1,1,1,1);
		if((int)availableBonuses[bonus.bonusName.shockWave] <= 0) {GUI.color = new Color(1,1,1,0.4f);}
		GUI.Label(shockballRect, availableBonuses[bonus.bonusName.shockWave].ToString(), GUITextsButtonStyle);
		GUI.DrawTexture(shockballRect,bonusIcons[4]);
		
		GUI.color = new Color(1,1,1,1);
		if((int)availableBonuses[bonus.bonusName.score] <= 0) {GUI.color = new Color(1,1,1,0.4f);}
		GUI.Label(glaceballRect, availableBonuses[bonus.bonusName.score].ToString(), GUITextsButtonStyle);
		GUI.DrawTexture(glaceballRect,bonusIcons[3]);
		
		GUI.color = new Color(1,1,1,1);
		if((int)availableBonuses[bonus.bonusName.electric] <= 0) {GUI.color = new Color(1,1,1,0.4f);}
		GUI.Label(elecballRect, availableBonuses[bonus.bonusName.electric].ToString(), GUITextsButtonStyle);
		GUI.DrawTexture(elecballRect,bonusIcons[1]);
		

		GUI.color = new Color(1,1,1,1);
		GUI.color = new Color(1,1,1,1);
		counter = 0;
		// Each active bonus gets one row, and rows stack upward from 0.8 of barsRect's height in
		// steps of 0.2, so the fifth row (counter 4) sits at the top.
		foreach(bonus activeBonus in activeBonuses.Values)
		{
			
			//affichage de l'icone bonus
			Texture2D bonusIcon = bgFilter;
			// A bonus type matched by none of these tests keeps bgFilter as its icon, and the same
			// holds for its bar below.
			if(activeBonus.bonustype == bonus.bonusName.fireball) {bonusIcon = bonusIcons[0]; }
			if(activeBonus.bonustype == bonus.bonusName.electric) { bonusIcon = bonusIcons[1];}
			if(activeBonus.bonustype == bonus.bonusName.multiball) { bonusIcon = bonusIcons[2];}
			if(activeBonus.bonustype == bonus.bonusName.score) { bonusIcon = bonusIcons[3];}
			
			GUI.DrawTexture(new Rect(barsRect.x + barsRect.width * 0.07f, barsRect.y + (barsRect.height*0.8f) - ((barsRect.height*0.2f)*counter), barsRect.height*0.2f, barsRect.height*0.2f),bonusIcon);

			//affichage de la barre de progression
			Texture2D barTexture = bgFilter;
			if(activeBonus.bonustype == bonus.bonusName.fireball) {barTexture = bonusBars[0]; }
			if(activeBonus.bonustype == bonus.bonusName.electric) { barTexture = bonusBars[1];}
			if(activeBonus.bonustype == bonus.bonusName.multiball) { barTexture = bonusBars[2];}
			if(activeBonus.bonustype == bonus.bonusName.score) { barTexture = bonusBars[3];}

			// The filled bar shrinks with elapsed time: 2 s into an 8 s bonus its width is 0.78 ×
			// (1 − 2/8) = 0.585 of barsRect's width, drawn between the empty bar and the frame on
			// top.
			float currentTimeBonus =  Time.time - activeBonus.startTime;

			GUI.DrawTexture(new Rect(barsRect.x + barsRect.width * 0.19f, barsRect.y + (barsRect.height*0.8f) - ((barsRect.height*0.2f)*counter), barsRect.width*0.79f, barsRect.height*0.18f),emptyBonusBar);
			GUI.DrawTexture(new Rect(barsRect.x + barsRect.width * 0.195f , barsRect.y + (barsRect.height*0.8f) - ((barsRect.height*0.2f)*counter), barsRect.width*0.78f * (1-currentTimeBonus/activeBonus.duration), barsRect.height*0.18f),barTexture,ScaleMode.StretchToFill);
			GUI.DrawTexture(new Rect(barsRect.x + barsRect.width * 0.19f , barsRect.y + (barsRect.height*0.8f) - ((barsRect.height*0.2f)*counter), barsRect.width*0.79f, barsRect.height*0.18f),topBonusBar);

			counter++;
		}

		//bouton change cam
		GUIStyle camStyle = GUICameraSwitchFromP;
		// The button style shows the current camera target: one style while focusPlayer is set,
		// the other otherwise.
		if(!focusPlayer)
		{
			camStyle = GUICameraSwitchFromB;
		}
		// The switch fires on a click or when the "Camera focus" input is released.
		if(GUI.Button(new Rect(Screen.width * 0.01f, Screen.height * 0.16f, Screen.height * 0.2f, Screen.height * 0.2f),
		              string.Empty,camStyle) ||
		   		cInput.GetKeyUp("Camera focus"))
		{
			(Camera.main.GetComponent("cameraControl")as cameraControl).transition();
			sounds.PlayswitchCamera();
		}
		
		//bouton pause
		if(GUI.Button(new Rect(Screen.width * 0.92f, Screen.height * 0f, Screen.width * 0.08f, Screen.width * 0.08f),
		              string.Empty,GUIIGPauseButton) && !isBuyingFreemium)
		{
			// Reached only when the button is clicked while isBuyingFreemium is false; pause()
			// toggles the paused state.
			pause();
		}
		
		//affichage red flash
		if(displayHurt && numberOfFlashes < 1)
		{
			// The flash fades over one second, with alpha equal to 1 minus the seconds since
			// flashTimer (0.25 s gives 0.75). After a full second the timer restarts and
			// numberOfFlashes rises, which ends the flash because the block needs it below 1.
			Color c = GUI.color;
			c.a = 1 - (Time.time - flashTimer);
			if(Time.time - flashTimer >= 1)
			{
				flashTimer = Time.time;
				numberOfFlashes ++;
			}
			GUI.color = c;
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),redFlash);
			// Alpha goes back to 1 so later GUI draws are not faded.
			c.a = 1;
			GUI.color = c;
		}
	}
	
	/// <summary>
	/// Draws the pause menu over a full-screen filter; rPauseBg is not drawn and only sizes and
	/// places the buttons.
	/// </summary>
	void displayPauseGUI()
	{		
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),bgFilter);

		Rect rPauseBg = new Rect(Screen.width*0.27f,Screen.height*0.25f,Screen.width*0.46f,Screen.height*0.4f);
		Color c = GUI.color;
		// The pause icon's alpha rises by 0.01 per GUI call and wraps to 0 at 1, so it pulses per
		// call rather than by game time and keeps moving while Time.timeScale is 0.
		pauseTimer+= 0.01f;
		c.a = pauseTimer;
		if(pauseTimer >= 1f) {pauseTimer = 0;}
		GUI.color = c;
		GUI.DrawTexture (new Rect (10, 10, rPauseBg.width * 0.18f, rPauseBg.width * 0.18f), pauseImage);
		c.a = 1;
		GUI.color = c;
		//bouton CONTINUER
		Rect buttonCont = new Rect(rPauseBg.x, rPauseBg.y, rPauseBg.width, rPauseBg.height*0.55f);
		if(GUI.Button(buttonCont,string.Empty,continueStyle))
		{
			// Continue toggles pause off again, which restores time scale, sounds, ball and
			// player.
			pause();
		}
		GUI.Label(new Rect(buttonCont.x , buttonCont.y, buttonCont.width * 0.8f, buttonCont.height),texts.continued,GUITextsStyleFat);
		
		//bouton CAM 2D3D
		
		bool cam3D = Camera.main.GetComponent<cameraControl>().cam3D;
		GUIStyle styleCam;
		// The style reflects cameraControl.cam3D; a click sends changeCam3D to the main camera.
		if(cam3D) {styleCam = cam3DStyle;}
		else {styleCam = cam2DStyle;}
		
		if(GUI.Button(new Rect(rPauseBg.x, rPauseBg.y + rPauseBg.height * 0.59f, rPauseBg.width*0.33f,rPauseBg.height*0.41f),string.Empty,styleCam))
		{
			Camera.main.SendMessage("changeCam3D");
		}
		
		//bouton SOUND
		GUIStyle styleSound = soundOnStyle;
		
		if(mute) {styleSound = soundOffStyle;}

		
		if(GUI.Button(new Rect(rPauseBg.x + rPauseBg.width * 0.68f, rPauseBg.y + rPauseBg.height * 0.59f, rPauseBg.width*0.31f,rPauseBg.height*0.41f),string.Empty,styleSound))
		{
			muteSound();
		}
		
		//bouton REPLAY
		Rect buttonRep = new Rect(10, Screen.height - 10  - rPauseBg.height * 0.32f, rPauseBg.width * 0.77f, rPauseBg.height * 0.32f);
		if(GUI.Button(buttonRep,string.Empty,replayStyle))
		{
			// pause() runs first to leave the paused state, putting Time.timeScale back to 1 and
			// resuming sounds, before the level is reloaded.
			pause();
			replay();
		}
		GUI.Label(new Rect(buttonRep.x , buttonRep.y, buttonRep.width, buttonRep.height),texts.replay,GUITextsStyleFat);
		
		//bouton EXIT
		Rect buttonExit = new Rect(Screen.width - 10 - rPauseBg.width * 0.77f, Screen.height - 10  - rPauseBg.height * 0.32f, rPauseBg.width * 0.77f, rPauseBg.height * 0.32f);
		if(GUI.Button(buttonExit,string.Empty,exitStyle))
		{
			// Ends the level, sets lives to -1, starts loading the Menus scene into async and
			// stops all audio sources.
			end();
			playerLives = -1;
			async = Application.LoadLevelAsync ("Menus");
			sounds.stopAllAudioSources();
		}
		GUI.Label(new Rect(buttonExit.x , buttonExit.y, buttonExit.width, buttonExit.height),texts.exits,GUITextsStyleFat);
	}
	
	/// <summary>
	/// Draws the win panel. For normal levels it shows the three star goals and the best stars
	/// saved. It reads objective and stars, which WaitForEnd fills before it calls
	/// displayWinScreen.
	/// </summary>
	void displayVictoryScreen()
	{
		Rect rVictoryBg = new Rect(Screen.width*0.2f,Screen.height*0.15f,Screen.width*0.6f,Screen.height*0.57f);
		
		if(bossLevel <= 0) {GUI.DrawTexture(rVictoryBg,victoryBg);}
		else {GUI.DrawTexture(rVictoryBg,victoryBossBg);}
		
		string levelInfo = string.Empty;
		// Normal levels show their number, while boss levels show worldOver further right; the
		// time label moves below it for bosses.
		Rect rectLevel = new Rect(rVictoryBg.x + rVictoryBg.width * 0.2f, rVictoryBg.y + rVictoryBg.height * 0.22f, rVictoryBg.width * 0.25f, rVictoryBg.height * 0.2f);
		if(bossLevel <= 0)
		{
			levelInfo = texts.level+" "+getCurrentLevel().num.ToString(); 
		}
		else
		{
			levelInfo = texts.worldOver;
			rectLevel = new Rect(rVictoryBg.x + rVictoryBg.width * 0.51f, rVictoryBg.y + rVictoryBg.height * 0.25f, rVictoryBg.width * 0.32f, rVictoryBg.height * 0.2f);
		}
		
		GUI.Label(rectLevel,levelInfo,GUITextsStyle);
		
		// winTime is the time fixed by WaitForEnd at the win, formatted like the HUD chronometer.
		string chronoTime = winTime.ToString("0.000").Replace('.','"');
				
		Rect rectTime = new Rect(rVictoryBg.x + rVictoryBg.width * 0.55f, rVictoryBg.y + rVictoryBg.height * 0.22f, rVictoryBg.width * 0.25f, rVictoryBg.height * 0.2f);
		
		if(bossLevel > 0)
		{
			rectTime = new Rect(rVictoryBg.x + rVictoryBg.width * 0.51f, rVictoryBg.y + rVictoryBg.height * 0.33f, rVictoryBg.width * 0.32f, rVictoryBg.height * 0.2f);
		}
		GUI.Label(rectTime,chronoTime,GUITextsStyle);

		if(bossLevel <= 0)
		{
			bool blockScored = getCurrentLevel().isBlockScored;
			Texture2D blockOrTimeIcon;
			string blockOrTimeTxt;

			GUIStyle goalStyle = new GUIStyle(GUITextsStyle);
			goalStyle.alignment = TextAnchor.MiddleLeft;
			GUIStyle missedGoalStyle = new GUIStyle(goalStyle);
			missedGoalStyle.normal.textColor = new Color(0.9f,0.2f,0.2f,1);

			// Block-scored levels prefix each goal with " x " and the block icon, timed levels
			// with "< " and the timer icon.
			if(blockScored) {blockOrTimeIcon = ico_block; blockOrTimeTxt = " x ";}
			else {blockOrTimeIcon = ico_timer; blockOrTimeTxt = "< ";}
			for(int i = 0;i < 3;i++)
			{
				GUIStyle currentStyle = goalStyle;
				// Goal i counts as met when stars exceeds i, so 2 stars light the first two and
				// draw the third goal in the red missed style.
				if(stars > i)
				{
					GUI.DrawTexture(new Rect(rVictoryBg.x + rVictoryBg.width * (0.21f + i * 0.23f), rVictoryBg.y + rVictoryBg.height * 0.36f, rVictoryBg.width * 0.12f, rVictoryBg.height * 0.17f),starActive);
				}
				else
				{
					currentStyle = missedGoalStyle;
					GUI.DrawTexture(new Rect(rVictoryBg.x + rVictoryBg.width * (0.21f + i * 0.23f), rVictoryBg.y + rVictoryBg.height * 0.36f, rVictoryBg.width * 0.12f, rVictoryBg.height * 0.17f),starUnactive);
				}
				
				GUI.DrawTexture(new Rect(rVictoryBg.x + rVictoryBg.width * (0.18f + i * 0.23f), rVictoryBg.y + rVictoryBg.height * 0.53f, rVictoryBg.width * 0.06f, rVictoryBg.height * 0.085f),blockOrTimeIcon);
				GUI.Label(new Rect(rVictoryBg.x + rVictoryBg.width * (0.24f + i * 0.23f), rVictoryBg.y + rVictoryBg.height * 0.53f, rVictoryBg.width * 0.12f, rVictoryBg.height * 0.10f), blockOrTimeTxt+objective[i].ToString(),currentStyle);
			}
			
			GUI.Label(new Rect(rVictoryBg.x + rVictoryBg.width * 0.4f, rVictoryBg.y + rVictoryBg.height * 0.67f, rVictoryBg.width * 0.12f, rVictoryBg.height * 0.10f),"Best : ",GUITextsStyle);
			
			for(int i = 0;i < 3;i++)
			{
				// The best stars come from PlayerData, which WaitForEnd has already updated with
				// this run.
				int bestStars = PlayerData.getStars(getCurrentLevel().num);
				
				if(bestStars > i)
				{
					GUI.DrawTexture(new Rect(rVictoryBg.x + rVictoryBg.width * (0.55f + i * 0.08f), rVictoryBg.y + rVictoryBg.height * 0.67f, rVictoryBg.width * 0.06f, rVictoryBg.height * 0.085f),starActive);
				}
				else
				{
					GUI.DrawTexture(new Rect(rVictoryBg.x + rVictoryBg.width * (0.55f + i * 0.08f), rVictoryBg.y + rVictoryBg.height * 0.67f, rVictoryBg.width * 0.06f, rVictoryBg.height * 0.085f),starUnactive);
				}
			}
		}
		
		float sizeX = 0.1f;
		float sizeY = 0.13f;

		// Exit, replay and next share one size; on boss levels they move up into the panel, and
		// next grows 1.5 times.
		Rect quitRect = new Rect(rVictoryBg.x + rVictoryBg.width * 0.225f, rVictoryBg.y + rVictoryBg.height * 0.82f, rVictoryBg.width * sizeX, rVictoryBg.height * sizeY);
		
		if(bossLevel > 0)
		{
			quitRect = new Rect(rVictoryBg.x + rVictoryBg.width * 0.53f, rVictoryBg.y + rVictoryBg.height * 0.68f, rVictoryBg.width * sizeX, rVictoryBg.height * sizeY);
		}
		
		if(GUI.Button(quitRect, string.Empty, GUIExitButton))
		{
			end();
			playerLives = -1;
			async = Application.LoadLevelAsync ("Menus");
			winScreen = false;
		}
		
		Rect replayRect = new Rect(rVictoryBg.x + rVictoryBg.width * 0.42f, rVictoryBg.y + rVictoryBg.height * 0.82f, rVictoryBg.width * sizeX, rVictoryBg.height * sizeY);
	
		if(bossLevel > 0)
		{
			replayRect = new Rect(rVictoryBg.x + rVictoryBg.width * 0.67f, rVictoryBg.y + rVictoryBg.height * 0.68f, rVictoryBg.width * sizeX, rVictoryBg.height * sizeY);
		}
		if(GUI.Button(replayRect,string.Empty,GUIReplayButton))
		{
			replay();
			winScreen = false;
		}
		
			Rect nextRect = new Rect(rVictoryBg.x + rVictoryBg.width * 0.63f, rVictoryBg.y + rVictoryBg.height * 0.82f, rVictoryBg.width * sizeX, rVictoryBg.height * sizeY);

			if(bossLevel > 0)
			{
				nextRect = new Rect(rVictoryBg.x + rVictoryBg.width * 0.57f, rVictoryBg.y + rVictoryBg.height * 0.45f, rVictoryBg.width * sizeX * 1.5f, rVictoryBg.height * sizeY * 1.5f);
			}
			
			// The next button exists for every normal level and for boss levels 1 to
			// numberOfBosses; Space acts like a click on it.
			if(bossLevel <= 0 || (bossLevel > 0 && bossLevel < numberOfBosses + 1))
			{
				if(Input.GetKeyDown (KeyCode.Space) || GUI.Button(nextRect,string.Empty,GUINextButtonStyle))
				{
					end ();
					if(bossLevel > 0)
					{
						// Beating the last boss loads the outro scene, while earlier bosses return
						// to the Menus scene with loadWorlds set.
						if(bossLevel == numberOfBosses)
						{
							async = Application.LoadLevelAsync ("outro");
							winScreen = false;
						}
						else
						{
							loadWorlds = true;
							winScreen = false;
							async = Application.LoadLevelAsync("Menus");
						}
					}
					else if(getCurrentLevel().num % 10 == 0)
					{
						// After every tenth level the next load is 1000 + worldToLoad, the range
						// WaitForEnd uses for boss scores, so finishing level 20 loads 1000 +
						// worldToLoad.
						loadLevel(1000 + worldToLoad,worldToLoad);
					}
					else
					{
						// Other levels go on to the next number, so 21 loads 22.
						loadLevel(getCurrentLevel().num+1,worldToLoad);
					}
					winScreen = false;
				}
			}
	}
	
	void displayDefeatScreen()
	{
		// The buttons take their height from the panel width, so they stay square.
		Rect rDefeatBg = new Rect(Screen.width*0.2f,Screen.height*0.1f,Screen.width*0.6f,Screen.height*0.6f);
		
		GUI.DrawTexture(rDefeatBg,loseBg);
		
		Rect exitR = new Rect(rDefeatBg.x + rDefeatBg.width * 0.66f, rDefeatBg.y + rDefeatBg.height * 0.38f, rDefeatBg.width * 0.15f, rDefeatBg.width * 0.15f);
		Rect replayR = new Rect(rDefeatBg.x + rDefeatBg.width * 0.52f, rDefeatBg.y + rDefeatBg.height * 0.38f, rDefeatBg.width * 0.15f, rDefeatBg.width * 0.15f);
		if(GUI.Button(replayR,string.Empty,GUIReplayButton))
		{
			replay();
			loseScreen = false;
		}
		
		if(GUI.Button(exitR,string.Empty,GUIExitButton))
		{
			end();
			loseScreen = false;
			async = Application.LoadLevelAsync ("Menus");
		}
	}

	/// <summary>
	/// Builds the 54 × 41 grid of level lvl from levelsContent, where each level holds 54 × 41 =
	/// 2214 consecutive two-character cells read row by row, and queues tutorials for the block
	/// types it meets.
	/// </summary>
	private int[,] generateLevelGrid(int lvl)
	{
		// Levels above 2 always add the Magnet tutorial.
		if(lvl > 2)
		{
			tuto.tryAddTuto(enumTuto.Magnet);
		}

		int[,] gridToSend = new int[54,41];

		for(int y = 0; y < 41 ; y ++)
		{
			for(int x = 0; x < 54; x ++)
			{
				// Index example: lvl 2, x 3, y 1 gives 2 × 2214 + 54 + 3 = 4485. The grid is
				// indexed [x, y].
				string currentBlock = levelsContent[lvl*2214 + (54*y) + x];
				// Codes matched by none of these tests leave the cell at 0, the default of a new
				// int array.
				if(currentBlock == "00")
				{
					gridToSend[x,y] = (int)enumType.hardBlock;
				}
				else if(currentBlock == "01")
				{
					gridToSend[x,y] = 1;
					tuto.tryAddTuto(enumTuto.BlueBlock);

				}
				else if(currentBlock == "02")
				{
					gridToSend[x,y] = 2;
					tuto.tryAddTuto(enumTuto.RedBlock);

				}
				else if(currentBlock == "03")
				{
					gridToSend[x,y] = 3;

				}
				else if(currentBlock == "04")
				{
					gridToSend[x,y] = (int)enumType.air;
				}
				else if(currentBlock == "09")
				{
					gridToSend[x,y] = 5;
				}
				else if(currentBlock == "0A")
				{
					gridToSend[x,y] = 6;
					tuto.tryAddTuto(enumTuto.Trap);
				}
				else if(currentBlock == "0B")
				{
					gridToSend[x,y] = 7;
					tuto.tryAddTuto(enumTuto.GreenBlock);
				}
				else if(currentBlock == "0E")
				{
					gridToSend[x,y] = 8;
				}
				else if(currentBlock == "0F")
				{
					gridToSend[x,y] = (int)enumType.laserOff;
				}
				else if(currentBlock == "10")
				{
					gridToSend[x,y] = 10;
				}
				else if(currentBlock == "11")
				{
					gridToSend[x,y] = 11;
				}
				else if(currentBlock == "12")
				{
					gridToSend[x,y] = 12;
				}
				else if(currentBlock == "13")
				{
					gridToSend[x,y] = 13;
				}
				else if(currentBlock == "1B")
				{
					gridToSend[x,y] = 14;
					tuto.tryAddTuto(enumTuto.Exit);
				}
				else if(currentBlock == "1C")
				{
					gridToSend[x,y] = 15;
					tuto.tryAddTuto(enumTuto.RedWall);
				}
				else if(currentBlock == "1D")
				{
					gridToSend[x,y] = 16;
					tuto.tryAddTuto(enumTuto.BlueWall);
				}
				else if(currentBlock == "1E")
				{
					gridToSend[x,y] = 17;
					tuto.tryAddTuto(enumTuto.ProgressiveBlock);
				}
				else if(currentBlock == "1F")
				{
					gridToSend[x,y] = (int)enumType.movableBlock;
					tuto.tryAddTuto(enumTuto.MovableBlock);
				}
				else if(currentBlock == "20")
				{
					gridToSend[x,y] = 19;
					tuto.tryAddTuto(enumTuto.Teleport);
				}
			}
		}
		// Shown only after the whole grid has been scanned, once every tryAddTuto call for this
		// level is done.
		tuto.DisplayTutoList();
		return gridToSend;
	}

	/// <summary>
	/// Restarts the current level with the camera on the player and finalBossPhase back to 0,
	/// calling end() before the reload.
	/// </summary>
	private void replay()
	{
		focusPlayer = true;
		end ();
		finalBossPhase = 0;
		loadLevel(getCurrentLevel().num, worldToLoad);
	}
	
	/// <summary>
	/// Destroys blocks whose grid position lies in the inclusive box from (x, y) to (x + sizeX, y +
	/// sizeY), so sizeX 2 from x 10 covers columns 10 to 12. Block types 666, 3 and hardBlock are
	/// spared. The Blocks and BlocksToWin parents are scanned the same way.
	/// </summary>
	public void destroyBlocks(int x, int y, int sizeX, int sizeY)
	{
		GameObject blocks = GameObject.Find("Blocks");
		foreach (Transform child in blocks.transform)
		{
			if(child.GetComponent<block>() != null)
			{
				block scriptBlc = child.GetComponent<block>();
				if(scriptBlc.position.x >= x &&
				   scriptBlc.position.x <= x + sizeX &&
				   scriptBlc.position.y >= y &&
				   scriptBlc.position.y <= y + sizeY &&
				   scriptBlc.blockType != 666 &&
				   scriptBlc.blockType != 3 &&
				   scriptBlc.blockType != (int)enumType.hardBlock)
				{
					// repop is set to 0 before destroyBlock is sent; with DontRequireReceiver, a
					// block lacking that method raises no error.
					scriptBlc.repop = 0;
					scriptBlc.SendMessage("destroyBlock",SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		
		GameObject blocksToWin = GameObject.Find("BlocksToWin");
		foreach (Transform child in blocksToWin.transform)
		{
			if(child.GetComponent<block>() != null)
			{
				block scriptBlc = child.GetComponent<block>();
				if(scriptBlc.position.x >= x &&
				   scriptBlc.position.x <= x + sizeX &&
				   scriptBlc.position.y >= y &&
				   scriptBlc.position.y <= y + sizeY &&
				   scriptBlc.blockType != 666 &&
				   scriptBlc.blockType != 3 &&
				   scriptBlc.blockType != (int)enumType.hardBlock)
				{
					scriptBlc.repop = 0;
					scriptBlc.SendMessage("destroyBlock",SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	/// <summary>
	/// Entering pause stops effects, music and enemy sounds, freezes time and sends wait to the
	/// ball and player; leaving resumes them and sends go. Only the first object found with each
	/// tag is messaged.
	/// </summary>
	private void pause()
	{
		if(!paused)
		{
			sounds.stopCurrentFx();
			sounds.stopCurrentMusic();
			sounds.stopCurrentEnemiesFx();
			Time.timeScale = 0f;
			GameObject ball = GameObject.FindGameObjectWithTag("ball");
			if(ball)
			{
				ball.SendMessage("wait");
			}
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			if(player)
			{
				player.SendMessage("wait");
			}
		}
		else
		{
			sounds.resumeFX();
			sounds.resumeMusic();
			sounds.resumeEnemies();
			Time.timeScale = 1f;
			GameObject ball = GameObject.FindGameObjectWithTag("ball");
			if(ball)
			{
				ball.SendMessage("go");
			}
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			if(player)
			{
				player.SendMessage("go");
			}
		}
		
		// The flag flips after the branch, so the branch always tests the state from before the
		// call.
		paused = !paused;
	}
	

	
	/// <summary>
	/// Freezes or restores time without touching sounds or sending messages, using its own
	/// semiPaused flag rather than paused.
	/// </summary>
	public void semiPause()
	{
		if(!semiPaused)
		{
			Time.timeScale = 0;
		}	
		else
		{
			Time.timeScale = 1f;
		}
		semiPaused = !semiPaused;
	}
	
	public void muteSound()
	{
		mute = !mute;
		sounds.mute(mute);
		// The new state is saved through PlayerData as well as applied to the sounds.
		PlayerData.setMute(mute);
	}
	
	public bool isHM()
	{
		// Difficulty 0 follows the easy star rules in WaitForEnd; only difficulty 1 returns true
		// here.
		return difficulty == 1;
	}

	
	/// <summary>
	/// Finishes a won level. It freezes the chronometer, computes stars and goals for normal levels
	/// and saves the score. After one second it restores time scale, destroys BlocksToWin and shows
	/// the win screen.
	/// </summary>
	public IEnumerator WaitForEnd(Transform target)
	{
		isPlaying = false;
		Camera.main.GetComponent<CameraScrolling>().endZoom(target);
		winTime = Time.time - levelStartTime;
		chronoPaused = true;
		sounds.PlaylevelWin();
		stars = 0;
		// Levels numbered 1000 or more get no star goals, leaving stars at 0.
		if(getCurrentLevel().num < 1000)
		{
			float scoreTime = winTime;
			if(difficulty == 0)
			{
				if(getCurrentLevel().isBlockScored)
				{
					float total = getCurrentLevel().destroyableBlocks;
					float destroyeBlocks = (total - getRemainingBlocks()) * 1.5f;
					// In easy mode destroyed blocks are weighted by 1.5 and each goal is divided
					// by 1.5; the stars compare the weighted count with the goals. Example: total
					// 100 gives goals 27, 48, 66; destroying 40 blocks counts 60, which earns two
					// stars.
					objective[0] = Mathf.CeilToInt(0.4f * total/1.5f);
					objective[1] = Mathf.CeilToInt(0.71f * total/1.5f);
					objective[2] = Mathf.CeilToInt(0.98f * total/1.5f);
					if(destroyeBlocks >= objective[0]) {stars += 1;}
					if(destroyeBlocks >= objective[1]) {stars += 1;}
					if(destroyeBlocks >= objective[2]) {stars += 1;}
				}
				else
				{
					// Times under the perfect time are raised to it.
					if(scoreTime < getCurrentLevel().perfectTime) {scoreTime =  getCurrentLevel().perfectTime;}
					// Example: a perfect time of 30 gives goals of 150, 88 and 34 seconds, so an
					// 80 s finish earns two stars.
					objective[0] = Mathf.CeilToInt(120 + getCurrentLevel().perfectTime);
					objective[1] = Mathf.CeilToInt(58 + getCurrentLevel().perfectTime);
					objective[2] = Mathf.CeilToInt(4 + getCurrentLevel().perfectTime);

					if(scoreTime <= objective[0]) {stars += 1;}
					if(scoreTime <= objective[1]) {stars += 1;}
					if(scoreTime <= objective[2]) {stars += 1;}
				}
			}
			else
			{
				if(getCurrentLevel().isBlockScored)
				{
					float total = getCurrentLevel().destroyableBlocks;
					float destroyeBlocks = (total - getRemainingBlocks());
					// The goals are block counts, compared with the blocks destroyed. Example:
					// total 100 gives goals 40, 71, 98, so destroying 71 blocks earns two stars.
					objective[0] = Mathf.CeilToInt(0.4f * total);
					objective[1] = Mathf.CeilToInt(0.71f * total);
					objective[2] = Mathf.CeilToInt(0.98f * total);
					if(destroyeBlocks >= objective[0]) {stars += 1;}
					if(destroyeBlocks >= objective[1]) {stars += 1;}
					if(destroyeBlocks >= objective[2]) {stars += 1;}
				}
				else
				{
					if(scoreTime < getCurrentLevel().perfectTime) {scoreTime =  getCurrentLevel().perfectTime;}
					// Outside easy mode each time goal is 4 s later: a perfect time of 30 gives
					// 154, 92 and 38 seconds.
					objective[0] = Mathf.CeilToInt(120 + getCurrentLevel().perfectTime+4);
					objective[1] = Mathf.CeilToInt(58 + getCurrentLevel().perfectTime+4);
					objective[2] = Mathf.CeilToInt(4 + getCurrentLevel().perfectTime+4);
					
					if(scoreTime <= objective[0]) {stars += 1;}
					if(scoreTime <= objective[1]) {stars += 1;}
					if(scoreTime <= objective[2]) {stars += 1;}
				}
			}
			if(stars == 3)
			{
				Achievements.postAchievement(Achievements.AchievementName.endLevel3stars.ToString(), 100, texts.endLevel3stars);

			}
		}
		// Normal levels save under their number with the stars earned, and boss levels save under
		// 1000 + bossLevel with 0 stars.
		if(bossLevel <= 0)
		{
			PlayerData.setScoreLevel(getCurrentLevel().num,winTime,stars,playerLives);
		}
		else
		{
			PlayerData.setScoreLevel(1000+bossLevel,winTime,0,playerLives);
		}
		Camera.main.GetComponent<CameraScrolling>().endZoom(target);
		winTime = Time.time - levelStartTime;
		chronoPaused = true;
		sounds.PlaylevelWin();
		// After a one-second wait, time scale returns to 1 and the remaining BlocksToWin blocks
		// are destroyed before the win screen appears.
		yield return new WaitForSeconds(1);
		Time.timeScale = 1f;
		Destroy(GameObject.Find("BlocksToWin"));
		displayWinScreen();

		checkAchievementsAtLevelWin();
	}

	/// <summary>
	/// Starts WaitForEnd once, since calls made while won is set do nothing.
	/// </summary>
	public void win(Transform target)
	{
		if(!won)
		{
			won = true;
			// Starting by name passes target as the coroutine's single argument.
			StartCoroutine("WaitForEnd", target);
		}
	}
}
