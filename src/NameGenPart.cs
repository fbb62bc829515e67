using UnityEngine;

/// <summary>
/// Sits on a map part's NextPartTrigger / PrevPartTrigger. The hero reads the part index back
/// from the object's name.
/// </summary>
public class NameGenPart : MonoBehaviour
{
	// Broadcast by GameManager.CreatePartOfMaps with the part index.
	void SetNameGenPart(string name)
	{
		gameObject.name = name;
	}
}
