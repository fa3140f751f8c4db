/*
 * While the bound key is held, each physics step applies torque about world up, scaled by
 * magnitude.
 */
using UnityEngine;

public class TorqueTest : MonoBehaviour {
	
	public KeyCode boundKey;
	
	public float magnitude = 1.0f;
	
	void
	Start () {
	}
	
	void 
	FixedUpdate () 
	{
		if (Input.GetKey (boundKey))
		{
			rigidbody.AddTorque (Vector3.up * magnitude, ForceMode.Force);
		}
	}
}
