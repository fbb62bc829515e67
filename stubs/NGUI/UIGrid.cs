// Stand-in for the NGUI UI library, written for this project (holds values; draws nothing).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200f, cellHeight = 200f;

	// Lays out the active children in child order, in rows of maxPerLine (0: one row).
	public void Reposition()
	{
		int x = 0, y = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;

			child.localPosition = new Vector3(x * cellWidth, -y * cellHeight, 0f);
			x++;
			if (maxPerLine > 0 && x >= maxPerLine)
			{
				x = 0;
				y++;
			}
		}
	}
}
