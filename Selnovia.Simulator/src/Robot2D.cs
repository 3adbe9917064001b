/*
 * Base class for simulated robots that run a user program in its own AppDomain. Start runs
 * LoadDomain, which creates the domain and a SimLock inside it and then runs LoadRobot; LoadRobot
 * gets a RobotLoader there and loads the program as simBot. StartRobot runs the program on a new
 * thread. Pause, Resume and Stop forward to the loader, and Stop reloads the program so it can be
 * started again. UnloadRobot tears the domain down. The speed setters turn requests into
 * driveSpeed, angularSpeed and requestedSpeed, which subclasses apply to the model.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Security.Policy;
using System.Threading;
using Selnovia.Devices.Robots;

public class Robot2D : MonoBehaviour 
{
	public enum units { Radians, Degrees };
  
  public bool local;
	/// <summary>
	/// Set through setCurrent; the halo follows it when displayHighlight is on.
	/// </summary>
	protected bool isCurrent;
  public bool robotStarted;
	public bool robotPaused;
	public RobotType type;
	public bool dataInProgress;
	public GameObject brakeObj;
	public float speedCalibration;
	public float rotationCalibration;
	protected float angularSpeed;
	protected float driveSpeed;
	protected float requestedSpeed;
	protected float initialThrust;
	protected float localRotCalibration;
  protected float localSpeedCalibration;
 	protected float autoRotCalibration;
  protected float autoSpeedCalibration;
  
  protected float wheelTorque;
  public string programCode; 
  
  /// <summary>
  /// Shared by all robots; a subclass increments it before Awake copies it into robotDomainID.
  /// </summary>
  protected static long domainID;
  private long robotDomainID;
  private AppDomain robotDomain;
  private RobotLoader loader;
  Thread robotThread;
  protected Sim simBot;
  protected SimLock simLock;
  /// <summary>
  /// Seconds between exchanges with the program, read from it in StartRobot.
  /// </summary>
  public float scanRate;
  
  protected bool displayHighlight;
  GameObject halo;
  
  public PlatformID platformID;
	
	public Robot2D ()
	{
	}

	protected void Awake ()
	{
  	requestedSpeed = 0.0f; 
  	robotPaused = false;
  	dataInProgress = false;
  	robotDomainID = domainID;
  	OperatingSystem os = Environment.OSVersion;
		platformID = os.Platform; 
	}
	
	protected void Start () 
	{
    displayHighlight = false;
    // Looked up as a child named Highlight. If none exists, setHalo does nothing.
    halo = GameObject.Find(this.name + "/Highlight");
    // The brake indicator is shown from the start.
    brakeObj.active = true;
  }
	
	void Update () 
	{
  }
  
  public IEnumerator LoadDomain()
	{
		AppDomainSetup ads = new AppDomainSetup();
		// The domain resolves assemblies from the current directory and from the platform's
		// runtime folder. The runtime folder is also added to this domain.
		ads.ApplicationBase = Environment.CurrentDirectory;
		ads.DisallowBindingRedirects = false;
		// Don't allow this AppDomain to ever load downloaded assemblies.
		ads.DisallowCodeDownload = true;
		// Use the same configuration as the current AppDomain.
		ads.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
		string adName = "RobotDomain" + robotDomainID.ToString();
		// The name includes the domainID taken in Awake so that each robot's domain is distinct.
		robotDomain = AppDomain.CreateDomain(adName, null, ads);
		robotDomain.AppendPrivatePath(Environment.CurrentDirectory);
		if(platformID == PlatformID.Unix) {
			robotDomain.AppendPrivatePath("/Library/Selnovia/runtime");
			AppDomain.CurrentDomain.AppendPrivatePath("/Library/Selnovia/runtime");
		}
		else {
			robotDomain.AppendPrivatePath("C:\\Program Files\\Selnovia\\runtime");
			AppDomain.CurrentDomain.AppendPrivatePath("C:\\Program Files\\Selnovia\\runtime");
		}
		
		// A lock on simBot would lock only this domain's proxy; simLock takes the program's Sim.Lock in its domain.
		simLock = (SimLock)robotDomain.CreateInstanceFromAndUnwrap(typeof(SimLock).Assembly.Location, typeof(SimLock).FullName);
		// Loading continues in a separate coroutine; resetRobot reruns it later with the same
		// domain.
		StartCoroutine(LoadRobot());
		yield return 0;
	}
	
	private IEnumerator LoadRobot()
  {
  	try {
  		// The loader comes from RobotLoader.dll in the runtime folder. Its path style depends on
  		// platformID.
  		if(platformID == PlatformID.Unix) {
  			loader = robotDomain.CreateInstanceFromAndUnwrap("/Library/Selnovia/runtime/RobotLoader.dll", 
            typeof(RobotLoader).FullName) as RobotLoader;
  		}
  		else {
	      loader = robotDomain.CreateInstanceFromAndUnwrap("C:\\Program Files\\Selnovia\\runtime\\RobotLoader.dll", 
	            typeof(RobotLoader).FullName) as RobotLoader;
	    }
      if(loader == null) {
		    UnityEngine.Debug.Log("LOADER IS NULL!!!!");
	    }
	    else { 
	      // The program is expected at programCode + "/main.dll".
	      simBot = loader.Load(programCode+"/main.dll") as Sim; 
	      if(simBot == null) {
					UnityEngine.Debug.Log("SIM IS NULL!!!!");
				}
			}
    }
    catch(Exception loadExcept) {
			// Failures are only logged, so simBot may stay null; StartRobot then does nothing.
			UnityEngine.Debug.Log("Load Except: " + loadExcept.ToString());
		}
    finally {
			// The robot is left unpaused whether or not loading succeeded.
			robotPaused = false;		  	
		}
    yield return 0;
  }
  
  public virtual void StartRobot()
  {
    if(simBot == null) {
      return;
    }
    
    simBot.Name = this.name;
    try {
    	robotThread = new Thread(new ThreadStart(RunRobot));
    	robotThread.Start();
    } catch(Exception threadExcept) {
			// Errors are only logged; scanRate and robotStarted are still set afterwards.
			UnityEngine.Debug.Log("Thread Start Exception: " + threadExcept.ToString());
		}
    scanRate = (float) simBot.ScanRate; 
    
    robotStarted = true;   
  }
  
  private void RunRobot()
  {
  	try {
  		// Runs on the robot thread; an exception ends the thread after being logged.
  		loader.Run();
  	} catch(Exception runExcept) {
  		UnityEngine.Debug.Log("Run Exception: " + runExcept.ToString());
  	}
  }
  
  public void resetRobot()
	{
		StartCoroutine(LoadRobot());
	}
  
  public virtual void StopRobot()
  {
  	if(loader != null) {
      loader.Stop();
    }
    // Clears the flags so FixedUpdate brakes the wheels, then reloads the program so StartRobot
    // can run it again.
    robotStarted = false;
    robotPaused = false;
    GC.Collect();
    brakeObj.active = true;
    resetRobot();
  }
  
  public void PauseRobot()
  {
    if(loader != null) {
      loader.Pause();
    }
    // The flag also stops the per-scanRate exchange in subclasses.
    robotPaused = true;
  }
  
  public void ResumeRobot()
  {
    if(loader != null) {
      loader.Resume();
    }
    robotPaused = false;
  }
  
  public void UnloadRobot()
  {
	// The thread is aborted before its domain is unloaded. The references are then cleared, so
	// later Pause, Resume and Stop calls skip the loader.
	if(robotThread != null) {
		robotThread.Abort();
	}
  	if(robotDomain != null) {
      AppDomain.Unload(robotDomain);
    }
    robotThread = null;
    robotDomain = null;
    loader = null;
    GC.Collect();
  }
  
  public void resetSpeeds()
  {
  	angularSpeed = 0.0f;
  	driveSpeed = 0.0f;
  	requestedSpeed = 0.0f;
  }
  
  public float radiansToDegrees(float radians)
  {
    // 57.2957795 is 180/π.
    float angle = 57.2957795f * radians;
    return angle;
  }
  
  public float degreesToRadians(float degrees)
  {
    float angle = degrees * Mathf.Deg2Rad;
    return angle;
  }
  
  public void setAngularSpeed(float angleSpeed, int speedUnits)
	{
		// Units 0 means radians, converted to degrees; any other value is taken as degrees.
		// Example: 1 rad gives 57.2957795.
		if(speedUnits == 0) {
			angleSpeed = radiansToDegrees(angleSpeed);
		}
		angularSpeed = angleSpeed;
	}
	
	public void setDriveSpeed (float newDriveSpeed)
	{	
		requestedSpeed = newDriveSpeed;
		
		float extraThrust = 0.0f;
		// In auto mode, small forward requests starting from near rest get extra thrust to get
		// moving. Example: with thrust 1000 and request 0.1, 1000 − 200 = 800 is added. Reverse
		// requests while creeping backwards get reverse thrust; a stop or a forward request gets none.
		if((requestedSpeed > 0.0f) && (Math.Abs(requestedSpeed) < 0.2f)) {
			if((local == false) && (driveSpeed > 0.0f) && (driveSpeed < 0.01f)) {
				extraThrust = initialThrust - (initialThrust  * requestedSpeed * 2);
			}
		}
		else if((requestedSpeed < 0.0f) && (local == false) && (driveSpeed < 0.0f)&&(driveSpeed > -0.01f))
		{
			// Example: thrust 1000 and request −0.5 give (1000 − 1000×−0.5)×−1 = −1500.
			extraThrust = ((initialThrust - (initialThrust  * requestedSpeed)) * -1);
		}
		
		// Calibration scales the request only while the body is slower than it. Example: an auto
		// request of 0.5 (no extra thrust, since it is above 0.2) from rest gives 0.5×150 = 75.
		if(rigidbody.velocity.magnitude < (Math.Abs(newDriveSpeed)))
		{
			newDriveSpeed = newDriveSpeed * speedCalibration;
		}

		driveSpeed = newDriveSpeed + extraThrust;
	}
	
	public void setCurrent(bool status)
	{
		isCurrent = status;
		// The halo shows the selection only when highlighting is enabled.
		if(displayHighlight == true) {
			setHalo(status);
		}
		else {
			setHalo(false);
		}
	}
	
	protected void updateHalo()
	{
		if(displayHighlight == true) {
			setHalo(isCurrent);
		}
		else {
			setHalo(false);
		}
	} 
	
	protected void setHalo(bool status)
	{
		if(halo == null) {
			return;
		}
		// Turns the halo object and all its children on or off.
		halo.SetActiveRecursively(status);
	}
}

/// <summary>
/// Made in a robot's domain: holds its program's Sim.Lock for the frame code (using simLock.Hold(simBot)).
/// </summary>
public class SimLock : MarshalByRefObject, IDisposable
{
	object held;
	/// <summary>
	/// Remembers the lock taken so that Dispose exits the same one. held is overwritten on each
	/// call, so Hold and Dispose must pair one at a time.
	/// </summary>
	public IDisposable Hold(Sim sim) { Monitor.Enter(held = sim.Lock); return this; }
	public void Dispose() { Monitor.Exit(held); }
	/// <summary>
	/// A null lease keeps this remote object alive for as long as its domain exists.
	/// </summary>
	public override object InitializeLifetimeService() { return null; }
}
