/*
 * Restores gravity to -9.81 on this wheel's first collision, after the configuration screen
 * lowered it to -0.1.
 */
using UnityEngine;

public class FrontWheel : MonoBehaviour {

	bool first;

	// Use this for initialization
	void Start () {
		first = true;
	}
	
	void OnCollisionEnter(Collision col)
	{
		if (first)
		{
			Vector3 normalGrav = new Vector3(0, -9.81f, 0);
			Physics.gravity = normalGrav;
			first = false;	
		}
	}
}
