using UnityEngine;
using Selnovia;

/**
 * This script controls a track wheel for the PackBot model.
 * 
 */
 
public class TrackWheel : MonoBehaviour {
	
	private Vector3 startPos;
	
	private WheelCollider wc;
	private bool first;
	private bool groundContact;

	private WheelHit wheelHit;

	public bool leadingWheel;

	/// <summary>
	/// Requires a WheelCollider on the same object. Very high sideways grip keeps the tracks from
	/// sliding sideways, so the robot turns by rotation rather than skidding.
	/// </summary>
	void Start () {
		startPos = transform.localPosition;
		wc = (WheelCollider)GetComponent("WheelCollider");		//Get the wheel collider
		
		WheelFrictionCurve thisWheelFrictionCurve = wc.sidewaysFriction;
		thisWheelFrictionCurve.stiffness = 1;
		thisWheelFrictionCurve.extremumSlip = 0.0001f;
		thisWheelFrictionCurve.extremumValue = 80000;
		thisWheelFrictionCurve.asymptoteSlip = 2;
		thisWheelFrictionCurve.asymptoteValue = 79000;
		wc.sidewaysFriction = thisWheelFrictionCurve;
		
		WheelFrictionCurve thisWheelForwardCurve = wc.forwardFriction;
		thisWheelForwardCurve.stiffness = 1;
		// The forward slip extremum here is 0.01, not the 0.0001 used in TrackWheelTrackBot.
		thisWheelForwardCurve.extremumSlip = 0.01f;
		thisWheelForwardCurve.extremumValue = 25000;
		thisWheelForwardCurve.asymptoteSlip = 2;
		thisWheelForwardCurve.asymptoteValue = 23000;
		wc.forwardFriction = thisWheelForwardCurve;
		
		first = true;					//Used for the gravity calibration
		groundContact = false;
		wheelHit = new WheelHit();
	}

	void Update () {
		// Pins the wheel to its spawn offset every frame, so suspension never moves the wheel
		// model.
		transform.localPosition = startPos;
		
		//Check ground contact
		if(wc != null) {
			// Contact is refreshed in Update, not FixedUpdate, so a reading can lag the physics
			// step.
			if(wc.GetGroundHit(out wheelHit)) {
				groundContact = true;
			}
			else {
				groundContact = false;
			}
		}
	}
	
	public bool hasContact() {
		return groundContact;
	}
	
	//Check for any collisions with the track wheel
	void OnCollisionEnter(Collision col){
		// The first collision means the robot has landed. Gravity is global, so every wheel's
		// first hit sets it again.
		if(first) {
			//Needs to be called once (after spawning in)
			//Gravity settings have to be set after the track bot has fully spawned in.
			Vector3 tempGravity = new Vector3(0,-9.81f,0);	//Set to normal gravity
			Physics.gravity = tempGravity;
			// This changes the mass and drag of the rigidbody on the wheel's own object.
			rigidbody.mass = 1;
			rigidbody.angularDrag = 100000;
			first = false;
		}
	}
}
