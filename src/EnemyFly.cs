using UnityEngine;

/// <summary>
/// Flying enemy (tagged EnemyDeath) that moves back and forth along x around its start position.
/// A KillEnemy trigger child on top lets the hero stomp it.
/// </summary>
public class EnemyFly : MonoBehaviour
{
	public float speed = 2f;
	public float distance = 3f;
	public int coinBonus = 20;
	
	private Vector3 startPos;
	private int direction = 1;
	
	void Start () {
		startPos = transform.position;
	}
	
	void Update () {
		// Check is pause game.
		if (GameManager.instance.isPause) {
			return;
		}
		
		transform.position += Vector3.right * (direction * speed * Time.deltaTime);
		
		// Turn back once past the distance on either side.
		float diff = transform.position.x - startPos.x;
		if (diff > distance) {
			direction = -1;
		} else if (diff < -distance) {
			direction = 1;
		}
	}
	
	public void CallDeathEnemy(Collider col)
	{
		GameManager.instance.ChangeCoin(coinBonus);
		Destroy(gameObject);
	}
}
