using UnityEngine;

/// <summary>
/// A bridge or cog that drops when the hero touches its trigger, and is removed a little later.
/// </summary>
public class DropDown : MonoBehaviour
{
	public float timeDestroy = 3f;
	
	// Tag BridgeDown
	void ActiveBridgeNow()
	{
		Drop();
	}
	
	// Tag CogDown
	void ActiveCogDown()
	{
		Drop();
	}
	
	void Drop()
	{
		Rigidbody body = gameObject.AddComponent<Rigidbody>();
		body.useGravity = true;
		
		Destroy(gameObject, timeDestroy);
	}
}
