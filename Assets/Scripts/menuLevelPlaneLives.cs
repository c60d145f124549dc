/*
 * Does the same click handling as the star plane but shows remaining lives. A click loads the
 * level through the tagged levelManager when PlayerData reports it unlocked. reload picks one of
 * nine life textures for the level's global index. The manager reference is cached in Start, so
 * both methods depend on Start having run.
 */
using UnityEngine;

public class menuLevelPlaneLives : MonoBehaviour {
	public int levelNum = 1;
	public Texture2D textureUnactive;
	public Texture2D texture1Life;
	public Texture2D texture2Lives;
	public Texture2D texture3Lives;
	public Texture2D texture4Lives;
	public Texture2D texture5Lives;
	public Texture2D texture6Lives;
	public Texture2D texture7Lives;
	public Texture2D texture8Lives;
	public Texture2D texture9Lives;
	private levelManager lvlManager;
	
	// Use this for initialization
	void Start () {
		lvlManager = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
	}
	void OnMouseDown() {
		if (levelNum < 1000) {
			if (PlayerData.isLevelUnlocked((lvlManager.getWorld()-1)*10+levelNum)) {
				lvlManager.loadLevel(levelNum);
			}
			else {
				Debug.Log("Not activated : "+PlayerData.progression[(lvlManager.getWorld()-1)*10+levelNum]);
			}
		}
		else {
			if (PlayerData.isBossUnlocked(levelNum+lvlManager.getWorld()-1000)) {
				lvlManager.loadLevel(levelNum);
			}
			else {
				Debug.Log("Locked");
			}
		}
	}
	
	public void reload() {
		// Same index as the click check, ten levels per world: world 3, levelNum 1 gives 21.
		int lvl = (lvlManager.getWorld()-1)*10+levelNum;
		if (PlayerData.isLevelUnlocked(lvl)) {

			renderer.enabled = true;
			// Counts below 0 or above 9 match no case and keep whichever texture was set before.
			switch (PlayerData.getLives(lvl)) {
				case 0 :
				// Zero lives hides the plane even though the level is unlocked, overriding the
				// enable just above.
				renderer.enabled = false;
				break;
				case 1 :
				renderer.material.mainTexture = texture1Life;
				break;
				case 2 :
				renderer.material.mainTexture = texture2Lives;
				break;
				case 3 :
				renderer.material.mainTexture = texture3Lives;
				break;
				case 4 :
				renderer.material.mainTexture = texture4Lives;
				break;
				case 5 :
				renderer.material.mainTexture = texture5Lives;
				break;
				case 6 :
				renderer.material.mainTexture = texture6Lives;
				break;
				case 7 :
				renderer.material.mainTexture = texture7Lives;
				break;
				case 8 :
				renderer.material.mainTexture = texture8Lives;
				break;
				case 9 :
				renderer.material.mainTexture = texture9Lives;
				break;
			}
		}
		else {
			renderer.enabled = false;
		}
	}
}
