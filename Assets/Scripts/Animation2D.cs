/*
 * Swaps the renderer's main texture each frame to the image picked from elapsed game time and
 * framesPerSecond.
 */
using System;
using UnityEngine;

[Serializable]
public class Animation2D : MonoBehaviour
{
    public Texture2D[] imageList;
    
    bool playAnim;
    
    public float framesPerSecond = 1.0f;

    public virtual void Start()
    {
        playAnim = true;
    }

    public virtual void Update()
    {
        var index = (int) (Time.time*framesPerSecond);
        // E.g. 2.5 s at 2 fps gives 5, and with three images that picks index 2.
        index = (index%imageList.Length);

        renderer.material.SetTexture("_MainTex", imageList[index]);
    }

    public virtual void play()
    {
    }
}
