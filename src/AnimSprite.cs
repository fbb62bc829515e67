using UnityEngine;

/// <summary>
/// Plays a cell animation from a sprite sheet on this object's material.
/// </summary>
public class AnimSprite : MonoBehaviour
{
	public void PlayAniSprite(int colCount, int rowCount, int colNumber, int rowNumber, int totalCells, int fps)
	{
		// Frame to show, counted from the first cell (colNumber, rowNumber).
		int index = (int)(Time.time * fps) % totalCells + colNumber;
		
		// A cell past the row's end wraps into the next rows.
		int u = index % colCount;
		int v = index / colCount + rowNumber;
		
		// Size of one cell
		Vector2 size = new Vector2(1f / colCount, 1f / rowCount);
		
		// Rows are counted from the top of the texture.
		renderer.material.mainTextureScale = size;
		renderer.material.mainTextureOffset = new Vector2(u * size.x, 1f - size.y * (v + 1));
	}
}
