/*
 * A clickable 3D difficulty option. Clicking sends the configured method names to the level
 * manager and to the menu object, and hovering swaps the texture.
 */
using UnityEngine;

public class menuDifficultyItem : MonoBehaviour {
	
	private GameObject lvlMng;
	public string lvlMngMethodToCall;
	public string menuMethodToCall;
	
	public Texture textureNormal;
	public Texture textureHover;

	// Use this for initialization
	void Start ()
	{
		lvlMng = GameObject.FindGameObjectWithTag("levelManager");
	}
		
	void OnMouseDown()
	{
		// The object's name decides the rule: names containing Easy always act, and names
		// containing Hard act only once hard mode is unlocked.
		if(this.gameObject.name.Contains("Easy") ||(this.gameObject.name.Contains("Hard") && PlayerData.hardModeUnlocked ))
		{
			lvlMng.SendMessage(lvlMngMethodToCall);
			GameObject.Find("menu").SendMessage(menuMethodToCall);
		}
	}
	void OnMouseUpAsButton()
	{
		this.renderer.material.mainTexture=textureHover;
	}
	
	void OnMouseEnter()
	{
		this.renderer.material.mainTexture=textureHover;
	}
	
	void OnMouseExit()
	{
		this.renderer.material.mainTexture=textureNormal;
	}
}
