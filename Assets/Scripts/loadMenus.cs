using UnityEngine;

/// <summary>
/// Loads the "Menus" scene as soon as this scene starts.
/// </summary>
public class loadMenus : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Application.LoadLevel("Menus");
	}
}
