using UnityEngine;

public class defensiveBlock : MonoBehaviour {
	
	public GameObject target;
	public float rotateSpeed = 5;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// rotateSpeed is degrees per frame, not scaled by time, so the orbit rate follows the
		// frame rate.
		transform.RotateAround(target.transform.position, Vector3.up, rotateSpeed);
	}
}
