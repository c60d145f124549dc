using UnityEngine;

/// <summary>
/// Keeps x and z 4 units ahead of the main camera on z; y and the start rotation stay fixed.
/// </summary>
public class followAndLookCam : MonoBehaviour {

	// Use this for initialization
	void Start () {
        transform.Rotate(new Vector3(278, 180, 0));
	}
	
	// Update is called once per frame
	void Update () {
        Transform cam = Camera.main.transform;
        Vector3 pos = transform.position;
        pos.x = cam.position.x;
        pos.z = cam.position.z + 4f;
        transform.position = pos;
	}
}
