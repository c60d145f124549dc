using UnityEngine;
using System.Collections;

/// <summary>
/// Bobs the object 0.2 units up and down forever, 3 s per leg.
/// </summary>
public class floating : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        Hashtable ht = new Hashtable();
        ht.Add("time", 3);
        ht.Add("easetype", iTween.EaseType.easeInOutSine);
        ht.Add("looptype", iTween.LoopType.pingPong);
        // Random.value/2 gives a delay of 0 to 0.5 s.
        ht.Add("delay", Random.value/2); // add a random delay before starting to not have all block aligned
        ht.Add("position", transform.position + Vector3.up*0.2f);
        iTween.MoveTo(gameObject, ht);
	}
}
