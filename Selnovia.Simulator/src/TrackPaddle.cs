using UnityEngine;
using Selnovia;
using System.Net.Sockets;

/// <summary>
/// Spins around its local x axis at 60 degrees per second, whatever the robot's motion.
/// </summary>
public class TrackPaddle : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
		float tempAngle = 60*Time.deltaTime;
		transform.Rotate(tempAngle, 0, 0);		
	}
}
