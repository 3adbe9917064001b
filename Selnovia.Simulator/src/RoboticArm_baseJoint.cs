/*
 * Drives the arm's base hinge (joint 0): it refreshes both direction permissions from the local z
 * angle, swaps angles with the parent robot when the sim drives it, runs the shared motor logic,
 * then holds the local position.
 */
using UnityEngine;


public class RoboticArm_baseJoint : RoboticArmJoint {
    private Vector3 currentPos;
	
    /// <summary>
    /// Starts at rest: the speed base.Start sets is zeroed and init is cleared, so this joint skips
    /// the startup sweep.
    /// </summary>
    new void Start() {
		upKey = "n";
		downKey = "b";
		
		lowerLimit = 2;
		upperLimit = 180;
		
		base.Start();
		
		angularSpeed = 0;
        currentPos = transform.localPosition;
		
		init = false;
    }
    new void Update() {
		
		// && binds tighter than ||, so with limits 2 and 180 up is allowed for z in (0, 2) or
		// above 160, and down for z in (180, 360) or below 22.
		okToRotateUp = (gameObject.transform.localRotation.eulerAngles.z > 0) 
					&& (gameObject.transform.localRotation.eulerAngles.z < lowerLimit) 
					|| gameObject.transform.localRotation.eulerAngles.z > upperLimit - 20;
					
		okToRotateDown = (gameObject.transform.localRotation.eulerAngles.z > upperLimit) 
						&& (gameObject.transform.localRotation.eulerAngles.z < 360) 
						|| gameObject.transform.localRotation.eulerAngles.z < lowerLimit + 20;
		
		if (!parentRobotCode.local && parentRobotCode.robotStarted) {
			//update data out
			parentRobotCode.jointPosition[0] = currentRot.eulerAngles.z;
			
			//the sim only needs radians
			simRequest = parentRobotCode.getJoint(0);
		}
		
        base.Update();
		
		
		// base.Update has already cleared jointChanged by this point, so the else branch runs and
		// the joint stays at the local position captured in Start.
		if (!init) {
			if (jointChanged) {
				currentPos = transform.localPosition;
			}
			else {
				transform.localPosition = currentPos;
			}
		}
    }
}
