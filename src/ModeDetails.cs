/*
 * Groups the mode window, level counts per mode and mode lock objects.
 */
using UnityEngine;

[System.Serializable]
public class ModeDetails
{
	public GameObject modeWindow;
	public int[] numLevelMode;
	public GameObject[] listModeLock;
}
