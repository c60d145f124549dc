using UnityEngine;

/// <summary>
/// Scrolls the object each frame until y reaches 12 or Escape is pressed, then loads "Menus".
/// </summary>
public class moveUp : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Fixed step per frame, so scroll speed depends on the frame rate.
        transform.Translate(-Vector3.forward*0.02f);
        if (transform.position.y >= 12 || Input.GetKey(KeyCode.Escape))
            Application.LoadLevel("Menus");
	}
}
