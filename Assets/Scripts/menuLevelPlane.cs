/*
 * Makes a level-select plane clickable and shows its star rating. A click loads the level through
 * the tagged levelManager, but only when PlayerData reports it unlocked. reload swaps the texture
 * by stars earned. Start caches the manager that both methods use, so it must run first.
 */
using UnityEngine;

public class menuLevelPlane : MonoBehaviour {
	public int levelNum = 1;
	public Texture2D textureUnactive;
	public Texture2D textureNoStar;
	public Texture2D texture1Star;
	public Texture2D texture2Stars;
	public Texture2D texture3Stars;
	private levelManager lvlManager;
	
	// Use this for initialization
	void Start () {
		lvlManager = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
	}
	void OnMouseDown() {
		if (levelNum < 1000) {
			// Regular levels map to a global index of ten per world, e.g. world 2, levelNum 3
			// gives 13.
			if (PlayerData.isLevelUnlocked((lvlManager.getWorld()-1)*10+levelNum)) {
				lvlManager.loadLevel(levelNum);
			}
			else {
				Debug.Log("Not activated : "+PlayerData.progression[(lvlManager.getWorld()-1)*10+levelNum]);
			}
		}
		else {
			// A levelNum of 1000 or more marks a boss: world 2 with levelNum 1000 checks boss 2.
			if (PlayerData.isBossUnlocked(levelNum+lvlManager.getWorld()-1000)) {
				lvlManager.loadLevel(levelNum);
			}
			else {
				Debug.Log("Locked");
			}
		}
	}
	
	public void reload() {
		int lvl = (lvlManager.getWorld()-1)*10+levelNum;
		if (PlayerData.isLevelUnlocked(lvl)) {

			renderer.enabled = true;
			// Star counts outside 0 to 3 keep the current texture.
			switch (PlayerData.getStars(lvl)) {
				case 0 :
				renderer.material.mainTexture = textureNoStar;
				break;
				case 1 :
				renderer.material.mainTexture = texture1Star;
				break;
				case 2 :
				renderer.material.mainTexture = texture2Stars;
				break;
				case 3 :
				renderer.material.mainTexture = texture3Stars;
				break;
			}
		}
		else {
			renderer.enabled = false;
		}
	}
}
