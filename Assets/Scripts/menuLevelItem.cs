/*
 * A level button on the level-selection screen. When reload is broadcast, it lights or greys its
 * children by whether its level is unlocked, and a click loads the level only if it is unlocked.
 */
using UnityEngine;

public class menuLevelItem : MonoBehaviour {
	
	private levelManager lvlManager;
	/// <summary>
	/// Values below 1000 are the level number within the world. Values of 1000 and above mark a
	/// boss item.
	/// </summary>
	public int levelToStart = 1;
	
	// Use this for initialization
	void Start () {
		lvlManager = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
	}	
	
	private void reload()
	{
		// Reload does nothing while no world is set, that is, while getWorld() is 0 or less.
		if(lvlManager.getWorld() > 0)
		{
			if(levelToStart < 1000)
			{
				// The global level index is (world - 1) * 10 + levelToStart. For example, world 2
				// with level 3 gives 13.
				if(!PlayerData.isLevelUnlocked((lvlManager.getWorld()-1) * 10 + levelToStart))
				{
					lockItem();
				}else{
					unlockItem();
				}
			}else{
				if(!PlayerData.isBossUnlocked(lvlManager.getWorld()))
				{
					lockItem();
				}else{
					unlockItem();
				}
			}
		}
	}
	
	private void lockItem()
	{
		foreach(Transform t in transform)
		{
			t.BroadcastMessage("unactiveShader", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void unlockItem()
	{
		foreach(Transform t in transform)
		{
			t.BroadcastMessage("activeShader", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnMouseDown()
	{
		if(levelToStart < 1000)
		{
			if(PlayerData.isLevelUnlocked((lvlManager.getWorld()-1) * 10 + levelToStart))
			{
				lvlManager.loadLevel(levelToStart);
			}else{
				Debug.Log("Not activated : " + PlayerData.progression[(lvlManager.getWorld()-1) * 10 + levelToStart]);
			}
		}else{
			if(PlayerData.isBossUnlocked(levelToStart + lvlManager.getWorld() - 1000))
			{
				lvlManager.loadLevel(levelToStart);
			}else{
				Debug.Log("Locked");
			}
		}
	}
}
