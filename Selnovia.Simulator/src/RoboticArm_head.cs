/*
 * Runs the arm's head hinge (joint 2), limits 190 to 320, and allows a wider up range once the
 * startup sweep has finished.
 */
using UnityEngine;

public class RoboticArm_head : RoboticArmJoint {
    
	new void Start () {
		upKey = "t";
		downKey = "y";
		lowerLimit = 190;
		upperLimit = 320;
		base.Start();
    }

	new void Update() {
		
		// init stays true from base.Start, so base.Update sweeps at the startup speed until either
		// permission turns false; e.g. z = 250 makes up false (not below 150, not above 300),
		// which ends the sweep.
		if (init) {
			okToRotateUp = (gameObject.transform.localRotation.eulerAngles.z < lowerLimit - 40) 
				|| gameObject.transform.localRotation.eulerAngles.z > upperLimit - 20;
			okToRotateDown = (gameObject.transform.localRotation.eulerAngles.z > upperLimit ) 
					&& (gameObject.transform.localRotation.eulerAngles.z < 360) 
					|| gameObject.transform.localRotation.eulerAngles.z < lowerLimit + 20;
		}
		else {
			okToRotateUp = (gameObject.transform.localRotation.eulerAngles.z < lowerLimit + 20 ) 
				|| gameObject.transform.localRotation.eulerAngles.z > upperLimit - 20;
			okToRotateDown = (gameObject.transform.localRotation.eulerAngles.z > upperLimit ) 
					&& (gameObject.transform.localRotation.eulerAngles.z < 360) 
					|| gameObject.transform.localRotation.eulerAngles.z < lowerLimit + 20;
		}
		
		if (!parentRobotCode.local && parentRobotCode.robotStarted) {
			//update data out
			parentRobotCode.jointPosition[2] = currentRot.eulerAngles.z;
			
			//the sim only needs radians
			simRequest = parentRobotCode.getJoint(2);
		}
		
		base.Update();
    }
}
