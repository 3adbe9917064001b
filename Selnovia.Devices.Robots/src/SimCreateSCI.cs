/*
 * Simulates a serial-commanded robot base and a set of sensor slot modules on top of a shared Sim
 * object. SimCreateSCI reads five-byte command frames from a socket-backed serial port. It turns
 * drive, LED and power-down commands into values in the Sim's motion and LED lists, and answers
 * sensor requests with bytes built from the Sim's bumper, wheel-drop, cliff, wall, button and
 * position lists. Each remaining class adds one entry to a Sim list in its constructor; on
 * activate, once the scan interval has passed, it copies its configured entry to output 0 (the
 * light sensor only for readings in its accepted range) and a probability to output 1.
 * SimRobotPosition2D also folds each position delta into four resettable running totals. Modules
 * are linked only through positions in the Sim lists, so the order in which modules are
 * constructed decides which entry an index refers to.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using Selnovia;
namespace Selnovia.Devices.Robots {
/// <summary>
/// Slot module acting as the robot end of a serial command interface: each activate call consumes
/// one command frame from the socket, then either updates the Sim or writes a reply.
/// </summary>
public class SimCreateSCI : SlotModule {
  private double _previousScanTime;
  /// <summary>
  /// Lower bound for the scan interval in seconds; configure replaces it only with a value at least
  /// this large, so 0.05 is accepted but 0.00005 is ignored.
  /// </summary>
  private double _scanRate = 0.0001;

  /// <summary>
  /// One command frame: opcode in byte 0 and four data bytes, which drive and directDrive read as
  /// two big-endian signed 16-bit values; a sensor request reads only byte 1.
  /// </summary>
  byte[] _command = new byte[5];
  /// <summary>
  /// Sensor reply buffer holding one byte per single-byte packet and two bytes, high first, per
  /// two-byte packet; each packet group is a contiguous slice of it.
  /// </summary>
  byte[] _sensorData = new byte[26];
  /// <summary>
  /// Two-byte scratch for replies to single-packet sensor requests.
  /// </summary>
  byte[] _tempData = new byte[2];
  /// <summary>
  /// Raw decoded values from the last drive or directDrive command, kept before scaling and
  /// clamping, so sensor requests 39 to 42 echo exactly what was commanded.
  /// </summary>
  int _velocityLeft;
  int _velocityRight;
  int _velocityAvg;
  int _radius;

  /// <summary>
  /// Socket-backed serial link, opened by configure with a host:port name and closed by cleanUp.
  /// </summary>
  SimSocketSerial _serialPort;
  /// <summary>
  /// Shared simulation state: the command handlers write its motion and LED lists, and send reads
  /// its sensor and position lists.
  /// </summary>
  Sim _simRobot;              
  /// <summary>
  /// Set by a START command and cleared by powerDown; while false, every opcode other than START is
  /// ignored.
  /// </summary>
  bool _SCIRun = false;

  /// <summary>
  /// Adds this module's fixed set of entries to the shared Sim lists: one position slot, one motion
  /// slot, two bumpers, three wheel drops, four cliff sensors, one wall input, four buttons, one
  /// remote flag, four LEDs and one clean-system flag. send and the command handlers address these
  /// lists by fixed indices counted from 0, so they see whatever entries hold those positions.
  /// </summary>
  public SimCreateSCI(Sim robot)
  {
    // Ticks count 100-nanosecond units, so multiplying by 1e-07 gives seconds.
    _previousScanTime = DateTime.Now.Ticks * 1e-07;
    _type = "CreateSCI";
    _simRobot = robot;

    _serialPort = new SimSocketSerial();

    _simRobot.RobotPosition2D.Add(new SixDOF());
    _simRobot.Bumper.Add(new CBool(false));
    _simRobot.Bumper.Add(new CBool(false));
    _simRobot.WheelDrops.Add(new CBool(false));
    _simRobot.WheelDrops.Add(new CBool(false));
    _simRobot.WheelDrops.Add(new CBool(false));
    _simRobot.CliffSensors.Add(new CBool(false));
    _simRobot.CliffSensors.Add(new CBool(false));
    _simRobot.CliffSensors.Add(new CBool(false));
    _simRobot.CliffSensors.Add(new CBool(false));    
    _simRobot.WallDI.Add(new CBool(false));
    _simRobot.Buttons.Add(new CBool(false));
    _simRobot.Buttons.Add(new CBool(false));
    _simRobot.Remote.Add(new CBool(false));
    _simRobot.MotionSystem2D.Add(new SixDOF());
    _simRobot.LED.Add(new CBool(false));
    _simRobot.LED.Add(new CBool(false));    
    _simRobot.Buttons.Add(new CBool(false));
    _simRobot.Buttons.Add(new CBool(false));
    _simRobot.LED.Add(new CBool(false));    
    _simRobot.LED.Add(new CBool(false));    
    _simRobot.CleanSystem.Add(new CBool(false));    
  }

  /// <summary>
  /// Handles at most one command per call. Unrecognised opcodes, unknown sensor ids, and any opcode
  /// but START before the interface is started cause no change and no reply.
  /// </summary>
  public override void activate() {
    try {
      // The socket is expected to deliver a whole 5-byte command per call; a read error or
      // timeout ends this scan.
      _serialPort.Read(_command, 0, 5);
    }
    catch {    
      return;
    }
    // START only sets the run flag and is accepted again while already running.
    if (_command[0] == (byte)Roomba.Opcodes.START) {
      _SCIRun = true;
    }
    else if ((_command[0] == (byte)Roomba.Opcodes.POWERDOWN) && _SCIRun) {
      powerDown();
    }
    else if ((_command[0] == (byte)Roomba.Opcodes.DRIVE) && _SCIRun) {
      drive();
    }
    else if ((_command[0] == (byte)Roomba.Opcodes.LEDS) && _SCIRun) {
      leds();
    }
    else if ((_command[0] == (byte)Roomba.Opcodes.SENSORS) && _SCIRun) {
      // Byte 1 selects the reply: 0 to 3 send a packet group built by send, the other listed ids
      // return fixed zeros or the last raw drive values, and unlisted ids get no reply.
      if (_command[1] == 0) 
        send(0);
      else if (_command[1] == 1) 
        send(1);
      else if (_command[1] == 2) 
        send(2);
      else if (_command[1] == 3) 
        send(3);
      else if (_command[1] == 27 || _command[1] == 28 || _command[1] == 29 || 
               _command[1] == 30 || _command[1] == 31 || _command[1] == 33) {
        // These ids answer with two zero bytes.
        _tempData[1] = 0;
        _tempData[0] = 0;
        _serialPort.Write(_tempData, 0, 2);
      } 
      else if (_command[1] == 39) {
        // Two-byte replies go high byte first; a _velocityAvg of -200 is 0xFF38, written as 0xFF
        // then 0x38.
        _tempData[0] = (byte)((_velocityAvg >> 8) & 0xFF);
        _tempData[1] = (byte)(_velocityAvg & 0xFF);        
        _serialPort.Write(_tempData, 0, 2);
      }
      else if (_command[1] == 40) {
        _tempData[0] = (byte)((_radius >> 8) & 0xFF); 
        _tempData[1] = (byte)(_radius & 0xFF);      
        _serialPort.Write(_tempData, 0, 2);
      }
      else if (_command[1] == 41) {
        _tempData[0] = (byte)((_velocityRight >> 8) & 0xFF); 
        _tempData[1] = (byte)(_velocityRight & 0xFF);      
        _serialPort.Write(_tempData, 0, 2);
      }
      else if (_command[1] == 42) {
        _tempData[0] = (byte)((_velocityLeft >> 8) & 0xFF); 
        _tempData[1] = (byte)(_velocityLeft & 0xFF);      
        _serialPort.Write(_tempData, 0, 2);
      }
      else if (_command[1] == 32 || _command[1] == 34 || _command[1] == 35 ||
               _command[1] == 36 || _command[1] == 37 || _command[1] == 38) {
        // These ids answer with a single zero byte; only the first byte of the scratch is sent.
        _tempData[1] = 0;
        _tempData[0] = 0;
        _serialPort.Write(_tempData, 0, 1);
      } 
    }
    else if ((_command[0] == 145) && _SCIRun) {
      directDrive();
    }
  }

  public override void cleanUp() {
    _serialPort.Close();
  }

  public void configure(double scanRate, 
                        string address,
                        int port,
                        int sensorNumber,
                        int ID) 
  {
    if (scanRate >= _scanRate) _scanRate = scanRate;

    _ID = ID;
    // The port name is the address and port joined by a colon, for example "localhost:9000", and
    // the port is opened immediately.
    _serialPort.PortName = address + ":" + port.ToString();
    _serialPort.Open();
  }


  /// <summary>
  /// Stops the interface so later commands wait for another START. It zeroes the commanded motion,
  /// LED[0], LED[1] and the clean-system flag; LED[2] and LED[3] keep their values.
  /// </summary>
  void powerDown() {
    _SCIRun = false;
    _simRobot.MotionSystem2D[0].X = 0.0;
    _simRobot.MotionSystem2D[0].Y = 0.0;
    _simRobot.MotionSystem2D[0].Yaw = 0.0;
    _simRobot.LED[0].Data = false;
    _simRobot.LED[1].Data = false;
    _simRobot.CleanSystem[0].Data = false;
  }

  #region drive
  /// <summary>
  /// Drive the robot.
  /// </summary>
  void drive() {
    double vel=0.0;
    double radius=0.0;
    double relYaw=0.0;
    int temp=0;

    // Bytes 1-2 form a signed big-endian value: casting the high byte to sbyte carries the sign,
    // the shift moves it up, and the low byte is added unsigned. For example, 0xFF, 0x38 gives
    // -256 + 56 = -200, so vel becomes -0.2 after dividing by 1000.
    temp = (sbyte)_command[1];
    temp <<= 8;
    temp += _command[2];
    _velocityAvg = temp;
    vel = temp / 1000.0;
    // Speed is clamped to -0.5..0.5 only after the raw value is stored, so a commanded 700 leaves
    // _velocityAvg at 700 but sets vel to 0.5.
    vel = Math.Min(0.5, vel);
    vel = Math.Max(-0.5, vel);
    temp = (sbyte)_command[3];
    temp <<= 8;
    temp += _command[4];
    _radius = temp;

    // Radius values 1 and -1 select pure rotation: forward speed is dropped and yaw is
    // proportional to speed. With vel 0.2, radius 1 gives 200 / 258 * 2, about 1.55, and radius -1
    // gives about -1.55.
    if (temp == 1) {
      relYaw = 1000.0 * vel / 258.0 * 2.0;
      vel = 0.0;
    }
    else if (temp == -1) {
      relYaw = -1000.0 * vel / 258.0 * 2.0;
      vel = 0.0;
    }
    else {
      // A raw radius of -32768 becomes zero, and so does a raw 0; either way the check below gives
      // no yaw and straight motion at vel.
      if (temp == -32768) {
        radius = 0.0;
      }
      else {
        radius = temp / 1000.0;
      } 
      // Radius is clamped to -2..2 and yaw is speed over radius. With vel 0.3, a raw radius of 500
      // gives 0.3 / 0.5 = 0.6, and a raw 5000 is clamped to 2, giving 0.15.
      radius = Math.Min(2.0, radius);
      radius = Math.Max(-2.0, radius); 
      if (radius != 0)
        relYaw = vel / radius;
      else 
        relYaw = 0.0; 
    }
    // The motion slot holds speed split along the yaw direction plus the yaw itself. With vel 0.3
    // and yaw 0.6, X is about 0.248 and Y about 0.169; pure rotation gives X and Y of 0.
    _simRobot.MotionSystem2D[0].X = vel * Math.Cos(relYaw);
    _simRobot.MotionSystem2D[0].Y = vel * Math.Sin(relYaw);
    _simRobot.MotionSystem2D[0].Yaw = relYaw; 
  }
  #endregion drive

  #region directdrive
  /// <summary>
  /// Direct drive the robot.
  /// </summary>
  void directDrive() {
    double vel=0.0, velr=0.0;
    double vell=0.0, velTheta=0.0;
    int temp=0;

    // Uses the same signed big-endian decode as drive. Each wheel value is stored raw, then
    // divided by 1000 and clamped to -0.5..0.5.
    temp = (sbyte)_command[1];
    temp <<= 8;
    temp += _command[2];
    _velocityRight = temp;
    velr = temp / 1000.0;
    velr = Math.Min(0.5, velr);
    velr = Math.Max(-0.5, velr);

    temp = (sbyte)_command[3];
    temp <<= 8;
    temp += _command[4];
    _velocityLeft = temp;
    vell = temp / 1000.0;
    vell = Math.Min(0.5, vell);
    vell = Math.Max(-0.5, vell);

    // Forward speed is the mean of the two wheels and yaw is their difference over 0.258. Right
    // 0.3 and left 0.1 give vel 0.2 and yaw 0.2 / 0.258, about 0.775; equal wheels give yaw 0.
    vel = (velr + vell) / 2.0;
    velTheta = (velr - vell)/ 0.258;

    _simRobot.MotionSystem2D[0].X = vel * Math.Cos(velTheta);
    _simRobot.MotionSystem2D[0].Y = vel * Math.Sin(velTheta);
    _simRobot.MotionSystem2D[0].Yaw = velTheta; 
  }
  #endregion directdrive

  #region leds
  /// <summary>
  /// Changes the state of the LEDs
  /// </summary>
  void leds() {
    int temp=0;

    // Only two bits of byte 1 are used: 0x02 sets LED[0] and 0x08 sets LED[1]. So 0x0A turns both
    // on and 0x05 turns both off.
    temp = _command[1];
    _simRobot.LED[0].Data = ((temp & 0x02) != 0x00);
    _simRobot.LED[1].Data = ((temp & 0x08) != 0x00);
  }
  #endregion leds

  #region send 
  /// <summary>
  /// This function sends data according to the packet group requested.
  /// </summary>
  /// <param name="packetGroup">0,1,2,3 for corresponding Packet group</param> 
  void send(int packetGroup) {
    // Rebuilds the whole reply buffer on every call, then writes the slice for the requested
    // group: group 0 all 26 bytes, group 1 bytes 0-9, group 2 bytes 10-15 and group 3 bytes 16-25.
    // Any other group number builds the buffer but writes nothing.
    int i = 0;    

    // Packet group 0
    i = 0;
    // Each set flag adds its own bit: WheelDrops[0..2] add 16, 8 and 4, Bumper[0] adds 2 and
    // Bumper[1] adds 1. Bumper[0] and WheelDrops[2] together give 6.
    if (!(bool)_simRobot.WheelDrops[0]) i += 0; else i += 16; 
    if (!(bool)_simRobot.WheelDrops[1]) i += 0; else i += 8; 
    if (!(bool)_simRobot.WheelDrops[2]) i += 0; else i += 4; 
    if (!(bool)_simRobot.Bumper[0]) i += 0; else i += 2; 
    if (!(bool)_simRobot.Bumper[1]) i += 0; else i += 1; 
    _sensorData[0] = (byte)i;                                 // Packet 7

    // wall 
    i = 0;
    // The wall byte and each cliff byte are 1 when the matching Sim flag is set, else 0.
    if (!(bool)_simRobot.WallDI[0]) i += 0; else i += 1; 
    _sensorData[1] = (byte)i;                                 // Packet 8

    // Cliff Left 
    i = 0;
    if (!(bool)_simRobot.CliffSensors[0]) i += 0; else i += 1; 
    _sensorData[2] = (byte)i;                                 // Packet 9

    // Cliff Front Left
    i = 0;
    if (!(bool)_simRobot.CliffSensors[1]) i += 0; else i += 1; 
    _sensorData[3] = (byte)i;                                 // Packet 10

    // Cliff Front Right
    i = 0;
    if (!(bool)_simRobot.CliffSensors[2]) i += 0; else i += 1; 
    _sensorData[4] = (byte)i;                                  // Packet 11

    // Cliff Right
    i = 0;
    if (!(bool)_simRobot.CliffSensors[3]) i += 0; else i += 1; 
    _sensorData[5] = (byte)i;                                  // Packet 12

    // Dirt Detect
    _sensorData[6] = 0x0;                                      // Packet 13

    // Omni vitual wall detect
    _sensorData[7] = 0x0;                                      // Packet 14

    // Home base
    _sensorData[8] = 0x0;                                      // Packet 15

    // Fwd wall detect
    _sensorData[9] = 0x0;                                      // Packet 16

    // remote control signal
    _sensorData[10] = 0xFF;                                    // Packet 17

    // Buttons
    i = 0;
    // Buttons[0] adds 1 and Buttons[1] adds 4; the other two button entries added by the
    // constructor are not reported.
    if (!(bool)_simRobot.Buttons[0]) i += 0; else i += 1; 
    if (!(bool)_simRobot.Buttons[1]) i += 0; else i += 4; 
    _sensorData[11] = (byte)i;                                 // Packet 18

    // Distance and angle are recomputed only for groups 0 and 2, the only slices that include
    // bytes 12-15. Groups 1 and 3 leave those bytes and the position slot unchanged.
    if ((packetGroup == 0) || (packetGroup == 2)) {
      // Distance 
      double yaw=0.0;
      double x=0.0;
      double y=0.0;

      // The read and the clear happen together under the Sim lock, so each request reports only
      // the movement added to slot 0 since it was last cleared.
      lock(_simRobot.Lock) {
        yaw = _simRobot.RobotPosition2D[0].Yaw;
        x = _simRobot.RobotPosition2D[0].X;
        y = _simRobot.RobotPosition2D[0].Y;
        _simRobot.RobotPosition2D[0].clear();
      }
      // Distance is the length of the displacement times 1000, signed by X, stored high byte
      // first. x -0.03 and y 0.04 give -50, written as 0xFF, 0xCE.
      i = (int)(Math.Sign(x) * Math.Sqrt(x*x+y*y) * 1000.0);
      _sensorData[12] = (byte)(i >> 8);      
      _sensorData[13] = (byte)(i);                          // Packet 19

      // Angle
      i = (int)(yaw * 180.0 / Math.PI);
      // Angle is the yaw converted from radians to degrees and truncated toward zero; 0.5 becomes
      // 28.6 and is sent as 28.
      _sensorData[14] = (byte)(i >> 8);   
      _sensorData[15] = (byte)(i);                          // Packet 20
    }

    // charging state
    _sensorData[16] = 0x0;                                  // Packet 21
  
    // voltage 1    
    i = 14000;
    // Battery and charge fields are fixed constants, not read from the Sim, sent high byte first;
    // 14000 becomes 0x36, 0xB0.
    _sensorData[17] = (byte)(i >> 8);     
    _sensorData[18] = (byte)(i);                            // Packet 22

    // current 1
    i = 900;
    _sensorData[19] = (byte)(i >> 8);
    _sensorData[20] = (byte)(i);                            // Packet 23

    // Temperature 1
    _sensorData[21] = 19;                                   // Packet 24

    // charge
    i = 4000;
    _sensorData[22] = (byte)(i >> 8);    
    _sensorData[23] = (byte)(i );                           // Packet 25

    // capacity
    i = 4000;
    _sensorData[24] = (byte)((i >> 8));
    _sensorData[25] = (byte)(i);                             // Packet 26

    if (packetGroup == 0) {
      try {
        // Write failures are printed to the console and not rethrown, so a broken link does not
        // stop later scans. Each group below follows the same pattern.
        _serialPort.Write(_sensorData, 0, 26);
      }
      catch {
        Console.WriteLine(" Serial Write error:: Serial Port not communicating");
      }
    }
    else if (packetGroup == 1) {
      try {
        _serialPort.Write(_sensorData, 0, 10);
      }
      catch {
        Console.WriteLine(" Serial Write error:: Serial Port not communicating");
      }
    }  
    else if (packetGroup == 2) {
      try {
        _serialPort.Write(_sensorData, 10, 6);
      }
      catch {
        Console.WriteLine(" Serial Write error:: Serial Port not communicating");
      }
    }
    else if (packetGroup == 3) {
      try {      
        _serialPort.Write(_sensorData, 16, 10);
      }
      catch {
        Console.WriteLine(" Serial Write error:: Serial Port not communicating");
      }
    }
  }
  #endregion send 
}
/// <summary>
/// Slot module that publishes each scan's position change from one Sim RobotPosition2D entry. It
/// keeps four running totals of those changes, each cleared through its own input.
/// </summary>
public class SimRobotPosition2D : SlotModule 
{
  private double _previousScanTime;
  private double _scanRate = 0.1;
  private int _sensorNumber;
  private bool _reset;
  private string _debugText;

  /// <summary>
  /// Delta read from the Sim this scan; it is the source for all four totals.
  /// </summary>
  SixDOF _positionData = new SixDOF();
  /// <summary>
  /// Running totals, each in its own frame: X and Y grow by the delta rotated through the total's
  /// current yaw, and yaw grows by the delta's yaw.
  /// </summary>
  SixDOF _accumPosData1 = new SixDOF();
  SixDOF _accumPosData2 = new SixDOF();
  SixDOF _accumPosData3 = new SixDOF();
  SixDOF _accumPosData4 = new SixDOF();

  Sim _simRobot;
  object data;
  /// <summary>
  /// Probability published on output 1. It starts at 100 and keeps its last value until input 0
  /// supplies a new one.
  /// </summary>
  CDouble _prob = 100;
  public SimRobotPosition2D(Sim robot)
  {
    _previousScanTime = DateTime.Now.Ticks * 1e-07;
    _type = "RobotPosition2D";
    _simRobot = robot;
    // The Sim's scan rate becomes the starting interval, which configure can only raise.
    _scanRate = _simRobot.ScanRate;

    // Output indices 0 to 6 and input indices 0 to 4 are positional; activate addresses them by
    // these numbers, so the order of these calls fixes their meaning.
    addOutput();  // Position data 
    addOutput();  // Probability 
    addOutput();  // acumulating position (no reset override) 1
    addOutput();  // acumulating position (not reset override) 2
    addOutput();  // acumulating position (not reset override) 3
    addOutput();  // acumulating position (not reset override) 4
    addOutput();  // debug 

    addInput();   // Probability
    addInput();   // reset 1 
    addInput();   // reset 2
    addInput();   // reset 3 
    addInput();   // reset 4 
    // Adds a fresh position slot, but configure chooses which slot is read, and that need not be
    // this one.
    _simRobot.RobotPosition2D.Add(new SixDOF());
  }

  public override void activate() {
    // Elapsed seconds since the last processed scan; the debug output shows it even when this call
    // is throttled.
    _scratch = "timeLapse " + Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-07);

    // Math.Abs counts time from a clock that moved backwards as elapsed time too.
    if (Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-07) >= _scanRate) {
      _previousScanTime = DateTime.Now.Ticks * 1e-07;
      // The probability input is optional; when it is unconnected or returns null, _prob keeps its
      // previous value.
      if (_input[0] != null) {
        lock(_input[0].Lock) {
          data = readInputNoLock(0,true) ;
          if (data != null) {
            _prob = ((CVar)data).ToDouble();
          }
        }
      }
      // The slot is copied and then cleared while the Sim lock is held, so each delta is consumed
      // once; the next scan sees only movement added after this clear.
      lock(_simRobot.Lock) {
        lock(_output[0].Lock) {
          _positionData.copyFrom(_simRobot.RobotPosition2D[_sensorNumber]);
          _output[0].setData(_positionData);
        }
        _simRobot.RobotPosition2D[_sensorNumber].clear();
        _output[1].setData(_prob);
      }
      // Resets are applied before adding this scan's delta, so on a reset cycle the total equals
      // just this delta. Each total turns the delta by its own heading before adding it.
      if (readInput(ref _reset,1,false) && _reset) {
        _accumPosData1.clear();
      }
      if (readInput(ref _reset,2,false) && _reset) {
        _accumPosData2.clear();
      }
      if (readInput(ref _reset,3,false) && _reset) {
        _accumPosData3.clear();
      }
      if (readInput(ref _reset,4,false) && _reset) {
        _accumPosData4.clear();
      }
      lock(_output[2].Lock) {
        // Worked rotation: with a total yaw of π/2 and a delta of X 1, Y 0, the total gains X 0
        // and Y 1. Forward motion in the delta's frame therefore appears along the total's Y axis.
        _accumPosData1.X += Math.Cos(_accumPosData1.Yaw) * _positionData.X - Math.Sin(_accumPosData1.Yaw) * _positionData.Y;
        _accumPosData1.Y += Math.Sin(_accumPosData1.Yaw) * _positionData.X + Math.Cos(_accumPosData1.Yaw) * _positionData.Y;
        _accumPosData1.Yaw += _positionData.Yaw;
        _output[2].setData(_accumPosData1);
      }
      lock(_output[3].Lock) {
        _accumPosData2.X += Math.Cos(_accumPosData2.Yaw) * _positionData.X - Math.Sin(_accumPosData2.Yaw) * _positionData.Y;
        _accumPosData2.Y += Math.Sin(_accumPosData2.Yaw) * _positionData.X + Math.Cos(_accumPosData2.Yaw) * _positionData.Y;
        _accumPosData2.Yaw += _positionData.Yaw;
        _output[3].setData(_accumPosData2);
      }
      lock(_output[4].Lock) {
        _accumPosData3.X += Math.Cos(_accumPosData3.Yaw) * _positionData.X - Math.Sin(_accumPosData3.Yaw) * _positionData.Y;
        _accumPosData3.Y += Math.Sin(_accumPosData3.Yaw) * _positionData.X + Math.Cos(_accumPosData3.Yaw) * _positionData.Y;
        _accumPosData3.Yaw += _positionData.Yaw;
        _output[4].setData(_accumPosData3);
      }
      lock(_output[5].Lock) {
        _accumPosData4.X += Math.Cos(_accumPosData4.Yaw) * _positionData.X - Math.Sin(_accumPosData4.Yaw) * _positionData.Y;
        _accumPosData4.Y += Math.Sin(_accumPosData4.Yaw) * _positionData.X + Math.Cos(_accumPosData4.Yaw) * _positionData.Y;
        _accumPosData4.Yaw += _positionData.Yaw;
        _output[5].setData(_accumPosData4);
      }
    }
    // Runs on every call, outside the scan check, so the debug output keeps the elapsed-time text
    // current.
    setDebugText(ref _debugText, 6, _scratch);
  }

  public override void cleanUp() {
  }

  public void configure(double scanRate,
                        int sensorNumber,
                        int ID) 
  {
    if (scanRate >= _scanRate) _scanRate = scanRate;
    // A sensorNumber outside 0..Count-1 is replaced by slot 0 instead of being stored.
    if (sensorNumber >= 0 && sensorNumber < _simRobot.RobotPosition2D.Count)
      _sensorNumber = sensorNumber;
    else
      _sensorNumber = 0;

    _ID = ID;
  }
}  // End of SimRobotPosition2D


/// <summary>
/// Slot module that mirrors one Sim bumper flag onto output 0 at the scan rate, with the
/// probability on output 1.
/// </summary>
public class SimBumperSensor : SlotModule 
{
  private double _previousScanTime;
  private double _scanRate = 0.1;
  private int _sensorNumber;
  private string _debugText;

  CBool _bumperData = false;

  Sim _simRobot;
  object data;
  CDouble _prob = 100;
  CDouble _zeroProb = 0;
  public SimBumperSensor(Sim robot)
  {
    _previousScanTime = DateTime.Now.Ticks * 1e-07;
    _type = "ContactSensor";
    _simRobot = robot;
    _scanRate = _simRobot.ScanRate;

    addOutput();  // Sensor data 
    addOutput();  // Probability 
    addOutput();  // debug 

    addInput();   // Probability
    _simRobot.Bumper.Add(new CBool(false));
  }

  public override void activate() {
    // Runs only once the elapsed time reaches _scanRate; between scans, both outputs keep their
    // last values.
    if (Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-07) >= _scanRate) {
      _previousScanTime = DateTime.Now.Ticks * 1e-07;
      if (_input[0] != null) {
        lock(_input[0].Lock) {
          data = readInputNoLock(0,true) ;
          if (data != null) {
            _prob = ((CVar)data).ToDouble();
          }
        }
      }
      lock(_output[0].Lock) {
        // The flag is read and published under output 0's lock, so readers that take that lock see
        // the copy and the published value change together.
        _bumperData = _simRobot.Bumper[_sensorNumber].Data;
        _output[0].setData(_bumperData);
      }
      _output[1].setData(_prob);
      setDebugText(ref _debugText, 2, "");
    }
  }

  public override void cleanUp() {
  }

  public void configure(double scanRate,
                        int sensorNumber,
                        int ID) 
  {
    if (scanRate >= _scanRate) _scanRate = scanRate;
    if (sensorNumber >= 0 && sensorNumber < _simRobot.Bumper.Count)
      _sensorNumber = sensorNumber;
    else
      _sensorNumber = 0;

    _ID = ID;
  }
}  // End of SimBumperSensor

/// <summary>
/// Follows the bumper module's pattern over the WheelDrops list, but refreshes the debug text on
/// every call, not only on scan ticks.
/// </summary>
public class SimWheelDropSensor : SlotModule 
{
  private double _previousScanTime;
  private double _scanRate = 0.1;  
  private int _sensorNumber;
  private string _debugText;

  CBool _dropData = false;

  Sim _simRobot;
  object data;
  CDouble _prob = 100;
  CDouble _zeroProb = 0;
  public SimWheelDropSensor(Sim robot)
  {
    _previousScanTime = DateTime.Now.Ticks * 1e-07;
    _type = "ContactSensor";
    _simRobot = robot;
    _scanRate = _simRobot.ScanRate;

    addOutput();  // Sensor data 
    addOutput();  // Probability 
    addOutput();  // debug 

    addInput();   // Probability
    _simRobot.WheelDrops.Add(new CBool(false));
  }

  public override void activate() {
    if (Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-07) >= _scanRate) {
      _previousScanTime = DateTime.Now.Ticks * 1e-07;
      if (_input[0] != null) {
        lock(_input[0].Lock) {
          data = readInputNoLock(0,true) ;
          if (data != null) {
            _prob = ((CVar)data).ToDouble();
          }
        }
      }
      lock(_output[0].Lock) {
        _dropData = _simRobot.WheelDrops[_sensorNumber].Data;
        _output[0].setData(_dropData);
      }
      _output[1].setData(_prob);
    }
    setDebugText(ref _debugText, 2, "");
  }

  public override void cleanUp() {
  }

  public void configure(double scanRate,
                        int sensorNumber,
                        int ID) 
  {
    if (scanRate >= _scanRate) _scanRate = scanRate;
    if (sensorNumber >= 0 && sensorNumber < _simRobot.WheelDrops.Count)
      _sensorNumber = sensorNumber;
    else
      _sensorNumber = 0;

    _ID = ID;
  }
}  // End of SimWheelDropSensor

/// <summary>
/// Follows the same pattern over the VelocitySensor list, publishing a double instead of a flag.
/// </summary>
public class SimVelocitySensor : SlotModule 
{
  private double _previousScanTime;
  private double _scanRate = 0.1;  
  private int _sensorNumber;
  private string _debugText;

  CDouble _velocityData = 0;

  Sim _simRobot;
  object data;
  CDouble _prob = 100;
  CDouble _zeroProb = 0;
  public SimVelocitySensor(Sim robot)
  {
    _previousScanTime = DateTime.Now.Ticks * 1e-07;
    _type = "VelocitySensor";
    _simRobot = robot;
    _scanRate = _simRobot.ScanRate;

    addOutput();  // Sensor data 
    addOutput();  // Probability 
    addOutput();  // debug 

    addInput();   // Probability
    _simRobot.VelocitySensor.Add(new CDouble(0));
  }

  public override void activate() {
    if (Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-07) >= _scanRate) {
      _previousScanTime = DateTime.Now.Ticks * 1e-07;
      if (_input[0] != null) {
        lock(_input[0].Lock) {
          data = readInputNoLock(0,true) ;
          if (data != null) {
            _prob = ((CVar)data).ToDouble();
          }
        }
      }
      lock(_output[0].Lock) {
        _velocityData = _simRobot.VelocitySensor[_sensorNumber].Data;
        _output[0].setData(_velocityData);
      }
      _output[1].setData(_prob);
    }
    setDebugText(ref _debugText, 2, "");
  }

  public override void cleanUp() {
  }

  public void configure(double scanRate,
                        int sensorNumber,
                        int ID) 
  {
    if (scanRate >= _scanRate) _scanRate = scanRate;
    if (sensorNumber >= 0 && sensorNumber < _simRobot.VelocitySensor.Count)
      _sensorNumber = sensorNumber;
    else
      _sensorNumber = 0;

    _ID = ID;
  }
}  // End of SimVelocitySensor


/// <summary>
/// Follows the same pattern over the CliffSensors list.
/// </summary>
public class SimCliffSensor : SlotModule 
{
  private double _previousScanTime;
  private double _scanRate = 0.1;  
  private int _sensorNumber;
  private string _debugText;

  CBool _cliffData = false;

  Sim _simRobot;
  object data;
  CDouble _prob = 100;
  CDouble _zeroProb = 0;
  public SimCliffSensor(Sim robot)
  {
    _previousScanTime = DateTime.Now.Ticks * 1e-07;
    _type = "ContactSensor";
    _simRobot = robot;
    _scanRate = _simRobot.ScanRate;

    addOutput();  // Sensor data 
    addOutput();  // Probability 
    addOutput();  // debug 

    addInput();   // Probability
    _simRobot.CliffSensors.Add(new CBool(false));
  }

  public override void activate() {
    if (Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-07) >= _scanRate) {
      _previousScanTime = DateTime.Now.Ticks * 1e-07;
      if (_input[0] != null) {
        lock(_input[0].Lock) {
          data = readInputNoLock(0,true) ;
          if (data != null) {
            _prob = ((CVar)data).ToDouble();
          }
        }
      }
      lock(_output[0].Lock) {
        _cliffData = _simRobot.CliffSensors[_sensorNumber].Data;
        _output[0].setData(_cliffData);
      }
      _output[1].setData(_prob);
    }
    setDebugText(ref _debugText, 2, "");
  }

  public override void cleanUp() {
  }

  public void configure(double scanRate,
                        int sensorNumber,
                        int ID) 
  {
    if (scanRate >= _scanRate) _scanRate = scanRate;
    if (sensorNumber >= 0 && sensorNumber <  _simRobot.CliffSensors.Count)
      _sensorNumber = sensorNumber;
    else
      _sensorNumber = 0;

    _ID = ID;
  }
}  // End of SimCliffSensor


/// <summary>
/// Follows the same pattern over the WallDI list; the debug text refreshes only on scan ticks.
/// </summary>
public class SimWallSensor : SlotModule 
{
  private double _previousScanTime;
  private double _scanRate = 0.1;   
  private int _sensorNumber;
  private string _debugText;

  CBool _wallData = 0;

  Sim _simRobot;
  object data;
  CDouble _prob = 100;
  CDouble _zeroProb = 0;
  public SimWallSensor(Sim robot)
  {
    _previousScanTime = DateTime.Now.Ticks * 1e-07;
    _type = "WallSensor";
    _simRobot = robot;
    _scanRate = _simRobot.ScanRate;

    addOutput();  // Sensor data 
    addOutput();  // Probability 
    addOutput();  // debug 

    addInput();   // Probability
    _simRobot.WallDI.Add(new CBool(false));
  }

  public override void activate() {
    if (Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-07) >= _scanRate) {
      _previousScanTime = DateTime.Now.Ticks * 1e-07;
      if (_input[0] != null) {
        lock(_input[0].Lock) {
          data = readInputNoLock(0,true) ;
          if (data != null) {
            _prob = ((CVar)data).ToDouble();
          }
        }
      }
      lock(_output[0].Lock) {
        _wallData = _simRobot.WallDI[_sensorNumber].Data;
        _output[0].setData(_wallData);
      }
      _output[1].setData(_prob);
      setDebugText(ref _debugText, 2, "");
    }
  }

  public override void cleanUp() {
  }

  public void configure(double scanRate,
                        int sensorNumber,
                        int ID) 
  {
    if (scanRate >= _scanRate) _scanRate = scanRate;
    if (sensorNumber >= 0 && sensorNumber < _simRobot.WallDI.Count)
      _sensorNumber = sensorNumber;
    else
      _sensorNumber = 0;

    _ID = ID;
  }
}  // End of SimWallSensor


/// <summary>
/// Follows the same pattern over the AnalogInput list; output 1 is set from _zeroProb.
/// </summary>
public class SimAnalogInputSensor : SlotModule 
{
  private double _previousScanTime;
  private double _scanRate = 0.1;  
  private int _sensorNumber;
  private string _debugText;

  CDouble _analogData = 0;

  Sim _simRobot;
  object data;
  CDouble _prob = 100;
  CDouble _zeroProb = 0;
  public SimAnalogInputSensor(Sim robot)
  {
    _previousScanTime = DateTime.Now.Ticks * 1e-07;
    _type = "AnalogSensor";
    _simRobot = robot;
    _scanRate = _simRobot.ScanRate;

    addOutput();  // sensor valie 
    addOutput();  // Probability 
    addOutput();  // debug 

    addInput();   // Probability
    _simRobot.AnalogInput.Add(new CDouble());
  }

  public override void activate() {
    if (Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-07) >= _scanRate) {
      _previousScanTime = DateTime.Now.Ticks * 1e-07;
      if (_input[0] != null) {
        lock(_input[0].Lock) {
          data = readInputNoLock(0,true) ;
          if (data != null) {
            _prob = ((CVar)data).ToDouble();
          }
        }
      }
      lock(_output[0].Lock) {
        _analogData = _simRobot.AnalogInput[_sensorNumber].Data;
        _output[0].setData(_analogData);
      }
      _output[1].setData(_zeroProb);
      setDebugText(ref _debugText, 2, "");
    }
  }

  public override void cleanUp() {
  }

  public void configure(double scanRate,
                        int sensorNumber,
                        int ID) 
  {
    if (scanRate >= _scanRate) _scanRate = scanRate;
    if (sensorNumber >= 0 && sensorNumber < _simRobot.AnalogInput.Count)
      _sensorNumber = sensorNumber;
    else
      _sensorNumber = 0;

    _ID = ID;
  }
}  // End of SimAnalogInputSensor

/// <summary>
/// Works like the other sensor modules over the LightSensor list, but publishes only readings above
/// 0 and at most 255.
/// </summary>
public class SimLightSensor : SlotModule 
{
  private double _previousScanTime;
  private double _scanRate = 0.1;  
  private int _sensorNumber;
  private string _debugText;

  CDouble _analogData = 0;

  Sim _simRobot;
  object data;
  CDouble _prob = 100;
  CDouble _zeroProb = 0;
  public SimLightSensor(Sim robot)
  {
    _previousScanTime = DateTime.Now.Ticks * 1e-07;
    _type = "LightSensor";
    _simRobot = robot;
    _scanRate = _simRobot.ScanRate;

    addOutput();  // sensor valie 
    addOutput();  // Probability 
    addOutput();  // debug 

    addInput();   // Probability
    _simRobot.LightSensor.Add(new CDouble());
  }

  public override void activate() {
    if (Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-07) >= _scanRate) {
      _previousScanTime = DateTime.Now.Ticks * 1e-07;
      // A reading outside (0, 255] skips the probability read and both outputs, so the last
      // in-range value stays published. A reading of 0 or 300 changes nothing, while 12.5 is
      // published.
      if (_simRobot.LightSensor[_sensorNumber].Data > 0.0 &&
          _simRobot.LightSensor[_sensorNumber].Data <= 255.0) {
        if (_input[0] != null) {
          lock(_input[0].Lock) {
            data = readInputNoLock(0,true) ;
            if (data != null) {
              _prob = ((CVar)data).ToDouble();
            }
          }
        }
        lock(_output[0].Lock) {
          _analogData = _simRobot.LightSensor[_sensorNumber].Data;
          _output[0].setData(_analogData);
        }
        _output[1].setData(_prob);
      }
      setDebugText(ref _debugText, 2, "");
    }
  }

  public override void cleanUp() {
  }

  public void configure(double scanRate,
                        int sensorNumber,
                        int ID) 
  {
    if (scanRate >= _scanRate) _scanRate = scanRate;
    // sensorNumber is stored without a range check, unlike the other sensor modules, so it must
    // already be a valid LightSensor index when activate runs.
    _sensorNumber = sensorNumber;

    _ID = ID;
  }
}  // End of SimLightSensor

}  // End of Selnovia.Devices.Robots
