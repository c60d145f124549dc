/*
 * On boss levels, each bosstitan child of the Boss child gets textures[bossLevel-1] as its
 * texture, so level 1 uses textures[0].
 */
using UnityEngine;

public class bosstextures : MonoBehaviour {

	public Texture2D[] textures;
	
	private levelManager lvlMng;
	
	// Use this for initialization
	void Start () {
		
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent("levelManager") as levelManager;
		
		if(lvlMng.bossLevel>0){
			foreach(Transform visual in transform.FindChild("Boss")){
				if(visual.name.Contains("bosstitan")){
					visual.renderer.material.mainTexture = textures[lvlMng.bossLevel-1];
				}
			}
		}
	}
}
