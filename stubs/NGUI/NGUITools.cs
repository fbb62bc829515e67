// Stand-in for the NGUI UI library, written for this project (holds values; draws nothing).
using UnityEngine;

public static class NGUITools
{
	// An instance of prefab under parent, at local zero, scale one, on parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}
