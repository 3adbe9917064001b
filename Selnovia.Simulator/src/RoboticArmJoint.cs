using UnityEngine;

public class RoboticArmJoint : MonoBehaviour {
	public GameObject parentRobot;
	protected PackBotControl parentRobotCode;
	
	protected float angularSpeed;
	private float maxSpeed = 16.0f;
	
	private HingeJoint hinge;
    private JointMotor jointMotor;
	
	protected bool jointChanged = false;
	protected bool init = true;
	
	protected Quaternion currentRot;
	
	private float tolerance = 1;
	private float requestedAngleDegrees;
	
	protected bool okToRotateUp = false;
	protected bool okToRotateDown = false;

	
	//for the simulation
	protected float simRequest;
	
	//for the keyboard
	protected string upKey;
	protected string downKey;
	
	//prevent over-rotation
	protected float upperLimit;
	protected float lowerLimit;
	
	protected void Start(){
		parentRobotCode = (PackBotControl)parentRobot.GetComponent(typeof(PackBotControl));
		hinge = (HingeJoint) gameObject.GetComponent("HingeJoint");
		currentRot = transform.localRotation;
		
		// The start speed is 4 x 16 = 64, used while init is set. Subclasses may override it after
		// base.Start.
		angularSpeed = maxSpeed * 4f;
    }
	
    protected void Update () {

		//jointChanged resets each update loop in case the last ran set it to false
        	jointChanged = false;
			
        // The motor is a struct, so it is copied, edited and assigned back.
        jointMotor = hinge.motor;
        jointMotor.targetVelocity = angularSpeed;
        hinge.motor = jointMotor;
		
        if (init) {
			jointChanged = true;
			//if we are already at a limit, stop
			if (!okToRotateUp || !okToRotateDown) {
				init = false;
				angularSpeed = 0;
				requestedAngleDegrees = currentRot.eulerAngles.z;
			}
		}
		else if(parentRobotCode.local) {
			if (Input.GetKey(upKey)) {
				
				if (okToRotateUp) {
                	angularSpeed = maxSpeed;
				
					jointChanged = true;
				}
            }
			else if (Input.GetKey(downKey)) {
				
				if (okToRotateDown) {
                	angularSpeed = -1 * maxSpeed;
				
					jointChanged = true;
				}
            } 
			else if (!init) {
				angularSpeed = 0;
			}
        }
		//not local, from a sim
		else if (parentRobotCode.robotStarted) {
			
			requestedAngleDegrees = parentRobotCode.radiansToDegrees(simRequest);
			
			// Normalise to 0-360. For example, -30 becomes 330 and -400 becomes -40 and then 320.
			// 400 becomes 40, while exactly 360 is kept.
			if (requestedAngleDegrees < 0) {
				requestedAngleDegrees %= -360;
				requestedAngleDegrees = 360 + requestedAngleDegrees;
			}
			else if (requestedAngleDegrees > 360) {
				requestedAngleDegrees %= 360;
			}
			
			//see if we are exceeding the limit
			if (currentRot.eulerAngles.z > upperLimit - tolerance) {
				
				//going to exceed the limit, but we dont want to exceed the limits
				if (requestedAngleDegrees > upperLimit - tolerance) {
					
					if (currentRot.eulerAngles.z < requestedAngleDegrees - tolerance) {
						//down is negative
						if (okToRotateDown) {
							angularSpeed = maxSpeed;
							jointChanged = true;
						}
					}
					else if (currentRot.eulerAngles.z > requestedAngleDegrees + tolerance) {
						if (okToRotateUp) {
							angularSpeed = maxSpeed * -1f;
							jointChanged = true;
						}
					}
					else {
						angularSpeed = 0;
					}
				}
				//the request indicates we can go over the limit
				else {
					angularSpeed = maxSpeed;
					jointChanged = true;
				}
			}
			else if (currentRot.eulerAngles.z < lowerLimit + tolerance) {
				angularSpeed = maxSpeed * -1f;
				jointChanged = true;
			}
			else {
			
				if (requestedAngleDegrees > upperLimit - tolerance) {
					angularSpeed = maxSpeed * -1f;
					jointChanged = true;
				
				}
				else {
					//the problem is that we dont hit the range.  We should start
					//up when requested is over the range.
					
					if (currentRot.eulerAngles.z < requestedAngleDegrees - tolerance) {
						//down is negative
						if (okToRotateDown) {
							angularSpeed = maxSpeed;
							jointChanged = true;
						}
					}
					else if (currentRot.eulerAngles.z > requestedAngleDegrees + tolerance) {
						if (okToRotateUp) {
							angularSpeed = maxSpeed * -1f;
							jointChanged = true;
						}
					}
					else {
						angularSpeed = 0;
					}
				}
			}
		}
		
		//if the joint is moving, update the current rotation point
		if (jointChanged) {
			jointChanged = false;
		}
		else {
			// When not moving, the stored rotation is restored so physics cannot drift the joint.
			transform.localRotation = currentRot;
		}
		
		currentRot = transform.localRotation;
    }
}
