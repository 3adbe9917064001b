/*
 * Drives a tracked robot model either from the keyboard (local mode) or from a robot program
 * loaded by Robot2D. Update decides the source each frame, and once per scanRate it exchanges data
 * with the program: it reads the motion command and sends back joystick input, joint values, laser
 * and IR readings and odometry. Both sources go through setDriveSpeed and setAngularSpeed, which
 * set driveSpeed, angularSpeed and requestedSpeed. FixedUpdate then turns those into wheel torque,
 * braking, body rotation and track animation. Start must run before StartRobot, because StartRobot
 * limits the program's device counts by the model counts that Start finds.
 */
using UnityEngine;
using Selnovia;
using System;
using System.Security.Policy;
using System.Collections.Generic;
using Selnovia.Devices.Robots;

public class PackBotControl : Robot2D 
{
	public GameObject leftTrack;
	public GameObject rightTrack;
	public GameObject cameraHead;
	public GameObject colouredBase;
	Component [] leftTrackWheels;
	Component [] rightTrackWheels;
	int leftWheelsWithContact;
	int rightWheelsWithContact;
	/// <summary>
	/// True only in a frame where clock has reached scanRate; it gates the exchange with the
	/// program.
	/// </summary>
	protected bool doUpdate;
	List<SixDOF> robotMotion;
	/// <summary>
	/// Seconds since the last exchange. It is reset to zero rather than reduced by scanRate, so any
	/// overshoot is lost.
	/// </summary>
	float clock;
	protected VisualDisplay visualDisplay;
	float topSpeed;
	float maxAnimationSpeed;
	/// <summary>
	/// Sign applied to the track animation speed: -1 after the forward key, 1 after the reverse
	/// key. Program-driven motion leaves it at its last value.
	/// </summary>
	int animationDirection;
	
	/// <summary>
	/// Joint positions in degrees. setSimbotData converts them to radians and sends them to the
	/// program as analog inputs.
	/// </summary>
	public float[] jointPosition;
	/// <summary>
	/// Sized in StartRobot to the program's analog output count. It holds each output read back,
	/// truncated to a byte, and getJoint returns it.
	/// </summary>
	private float[] jointAngle;
	
	SICKScanner laserScanner;
	bool displayGui;
	IRSensor [] irSensor;

	/// <summary>
	/// The numSim counts come from the program in StartRobot; the numModel counts come from the
	/// scene in Start.
	/// </summary>
	protected int numPosition2D;
	protected int numSimArmJoints;
	protected int numSimLaserScanners;
	protected int numSimIRSensors;
	int numModelArmJoints;
	int numModelLaserScanners;
	int numModelIRSensors;
	
	/// <summary>
	/// Each is the smaller of the program count and the model count, so the loops in setSimbotData
	/// only use indices that both sides have.
	/// </summary>
	int maxArmJoints;
	int maxLaserScanners;
	int maxIRSensors;
	
	/// <summary>
	/// Position and yaw changes since the last exchange. The prev values are reset at the end of
	/// every setSimbotData.
	/// </summary>
	float xChange;
	float yChange;
	float zChange;
	float simXChange;
	float simYChange;
	float simZChange;
	float prevX;
	float prevY;
	float prevZ;
	float yawChange;
	Quaternion prevYaw;
	/// <summary>
	/// Reused on every exchange to write the program's 2D position.
	/// </summary>
	SixDOF virtualPos;
	
	/// <summary>
	/// Fourteen entries: four axes followed by ten buttons, sent on the program's first tele-op
	/// channel.
	/// </summary>
	CIntArray joyStickValues;
	CDouble jointVal;
		
	public PackBotControl ()
	{
	}

	public void Awake ()
	{
		local = false;
		// The shared counter is incremented before base.Awake copies it into robotDomainID, so the
		// first robot's domain is numbered 1 and each later robot gets the next number.
		Robot2D.domainID++;
		isCurrent = false;
		robotStarted = false;
		clock = 0;
		joyStickValues = new CIntArray(14);
		for(int j = 0; j < 14; j++) {
			joyStickValues[j] = 0;
		}
		jointVal = new CDouble();
		
		base.Awake();
	}
	
	void Start ()
	{
		displayGui = true;
		// The local calibrations apply to keyboard driving and the auto ones to program driving.
		// The choice is made below and again in updateSettings.
		localRotCalibration = 0.5f;
		localSpeedCalibration = 0.6f;
		
		autoRotCalibration = 5.0f;
		autoSpeedCalibration = 150.0f;
		
		initialThrust = 1000.0f;
		wheelTorque = 150.0f;
		
		leftTrackWheels = leftTrack.GetComponentsInChildren(typeof(WheelCollider));
		rightTrackWheels = rightTrack.GetComponentsInChildren(typeof(WheelCollider));
		animationDirection = -1;
				
		numSimArmJoints = 0;
		// The model has three arm joints. numSimArmJoints stays 0 until StartRobot reads the
		// program's count.
		numModelArmJoints = 3;
		jointPosition = new float [numModelArmJoints];
		for(int i = 0; i < numModelArmJoints; i++)
		{
			jointPosition[i] = 0.0f;
		}
		
		Component [] temp;
		temp = this.gameObject.GetComponentsInChildren(typeof(SICKScanner));
		// Takes the first SICKScanner below this object. If there is none, temp[0] throws.
		laserScanner = (SICKScanner) temp[0];
		numModelLaserScanners = 1;
		
		temp = this.gameObject.GetComponentsInChildren(typeof(IRSensor));
		numModelIRSensors = temp.Length;
		irSensor = new IRSensor [numModelIRSensors];
		for(int i = 0; i < numModelIRSensors; i++)
		{
			// Each sensor goes in the slot given by its own id, not by discovery order. Ids
			// therefore have to run from 0 to count−1: a duplicate leaves a slot null, and an id
			// out of range throws.
			irSensor[((IRSensor) temp[i]).id] = (IRSensor) temp[i];
		}
		
		Vector3 newCenter = new Vector3(0, -0.01f, 0);
		// Places the centre of mass slightly below the body origin.
		rigidbody.centerOfMass = newCenter;
		topSpeed = 3.89f;
		maxAnimationSpeed = 3.0f;
		
		if(local == true) {
			rotationCalibration = localRotCalibration;
			speedCalibration = localSpeedCalibration;
		}
		else {
			speedCalibration = autoSpeedCalibration;
			rotationCalibration = autoRotCalibration;
		}
		
		// The run animation starts at speed zero, so after this moveSimRobot only has to change
		// its speed.
		leftTrack.animation["run"].speed = 0.0f;
		rightTrack.animation["run"].speed = 0.0f;
		leftTrack.animation.Play("run");
		rightTrack.animation.Play("run");
		
		xChange = 0.0f;
		yChange = 0.0f;
		zChange = 0.0f;
		yawChange = 0.0f; 
		simXChange = 0.0f;
		simYChange = 0.0f;
		simZChange = 0.0f;
		// Seeded from the spawn pose, so the first odometry change measures motion since start.
		prevX = transform.position.x;
		prevY = transform.position.y;
		prevZ = transform.position.z;
		prevYaw = transform.rotation;
		virtualPos = new SixDOF();
  				
		base.Start();
		// Creates the program's domain, which in turn loads the program.
		StartCoroutine(LoadDomain());	
	}

	void OnApplicationQuit()
	{
		if(robotStarted) {
			robotStarted = false;
		}
		UnloadRobot();
	}
	
	void Update ()
	{		
		doUpdate = false;
		// Example: with scanRate 0.1 at 60 fps, an exchange happens about every sixth frame. With
		// scanRate 0 (before StartRobot sets it), an exchange happens every frame.
		clock += Time.deltaTime;
		if(clock >= scanRate) {
			doUpdate = true;
			clock = 0.0f;
		}
		
		if((local==true) && (isCurrent==true)) {
			brakeObj.active = false;
			// "." and "," turn at ±90 deg/s, with units 1 meaning degrees. When neither is held,
			// the speed is set to zero once.
			if(Input.GetKey(".")) {
				setAngularSpeed(90.0f, 1);
			}
			else if(Input.GetKey(",")) {
				setAngularSpeed(-90.0f, 1);
			}  
			else if(angularSpeed != 0) {
				setAngularSpeed(0.0f, 1);
			}
			if(Input.GetKey("=")) {
				setDriveSpeed(wheelTorque);
				// Overwrites the requestedSpeed that setDriveSpeed just stored from the torque.
				// moveSimRobot uses ±4.5 as the speed limit for braking.
				requestedSpeed = 4.5f;
				animationDirection = -1;
			}
			else if(Input.GetKey("-")) {
				setDriveSpeed(-1.0f * wheelTorque);
				requestedSpeed = -4.5f;
				animationDirection = 1;
			}
			else if(driveSpeed != 0) {
				setDriveSpeed(0.0f);
				requestedSpeed = 0.0f;
			}
    } 
    else if((robotStarted==true)&&(robotPaused==false)) {
    	if(doUpdate==true) {
    		dataInProgress = true;
	    	// The program's motion system 0 supplies the drive request (X) and the yaw. Yaw is
	    	// taken as radians (units 0) and its sign is flipped.
	    	setDriveSpeed(((float)simBot.GetMotionSystem2D(0).X));
	    	setAngularSpeed(((float)simBot.GetMotionSystem2D(0).Yaw)*-1.0f, 0);
	   		setSimbotData();
	   		dataInProgress = false; 
    	}
    }
    
    // The laser toggle ("l") and the GUI toggle (tab) work in every mode, whether or not the robot
    // is running.
    if(Input.GetKeyDown("l")) {
    	if(laserScanner.displayLaser) {
    		laserScanner.displayLaser = false;
    	}
    	else {
    		laserScanner.displayLaser = true;
    	}
    }	
    
    if(Input.GetKeyDown("tab")) {
    	if(displayGui) {
    		displayGui = false;
    	}
    	else {
    		displayGui = true;
    	}
    }
	}
	
	void FixedUpdate ()
	{
		// While paused, or while not started in program mode, every wheel is held with brake
		// torque 100000 and both track animations stop.
		if(robotPaused == true || (robotStarted==false && local==false)) {
  		for(int i = 0; i < leftTrackWheels.Length; i++) {
				((WheelCollider)leftTrackWheels[i]).brakeTorque = 100000.0f;
        ((WheelCollider)rightTrackWheels[i]).brakeTorque = 100000.0f;
      }
      leftTrack.animation["run"].speed = 0;
			rightTrack.animation["run"].speed = 0;
		}
		else {
			moveSimRobot();
		}
	}
	
	public override void StartRobot()
	{
		// The base starts the program thread and reads scanRate. The device counts below come from
		// the program.
		base.StartRobot();
			
		numSimArmJoints = simBot.AnalogOutputCount();
		numSimLaserScanners = simBot.LaserScannerCount();
		numSimIRSensors = simBot.IRSensorCount();
		numPosition2D = simBot.RobotPosition2DCount();
		
		maxArmJoints = Mathf.Min(numSimArmJoints, numModelArmJoints);
		maxLaserScanners = Mathf.Min(numSimLaserScanners, numModelLaserScanners);
		maxIRSensors = Mathf.Min(numSimIRSensors, numModelIRSensors);
			
		// Sized to the program's count, not to maxArmJoints.
		jointAngle = new float [numSimArmJoints];
	}
	
	void moveSimRobot()
	{
		float rotation;
		if(angularSpeed != 0) {
			// Turning rotates the transform directly instead of going through physics. Example: 90
			// deg/s × 0.02 s × auto calibration 5 = 9° per step; with local calibration 0.5 it is
			// 0.9°.
			rotation = angularSpeed * Time.deltaTime * rotationCalibration;
			transform.Rotate(0, rotation,0);
		}
		
		// Counts the wheels on each side that report ground contact. The right array is read at
		// the same indices as the left one.
		leftWheelsWithContact = 0;
		rightWheelsWithContact = 0;
		for(int i = 0; i < leftTrackWheels.Length; i++) {
			if(((TrackWheel)leftTrackWheels[i].gameObject.GetComponent(typeof(TrackWheel))).hasContact()) {
				leftWheelsWithContact++;
			}
			if(((TrackWheel)rightTrackWheels[i].gameObject.GetComponent(typeof(TrackWheel))).hasContact()) {
				rightWheelsWithContact++;
			}
		}
		
		float myLeftTorque = 0;
		if(leftWheelsWithContact > 0) {
			// The torque is split among the wheels in contact. Example: driveSpeed 150 with 3
			// wheels in contact gives 150×7/3 = 350, and because fewer than 4 wheels touch it
			// becomes 2450. With no contact the torque stays 0 and nothing is divided.
			myLeftTorque = (driveSpeed*7.0f) / leftWheelsWithContact;
			if(leftWheelsWithContact < 4) {
				myLeftTorque = myLeftTorque * 7.0f;
			}
		}
		float myRightTorque = 0;
		if(rightWheelsWithContact > 0) {
			myRightTorque = (driveSpeed*7.0f) / rightWheelsWithContact;
			if(rightWheelsWithContact < 4) {
				myRightTorque = myRightTorque * 7.0f;
			}
		}
		for(int j = 0; j < leftTrackWheels.Length; j++) {
			((WheelCollider)leftTrackWheels[j]).motorTorque = myLeftTorque;
      ((WheelCollider)rightTrackWheels[j]).motorTorque = myRightTorque;
      // A zero request brakes hard. Otherwise brake torque 1000 is applied while the body's speed
      // is above |requestedSpeed| and released while it is below.
      if(requestedSpeed == 0) {
      	((WheelCollider)leftTrackWheels[j]).brakeTorque = 100000.0f;
				((WheelCollider)rightTrackWheels[j]).brakeTorque = 100000.0f;
      }
      else { 
	      Vector3 currVel = rigidbody.velocity;
	      if(currVel.magnitude > Mathf.Abs(requestedSpeed)) {
					((WheelCollider)leftTrackWheels[j]).brakeTorque = 1000.0f;
					((WheelCollider)rightTrackWheels[j]).brakeTorque = 1000.0f;
				}
				else {
					((WheelCollider)leftTrackWheels[j]).brakeTorque = 0.0f;
					((WheelCollider)rightTrackWheels[j]).brakeTorque = 0.0f;
				}
			}
     }
     
     // The brake indicator is shown exactly when the requested speed is zero.
     if(requestedSpeed == 0) {
				brakeObj.active = true;
			}
			else {
				brakeObj.active = false;
			}
      
     // Scales with body speed. Example: at topSpeed 3.89 moving forward (direction -1), 3 × 1 × -1
     // × 7 = -21.
     float animationSpeed = (maxAnimationSpeed * rigidbody.velocity.magnitude / topSpeed) * animationDirection * 7.0f;
		 leftTrack.animation["run"].speed = animationSpeed;
		 rightTrack.animation["run"].speed = animationSpeed;
		 // When turning on the spot, the tracks animate in opposite directions at a fixed speed of
		 // 3.
		 if(driveSpeed == 0) {
		 	if(angularSpeed > 0) {
		 		leftTrack.animation["run"].speed = -3.0f;
		 		rightTrack.animation["run"].speed = 3.0f;
		 	}
		 	else if(angularSpeed < 0) {
		 		leftTrack.animation["run"].speed = 3.0f;
		 		rightTrack.animation["run"].speed = -3.0f;
		 	}
		 	else {
		 		leftTrack.animation["run"].speed = 0.0f;
		 		rightTrack.animation["run"].speed = 0.0f;
		 	}
		 }
	}
	
	void setSimbotData()
	{
		// Joystick input and joint values are sent only if the program has a tele-op device.
		if(simBot.TeleOpCount() > 0)
		{	
			// Axes become integers in ±100; the first horizontal axis is negated.
			joyStickValues[0] = (int) (Input.GetAxis("Vertical") * 100.0f);
			joyStickValues[1] = (int) (Input.GetAxis("Horizontal") * -100.0f);
			joyStickValues[2] = (int) (Input.GetAxis("VerticalSecond") * 100.0f);
			joyStickValues[3] = (int) (Input.GetAxis("HorizontalSecond") * 100.0f);
						
			// Each button becomes 1 while held and 0 otherwise.
			joyStickValues[4] = (Input.GetButton("Button0") == false) ? 0 : 1;
			joyStickValues[5] = (Input.GetButton("Button1") == false) ? 0 : 1;
			joyStickValues[6] = (Input.GetButton("Button2") == false) ? 0 : 1;
			joyStickValues[7] = (Input.GetButton("Button3") == false) ? 0 : 1;
			joyStickValues[8] = (Input.GetButton("Button4") == false) ? 0 : 1;
			joyStickValues[9] = (Input.GetButton("Button5") == false) ? 0 : 1;
			joyStickValues[10] = (Input.GetButton("Button6") == false) ? 0 : 1;
			joyStickValues[11] = (Input.GetButton("Button7") == false) ? 0 : 1;
			joyStickValues[12] = (Input.GetButton("Button8") == false) ? 0 : 1;
			joyStickValues[13] = (Input.GetButton("Button9") == false) ? 0 : 1;
			simBot.SetTeleOp(0, joyStickValues);
			
			// set all the analog inputs
			using (simLock.Hold(simBot)) {
				// Under the program's lock, each joint is written in radians and its analog output
				// is read back, truncated to a byte.
				for(int i = 0; i < maxArmJoints; i++)
				{
					jointVal.Data = degreesToRadians(jointPosition[i]);
					simBot.SetAnalogInput(i, jointVal);
					byte tempValue = (byte) simBot.GetAnalogOutput(i);
					jointAngle[i] = tempValue;   
				}
			} // lock
		}
		
		if(maxLaserScanners > 0) {
			// Only scanner 0 is sent.
			simBot.GetLaserScanner(0).ScanData.Data = laserScanner.getData();
		}
		
		for(int i = 0; i < maxIRSensors; i++)
		{
			simBot.SetIRSensor(i, irSensor[i].getValue());
		}
				
		xChange = transform.position.x - prevX;
		yChange = transform.position.y - prevY;
		zChange = transform.position.z - prevZ;
		// Quaternion.Angle is never negative. The sign is taken from the program's commanded yaw:
		// the result is negative when that yaw is ≤ 0 and positive when it is > 0.
		yawChange = Quaternion.Angle(transform.rotation, prevYaw);
		yawChange *= -1;
		if(((float) simBot.GetMotionSystem2D(0).Yaw) > 0) {
			yawChange *= -1;
		}
		
		Vector3 globalChange = new Vector3(xChange, yChange, zChange);
		// The world change is turned into the robot's own frame. Negated local z becomes the
		// program's X, local x its Y and local y its Z.
		Vector3 localChange = transform.InverseTransformDirection(globalChange);
		simXChange = localChange.z * -1.0f;
		simYChange = localChange.x;      
		simZChange = localChange.y;
		yawChange = degreesToRadians(yawChange);
		// Only the forward change is projected, using the yaw change in radians. Example:
		// simXChange 0.1 with yawChange 0 gives X 0.1 and Y 0.
		float X = simXChange * ((float) Math.Cos(yawChange));
		float Y = simXChange * ((float) Math.Sin(yawChange));
				
		if(numPosition2D > 0) {
			// The change is added to the position not yet read, under the same lock as its reader's
			// read and clear.
			using(simLock.Hold(simBot)) {		
				virtualPos.X = ((float) simBot.GetRobotPosition2D(0).X) + X;
				virtualPos.Y = ((float) simBot.GetRobotPosition2D(0).Y) + Y;
				virtualPos.Yaw = ((float) simBot.GetRobotPosition2D(0).Yaw) + yawChange;
				simBot.SetRobotPosition2D(0, virtualPos);
			}
		}
		
		// Runs on every exchange, even without a position device, so each change covers one
		// exchange interval only.
		prevX = transform.position.x;
		prevY = transform.position.y;
		prevZ = transform.position.z;
		prevYaw = transform.rotation;
	}

	public float getJoint(int id)
	{
		// Returns 0 when the program has no analog outputs. Otherwise id must be below
		// numSimArmJoints.
		if(numSimArmJoints < 1)
			return 0.0f;
		return jointAngle[id];
	}

	public void updateSettings(bool localIn, bool laserIn, bool irIn, bool haloIn)
	{
		local = localIn;
		laserScanner.displayLaser = laserIn;
		for(int i = 0; i < numModelIRSensors; i++) { 
			irSensor[i].displayIR(irIn);
		}
		if(local == true) {
			rotationCalibration = localRotCalibration;
			speedCalibration = localSpeedCalibration;
		}
		else
    {
      speedCalibration = autoSpeedCalibration;
			rotationCalibration = autoRotCalibration;
		}
		// Clears the speed limit, so the wheels brake until a new request arrives.
		requestedSpeed = 0.0f;
		
		displayHighlight = haloIn;
		// Applies the halo setting to the current selection state.
		updateHalo();
	}
	
	public void changeColour(Texture2D colourIn)
	{
		// Both the camera head and the base get the Diffuse shader with the given texture.
		Shader newShader = Shader.Find("Diffuse");
		cameraHead.renderer.material.shader = newShader;
		cameraHead.renderer.material.mainTexture = colourIn;
		colouredBase.renderer.material.shader = newShader;
		colouredBase.renderer.material.mainTexture = colourIn;
	}
}
