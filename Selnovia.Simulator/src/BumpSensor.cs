using System;
using UnityEngine;
using Selnovia;

public class BumpSensor : MonoBehaviour
{
	public int id = -1;
	public CBool sensorDepressed;
	public bool soundOn;
	public GameObject ignoreObject;
	public GameObject otherSensor;
	
	// Use this for awake
	void Awake() 
	{
	}
	
	// Use this for initialization
	void Start () 
	{
		// sensorDepressed exists only after Start, so getStatus before then returns null.
		sensorDepressed = new CBool();
		sensorDepressed.Data = false;
		// This overrides any inspector value. ignoreObject and otherSensor must both be set and
		// have colliders, or the calls below throw.
		soundOn = false;
		
		// Ignore collision with main wheel
		Physics.IgnoreCollision(ignoreObject.collider, this.collider);
		
		// For 3 Wheel bot
		Physics.IgnoreCollision(otherSensor.collider, this.collider);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/**
	 * Update the sensor if there is a collision
	 * @param collisionObj
	 * 		Object that the sensor is colliding with
	 */
	void OnCollisionEnter(Collision collisionObj)
	{
		// While soundOn is set, the clip restarts on every contact step, since OnCollisionStay
		// also plays it.
		if(soundOn)
			audio.Play();
		
		sensorDepressed.Data = true;
	}
	
	/**
	 * Update the sensor if the collision is still happening
	 * @param collisionObj
	 * 		Object that the sensor is colliding with
	 */
	void OnCollisionStay(Collision collisionObj)
	{
		if(soundOn)
			audio.Play();
		
		sensorDepressed.Data = true;
	}
	
	/**
	 * Change the sensor after it is finished colliding
	 * @param collisionObj
	 * 		Object that the sensor was collding with
	 */
	void OnCollisionExit(Collision collisionObj)
	{
		// Leaving any one contact clears the flag even if another still touches; OnCollisionStay
		// sets it again on the next physics step.
		sensorDepressed.Data = false;
	}
	
	/** 
	 * Returns the current state of the bump sensor
	 */
	public Selnovia.CBool getStatus()
	{
		return sensorDepressed;
	}	
}
