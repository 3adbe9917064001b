/*
 * Sets very stiff sideways and forward friction curves on this object's WheelCollider at start. On
 * the first collision it sets the global gravity.
 */
using UnityEngine;

public class RearWheel : MonoBehaviour 
{
	bool first;
	public float forceVal = -15.0f;
	WheelCollider wc;
	WheelFrictionCurve slipCurveSide, slipCurveForward;

	void Start () 
	{
		first = true;
		// Looked up by type name; the curves are copied out, changed and assigned back, because
		// friction curves are structs.
		wc = (WheelCollider) GetComponent("WheelCollider");
		slipCurveSide = wc.sidewaysFriction;
		slipCurveSide.stiffness = 1.0f;
		slipCurveSide.extremumSlip = 0.0001f;
		// Sideways grip peaks almost at once, at slip 0.0001, and falls only slightly by slip 2.
		slipCurveSide.extremumValue = 80000.0f;
		slipCurveSide.asymptoteSlip = 2.0f;
		slipCurveSide.asymptoteValue = 79000.0f;
		wc.sidewaysFriction = slipCurveSide;

		slipCurveForward = wc.forwardFriction;
		slipCurveForward.stiffness = 1.0f;
		slipCurveForward.extremumSlip = 0.01f;
		// Forward grip peaks at slip 0.01, lower than the sideways peak.
		slipCurveForward.extremumValue = 25000.0f;
		slipCurveForward.asymptoteSlip = 2.0f;
		slipCurveForward.asymptoteValue = 23000.0f;
		wc.forwardFriction = slipCurveForward;
	}
	
	void Update () 
	{
	}
	
	void OnCollisionEnter(Collision col)
	{
		// Runs once per wheel. Physics.gravity is scene-wide, so it changes every rigidbody, not
		// just this one.
		if(first)
		{
			Vector3 gravity = new Vector3(0, -9.81f, 0);
			Physics.gravity = gravity;
			first = false;
		}
	}
}
