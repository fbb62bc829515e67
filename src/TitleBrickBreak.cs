using UnityEngine;

/// <summary>
/// A brick with a life count: fireballs and the hero's head from below take lives.
/// </summary>
public class TitleBrickBreak : MonoBehaviour
{
	public int countLife = 1;
	
	public void ChangeCountLife(int n)
	{
		countLife += n;
		
		// No life left: the brick breaks.
		if (countLife <= 0) {
			Destroy(gameObject);
		}
	}
	
	// Sent by the hero when its head hits the brick from below.
	void ActionBreak()
	{
		ChangeCountLife(-1);
	}
}
