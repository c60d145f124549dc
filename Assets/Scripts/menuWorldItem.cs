/*
 * A world icon on the world screen. Reload lights and spins it when the world is unlocked, or
 * greys it and hides its particle children when locked. Clicking an unlocked world asks the menu
 * to show its levels, and clicking a locked one sets levelManager.isBuyingFreemium.
 */
using UnityEngine;

public class menuWorldItem : MonoBehaviour {
	
	public int worldToLoad =1;
	
	
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	private void reload()
	{
		if(PlayerData.isWorldUnlocked(worldToLoad))
		{
			foreach(Transform t in transform)
			{
				t.gameObject.active=true;
				// Particle children and children whose names contain Parent are skipped by the
				// material swap.
				if(t.GetComponent<ParticleRenderer>()==null && !t.name.Contains("Parent"))
				{
					t.SendMessage("activeShader", SendMessageOptions.DontRequireReceiver);
				}
			}
			// A SpinOnMouseOver component is required on this object, or GetComponent returns null
			// and this line throws.
			GetComponent<SpinOnMouseOver>().enabled=true;
		}
		else
		{
			foreach(Transform t in transform)
			{
				if(t.GetComponent<ParticleRenderer>()!=null)
				{
					t.gameObject.active=false;
				}
				else if(!t.name.Contains("Parent"))
				{
					t.SendMessage("unactiveShader", SendMessageOptions.DontRequireReceiver);
				}
			}
			GetComponent<SpinOnMouseOver>().enabled = false;
		}
	}
	
	void OnMouseDown()
	{
		if(PlayerData.isWorldUnlocked(worldToLoad))
		{	
			GameObject.Find("menu").SendMessage("displayLevels",worldToLoad);
		}else{
			levelManager.isBuyingFreemium = true;
		}
	}
	
}
