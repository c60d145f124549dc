/*
 * Shows texture1 on an unlocked world's plane and texture2 on a locked one, refreshed when reload
 * is broadcast.
 */
using UnityEngine;

public class menuWorldPlaneItem : MonoBehaviour {

	public Texture2D texture1;
	public Texture2D texture2;
	public int worldNum = 1;

	// Use this for initialization
	void Start () {
	
	}
	
	private void reload()
	{
		if(PlayerData.isWorldUnlocked(worldNum))
		{
			this.renderer.material.mainTexture=texture1;
		}
		else
		{
			this.renderer.material.mainTexture=texture2;
		}
	}

}
