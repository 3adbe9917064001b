/*
 * Sim stores one list per robot channel: motion, position, digital sensors and switches, range
 * sensors, GPS, camera, IMU, tele-operation, beeper and analog values. Other code fills these
 * lists and reads them back. Every channel is exposed the same way: a property that returns or
 * replaces the live list, a Count method, and Get and Set methods by index. No member here locks,
 * copies or validates anything, and the Lock property only hands out an object that callers lock
 * around list access themselves. IMUClass pairs a velocity and an acceleration SixDOF and derives
 * from MarshalByRefObject, so across application domains callers reach it through a proxy rather
 * than a copy.
 */
namespace Selnovia.Devices.Robots
{
using System;
using System.Collections.Generic;



/// <summary>
/// Simulated robot: a holder of per-channel lists that the simulator fills and consumers read. It
/// does no I/O itself.
/// </summary>
public class Sim : Robot
{
    #region Variables
  // General data member

  private object _thisLock = new object();
  
  // Specific data members
  
  private List<SixDOF> 	  _motionSystem2D    	= new List<SixDOF>();
  private List<SixDOF> 	  _robotPosition2D   	= new List<SixDOF>();
  
  
  /// <summary>
  /// The digital channels hold CBool entries, except _remote, which holds CInt entries. Every list
  /// starts empty, so any index passed to a Get or Set method throws until entries have been added
  /// through the list property.
  /// </summary>
  private List<CBool>    _bumper 		= new List<CBool>(); 
  private List<CBool>    _cleanSystem 	= new List<CBool>(); 
  private List<CBool>    _buttons 		= new List<CBool>(); 
  private List<CBool>    _led 			= new List<CBool>(); 
  private List<CInt>     _remote		= new List<CInt>(); 
  private List<CBool>    _cliffSensors 	= new List<CBool>(); 
  private List<CBool>    _wheelDrops 	= new List<CBool>(); 
  private List<CBool>    _wallDI    	= new List<CBool>(); 
  
  
  private List<RangeData>	  _laserScanner = new List<RangeData>();
  private List<CDouble>    _irSensor = new List<CDouble>();
  private List<CDouble>    _sonarSensor = new List<CDouble>();
  private List<SixDOF>	  _gpsSensor = new List<SixDOF>();
  private List<CDouble>    _velocitySensor = new List<CDouble>();
  private List<CIntArray>  _camera = new List<CIntArray>();
  private List<IMUClass> _IMUSensor = new List<IMUClass>();
  
  
  private List<CIntArray> _teleOp  = new List<CIntArray>();
  
  
  private List<CBool> 	 _beeper = new List<CBool>(); 
   
  private List<CDouble>  _compassSensor = new List<CDouble>();
  private List<CDouble>  _lightSensor = new List<CDouble>(); 
  private List<CDouble>  _analogInput = new List<CDouble>(); 
  private List<CDouble>  _analogOutput = new List<CDouble>(); 
  private List<CDouble>  _irRange = new List<CDouble>(); 
  
  
  /// <summary>
  /// A new Sim reports 0.05 and "NewRobot" until configure, ScanRate or Name change them.
  /// </summary>
  private Double _scanRate = 0.05d;
  private String _name = "NewRobot";
  #endregion
  
  public Sim()
  {
    // _thisLock already gets an object at its declaration, and this assignment gives it another
    // fresh one, so each Sim starts with a lock object of its own. Several objects can share one
    // lock only when it is assigned through the Lock setter.
    _thisLock = new object();
  }
  

  /// <summary>
  /// Nothing to release: the simulated robot holds no port or other resource.
  /// </summary>
  public override void cleanUp() { }
  
  /// <summary>
  /// For example, starting from 0.05, configure(0.1) stores 0.1, configure(0.08) then leaves 0.1 in
  /// place, and configure(0.1) stores the same value again because the test is &gt;=.
  /// </summary>
  public void configure(Double scanRate)
  {
    // The scan rate can only grow here, never below the current value (0.05 s by default). The
    // ScanRate setter has no such limit.
    if (scanRate >= _scanRate) { _scanRate = scanRate; }
  }
  

  
  // The function set for the scanrate
  public Double ScanRate
  {
    get { return _scanRate; }
    // Unlike configure, this setter takes any value, including zero or a negative number, so it is
    // the only way to lower the rate, for example from 0.1 back to 0.05.
    set { _scanRate = value;}
  }
  
  /// <summary>
  /// Only a shared lock object. No accessor in this class takes it, so callers must lock around
  /// list access themselves.
  /// </summary>
  public Object Lock 
  {
    get {return _thisLock;}
    // Swapping the object only affects code that reads Lock afterwards: a thread that locked the
    // old object does not exclude a thread that locks the new one.
    set { _thisLock = value;}
  }
   #region Accessors
  
  #region MotionSystem2D
  
  /// <summary>
  /// The getter hands out the live list, not a copy, so Add, Remove or Clear on the returned list
  /// change what MotionSystem2DCount, GetMotionSystem2D and SetMotionSystem2D see.
  /// </summary>
  public List<SixDOF> MotionSystem2D
  {
    get { return _motionSystem2D; }
    // The setter swaps in the caller's list itself, so later changes on either side are visible to
    // both.
    set { _motionSystem2D = value; }
  }
  /// <summary>
  /// Each channel comes as a list property plus Count, Get and Set by index. Get and Set throw
  /// ArgumentOutOfRangeException if the index is not below Count, and Set only replaces an existing
  /// entry, so lists must be filled first, through the property, before Set is used.
  /// </summary>
  public int MotionSystem2DCount()
  { return _motionSystem2D.Count; }
  
  public SixDOF GetMotionSystem2D(int element)
  { return _motionSystem2D[element]; }

  /// <summary>
  /// With three entries, SetMotionSystem2D(2, x) overwrites the last one, but SetMotionSystem2D(3,
  /// x) throws; to grow the channel, add through the property instead, as in MotionSystem2D.Add(x).
  /// </summary>
  public void SetMotionSystem2D(int element, SixDOF motion2D)
  { _motionSystem2D[element] = motion2D; }
  
  #endregion
  
  #region RobotPosition2D
  
  /// <summary>
  /// This channel holds SixDOF entries like MotionSystem2D but lives in its own list, and nothing
  /// here keeps the two lists' counts or indices in step.
  /// </summary>
  public List<SixDOF> RobotPosition2D
  {
    get {return _robotPosition2D;}
    set {_robotPosition2D = value;}
  } 
  public int RobotPosition2DCount()
  { return _robotPosition2D.Count; }

  public SixDOF GetRobotPosition2D(int element)
  { return _robotPosition2D[element]; }

  public void SetRobotPosition2D(int element, SixDOF position2D)
  { _robotPosition2D[element] = position2D; }
  
  #endregion
  
  
  #region Bumper
  
  /// <summary>
  /// If a setter such as this one is given null, every later Count, Get or Set call on that channel
  /// throws NullReferenceException, because the methods index the stored field directly.
  /// </summary>
  public List<CBool> Bumper
  {
    get {return _bumper;}
    set {_bumper = value;}
  } 
  public int BumperCount()
  { return _bumper.Count; }
  
  public CBool GetBumper(int element)
  { return _bumper[element]; }

  public void SetBumper(int element, CBool bumper)
  { _bumper[element] = bumper; }
  
  #endregion
  
  #region CleanSystem
  
  public List<CBool> CleanSystem
  {
    get {return _cleanSystem;}
    set {_cleanSystem = value;}
  } 
  public int CleanSystemCount()
  { return _cleanSystem.Count; }

  public CBool GetCleanSystem(int element)
  { return _cleanSystem[element]; }

  public void SetCleanSystem(int element, CBool clean)
  { _cleanSystem[element] = clean; }
  
  #endregion
  
  #region Buttons
  
  public List<CBool> Buttons
  {
    get {return _buttons;}
    set {_buttons = value;}
  } 
  
  public int ButtonsCount()
  { return _buttons.Count; }
  
  public CBool GetButtons(int element)
  { return _buttons[element]; }

  public void SetButtons(int element, CBool button)
  { _buttons[element] = button; }
  
  #endregion
  
  #region LED
  
  public List<CBool> LED
  {
    get {return _led;}
    set {_led = value;}
  } 
  
  public int LEDCount()
  { return _led.Count; }
  
  public CBool GetLED(int element)
  { return _led[element]; }

  public void SetLED(int element, CBool led)
  { _led[element] = led; }
  
  #endregion
  
  #region Remote
  
  /// <summary>
  /// Remote is the only channel in the digital group whose entries are CInt rather than CBool, so
  /// code that walks the digital channels together must handle its type apart.
  /// </summary>
  public List<CInt> Remote
  {
    get {return _remote;}
    set {_remote = value;}
  } 
  
  public int RemoteCount()
  { return _remote.Count; }
  
  public CInt GetRemote(int element)
  { return _remote[element]; }

  public void SetRemote(int element, CInt remote)
  { _remote[element] = remote; }
  
  #endregion
  
  #region CliffSensors
  
  public List<CBool> CliffSensors
  {
    get {return _cliffSensors;}
    set {_cliffSensors = value;}
  } 
  
  public int CliffSensorsCount()
  { return _cliffSensors.Count; }
  
  public CBool GetCliffSensors(int element)
  { return _cliffSensors[element]; }

  public void SetCliffSensors(int element, CBool cliff)
  { _cliffSensors[element] = cliff; }
  
  #endregion
  
  #region WheelDrops
  
  public List<CBool> WheelDrops
  {
    get {return _wheelDrops;}
    set {_wheelDrops = value;}
  } 
  
  public int WheelDropsCount()
  { return _wheelDrops.Count; }
  
  public CBool GetWheelDrops(int element)
  { return _wheelDrops[element]; }

  public void SetWheelDrops(int element, CBool wheel)
  { _wheelDrops[element] = wheel; }
  
  #endregion
  
  #region WallDI
  
  public List<CBool> WallDI
  {
    get {return _wallDI;}
    set {_wallDI = value;}
  } 
  
  public int WallDICount()
  { return _wallDI.Count; }
  
  public CBool GetWallDI(int element)
  { return _wallDI[element]; }

  public void SetWallDI(int element, CBool wall)
  { _wallDI[element] = wall; }
  
  #endregion
  
  #region Data_Ready_From_simulator
  
   #region LaserData ---------------------------------------------
    
  /// <summary>
  /// LaserScannerCount counts RangeData entries in the list, not anything held inside a single
  /// entry, so one entry's contents must be read through GetLaserScanner.
  /// </summary>
  public List<RangeData> LaserScanner
  {
    get {return _laserScanner;}
    set {_laserScanner = value;}
  } 
  
  public int LaserScannerCount()
  { return _laserScanner.Count; }
  
  public RangeData GetLaserScanner(int element)
  { return _laserScanner[element]; }

  public void SetLaserScanner(int element, RangeData laser)
  { _laserScanner[element] = laser; }
  
  #endregion ----------------------------------------------------
  
  #region IRSensor
  
  public List<CDouble> IRSensor
  {
    get {return _irSensor;}
    set {_irSensor = value;}
  } 
  
  public int IRSensorCount()
  { return _irSensor.Count; }
  
  public CDouble GetIRSensor(int element)
  { return _irSensor[element]; }

  public void SetIRSensor(int element, CDouble ir)
  { _irSensor[element] = ir; }
  
  #endregion
  
  #region SonarSensor
  
  public List<CDouble> SonarSensor
  {
    get {return _sonarSensor;}
    set {_sonarSensor = value;}
  } 
  
  public int SonarSensorCount()
  { return _sonarSensor.Count; }
  
  public CDouble GetSonarSensor(int element)
  { return _sonarSensor[element]; }

  public void SetSonarSensor(int element, CDouble sonar)
  { _sonarSensor[element] = sonar; }
  
  #endregion
  
  #region GPS
  
  /// <summary>
  /// GPS readings use the same SixDOF type as the motion and position channels but are kept in a
  /// separate list with its own count.
  /// </summary>
  public List<SixDOF> GPSSensor
  {
    get {return _gpsSensor;}
    set {_gpsSensor = value;}
  } 
  
  public int GPSSensorCount()
  { return _gpsSensor.Count; }
  
  public SixDOF GetGPSSensor(int element)
  { return _gpsSensor[element]; }

  public void SetGPSSensor(int element, SixDOF gps)
  { _gpsSensor[element] = gps; }
  
  #endregion
  
  #region Velocity
   
  public List<CDouble> VelocitySensor
  {
    get {return _velocitySensor;}
    set {_velocitySensor = value;}
  } 
  
  public int VelocitySensorCount()
  { return _velocitySensor.Count; }
  
  public CDouble GetVelocitySensor(int element)
  { return _velocitySensor[element]; }

  public void SetVelocitySensor(int element, CDouble velocity)
  { _velocitySensor[element] = velocity; }
  
  #endregion
  
  #region CameraSensor
  
  /// <summary>
  /// Camera and TeleOp both hold CIntArray entries in separate lists, and no length or shape of an
  /// entry is checked on Get or Set.
  /// </summary>
  public List<CIntArray> Camera
  {
    get {return _camera;}
    set {_camera = value;}
  } 
  
  public int CameraCount()
  { return _camera.Count; }
  
  public CIntArray GetCamera(int element)
  { return _camera[element]; }

  public void SetCamera(int element, CIntArray cameraData)
  { _camera[element] = cameraData; }
  
  #endregion
  
  #region IMU
   
  /// <summary>
  /// GetIMUSensor returns the stored IMUClass object itself, so setting Velocity or Acceleration on
  /// the result changes the entry held in this list.
  /// </summary>
  public List<IMUClass> IMUSensor
  {
    get {return _IMUSensor;}
    set {_IMUSensor = value;}
  } 
  
  public int IMUSensorCount()
  { return _IMUSensor.Count; }
  
  public IMUClass GetIMUSensor(int element)
  { return _IMUSensor[element]; }

  public void SetIMUSensor(int element, IMUClass imu)
  { _IMUSensor[element] = imu; }
  
  #endregion
  
  #region TeleOpg
  
  public List<CIntArray> TeleOp
  {
    get {return _teleOp;}
    set {_teleOp = value;}
  } 
  
  public int TeleOpCount()
  { return _teleOp.Count; }
  
  public CIntArray GetTeleOp(int element)
  { return _teleOp[element]; }

  public void SetTeleOp(int element, CIntArray teleOp)
  { _teleOp[element] = teleOp; }
  
  #endregion
  #endregion
  
  #region Beeper
  
  /// <summary>
  /// The beeper is handled exactly like the sensor channels: reading and writing go through the
  /// same list and methods.
  /// </summary>
  public List<CBool> Beeper
  {
    get {return _beeper;}
    set {_beeper = value;}
  } 
  
  public int BeeperCount()
  { return _beeper.Count; }
  
  public CBool GetBeeper(int element)
  { return _beeper[element]; }

  public void SetBeeper(int element, CBool digital)
  { _beeper[element] = digital; }
  
  #endregion
  
  #region CompassSensor
  
  public List<CDouble> CompassSensor
  {
    get {return _compassSensor;}
    set {_compassSensor = value;}
  } 
  
  public int CompassSensorCount()
  { return _compassSensor.Count; }
  
  public CDouble GetCompassSensor(int element)
  { return _compassSensor[element]; }

  public void SetCompassSensor(int element, CDouble compass)
  { _compassSensor[element] = compass; }
  
  #endregion
  
  #region LightSensor
  
  public List<CDouble> LightSensor
  {
    get {return _lightSensor;}
    set {_lightSensor = value;}
  } 
  
  public int LightSensorCount()
  { return _lightSensor.Count; }
  
  public CDouble GetLightSensor(int element)
  { return _lightSensor[element]; }

  public void SetLightSensor(int element, CDouble light)
  { _lightSensor[element] = light; }
  
  #endregion
  
  #region AnalogInput
  
  public List<CDouble> AnalogInput
  {
    get {return _analogInput;}
    set {_analogInput = value;}
  } 
  
  public int AnalogInputCount()
  { return _analogInput.Count; }
  
  public CDouble GetAnalogInput(int element)
  { return _analogInput[element]; }

  public void SetAnalogInput(int element, CDouble analog)
  { _analogInput[element] = analog; }
  
  #endregion
  
  #region AnalogOutput
  
  /// <summary>
  /// Output channels are held and accessed exactly like inputs: this class makes no distinction
  /// between values the simulator produces and values sent to it.
  /// </summary>
  public List<CDouble> AnalogOutput
  {
    get {return _analogOutput;}
    set {_analogOutput = value;}
  } 
  
  public int AnalogOutputCount()
  { return _analogOutput.Count; }
  
  public CDouble GetAnalogOutput(int element)
  { return _analogOutput[element]; }

  public void SetAnalogOutput(int element, CDouble analog)
  { _analogOutput[element] = analog; }
  
  #endregion
  
  #region IRRange
  
  public List<CDouble> IRRange
  {
    get {return _irRange;}
    set {_irRange = value;}
  } 
  
  public int IRRangeCount()
  { return _irRange.Count; }
  
  public CDouble GetIRRange(int element)
  { return _irRange[element]; }

  public void SetIRRange(int element, CDouble range)
  { _irRange[element] = range; }
  #endregion
  
  
  #endregion
  
  #region Name
  
  /// <summary>
  /// This overrides the Robot base member. It starts as "NewRobot" and the setter stores whatever
  /// it is given, null included.
  /// </summary>
  public override String Name
  {
    get { return _name; }
    set { _name = value; }
  }
  #endregion
  
} // End Class

// Internal device class; by reference across domains, as the simulator hands its readings to the program
public class IMUClass : MarshalByRefObject
{
  /// <summary>
  /// Both parts start as fresh SixDOF instances, so Velocity and Acceleration are never null unless
  /// they are set to null.
  /// </summary>
  private SixDOF velocity;
  private SixDOF acceleration;

  public IMUClass()
  {
      velocity = new SixDOF();
      acceleration = new SixDOF();
  }

  /// <summary>
  /// The setters store the given SixDOF reference, so two IMUClass objects given the same instance
  /// share it, and a change made through one shows in the other.
  /// </summary>
  public SixDOF Acceleration
  {
      get { return acceleration; }
      set { acceleration = value; }
  }

  /// <summary>
  /// Velocity and Acceleration are independent: setting one never touches the other, and neither is
  /// derived from the other here.
  /// </summary>
  public SixDOF Velocity
  {
      get { return velocity; }
      set { velocity = value; }
  }
}

} // End namespace
