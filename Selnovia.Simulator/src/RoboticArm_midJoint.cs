/*
 * Runs the arm's middle hinge (joint 1), limits 160 to 190; it exchanges angles with the parent
 * robot like the other joints and runs its startup sweep with the speed reversed.
 */
using UnityEngine;

public class RoboticArm_midJoint : RoboticArmJoint {
    
	new void Start () {
		//used in RoboticArmJoint::update
		upKey = "h";
		downKey = "g";
		
		//lower range of the joint
		lowerLimit = 160;
		
		upperLimit = 190;
		
		//do default stuff
		base.Start();
		
		// Negates the startup speed base.Start set, so the init sweep turns this joint in the
		// negative direction.
		angularSpeed *= -1;
    }

    new void Update() {
		
		if (init) {
			okToRotateUp = (gameObject.transform.localRotation.eulerAngles.z > 0) 
					&& (gameObject.transform.localRotation.eulerAngles.z < lowerLimit) 
					||	gameObject.transform.localRotation.eulerAngles.z > upperLimit - 20;
			// During init, down is refused from 180 to 210 instead of 180 to 190, so a wider band
			// ends the sweep; e.g. z = 200 makes down false and stops the sweep now, but allows
			// down after init.
			okToRotateDown = (gameObject.transform.localRotation.eulerAngles.z > upperLimit + 20) 
								&& (gameObject.transform.localRotation.eulerAngles.z < 360) 
							|| (gameObject.transform.localRotation.eulerAngles.z < lowerLimit + 20);
		}
		else {
			okToRotateUp = (gameObject.transform.localRotation.eulerAngles.z > 0) 
					&& (gameObject.transform.localRotation.eulerAngles.z < lowerLimit) 
					||	gameObject.transform.localRotation.eulerAngles.z > upperLimit - 20;
			okToRotateDown = (gameObject.transform.localRotation.eulerAngles.z > upperLimit) 
								&& (gameObject.transform.localRotation.eulerAngles.z < 360) 
							|| gameObject.transform.localRotation.eulerAngles.z < lowerLimit + 20;
		}
		
		
		if (!parentRobotCode.local && parentRobotCode.robotStarted) {
			//update data out
			parentRobotCode.jointPosition[1] = currentRot.eulerAngles.z;
			
			//the sim only needs radians
			simRequest = parentRobotCode.getJoint(1);
		}
		
		base.Update();
	}
}
