// Stand-in for the NGUI UI library, written for this project (holds values; draws nothing).
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public string spriteName;
}
