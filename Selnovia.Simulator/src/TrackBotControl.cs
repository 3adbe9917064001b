/*
 * Moves a tracked robot body in the physics scene, either from keyboard keys when local and
 * selected or from a connected simulated robot's motion commands, and reports its sensors and pose
 * back. Update runs each frame: it reads keys or, once per scanRate interval, copies drive, turn,
 * beeper and LED colours from simBot and then sends sensor and pose data through setSimbotData.
 * FixedUpdate turns the stored speeds into wheel torques through moveSimRobot, or brakes hard when
 * paused or not started. The max counts set in StartRobot bound every remote sensor, LED and
 * beeper loop; before it they are zero.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net.Sockets;
using System.Collections.Generic; 
using Selnovia;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

public class TrackBotControl : Robot2D {

	public GameObject leftTrack, rightTrack;	
	public GameObject leftTrackAn, rightTrackAn;		//animation objects
	
	public GameObject colouredBase, ledPower;
	
	public GameObject[] ledNav, ledNavLight;
	
	/// <summary>
	/// Seconds since the power LED last blinked; reset to zero only after it passes 2.0 s, and also
	/// gates the nav LEDs.
	/// </summary>
	private float powerLEDTimer;
	
	//Wheel Path
	private Component[] leftTrackWheels;
	private Component[] rightTrackWheels;
	
	//Speed Control
	private int leftWheelsWithContact;
	/// <summary>
	/// Wheels touching the ground on each track, recounted each physics step so drive torque is
	/// shared only among them.
	/// </summary>
	private int rightWheelsWithContact;
	private float topSpeed;
	private float maxAnimationSpeed;			//max animation rate
	
	/// <summary>
	/// -1 after the forward key and 1 after the reverse key; it signs the track animation speed and
	/// only the local keys change it.
	/// </summary>
	private int animationDirection;
	
	/// <summary>
	/// True only on the frame where clock reached scanRate, limiting the remote data exchange to
	/// one per interval.
	/// </summary>
	protected bool doUpdate;
	
	//Update Rate
	private List<SixDOF> robotMotion;
	private float clock;

	//robot deck display	
	protected VisualDisplay_trackBot visualDisplay;
	private bool beeper;
	private bool displayGui;

	//IR sensors
	private IRSensor[] irSensor;

	//Cliff sensors
	private CliffSensor[] cliffSensor;

	//Virtual robot sensor statics
	protected int numSimCliffSensors;
	protected int numSimLEDs;
	protected int numSimIRSensors;
	protected int numSimBeepers;

	//Real robot sensor statics
	private int numModelCliffSensors;
	private int numModelLEDs;
	private int numModelIRSensors;
	private int numModelBeepers;


	//Max sensor number
	protected int maxCliffSensors;
	protected int maxLEDs;
	protected int maxIRSensors;
	protected int maxBeepers;
		
	private Color[] ledColour;
	/// <summary>
	/// Pose change since the last setSimbotData call; prevX, prevY, prevZ and prevYaw hold the pose
	/// recorded there.
	/// </summary>
	private float xChange, yChange, zChange;
	private float simXChange, simYChange, simZChange;
	private float prevX, prevY, prevZ;
	private float yawChange;
	private Quaternion prevYaw;

	/// <summary>
	/// The remote robot's reported X, Y and Yaw plus the body's movement since the last exchange.
	/// </summary>
	private SixDOF virtualPos;
	
	/// <summary>
	/// Reused buffer of fourteen teleop values, filled only when simBot reports a teleop channel.
	/// </summary>
	private CIntArray joyStickValues;
	
	private CDouble jointVal;
	
	/// <summary>
	/// Needs an object named TrackBotHUD in the scene, or the GetComponent call runs on null and
	/// throws.
	/// </summary>
	public void Awake () {
		local  = false;
		beeper = false;
		domainID++;
		
		isCurrent = false;
		robotStarted = false;
		clock = 0;
		
		GameObject hud = GameObject.Find("TrackBotHUD");
		visualDisplay = (VisualDisplay_trackBot) hud.GetComponent(typeof(VisualDisplay_trackBot));
		
		joyStickValues = new CIntArray(14);
		for(int i=0;i<14;i++)
			joyStickValues[i]=0;
		
		jointVal = new CDouble();
		
		base.Awake();
	}
	
	// The model's tracks, IR and cliff sensors (each at its id), LEDs and beeper, as PackBotControl
	// takes its own; then the program's domain is loaded.
	void Start () {
		displayGui = true;
		localRotCalibration = 0.5f;
		localSpeedCalibration = 0.6f;
		autoRotCalibration = 5.0f;
		autoSpeedCalibration = 150.0f;
		initialThrust = 1000.0f;
		wheelTorque = 150.0f;
		topSpeed = 3.89f;
		maxAnimationSpeed = 3.0f;
		animationDirection = -1;
		leftTrackWheels = leftTrack.GetComponentsInChildren(typeof(WheelCollider));
		rightTrackWheels = rightTrack.GetComponentsInChildren(typeof(WheelCollider));
		Component[] irs = gameObject.GetComponentsInChildren(typeof(IRSensor));
		irSensor = new IRSensor[irs.Length];
		// The array is sized by count but filled by each sensor's id, so ids must run 0 to n-1
		// without gaps; an id out of range throws and a repeated id leaves a null slot.
		foreach(IRSensor s in irs) irSensor[s.id] = s;
		Component[] cliffs = gameObject.GetComponentsInChildren(typeof(CliffSensor));
		cliffSensor = new CliffSensor[cliffs.Length];
		foreach(CliffSensor s in cliffs) cliffSensor[s.id] = s;
		numModelIRSensors = irSensor.Length;
		numModelCliffSensors = cliffSensor.Length;
		numModelLEDs = ledNav.Length;
		numModelBeepers = 1;
		// Off, then red, green and white for set points 1 to 3.
		ledColour = new Color[] { new Color(0, 0, 0, 1), new Color(1, 0, 0, 1), new Color(0, 1, 0, 1), Color.white };
		// Seeds the previous pose so the first setSimbotData delta is measured from the spawn
		// pose.
		prevX = transform.position.x;
		prevY = transform.position.y;
		prevZ = transform.position.z;
		prevYaw = transform.rotation;
		virtualPos = new SixDOF();
		// Applies calibration for the local flag left by Awake, with IR display and halo off; it
		// loops over irSensor, so it must follow the lookups above.
		updateSettings(local, false, false);
		base.Start();
		StartCoroutine(LoadDomain());
	}
	
	void OnApplicationQuit(){
		if(robotStarted){
			robotStarted = false;
		}
		UnloadRobot();
	}
	
	void Update () {
		doUpdate = false;
		
		clock += Time.deltaTime;
				
		// With a scanRate of 0.1 s at 60 fps, about every sixth frame passes; clock is set to zero
		// rather than reduced, so the leftover time is dropped.
		if(clock >= scanRate) {
			doUpdate = true;
			clock = 0;
		}
		
		//If this robot is selected move the robot via key presses
		if(local && isCurrent){
			brakeObj.active = false;
			if(Input.GetKey(".")){
				setAngularSpeed(90,1);
			}
			else if(Input.GetKey(",")){
				setAngularSpeed(-90,1);
			}
			else if(angularSpeed != 0){
				setAngularSpeed(0, 1);
			}
			
			if(Input.GetKey("=")){
				setDriveSpeed(wheelTorque);
				requestedSpeed = 4.5f;
				animationDirection = -1;
			}
			else if(Input.GetKey("-")){
				setDriveSpeed(-1*wheelTorque);
				requestedSpeed = -4.5f;
				animationDirection = 1;
			}
			else if(driveSpeed != 0){
				setDriveSpeed(0);
				requestedSpeed = 0;
			}
		}	
		
		else{
			//If the robot is started and is able to update
			if(robotStarted && !robotPaused && doUpdate){
				dataInProgress = true;

				// Drive and turn are read only on scan ticks; between ticks the last values keep
				// driving FixedUpdate.
				setDriveSpeed((float)simBot.GetMotionSystem2D(0).X);
				setAngularSpeed((float)(simBot.GetMotionSystem2D(0).Yaw*-1),0);
			
				//beeper
				if(maxBeepers > 0){
					beeper = simBot.GetBeeper(0);
				}else{
					beeper = false;
				}					
				if(beeper){
					if(!audio.isPlaying){
						audio.Play();
					}
				}
				else{
					audio.Stop();
				}	
							
				//Nav LEDs
				for(int i = 0; i < maxLEDs;i++){
					
					//Switch for colour
					int colourSelect;
					// The analog output, cut to a byte, indexes ledColour directly: 0 is off and 1
					// to 3 pick red, green and white.
					colourSelect = (byte)simBot.GetAnalogOutput(i);
					

					//Stop flickering
					if(colourSelect > 0 && powerLEDTimer > 1.8){
						ledNav[i].SetActiveRecursively(true);
						visualDisplay.navDisplayValues[i] = true;
						ledNav[i].renderer.material.color = ledColour[colourSelect];
						ledNavLight[i].light.color = ledColour[colourSelect];
					}else{
						ledNav[i].SetActiveRecursively(false);
						visualDisplay.navDisplayValues[i] = false;
					}
				}
				
				//get the proxobot's data from the robot
				setSimbotData();
				dataInProgress = false;
			}
			// The power LED comes on for the one frame in which the timer passes 2 s and is hidden
			// on the next, so it blinks every two seconds.
			if(powerLEDTimer > 2.0f){
				ledPower.SetActiveRecursively(true);
				powerLEDTimer = 0;
			}
			else{
				ledPower.SetActiveRecursively(false);
			}
		}
		// Each sensor writes the HUD at its own id, and nav flags follow each LED's active state,
		// overriding the flags set in the LED loop above.
		if(isCurrent){
			foreach(IRSensor obj in irSensor) {
				visualDisplay.irDisplayValues[obj.id] = obj.getStatus();
			}
			
			foreach(CliffSensor obj in cliffSensor) {
				visualDisplay.cliffDisplayValues[obj.id] = obj.getStatus();
			}	
			
			for(int i = 0; i < ledNav.Length; i++) {
				if(ledNav[i].active) {
					visualDisplay.navDisplayValues[i] = true;
				}else{
					visualDisplay.navDisplayValues[i] = false;
				}
			}
		}				
			
		if(Input.GetKeyDown ("tab")) {
			if(displayGui) {
				displayGui = false;
			}else{
				displayGui = true;
			}
		}
		powerLEDTimer += Time.deltaTime;
	}
	
	
	//Every quantum of the physics engine
	void FixedUpdate () {		
		// The right track is indexed with the left track's count, so both tracks need the same
		// number of wheels.
		if(robotPaused || (!robotStarted && !local)) {
			for(int i=0; i<leftTrackWheels.Length; i++) {
				((WheelCollider) leftTrackWheels[i]).brakeTorque = 100000;
				((WheelCollider) rightTrackWheels[i]).brakeTorque = 100000;
			}
			
		}
		else {
			moveSimRobot();		//move the robot based on telemetry input or key presses
		}
		
	}
	
	/// <summary>
	/// Each max value is the smaller of the remote and model counts, so loops bounded by them stay
	/// within both sides.
	/// </summary>
	public override void StartRobot() { 
        base.StartRobot();
		
		numSimIRSensors = simBot.IRSensorCount();
		numSimCliffSensors = simBot.CliffSensorsCount();
        numSimLEDs = simBot.AnalogOutputCount();
        numSimBeepers = simBot.BeeperCount();
	
		maxCliffSensors = Mathf.Min(numSimCliffSensors,numModelCliffSensors);
		maxLEDs = Mathf.Min(numSimLEDs,numModelLEDs);
		maxIRSensors = Mathf.Min(numSimIRSensors,numModelIRSensors);

		maxBeepers = Mathf.Min(numSimBeepers,numModelBeepers);
		float irRange1, irRange2;

		// With more than one IR range reported, ranges 3 and 7 are read; otherwise both ranges
		// default to 0.8.
		if(simBot.IRRangeCount() > 1) {
			irRange1 = (float)simBot.GetIRRange(3).Data;
			irRange2 = (float)simBot.GetIRRange(7).Data;
		}
		else {
			irRange1 = 0.8f;
			irRange2 = 0.8f;
		}

		// The first four IR sensors get a fixed 0.2 range and sensors 4 to 7 get irRange2, so the
		// model needs at least eight IR sensors.
		for(int i=0; i<4; i++) {
			irSensor[i].maxRange = 0.2f;
		}

		for(int j=4; j<8; j++) {
			irSensor[j].maxRange = irRange2;
		}
     }
	public override void StopRobot() { base.StopRobot(); }

	
	
	
//PRIVATE FUNCTIONS
	//Track Movement
	private void moveSimRobot () {
		
		//add the angular velocity to the gameobject
		if(angularSpeed != 0) {
			// Turning rotates the transform directly rather than through the wheels; e.g.
			// angularSpeed 90, a 0.02 s step and rotationCalibration 0.5 turn 0.9 degrees.
			float tempAngle = angularSpeed*Time.deltaTime*rotationCalibration;
			transform.Rotate(0,tempAngle,0);
		}
		
		leftWheelsWithContact = 0;
		rightWheelsWithContact = 0;
		for(int i=0; i<leftTrackWheels.Length; i++) {
			// Each wheel needs a TrackWheelTrackBot component, fetched again on every physics
			// step.
			if( ((TrackWheelTrackBot)leftTrackWheels[i].gameObject.GetComponent(typeof(TrackWheelTrackBot))).hasContact()){
				leftWheelsWithContact++;
			}
			
			if( ((TrackWheelTrackBot)rightTrackWheels[i].gameObject.GetComponent(typeof(TrackWheelTrackBot))).hasContact()){
				rightWheelsWithContact++;
			}
		}
		
		float leftDriven = 0;
		if(leftWheelsWithContact > 0){
			// The track's torque of driveSpeed × 7 is shared among its grounded wheels, e.g. 150
			// with three wheels down gives 350 each; a track with none grounded gets zero.
			leftDriven = driveSpeed*7/leftWheelsWithContact;
		}
		
		float rightDriven = 0;
		if(rightWheelsWithContact > 0){
			rightDriven = driveSpeed*7/rightWheelsWithContact;
		}
		
		for(int i=0; i<leftTrackWheels.Length; i++) {
			((WheelCollider) leftTrackWheels[i]).motorTorque = leftDriven;
			((WheelCollider) rightTrackWheels[i]).motorTorque = rightDriven;
			
			//Brakes
			if(requestedSpeed == 0){
				((WheelCollider) leftTrackWheels[i]).brakeTorque = 100000;
				((WheelCollider) rightTrackWheels[i]).brakeTorque = 100000;
			}else{
				Vector3 currentVelocity = rigidbody.velocity;
				// Braking grows with overspeed at 1000 per unit, e.g. a speed of 5.0 against a
				// request of 4.5 gives 500.
				if(currentVelocity.magnitude > Mathf.Abs(requestedSpeed)){ 		//if over max speed then apply brakes
					float currentBrakeTorque = 1000*(rigidbody.velocity.magnitude - Math.Abs(requestedSpeed));
					((WheelCollider) leftTrackWheels[i]).brakeTorque = currentBrakeTorque;
					((WheelCollider) rightTrackWheels[i]).brakeTorque = currentBrakeTorque;
				}else{
					((WheelCollider) leftTrackWheels[i]).brakeTorque = 0;
					((WheelCollider) rightTrackWheels[i]).brakeTorque = 0;
				}
			}
		}
			
		if(requestedSpeed == 0){
			brakeObj.active = true;
		}
		else{
			brakeObj.active = false;
		}
		//Animation Speed
		float animationSpeed = maxAnimationSpeed*rigidbody.velocity.magnitude/topSpeed*animationDirection*7;
		leftTrackAn.animation["run"].speed = animationSpeed;
		rightTrackAn.animation["run"].speed = animationSpeed;
		// With no drive, turning in place runs the two tracks in opposite directions at a fixed
		// rate of 3, and no turn stops them.
		if(driveSpeed == 0){
			if(angularSpeed > 0){
				leftTrackAn.animation["run"].speed = -3;
				rightTrackAn.animation["run"].speed = 3;
			}
			else if(angularSpeed < 0){	
				leftTrackAn.animation["run"].speed = 3;
				rightTrackAn.animation["run"].speed = -3;
			}else {
				leftTrackAn.animation["run"].speed = 0;
				rightTrackAn.animation["run"].speed = 0;
			}

		}
		
			
	}
	/// <summary>
	/// Runs on scan ticks only, and the prev values are updated at its end, so each delta covers
	/// one scan interval.
	/// </summary>
	private void setSimbotData() {
		//set TeleOp domain
		if(simBot.TeleOpCount() > 0) {
			// Axes from Input.GetAxis (-1 to 1) become -100 to 100 with the horizontal axis
			// inverted; buttons become 0 or 1.
			joyStickValues[0] = (int)(Input.GetAxis("Vertical")*100);
			joyStickValues[1] = (int)(Input.GetAxis("Horizontal")*-100);
			joyStickValues[2] = (int)(Input.GetAxis("VerticalSecond")*100);
			joyStickValues[3] = (int)(Input.GetAxis("HorizontalSecond")*100);
			joyStickValues[4] = Input.GetButton("Button0") ? 1 : 0;
			joyStickValues[5] = Input.GetButton("Button1") ? 1 : 0;
			joyStickValues[6] = Input.GetButton("Button2") ? 1 : 0;
			joyStickValues[7] = Input.GetButton("Button3") ? 1 : 0;
			joyStickValues[8] = Input.GetButton("Button4") ? 1 : 0;
			joyStickValues[9] = Input.GetButton("Button5") ? 1 : 0;
			joyStickValues[10] = Input.GetButton("Button6") ? 1 : 0;
			joyStickValues[11] = Input.GetButton("Button7") ? 1 : 0;
			joyStickValues[12] = Input.GetButton("Button8") ? 1 : 0;
			joyStickValues[13] = Input.GetButton("Button9") ? 1 : 0;

			simBot.SetTeleOp(0,joyStickValues);

		}
		
		for(int i=0; i<maxIRSensors; i++) {
			simBot.SetIRSensor(i,irSensor[i].getValue());
		}

		for(int i=0; i<maxCliffSensors; i++) {
			simBot.SetCliffSensors(i,cliffSensor[i].getStatus());
		}

		xChange = transform.position.x - prevX;
		yChange = transform.position.y - prevY;
		zChange = transform.position.z - prevZ;
		
		// Quaternion.Angle is never negative, so the sign comes from the commanded yaw: the change
		// is negative unless motion system 0's Yaw is positive.
		yawChange = Quaternion.Angle(transform.rotation, prevYaw);
		yawChange *= -1;
		if( (float)simBot.GetMotionSystem2D(0).Yaw > 0)
			yawChange *= -1;

		// World x, z and y are packed in that order before conversion to the body frame, and the
		// negated local z is taken as forward travel.
		Vector3 changes = new Vector3(xChange,zChange,yChange);
		Vector3 localChanges = transform.InverseTransformDirection(changes);
		
		simXChange = localChanges.z*-1;
		simYChange = localChanges.x;
		simZChange = localChanges.y;
			
		yawChange = degreesToRadians(yawChange);
		// Forward travel is split by the yaw change in radians; e.g. 0.1 forward with no change
		// adds 0.1 to X and 0 to Y.
		float xPlusChange = (float)(simXChange*Math.Cos(yawChange));
		float yPlusChange = (float)(simXChange*Math.Sin(yawChange));
		
		virtualPos.X = (float)simBot.GetMotionSystem2D(0).X + xPlusChange;
		virtualPos.Y = (float)simBot.GetMotionSystem2D(0).Y + yPlusChange;
		virtualPos.Yaw = (float)simBot.GetMotionSystem2D(0).Yaw + yawChange;
		
		prevX = transform.position.x;
		prevY = transform.position.y;
		prevZ = transform.position.z;
		
		prevYaw = transform.rotation;
			
	}
	
	private void setCliffSensorStatus(int id,bool status) {
		
	}
	
	//Public function that updates the general settings
	public void updateSettings (bool localIn, bool irIn, bool haloIn) {
		local = localIn;
		
		//Select whether IRs are visible or not
		for(int i = 0;i < numModelIRSensors;i++) {
			irSensor[i].displayIR(irIn);
		}
		//Select local or auto
		if(local) {
			rotationCalibration = localRotCalibration;
			speedCalibration = localSpeedCalibration;
		}else {
			speedCalibration = autoSpeedCalibration;
			rotationCalibration = autoRotCalibration;
		}
		
		displayHighlight = haloIn;
		updateHalo();
	}
	
	public void changeColour(Texture2D colourIn) {
		
		// Shader.Find returns null if the Diffuse shader is not in the build.
		Shader tempShader = Shader.Find("Diffuse");
		colouredBase.renderer.material.shader = tempShader;
		colouredBase.renderer.material.mainTexture = colourIn;
	}
}
