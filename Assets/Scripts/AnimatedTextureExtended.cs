using System;
using UnityEngine;

[Serializable]
public class AnimatedTextureExtended : MonoBehaviour
{
    public int colCount = 4;
    
    public int rowCount = 4;

    public int rowNumber;

    public int colNumber;

    public int totalCells = 4;

    public int fps = 10;

    public Vector2 offset = new Vector2();

    public virtual void Update() =>
        SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, fps);

    /// <summary>
    /// totalCells must be nonzero, or the modulo throws.
    /// </summary>
    public virtual void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
    {
        // Calculate index
        int index = (int) (Time.time * fps);
        // Repeat when exhausting all cells
        index = index % totalCells;

        // Size of every cell
        float sizeX = 1.0f/colCount;
        float sizeY = 1.0f/rowCount;

        // split into horizontal and vertical index
        var uIndex = index%colCount;
        // Cells fill left to right, then down; index 5 with colCount 4 is column 1, row 1.
        var vIndex = index/colCount;

        // build offset
        // v coordinate is the bottom of the image in opengl so we need to invert.
        float offsetX = (uIndex + colNumber)*sizeX;
        // Row 0 is the top row: with rowCount 4, row 0 gets offsetY 0.75 and row 3 gets 0.
        float offsetY = (1.0f - sizeY) - (vIndex + rowNumber)*sizeY;

        offset = new Vector2(offsetX, offsetY);

        renderer.material.SetTextureOffset("_MainTex", offset);
        renderer.material.SetTextureScale("_MainTex", new Vector2(sizeX, sizeY));
    }
}
