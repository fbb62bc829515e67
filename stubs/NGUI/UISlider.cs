// Stand-in for the NGUI UI library, written for this project (holds values; draws nothing).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public float value;
}
