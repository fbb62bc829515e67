using UnityEngine;

/// <summary>
/// A help board: the hero shows strHelp when it touches it (tag "Bilboard Help").
/// </summary>
public class BilboarHelp : MonoBehaviour
{
	public enum HelpType
	{
		Normal, DoubleJump
	}
	
	public HelpType helpType;
	public string strHelp;
}
