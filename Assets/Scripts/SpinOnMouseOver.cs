/*
 * Turns the hovered object 180 degrees around its local up axis with iTween and plays a rotation
 * sound through the scene's SoundController.
 */
using System.Collections;
using UnityEngine;

public class SpinOnMouseOver : MonoBehaviour
{
	private SoundController sounds;
	/// <summary>
	/// Static, so the half-second sound limit is shared by every instance, not kept per object.
	/// </summary>
	public static float lastSoundplayed = 0;
	
	void Start()
	{
		sounds = GameObject.Find ("SoundController").GetComponent<SoundController>();
	}
	
	void OnMouseOver()
	{
        // play a sound only every 0.5 s
		if(Time.time - lastSoundplayed > 0.5f)
		{
			if(sounds != null)
                sounds.PlaycubeRotating();
            lastSoundplayed = Time.time;
		}
		
        // rotate the cube on hover
		Hashtable ht = new Hashtable();
		ht.Add("time", 0.5);
		ht.Add("easetype", iTween.EaseType.easeOutSine);
		ht.Add("islocal", true);
		ht.Add("rotation", transform.rotation.eulerAngles + Vector3.up*180);
		iTween.RotateTo(gameObject, ht);
	}
}
