using UnityEngine;

/// <summary>
/// Camera follow: x follows the hero, y holds the hero's last grounded height.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	private GameObject hero;
	private MarioController controller;
	
	// Sent by GameManager.SpawnPlayer after a new hero is made.
	void ResetPlayer()
	{
		hero = GameManager.instance.mario;
		controller = hero.GetComponent<MarioController>();
	}
	
	void LateUpdate () {
		// The controller is destroyed at death; the camera then keeps its last position.
		if (!hero || !controller) {
			return;
		}
		
		transform.position = new Vector3(hero.transform.position.x, controller.camLastHigh, transform.position.z);
	}
}
