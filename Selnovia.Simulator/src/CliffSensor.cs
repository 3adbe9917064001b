using UnityEngine;
using Selnovia;

public class CliffSensor : MonoBehaviour
{
	public int id = -1;
	private CBool sensorValue;
	
	// Use this for initialization
	void Start () 
	{
		sensorValue = new CBool();
		// Reads true until the first Update.
		sensorValue.Data = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		sensorValue.Data = emitRay ();
	}
	
	/**
	 * Emits a ray downwards to check if the wheel is close to the ground
	 * @return boolean
	 * True if the wheel is on the ground and 
	 * False if the wheel is off
	 */
	private bool emitRay()
	{
		RaycastHit hit;
		bool sensor = true;
		
		// Only the 0.08 limit sets the reach; the -0.25 scale just points the ray along the
		// sensor's local down axis. A hit within that reach reports false, otherwise true.
		if(Physics.Raycast (transform.position, transform.TransformDirection (Vector3.up) * -0.25f, 0.08f))
			sensor = false;
		
		return sensor;
	}

	/** 
	 * Returns the current state of the cliff sensor
	 */
	public Selnovia.CBool getStatus()
	{
		return sensorValue;
	}	
}
