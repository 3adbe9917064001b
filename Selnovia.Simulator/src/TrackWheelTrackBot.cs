using UnityEngine;
using Selnovia;

/**
 * This script controls a track wheel for the TrackBot model.
 * 
 */
 
public class TrackWheelTrackBot : MonoBehaviour {
	
	private Vector3 startPos;
	
	private WheelCollider wc;
	private bool first;
	private bool groundContact;

	private WheelHit wheelHit;

	/// <summary>
	/// Requires a WheelCollider. The sideways grip is about six times TrackWheel's, so these tracks
	/// resist sideways slip more strongly.
	/// </summary>
	void Start () {
		startPos = transform.localPosition;
		wc = (WheelCollider)GetComponent("WheelCollider");		//Get the wheel collider
		
		WheelFrictionCurve thisWheelFrictionCurve = wc.sidewaysFriction;
		thisWheelFrictionCurve.stiffness = 1;
		thisWheelFrictionCurve.extremumSlip = 0.0001f;
		thisWheelFrictionCurve.extremumValue = 490000;
		thisWheelFrictionCurve.asymptoteSlip = 2;
		thisWheelFrictionCurve.asymptoteValue = 290000;
		wc.sidewaysFriction = thisWheelFrictionCurve;
		
		WheelFrictionCurve thisWheelForwardCurve = wc.forwardFriction;
		thisWheelForwardCurve.stiffness = 1;
		thisWheelForwardCurve.extremumSlip = 0.0001f;
		thisWheelForwardCurve.extremumValue = 25000;
		thisWheelForwardCurve.asymptoteSlip = 2;
		thisWheelForwardCurve.asymptoteValue = 23000;
		wc.forwardFriction = thisWheelForwardCurve;
		
		first = true;					//Used for the gravity calibration
		groundContact = false;
		wheelHit = new WheelHit();
	}

	void Update () {
		// Holds the wheel at its spawn offset every frame. hasContact reports the ground hit from
		// the latest Update.
		transform.localPosition = startPos;
		
		//Check ground contact
		if(wc != null) {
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
		// Runs only once per wheel. Gravity is global, so the first wheel to touch the ground
		// enables it for the whole scene.
		if(first) {
			//Needs to be called once (after spawning in)
			//Gravity settings have to be set after the track bot has fully spawned in.
			Vector3 tempGravity = new Vector3(0,-9.81f,0);	//Set to normal gravity
			Physics.gravity = tempGravity;
			rigidbody.mass = 1;
			rigidbody.angularDrag = 100000;
			first = false;
		}
	}
}
