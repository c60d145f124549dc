using UnityEngine;

/// <summary>
/// Start has no body; this component has no effect.
/// </summary>
public class particlesHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
        
	}
}
