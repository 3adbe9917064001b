using UnityEngine;
using Selnovia;
using System.Net.Sockets;

public class TrackWheelPH : MonoBehaviour {
	
	private bool first;
		
	void Start () {
		first = true;
	}
	
	void Update () {

	}
	
	/// <summary>
	/// Sets gravity on the first collision only, and changes no mass or drag.
	/// </summary>
	void OnCollisionEnter(Collision col){
		Debug.Log("wheel collide");
		if(first){
			//Needs to be called once (after spawning in)
			//Gravity settings have to be set after the track bot has fully spawned in.
			Vector3 tempGravity = new Vector3(0,-9.81f,0);
			Physics.gravity = tempGravity;
			first = false;
			Debug.Log ("gravity on");
		}
	}
	
	
}
