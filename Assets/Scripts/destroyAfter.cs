using UnityEngine;

/// <summary>
/// Removes its object once timeBeforeDestruct seconds have passed after Start.
/// </summary>
public class destroyAfter : MonoBehaviour {
    public float timeBeforeDestruct = 0.5f;
    private float startTime;

	// Use this for initialization
	void Start () {
        startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
        if (Time.time - startTime > timeBeforeDestruct)
            Destroy(gameObject);
	}
}
