/*
 * Scrolls the renderer's main texture along the chosen axes at scrollSpeed offset units per
 * second.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureScroller : MonoBehaviour
{
    public float scrollSpeed = 0.5f;
    
    public bool ScrollHorizontal;
    
    public bool ScrollVertical;
    
    public virtual void Update()
    {
        // E.g. 3 s at 0.5 gives 1.5, which wraps to 0.5.
        var cityOffset = Time.time * scrollSpeed % 1;

        // With neither flag set, the offset stays untouched.
        if (ScrollHorizontal && ScrollVertical)
            renderer.material.SetTextureOffset("_MainTex", new Vector2(cityOffset, cityOffset));
        else if (ScrollHorizontal)
            renderer.material.SetTextureOffset("_MainTex", new Vector2(cityOffset, 0));
        else if (ScrollVertical)
            renderer.material.SetTextureOffset("_MainTex", new Vector2(0, cityOffset));
    }
}
