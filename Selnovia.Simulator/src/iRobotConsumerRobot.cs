/*
 * Simulates a two-wheeled consumer robot in a Unity scene and exchanges its commands and sensor
 * readings with the external simBot object. Start collects the sensor components under the robot,
 * finds the wheels and status lights by hierarchy path under the object's name, and seeds the
 * previous pose. StartRobot reads simBot's per-type counts and clamps each to the model count,
 * then culls unused sensor objects once. Each frame, Update takes commands from the keyboard when
 * local, or from simBot on scanRate ticks once started, and on those ticks pushes pose deltas and
 * sensor values back. moveSimRobot, run from FixedUpdate, turns driveSpeed, angularSpeed and
 * requestedSpeed into wheel torque, braking and direct rotation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Selnovia;
using Selnovia.Devices.Robots;


/// <summary>
/// Values take ordinals in declaration order, from Other = 0 to TrackBot = 4.
/// </summary>
public enum RobotType
{
	Other,
	Roomba,
	Create,
	PackBot,
	TrackBot
};

/// <summary>
/// i robot consumer robot. Simulated iRobot consumer robot
/// </summary>
public class iRobotConsumerRobot : Robot2D {

	/// <summary>
	/// Style used for every sensor label that OnGUI draws; as a public field it is serialized and
	/// can be set in the Inspector.
	/// </summary>
	public GUIStyle simStyle;
	
	/* clock variables */
	private float clock;
	/// <summary>
	/// True only in the frame in which the accumulated clock reaches scanRate; that frame is the
	/// only one in which the remote branch of Update exchanges data with simBot.
	/// </summary>
	protected bool doUpdate = false;
	
	/* scan data from real robot */
	private List<SixDOF> robotMotion;	

	/** gui display **/
	private bool displayGui = false;
	
	/** data to send back to simbot **/
	private float xChange = 0;
	/// <summary>
	/// World-space displacement since the last exchange, computed in setSimbotData from the current
	/// position minus prevX/prevY/prevZ.
	/// </summary>
	private float yChange = 0;
	private float zChange = 0;
	/// <summary>
	/// The same displacement in the robot's own frame, remapped so that simX = -local z, simY =
	/// local x and simZ = local y.
	/// </summary>
	private float simXChange = 0;
	private float simYChange = 0;
	private float simZChange = 0;
	/// <summary>
	/// Pose recorded at the previous exchange; seeded in Start so the first delta measures movement
	/// since spawn.
	/// </summary>
	private float prevX; 
	private float prevY;
	private float prevZ;
	private float yawChange = 0;
	/// <summary>
	/// Holds the full rotation, not only yaw, because Quaternion.Angle compares it with the whole
	/// current rotation.
	/// </summary>
	private Quaternion prevYaw;
	/// <summary>
	/// Reused buffer that receives simBot's stored 2D position plus this tick's increment before it
	/// is written back.
	/// </summary>
	private SixDOF virtualPos;
	private SixDOF gpsData;
	private IMUClass virtualIMU;
	
	/* iRobot body parts */
	private WheelCollider wheel0;
	private WheelCollider wheel1;
	private GameObject wheelObj0, wheelObj1;
	/// <summary>
	/// Placeholder objects whose positions the visible wheel objects copy at the end of every
	/// Update.
	/// </summary>
	private GameObject wheelPH0, wheelPH1;
	
	/** sensors **/
	private SensorGuiLabel[] labels;
	/// <summary>
	/// Four light objects; indexes 0 to 2 are the button lights and index 3 is the dirt light,
	/// which shows blue instead of green.
	/// </summary>
	private GameObject[] statusLights;
	private BumpSensor[] bumperSensor;
	private CliffSensor[] cliffSensor;
	private WallSensor[] wallSensor;
	private SICKScanner laserScanner;
	private Compass compassSensor;
	private GPSSensor gpsSensor;
	private IMUSensor imuSensor;
	private SixDOF imuSensorVelVal;
	private SixDOF imuSensorAccelVal;
	private SonarSensor[] sonarSensor;
	private IRSensor[] irSensor;
	private OpticalSensor[] opticalSensor;
	private WheelDropSensor[] wheelDrops;
	
	/* visual part of robot **/
	protected VisualDisplay visualDisplay;
	
	/** robot setup **/
	protected int numSimBumperSensors;
	protected int numSimCliffSensors;
	protected int numSimWheelDropSensors;
	protected int numSimIRSensors;
	protected int numSimSonarSensors;
	protected int numSimLaserScanners;
	protected int numSimCompassSensors;
	protected int numSimGPSSensors;
	protected int numSimIMUSensors;
	protected int numSimOpticalSensors;
	protected int numPosition2D;
	protected int numSimLEDs;
	protected int numSimWallDI;
	
	/// <summary>
	/// Counts of components found on this robot in Start; laser, compass, GPS and IMU are fixed at
	/// 1 because only the first of each is kept.
	/// </summary>
	protected int numModelBumperSensors;
	protected int numModelCliffSensors;
	protected int numModelWheelDropSensors;
	protected int numModelIRSensors;
	protected int numModelSonarSensors;
	protected int numModelLaserScanners;
	protected int numModelCompassSensors;
	protected int numModelGPSSensors;
	protected int numModelIMUSensors;
	protected int numModelOpticalSensors;
	protected int numModelWallDI;
	protected int numLEDs;
	
	/// <summary>
	/// Minimum of simBot's and the model's count per type, used to bound the send loops so neither
	/// side is indexed past its size; e.g. 3 simulated IR sensors and 5 on the model give 3.
	/// </summary>
	private int maxIRSensors;
	private int maxBumperSensors;
	private int maxCliffSensors;
	private int maxWheelDropSensors;
	private int maxSonarSensors;
	private int maxLaserSensors;
	private int maxCompassSensors;
	private int maxGPSSensors;
	private int maxIMUSensors;
	private int maxOpticalSensors;
	private int maxLEDSensors;
	private int maxWallDISensors;
	
	/// <summary>
	/// Keeps cullSensors to a single run even if StartRobot is called more than once.
	/// </summary>
	private bool sensorsCulled = false;
	
	/// <summary>
	/// Fourteen teleop slots: 0 to 3 are stick axes scaled to about ±100, 4 to 13 are buttons as 0
	/// or 1.
	/// </summary>
	private CIntArray joyStickValues;
	
	/// <summary>
	/// sensor data used to drive behavior
	/// </summary>
	private RoombaSensorData sensors;
	
	/** gui label data **/
	private Rect labelRect;
	
	/// <summary>
	/// awake this instance.
	/// </summary>	
	
	public void Awake()
	{
		// Robots start simBot-driven, not current and not started; keyboard control needs local
		// set through updateSettings.
		local = false;
		domainID++;
		isCurrent = false;
		robotStarted = false;
		
		/** Clock Defaults **/
		clock = 0;
		
		// Two calibration pairs: the local pair is copied into rotationCalibration and
		// speedCalibration when keyboard-driven, the auto pair otherwise, in both Start and
		// updateSettings.
		localRotCalibration = 0.25F;
		localSpeedCalibration = 0.8F;
		autoRotCalibration = 3.14F;
		autoSpeedCalibration = 200F;
		
		// wheelTorque is the motor torque magnitude that the '=' and '-' keys apply.
		initialThrust = 1000F;
		wheelTorque = 150.0F;
		
		// Sized to match the fourteen slots written in setSimbotData, and zeroed so an unsent
		// teleop packet reads neutral.
		joyStickValues = new CIntArray(14);
		for (int i = 0; i < 14; i++)
		{
			joyStickValues[i] = 0;
		}
		
		sensorsCulled = false;
		
		base.Awake();	
	}
	
	/// <summary>
	/// start this instance.
	/// </summary>
	public void Start()
	{
		/** setup variables **/
		var bumpers = base.gameObject.GetComponentsInChildren(typeof(BumpSensor));
		
    	// Each array slot is picked by the sensor's own id, not by discovery order, so ids must be
    	// exactly 0..n-1; an id of n or more throws, and a repeated id leaves a null slot that the
    	// foreach loops in Update would dereference.
    	numModelBumperSensors = bumpers.Length;
        bumperSensor = new BumpSensor[numModelBumperSensors];

        for (int i = 0; i < numModelBumperSensors; ++i)
        {
        	bumperSensor[((BumpSensor)bumpers[i]).id] =  (BumpSensor)bumpers[i];
        }	
        
        // Cliff, wheel-drop, wall, sonar, IR and optical sensors follow the same id-indexed
        // pattern as the bumpers.
        var cliffs = base.gameObject.GetComponentsInChildren(typeof(CliffSensor));
        cliffSensor = new CliffSensor[cliffs.Length];
        numModelCliffSensors = cliffs.Length; 
        for (int i = 0; i < cliffs.Length; ++i)
        {
        	cliffSensor[((CliffSensor)cliffs[i]).id] = (CliffSensor)cliffs[i];
        } 
        
        var wheeldrops = base.gameObject.GetComponentsInChildren(typeof(WheelDropSensor));
       	wheelDrops = new WheelDropSensor[wheeldrops.Length];
        numModelWheelDropSensors = wheeldrops.Length;
        for (int i = 0; i < wheelDrops.Length; ++i)
        {
        	wheelDrops[((WheelDropSensor)wheeldrops[i]).id] = (WheelDropSensor)wheeldrops[i];
        }
        
        var wallsensors = base.gameObject.GetComponentsInChildren(typeof(WallSensor));
       	wallSensor = new WallSensor[wallsensors.Length];
        numModelWallDI = wallsensors.Length;
        for (int i = 0; i < wallsensors.Length; ++i)
        {
        	wallSensor[((WallSensor)wallsensors[i]).id] = (WallSensor)wallsensors[i];
        }	
        
        var laserScanners = base.gameObject.GetComponentsInChildren(typeof(SICKScanner));
        // Only the first scanner is kept and the count is forced to 1; a robot with no scanner
        // throws at the [0] index, and the same holds for compass, GPS and IMU below.
        numModelLaserScanners = 1;
        laserScanner = (SICKScanner)laserScanners[0];
        
        var sonars = base.gameObject.GetComponentsInChildren(typeof(SonarSensor));
        numModelSonarSensors = sonars.Length;
        sonarSensor = new SonarSensor[numModelSonarSensors];
        for (int i = 0; i < numModelSonarSensors; ++i)
        {
        	sonarSensor[((SonarSensor)sonars[i]).id] = (SonarSensor)sonars[i];
        }
        
        var irs = base.gameObject.GetComponentsInChildren(typeof(IRSensor));
        numModelIRSensors = irs.Length;
        irSensor = new IRSensor[numModelIRSensors];
        for (int i = 0; i < numModelIRSensors; ++i)
        {
        	irSensor[((IRSensor)irs[i]).id] = (IRSensor)irs[i];
        }
        
        var ops = base.gameObject.GetComponentsInChildren(typeof(OpticalSensor));
        opticalSensor = new OpticalSensor[ops.Length];
        numModelOpticalSensors = ops.Length;
        for (int i = 0; i < ops.Length; i++)
        {
        	opticalSensor[((OpticalSensor)ops[i]).id] = (OpticalSensor)ops[i];
        }
      
        var compassSensors = base.gameObject.GetComponentsInChildren(typeof(Compass));
        compassSensor = (Compass)compassSensors[0];
        numModelCompassSensors = 1;
        
        var gpsSensors = base.gameObject.GetComponentsInChildren(typeof(GPSSensor));
        gpsSensor = (GPSSensor)gpsSensors[0];
        numModelGPSSensors = 1;

        var imuSensors = base.gameObject.GetComponentsInChildren(typeof(IMUSensor));
        imuSensor = (IMUSensor)imuSensors[0];
        numModelIMUSensors = 1;
        imuSensorVelVal = new SixDOF();
        imuSensorAccelVal = new SixDOF();
    
        /** robot body variables **/
        wheelObj0 = GameObject.Find(name + "/RearWheel0");
        wheelPH0 = GameObject.Find(name + "/MidWheelBall0");
        wheel0 = (WheelCollider) wheelObj0.collider;
    	wheelObj1 = GameObject.Find(name + "/RearWheel1");
        wheelPH1 = GameObject.Find(name + "/MidWheelBall1");
        wheel1 = (WheelCollider) wheelObj1.collider;
        GameObject colObj = GameObject.Find(name + "/ColliderObject");
        // The wheel colliders are told to ignore the body collider, so the wheels do not collide
        // with the body they are attached to.
        Physics.IgnoreCollision(wheelObj0.collider, colObj.collider);
        Physics.IgnoreCollision(wheelObj1.collider, colObj.collider);
        
        resetSpeeds();
    
		
		
		// Light status list, arrangment based on the real robot, left to right, top to bottom.
		statusLights = new GameObject[4];
		// Slots stay null if a path is not found; activateLight returns early for a null slot.
		statusLights[0] = GameObject.Find(name + "/ButtonLight0");
		statusLights[1] = GameObject.Find(name + "/ButtonLight1");
		statusLights[2] = GameObject.Find(name + "/ButtonLight2");
		statusLights[3] = GameObject.Find(name + "/DirtLight");	
    
		/* available sensors */
		sensors = new RoombaSensorData();
    	// labels[0] shows the robot name and labels[1] the position text that setPositionStatus
    	// rebuilds every frame.
    	labels = sensors.getLabels();
		
		/* initialize display labels */		
		labels[0].setData(name);
		displayGui = true;
		
		xChange = 0;
		yChange = 0;
		zChange = 0;
		yawChange = 0;
		
		simXChange = 0;
		simYChange = 0;
		simZChange = 0;
	
		// Seeding with the spawn pose makes the first exchange report only movement since Start,
		// not distance from the origin.
		prevX = transform.position.x;
		prevY = transform.position.y;
		prevZ = transform.position.z;
		prevYaw = transform.rotation;
		
		virtualPos = new SixDOF();
		gpsData = new SixDOF();
		virtualIMU = new IMUClass();
		
		// local is false from Awake unless updateSettings changed it before Start, so the auto
		// pair is normally selected here.
		if (local)
		{
			rotationCalibration = localRotCalibration;
			speedCalibration = localSpeedCalibration; 
		}
		else
		{
			speedCalibration = autoSpeedCalibration; 
			rotationCalibration = autoRotCalibration;
		}
		
		base.Start();
		StartCoroutine(LoadDomain());
		setHalo(false);
	}
	
	/// <summary>
	/// starts the robot.
	/// </summary>
	public override void StartRobot()
	{
		// The base runs first; the counts below are then read from simBot.
		base.StartRobot();
		
		numSimBumperSensors = simBot.BumperCount();
		numSimCliffSensors = simBot.CliffSensorsCount();
		numSimWheelDropSensors = simBot.WheelDropsCount();
		numSimSonarSensors = simBot.SonarSensorCount();
		numSimLEDs = simBot.LEDCount();
		numSimLaserScanners = simBot.LaserScannerCount();
		numSimCompassSensors = simBot.CompassSensorCount();
		numSimGPSSensors = simBot.GPSSensorCount();
		numSimIMUSensors = simBot.IMUSensorCount();
		numSimOpticalSensors = simBot.LightSensorCount();
		numSimIRSensors = simBot.IRSensorCount();
		numPosition2D = simBot.RobotPosition2DCount();
		numSimWallDI = simBot.WallDICount();

		// Clamps every type to what both sides have; e.g. simBot reporting 4 bumpers against 2 on
		// the model gives 2.
		maxIRSensors = Mathf.Min(numSimIRSensors, numModelIRSensors);
		maxBumperSensors = Mathf.Min(numSimBumperSensors, numModelBumperSensors);
		maxCliffSensors = Mathf.Min(numSimCliffSensors, numModelCliffSensors);
		maxWheelDropSensors = Mathf.Min(numSimWheelDropSensors, numModelWheelDropSensors);
		maxSonarSensors = Mathf.Min(numSimSonarSensors, numModelSonarSensors);
		maxLaserSensors = Mathf.Min(numSimLaserScanners, numModelLaserScanners);
		maxCompassSensors = Mathf.Min(numSimCompassSensors, numModelCompassSensors);
		maxGPSSensors = Mathf.Min(numSimGPSSensors, numModelGPSSensors);
		maxIMUSensors = Mathf.Min(numSimIMUSensors, numModelIMUSensors);
		maxOpticalSensors = Mathf.Min(numSimOpticalSensors, numModelOpticalSensors);
		maxLEDSensors = Mathf.Min(numSimLEDs, numLEDs);
		maxWallDISensors = Mathf.Min(numSimWallDI, numModelWallDI);
		
		// Culling runs after the counts are known because it decides which objects to destroy from
		// the simBot counts.
		if (sensorsCulled == false)
		{
			cullSensors();
		}

	}
	
	/// <summary>
	/// Raises the application quit event.
	/// </summary>
	void OnApplicationQuit() 
	{
		if (robotStarted)
		{
			// robotStarted is cleared before UnloadRobot is called.
			robotStarted = false;
		}
		UnloadRobot();
	}

	void OnLevelWasLoaded(int level)
	{
		// Lifts the robot by 0.2 units and enables gravity, so after a level load it drops onto
		// the ground from just above it.
		Vector3 locationData = transform.position;
		Vector3 boost = new Vector3(locationData.x, transform.position.y + .2f, locationData.z);
		transform.position = boost;
		
		rigidbody.useGravity = true;
	}
	
	/// <summary>
	/// updates the sensor information graphically.
	/// </summary>
	void OnGUI()
	{	
		// Only the current robot draws its labels, and Tab flips displayGui to hide or show them.
		if (displayGui && isCurrent)
		{
			foreach (SensorGuiLabel label in labels) {
				GUI.Label(label.getRect(), label.getText() + label.getData(), simStyle);	
		 	}
		}
	}
	
	/// <summary>
	/// Updates the simulated hardware.
	/// </summary>
	void FixedUpdate()
	{	
		// While paused, or when remote and not yet started, the wheels are held by a large brake
		// torque; local control moves the robot even before start.
		if (robotPaused == true || (robotStarted == false && local == false)) {
			wheel0.brakeTorque = 100000;
			wheel1.brakeTorque = 100000;						
		}
		else
		{
			moveSimRobot();
		}
	}
	
	/// <summary>
	/// update the sensor information.
	/// </summary>
	protected void Update()
	{
		doUpdate = false;
		// Example: with scanRate 0.1 and frames of about 0.0167 s, the clock passes 0.1 on the
		// sixth frame; doUpdate is true for that frame and the remainder is dropped by resetting
		// to 0.
		clock += Time.deltaTime;
		if (clock >= scanRate)
		{
			doUpdate = true;
			clock = 0;
		}
		
		// Keyboard control applies only to the current local robot; '.' and ',' turn, '=' and '-'
		// drive, and releasing both returns the command to zero.
		if (local && isCurrent == true)
		{	
			brakeObj.active = false;
			
			/* angular direction */
			if (Input.GetKey(".") == true)
			{
				setAngularSpeed(90.0f,1);
			}
			else if (Input.GetKey(",") == true)
			{
				setAngularSpeed(-90.0f,1);
			}
			else if (angularSpeed != 0)
			{
				setAngularSpeed(0,1);
			}
			
			/* drive direction */
			if (Input.GetKey("=") == true)
			{
				// requestedSpeed of ±0.5 is the speed cap that moveSimRobot brakes toward, while
				// the torque drives the wheels.
				setDriveSpeed(wheelTorque);
				requestedSpeed = .5f;
			}
			else if (Input.GetKey("-") == true)
			{
				setDriveSpeed(-1 * wheelTorque);
				requestedSpeed = -.5f;
			}
			else if (driveSpeed != 0)
			{
				setDriveSpeed(0);
				requestedSpeed = 0;
			}
			
			// Holding u, i or o lights buttons 0 to 2 green and p lights the dirt light blue;
			// releasing sends intensity 0, which hides the light.
			if (Input.GetKey("u"))
			{
				activateLight(0, 255, 0, 255, 0);
			}
			else
			{
				activateLight(0, 0, 0, 255, 0);
			}

			if (Input.GetKey("i"))
			{
				activateLight(1, 255, 0, 255, 0);
			}
			else
			{
				activateLight(1, 0, 0, 255, 0);
			}
			
			if (Input.GetKey("o"))
			{
				activateLight(2, 255, 0, 255, 0);
			}
			else
			{
				activateLight(2, 0, 0, 255, 0);
			}
			
			if (Input.GetKey("p"))
			{
				activateLight(3, 255, 0, 0, 255);
			}
			else
			{
				activateLight(3, 0, 0, 0, 255);
			}
		}
		else if (robotStarted && !robotPaused && doUpdate)
		{
			// dataInProgress stays true for the whole exchange of commands, LEDs and sensor data
			// below.
			dataInProgress = true;
			// Forward command X becomes the wheel drive value, and commanded Yaw is negated before
			// use as the angular speed.
			setDriveSpeed((float)simBot.GetMotionSystem2D(0).X);
			setAngularSpeed((float)simBot.GetMotionSystem2D(0).Yaw * -1, 0);
			
			setLEDs();
			
			setSimbotData();
			dataInProgress = false;
		}
		
		/* Sets the sensor display to be active */
		{
			// Display mirroring runs every frame in both modes; each setter writes only when this
			// robot is current.
			foreach (BumpSensor sensor in bumperSensor) {
				setBumpSensorStatus(sensor.id, sensor.getStatus());
			}
		}
			
        {
			foreach (CliffSensor sensor in cliffSensor) {
				setCliffSensorStatus(sensor.id, sensor.getStatus());
			}
		}
		
		{
			foreach (WallSensor sensor in wallSensor) {
				setWallSensorStatus(sensor.id, sensor.getStatus());
			}
		}
		
		{
			foreach (WheelDropSensor sensor in wheelDrops) {
				setWheelDropSensorStatus(sensor.id, sensor.getStatus());
			}
		}
		
		/* up event for gui stuff, custom events where each sensor changes only when 
		 * a new status comes out 
		 * */
		setPositionStatus();		
		
		
		//keyboard controls
		if (Input.GetKeyDown(@"l") == true && laserScanner != null)
		{
			if (laserScanner.displayLaser == true)
				laserScanner.displayLaser = false;
			else
				laserScanner.displayLaser = true;
		}
		
		if (Input.GetKeyDown(@"tab") == true)
		{
			if (displayGui == true)
				displayGui = false;
			else
				displayGui = true;
		}
		
		/** update wheel positions **/
		wheelObj0.transform.position = wheelPH0.transform.position;
		wheelObj1.transform.position = wheelPH1.transform.position;
	}
	
	/// <summary>
	/// sends simbot the robot data
	/// </summary>
	private void setSimbotData()
	{	
		/** Position Data */
        xChange = transform.position.x - prevX;
        yChange = transform.position.y - prevY;
        zChange = transform.position.z - prevZ;
        
        // Quaternion.Angle is never negative, so the sign comes from the command: it is negated,
        // then flipped back when commanded Yaw is positive; e.g. 2° with Yaw 0.3 gives +2, with
        // Yaw -0.3 gives -2.
        yawChange = Quaternion.Angle(transform.rotation,prevYaw);
        yawChange *= -1;
        if ((float)simBot.GetMotionSystem2D(0).Yaw > 0)
        	yawChange *= -1;

        Vector3 globalChange = new Vector3(xChange, yChange, zChange);
        // Converts the world displacement into the robot's frame before the axes are remapped for
        // simBot.
        Vector3 localChange = transform.InverseTransformDirection(globalChange);
        simXChange = localChange.z * -1;
        simYChange = localChange.x;
        simZChange = localChange.y;
            	
		/** change back from degrees to radians **/
		yawChange = degreesToRadians(yawChange);
		// The forward step is split by the yaw change in radians; e.g. simX 0.1 with 2° (0.0349
		// rad) gives x ≈ 0.0999 and y ≈ 0.0035.
		float xPlusChange = simXChange * Mathf.Cos(yawChange);
		float yPlusChange = simXChange * Mathf.Sin(yawChange);

		if (numPosition2D > 0)
		{
			// simBot's position is read, incremented and written back inside one hold, and the
			// using block releases it even if a call throws.
			using(simLock.Hold(simBot))
			{
				virtualPos.X = (float)simBot.GetRobotPosition2D(0).X + xPlusChange;
	        	virtualPos.Y = (float)simBot.GetRobotPosition2D(0).Y + yPlusChange;
	        	virtualPos.Yaw = (float)simBot.GetRobotPosition2D(0).Yaw + yawChange;
	        	simBot.SetRobotPosition2D(0, virtualPos);
	        }
		}
		// The previous pose advances even when simBot has no position interface, so the next delta
		// always covers only the time since this exchange.
		prevX = transform.position.x;
        prevY = transform.position.y;
        prevZ = transform.position.z;
        
        prevYaw = transform.rotation;
        
        /** bump sensors **/
        for (int i = 0; i < maxBumperSensors; i++)
        {
   			// Every send loop below is bounded by its clamped max, so indexes exist on both sides.
   			simBot.SetBumper(i, bumperSensor[i].getStatus());
        }
        
        /** cliff sensors **/
        for (int i = 0; i < maxCliffSensors; i++)
        {
        	simBot.SetCliffSensors(i, cliffSensor[i].getStatus());
        }

        /** wheel drop sensors **/
        for (int i = 0; i < maxWheelDropSensors; i++)
        {
        	simBot.SetWheelDrops(i, wheelDrops[i].getStatus());
        }
        
        /** wall Sensor */
        if (numSimWallDI > 0)
        {
        	// Only the first wall sensor is sent, and the only check is simBot's wall count.
        	simBot.SetWallDI(0, wallSensor[0].getStatus());
        }

        /* optical sensor */
        for (int i = 0; i < maxOpticalSensors; i++)
        {
			simBot.SetLightSensor(i, opticalSensor[i].getStatus());
        }
        
        /* compass sensor */
        if (numSimCompassSensors > 0) 
        {
        	simBot.SetCompassSensor(0, compassSensor.getValue());
        	
	        // GPS is sent only inside the compass branch, so GPS data goes out only when simBot
	        // also reports a compass; latitude goes to X and longitude to Y.
	        if (numSimGPSSensors > 0)
	        {
				gpsData.X = gpsSensor.getLat();
				gpsData.Y = gpsSensor.getLon();
			    simBot.SetGPSSensor(0, gpsData);
		    }
        }
		
		/* create joystick data **/
		if (simBot.TeleOpCount() > 0)
		{
			// The casts truncate, so an axis of 0.555 becomes 55; the primary horizontal axis is
			// inverted and the second stick is not.
			joyStickValues[0] = (int)(Input.GetAxis("Vertical") * 100);
			joyStickValues[1] = (int)(Input.GetAxis("Horizontal") * -100);
			joyStickValues[2] = (int)(Input.GetAxis("VerticalSecond") * 100);
			joyStickValues[3] = (int)(Input.GetAxis("HorizontalSecond") * 100);
			joyStickValues[4] = Input.GetButton("Button0")? 1 : 0;
			joyStickValues[5] = Input.GetButton("Button1")? 1 : 0;
			joyStickValues[6] = Input.GetButton("Button2")? 1 : 0;
			joyStickValues[7] = Input.GetButton("Button3")? 1 : 0;
			joyStickValues[8] = Input.GetButton("Button4")? 1 : 0;
			joyStickValues[9] = Input.GetButton("Button5")? 1 : 0;
			joyStickValues[10] = Input.GetButton("Button6")? 1 : 0;
			joyStickValues[11] = Input.GetButton("Button7")? 1 : 0;
			joyStickValues[12] = Input.GetButton("Button8")? 1 : 0;
			joyStickValues[13] = Input.GetButton("Button9")? 1 : 0;
			simBot.SetTeleOp(0,joyStickValues);
		}
		
		/* IMU sensor */
		if (numSimIMUSensors > 0)
		{
			// The array must hold at least 12 values: 0 to 5 are acceleration X, Y, Z, Pitch, Yaw,
			// Roll and 6 to 11 are velocity in the same order.
			float[] imuSensorVal = imuSensor.getValue();
			imuSensorAccelVal.X = imuSensorVal[0];
			imuSensorAccelVal.Y = imuSensorVal[1];
			imuSensorAccelVal.Z = imuSensorVal[2];
			imuSensorAccelVal.Pitch = imuSensorVal[3];
			imuSensorAccelVal.Yaw = imuSensorVal[4];
			imuSensorAccelVal.Roll = imuSensorVal[5];
			imuSensorVelVal.X = imuSensorVal[6];
			imuSensorVelVal.Y = imuSensorVal[7];
			imuSensorVelVal.Z = imuSensorVal[8];
			imuSensorVelVal.Pitch = imuSensorVal[9];
			imuSensorVelVal.Yaw = imuSensorVal[10];
			imuSensorVelVal.Roll = imuSensorVal[11];
			virtualIMU.Acceleration = imuSensorAccelVal;
			virtualIMU.Velocity = imuSensorVelVal;
			simBot.SetIMUSensor(0, virtualIMU);
		}
        
        /* IR sensors */
        for (int i = 0; i < maxIRSensors; i++)
        {
			simBot.SetIRSensor(i, irSensor[i].getValue());
        }
        
        /* sonar sensors */
        for (int i = 0; i < maxSonarSensors; i++)
        {
			simBot.SetSonarSensor(i, sonarSensor[i].getValue());
        }
        
		if (numSimLaserScanners > 0)
		{
			// The scanner's data is assigned directly into simBot's laser scan buffer on each
			// exchange.
			simBot.GetLaserScanner(0).ScanData.Data = laserScanner.getData();
		}
	}

	/// <summary>
	/// sets the LEDs 
	/// </summary>
	private void setLEDs()
	{
        // Each LED that simBot reports on is lit at intensity 255, blue for index 3 and green for
        // the rest; LEDs reported off are hidden.
        for (int i = 0; i < maxLEDSensors; i++)
        {
        	if (simBot.GetLED(i))
        	{
        		if (i == 3)
        		{
        			activateLight(i, 255, 0, 0, 255);
        		}
        		else
        		{
        			activateLight(i, 255, 0, 255, 0);
        		}
        	}
        	else
        	{
        		activateLight(i, 0, 0, 0, 0);
        		
        	}
        }
	}
	
	/// <summary>
	/// Sets the bump sensor status.
	/// </summary>
	/// <param name="id">
	/// Sensor id.
	/// </param>
	/// <param name="status">
	/// True for on
	/// </param>
	private void setBumpSensorStatus(int id, bool status)
	{
		if (isCurrent == true)
		{
			// Writes the display flag only for the current robot, so background robots leave the
			// shared display alone.
			visualDisplay.bumpSensor[id] = status;
		}
	}
	
	/// <summary>
	/// Sets the cliff sensor status.
	/// </summary>
	/// <param name="id">
	/// Sensor id.
	/// </param>
	/// <param name="status">
	/// True for on.
	/// </param>
	private void setCliffSensorStatus(int id, bool status)
	{
		if (isCurrent == true)
		{
			visualDisplay.cliffSensor[id] = status;
		}
	}

	/// <summary>
	/// Sets the wall sensor status.
	/// </summary>
	/// <param name="id">
	/// Sensor id.
	/// </param> 
	/// <param name="status">
	/// True for on.
	/// </param>
	private void setWallSensorStatus(int id, bool status)
	{
		if (isCurrent == true)
		{
			// The display has a single wall flag, so id is not used here.
			visualDisplay.wallSensor = status;
		}
	}

	/// <summary>
	/// Sets the wheel drop sensor status.
	/// </summary>
	/// <param name="id">
	/// Sensor id.
	/// </param>
	/// <param name="status">
	/// True for on.
	/// </param>
	private void setWheelDropSensorStatus(int id, bool status)
	{
		if (isCurrent == true)
		{
			visualDisplay.wheelDrop[id] = status;
		}
	}
	
	/// <summary>
	/// sets the status position.
	/// </summary>
	private void setPositionStatus()
    {		
		string s = "";
		// The displayed y is the world z coordinate, since the robot moves in Unity's x/z ground
		// plane.
		s += "\nx:" + transform.position.x + "\ny:" + transform.position.z + "\nlocal " 
			+ "\nx change:" + simXChange + "\nlocal " + "\ny change:" + simYChange;
		
		labels[1].setData(s);
	}
	
	/// <summary>
	/// moves the simulated system
	/// </summary>
	private void moveSimRobot()
	{
		/* moves the robot in a remote fashion */
		float yawCurrent;
		
		if (angularSpeed != 0)
		{
			// Turning bypasses the wheels and rotates the transform directly; e.g. angularSpeed
			// 90, a 0.02 s step and calibration 0.25 give 0.45° per step.
			yawCurrent = angularSpeed * Time.deltaTime * rotationCalibration;
			transform.Rotate(0,yawCurrent, 0);
		}
		
		/** motor torque **/
		wheel0.motorTorque = driveSpeed;
		wheel1.motorTorque = driveSpeed;
		
		if (requestedSpeed == 0)
		{
			wheel0.brakeTorque = 100000;
			wheel1.brakeTorque = 100000;	
		}
		else
		{
			wheel0.brakeTorque = 0;	
			wheel1.brakeTorque = 0;	
		}
		
		// This block sets the final brake torque: 1000 × (speed − |requestedSpeed|) when above the
		// cap, otherwise 0; e.g. 0.7 against 0.5 gives 200.
		if (rigidbody.velocity.magnitude > Math.Abs(requestedSpeed))
		{
			/* fake brake so it doesn't zip along */
			float brakeForce = 1000 * ( rigidbody.velocity.magnitude - Math.Abs(requestedSpeed));
			wheel0.brakeTorque = brakeForce;
			wheel1.brakeTorque = brakeForce;
		}
		else
		{
			wheel0.brakeTorque = 0;
			wheel1.brakeTorque = 0;	
		}
		
		if (requestedSpeed == 0)
		{
			// brakeObj is active exactly when no speed is requested.
			brakeObj.active = true;
		}
		else
		{
			brakeObj.active = false;
		}
	}
	
	/// <summary>
	/// activates the light.
	/// </summary>
	/// <param name="lightID">
	/// Light I.
	/// </param>
	/// <param name="intensity">
	/// Intensity.
	/// </param>
	/// <param name="r">
	/// The red value.
	/// </param>
	/// <param name="g">
	/// The green value.
	/// </param>
	/// <param name="b">
	/// The blue value
	/// </param>
	private void activateLight(int lightID, int intensity, int r, int g, int b)
	{
		// lightID must be 0 to 3 or the array index throws; a missing light object is skipped
		// silently.
		if (statusLights[lightID] == null)
		{
			return;
		}
		if (intensity>0)
		{
			statusLights[lightID].active = true;
			// The r, g and b values are passed to Color unchanged, with alpha 0, and the color is
			// set through the material's "_Color" property.
			Color newColor = new Color(r, g, b, 0.0f);
			statusLights[lightID].renderer.material.SetColor("_Color", newColor);
		}
		else
		{
			statusLights[lightID].active = false;
		}
		
		if (isCurrent == true)
		{
			// The display LED flag mirrors the object's active state, but only for the current
			// robot.
			if (intensity>0)
			{
				visualDisplay.LED[lightID] = true;
			}
			else
			{
				visualDisplay.LED[lightID] = false;
			}
		}
	}
	
	/// <summary>
	/// Updates the settings specific to the robot type.
	/// </summary>
	/// <param name='soundIn'>
	/// If sound is on
	/// </param>
	/// <param name='laserIn'>
	/// If laser is displaying
	/// </param>
	/// <param name='sonarIn'>
	/// If sonar is displaying
	/// </param>
	/// <param name='irIn'>
	/// If ir is displaying
	/// </param>
	public void updateSettings(bool soundIn, bool laserIn, bool sonarIn,
	                                         	 bool irIn, bool haloIn, bool localIn)
	{
		// Loops run to the model counts, which cullSensors sets to 0 for sonar and IR when it
		// nulls those arrays, so no culled array is indexed.
		for (int i = 0; i < numModelBumperSensors; i++)
		{
			bumperSensor[i].soundOn = soundIn;
		}
		
		if (laserScanner != null)
		{
			laserScanner.displayLaser = laserIn;
		}
		
		for (int i = 0; i < numModelSonarSensors; i++)
		{
			sonarSensor[i].displaySonar(sonarIn);
		}
		
		for (int i = 0; i < numModelIRSensors; i++)
		{
			irSensor[i].displayIR(irIn);
		}

		// The wall beam display follows the IR setting and needs at least one wall sensor.
		wallSensor[0].displayWall(irIn);
		
		displayHighlight = haloIn;
		updateHalo();

		// Changing local reselects the calibration pair immediately, with the same choice as in
		// Start.
		local = localIn;
		if (local)
		{
			rotationCalibration = localRotCalibration;
			speedCalibration = localSpeedCalibration; 
		}
		else
		{
			speedCalibration = autoSpeedCalibration; 
			rotationCalibration = autoRotCalibration;
		}
		
	}

	/// <summary>
	/// cull out sensors that aren't available
	/// </summary>
	private void cullSensors()
	{
		// The placeholder is removed only when simBot has neither compass nor GPS, since it
		// carries both.
		if (numSimCompassSensors == 0 && numSimGPSSensors == 0)
		{
			GameObject compassObj = GameObject.Find(name + "/GenSensorPlaceholder");
			if (compassObj != null)
				Destroy(compassObj);
			compassSensor = null;
		}
		
		// Only the scene object is destroyed; opticalSensor is kept, and maxOpticalSensors is 0 in
		// this case so nothing sends from it.
		if (numSimOpticalSensors == 0)
		{
			GameObject lightObj = GameObject.Find(name + "/OpticalSensor0");
			Destroy(lightObj);
			lightObj = null;
		}			
		
		// The IMU has no object to destroy; clearing the reference is enough since sending depends
		// on numSimIMUSensors.
		if (numSimIMUSensors == 0)
		{
			imuSensor = null;
		}
		
		// Zeroing numModelSonarSensors with the array keeps updateSettings from iterating a null
		// array; IR below is handled the same way.
		if (numSimSonarSensors == 0)
		{					
			GameObject sonarCones = GameObject.Find(name + "/SonarConeRays");
			GameObject sonarPieces = GameObject.Find(name + "/SonarPhysModel");
				
			Destroy(sonarCones);
			Destroy(sonarPieces);
				
			numModelSonarSensors = 0;
			sonarSensor = null;
		}
		
		// Destroy in Unity takes effect at the end of the frame, and laserScanner is cleared at
		// once so later null checks skip the scanner.
		if (numSimLaserScanners == 0)
		{
			GameObject laserObj = GameObject.Find(name + "/LaserPlaceholder");
			GameObject laserModel = GameObject.Find(name + "/LaserScannerModel");
			GameObject laserLine= GameObject.Find(name + "/SecondVisualLaser");
				
			Destroy(laserObj);
			Destroy(laserLine);
			Destroy(laserModel);
				
			laserScanner = null;
		}
				
		if (numSimIRSensors == 0)
		{
			GameObject irObj = GameObject.Find(name + "/IRBeam");
			GameObject irCones = GameObject.Find(name + "/irConeRays");
			GameObject irModel = GameObject.Find(name + "/IRSensorModel");
			
			Destroy (irObj);
			Destroy (irCones);
			Destroy (irModel);
					
			numModelIRSensors = 0;
			irSensor = null;
		}
		// Set last so a second StartRobot skips culling.
		sensorsCulled = true;
	}
}
