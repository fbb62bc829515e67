/*
 * Serializable group of three GameObject references that Unity can store as one nested field.
 */
using UnityEngine;

[System.Serializable]
public class LevelDetails
{
    public GameObject levelWindow;
    public GameObject level_Grid;
    public GameObject level_Prefab;
	

}
