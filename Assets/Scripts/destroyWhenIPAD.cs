/*
 * Defines a component whose Awake is empty, so it performs no action.
 */
using UnityEngine;

public class destroyWhenIPAD : MonoBehaviour {

	void Awake () {
	
	}
}
