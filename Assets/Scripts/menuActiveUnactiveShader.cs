/*
 * Swaps this object's material between activeMat and unactive when it is sent activeShader or
 * unactiveShader.
 */
using UnityEngine;

public class menuActiveUnactiveShader : MonoBehaviour {
	
	public Material activeMat;
	public Material unactive;
	// Use this for initialization
	void Start () {
		
	}

	public void activeShader()
	{
		this.renderer.material = activeMat;
	}
	public void unactiveShader()
	{
		this.renderer.material = unactive;
	}
}
