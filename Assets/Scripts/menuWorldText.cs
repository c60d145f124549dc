/*
 * Shows a world's earned stars against a fixed total on a TextMesh, and hides the renderer while
 * PlayerData reports that world as locked.
 */
using UnityEngine;

public class menuWorldText : MonoBehaviour {

	public int worldNum = 1;
	public string totalStars= "30";
	// Use this for initialization
	void Start () {
	
	}
	
	
	void reload () {
		if (PlayerData.isWorldUnlocked (worldNum)) {
			renderer.enabled = true;
			displayStars ();
		} else {
			renderer.enabled = false;
		}
	}

	void displayStars () {
		TextMesh text = GetComponent <TextMesh> ();
		text.text = PlayerData.getStarsForWorld (worldNum).ToString() + "/" + totalStars;
	}
}
