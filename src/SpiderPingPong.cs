using UnityEngine;

/// <summary>
/// Swing anchor: the hero's SpringJoint hangs from this object's (kinematic) Rigidbody.
/// </summary>
public class SpiderPingPong : MonoBehaviour
{
	// Sent by MarioController.SetSpiderPingPong with the hero's new joint.
	void SetConnectRigidBody(SpringJoint joint)
	{
		joint.connectedBody = rigidbody;
	}
}
