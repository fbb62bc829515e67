using UnityEngine;

/// <summary>
/// A coin the hero's magnet pulls in. The hero's trigger collects it (tag Item_Coin).
/// </summary>
public class CoinScript : MonoBehaviour
{
	public bool isActive;
	public float speed = 10f;
	
	void Update () {
		// Once active, fly toward the hero every frame.
		if (isActive && GameManager.instance.mario) {
			transform.position = Vector3.MoveTowards(transform.position, GameManager.instance.mario.transform.position, speed * Time.deltaTime);
		}
	}
}
