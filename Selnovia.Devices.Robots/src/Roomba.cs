/*
 * Talks to a Roomba-style robot over a serial port, polling its sensors at a fixed rate and
 * keeping its actuators at the last commanded settings. configure opens the port and sends the
 * start and mode bytes, and it must run before anything else writes, because it creates
 * _serialPort. After that a caller's loop calls activate, which runs updateIO at most once per
 * scan interval. Each updateIO requests the 26-byte sensor packet, decodes it under _thisLock into
 * fields read through the properties, then resends the stored drive, motor, clean-routine and LED
 * settings. cleanUp stops the actuators and closes the port. Every send fills the one shared
 * _command buffer and writes only the bytes it set.
 */
namespace Selnovia.Devices.Robots
{
using System;
using System.Threading;
using Selnovia.IO.Ports;

public class Roomba : Robot
{
  /// <summary>
  /// Byte values written as the first byte of a command; opcodes without a name here are written as
  /// literals further down.
  /// </summary>
  public enum Opcodes : byte { START = 128, POWERDOWN = 133, DRIVE = 137, MOTORS = 138, LEDS = 139, SENSORS = 142 }

  /// <summary>
  /// Guards the decoded sensor fields and the stored settings. It is exposed through Lock so that
  /// callers can hold it while reading several arrays as one consistent snapshot.
  /// </summary>
  private object _thisLock = new object();
  private SerialPort _serialPort;
  private Double _scanRate;
  /// <summary>
  /// Time in seconds: DateTime ticks are 100 ns, so Ticks*1e-7 converts them.
  /// </summary>
  private Double _previousScanTime;
  
  // Data Members for the dev
  private Boolean _dataInteg;
  private Boolean _wallData, _virtualWall;
  private Byte _cleanMotors; // Clean motors are a bit map  
  private Byte _cleanRoutine;  // Clean routine are a table set {0(None), 1(CleanRoutine), 2(MaxRoutine), 3(SpotRoutine)}
  private Byte[] _command = new Byte[5];
  private Byte[] _sensorData = new Byte[26];
  private Boolean[] _wheelDrops = new Boolean[3];
  private Boolean[] _bumpSensors = new Boolean[2];
  private Boolean[] _cliffSensors = new Boolean[4];
  private Boolean[] _motorOverCurrents = new Boolean[5];
  private Double[] _dirtDetectors = new Double[2];
  private int _remoteCommand = 255;
  private Boolean[] _buttons = new Boolean[4];
  private Boolean[] _leds = new Boolean[4];
  private Double[] _dPos = new Double[2];
  private Double[] _powerSystem = new Double[6];
  /// <summary>
  /// [0] is forward speed in m/s and [1] is the turn rate, which setDriveSpeed converts. Both are
  /// resent on every scan.
  /// </summary>
  private Double[] _driveSpeed = new Double[2]; // Hidden veriables to save the last drive command
  private int temp;
  private string _name;
  
  public Roomba() 
  {
    _thisLock = new object();
    // This default is also the lowest rate configure will accept.
    _scanRate = 0.1;
    _previousScanTime = DateTime.Now.Ticks*1e-7d;
  }

  public void activate()
  {
    // Math.Abs lets a clock that jumps backwards still trigger a scan. With a rate of 0.1 and a
    // last scan at 10.00 s, a call at 10.05 does nothing and a call at 10.12 runs updateIO.
    if (Math.Abs(_previousScanTime - DateTime.Now.Ticks*1e-7d) >= _scanRate)
    {
      _previousScanTime = DateTime.Now.Ticks*1e-7d;
      updateIO(); // Call the update function to refresh the IO for the device
    }
  }
  
  public override void cleanUp()
  {
    stopActuators();

    // Start is sent again after the stop commands, then the port is closed. Nothing further may
    // write after this.
    _command[0] = (byte)Opcodes.START;
    Thread.Sleep(30);
    try { _serialPort.Write(_command, 0, 1); } catch {Console.WriteLine(" Serial Write error:: Serial Port not communicating");}
    
    _serialPort.Close();
  }
  
  public void configure(String device, int speed, Double scanRate)
  {
    // Only a slower rate is accepted. With the current rate at 0.1, a value of 0.05 is ignored and
    // 0.2 is kept. The ScanRate setter has no such check.
    if (scanRate >= _scanRate) {_scanRate = scanRate;}
    
    
    _serialPort = new SerialPort();
    _serialPort.PortName = device;
    _serialPort.BaudRate = speed;
    _serialPort.ReadTimeout = 500;
    
    // A failed open is only logged. Every later write then throws, and each write's own catch logs
    // it.
    try { _serialPort.Open(); } catch {Console.WriteLine(" Serial Open error:: Serial Port not connected");}
    Thread.Sleep(500);
    
    _command[0] = (byte)Opcodes.START;
    try { _serialPort.Write(_command, 0, 1); } catch {Console.WriteLine(" Serial Write error:: Serial Port not communicating");}
    Thread.Sleep(30);
    
    // Mode bytes act only in the right order: 130 (control) moves passive to safe, and 132 moves
    // safe to full. The 30 ms pauses separate consecutive commands.
    _command[0] = 130;
    try { _serialPort.Write(_command, 0, 1); } catch {Console.WriteLine(" Serial Write error:: Serial Port not communicating"); }
    Thread.Sleep(30);
    
    _command[0] = 132;
    try { _serialPort.Write(_command, 0, 1); } catch {Console.WriteLine(" Serial Write error:: Serial Port not communicating"); }
    Thread.Sleep(30);
  }
  
  /// <summary>
  /// Request with 142 0, read the full packet, decode it if complete, then resend all actuator
  /// settings, whether or not the read succeeded.
  /// </summary>
  private void updateIO()
  {
    _command[0] = (byte)Opcodes.SENSORS;
    _command[1] = 0;
    
    try { _serialPort.Write(_command, 0, 2); } catch {Console.WriteLine(" Serial Write error:: Serial Port not communicating"); }
    
    long bytesRead = 0;
    long bytesReadPreviously = 0;
    
      try 
      {
        // Read can return fewer bytes than requested. With ReadTimeout at 500 ms, a silent device
        // throws instead, which leads to the catch block.
        if ((bytesRead = _serialPort.Read(_sensorData, 0, 26)) == 26)
        { 
          lock (_thisLock) { _dataInteg = true; }
        }
        else 
        {
          bytesReadPreviously = bytesRead;
          while(bytesReadPreviously < 26)
          {
            // Each read adds to bytesReadPreviously, so the next one asks for the rest at the
            // right offset until the packet is whole or the read times out.
            if((bytesRead = _serialPort.Read(_sensorData, (int) bytesReadPreviously, (int) (26 - bytesReadPreviously))) == (26 - bytesReadPreviously))
            { 
              bytesReadPreviously = bytesReadPreviously + bytesRead;
              // A short piece sets the flag false, but the loop keeps going, so the flag ends true
              // only when a later piece completes the packet.
              lock (_thisLock) { _dataInteg = true; }
            }
            else { bytesReadPreviously = bytesReadPreviously + bytesRead; lock (_thisLock) { _dataInteg = false; } }
          }
        }
      } catch 
      {
        // On a timeout the bytes already in the buffer are already counted. The loops below then
        // try to read the rest of the packet, counting each piece, so that the next request does
        // not start in the middle of an old one.
        if((bytesReadPreviously < 26) & (bytesReadPreviously > 0)) { 
          Console.WriteLine(" Serial Read error:: Serial Port not communicating, flushing partial messages "); 
        } else { Console.WriteLine(" Serial Read error:: Serial Port not communicating "); }
        
        // With the flag false, the decoding below is skipped and the previous sensor values stay.
        // If the very first Read threw, bytesReadPreviously is still 0 and no flush is attempted.
        lock (_thisLock) { _dataInteg = false; }
        
        try 
        { 
          while((bytesReadPreviously > 0) & (bytesReadPreviously  < 26)) 
          {
            if((bytesRead = _serialPort.Read(_sensorData, (int) bytesReadPreviously, (int) (26 - bytesReadPreviously))) > 0)
            {
              bytesReadPreviously = bytesReadPreviously + bytesRead;
            }
          } 
          if (bytesReadPreviously >= 26) { Console.WriteLine(" Serial Read error:: Sucsessful message flush"); }
        }
        catch
        { 
          // A second timeout during the flush gets one more identical attempt. A third timeout
          // gives up and only logs.
          try
          {
            while((bytesReadPreviously > 0) & (bytesReadPreviously  < 26)) 
            {
              if((bytesRead = _serialPort.Read(_sensorData, (int) bytesReadPreviously, (int) (26 - bytesReadPreviously))) > 0)
              { bytesReadPreviously = bytesReadPreviously + bytesRead; }
            } 
            if (bytesReadPreviously >= 26) { Console.WriteLine(" Serial Read error:: Sucsessful message flush"); } 
          }
          catch { Console.WriteLine(" Serial Read error:: Serial Port not communicating, failed message reconstuction clear, future data might be corrupted"); }
        }
      }

    
    if (_dataInteg)
    {
      
      lock (_thisLock) 
      { 
        // Byte 0 bits: 16 caster, 8 left and 4 right wheel drops; 2 left and 1 right bumper. Each
        // bit maps to the index order used here.
        _wheelDrops[0] = (16 & _sensorData[0]) != 0;
        _wheelDrops[1] = (8 & _sensorData[0]) != 0;
        _wheelDrops[2] = (4 & _sensorData[0]) != 0;
        
        _bumpSensors[0] = (2 & _sensorData[0]) != 0;
        _bumpSensors[1] = (1 & _sensorData[0]) != 0;
        
        _wallData = (_sensorData[1] != 0);
        
        _cliffSensors[0] = (_sensorData[2] != 0);
        _cliffSensors[1] = (_sensorData[3] != 0);
        _cliffSensors[2] = (_sensorData[4] != 0);
        _cliffSensors[3] = (_sensorData[5] != 0);
        
        _virtualWall = (_sensorData[6] != 0);
        
        // The overcurrent bits 16 down to 1 of byte 7 fill indices 0 to 4, and the button bits 8
        // down to 1 of byte 11 are handled the same way.
        _motorOverCurrents[0] = (16 & _sensorData[7]) != 0;
        _motorOverCurrents[1] = (8 & _sensorData[7]) != 0;
        _motorOverCurrents[2] = (4 & _sensorData[7]) != 0;
        _motorOverCurrents[3] = (2 & _sensorData[7]) != 0;
        _motorOverCurrents[4] = (1 & _sensorData[7]) != 0;
        
        _dirtDetectors[0] = _sensorData[8];
        _dirtDetectors[1] = _sensorData[9];
        
        _remoteCommand = _sensorData[10];
        
        _buttons[0] = (8 & _sensorData[11]) != 0;
        _buttons[1] = (4 & _sensorData[11]) != 0;
        _buttons[2] = (2 & _sensorData[11]) != 0;
        _buttons[3] = (1 & _sensorData[11]) != 0;
        
        // Signed big-endian 16-bit value: the high byte is cast to sbyte to keep its sign, then
        // the low byte is added unsigned. For bytes 0xFF 0x38: -1<<8 = -256, plus 56 gives -200
        // mm, so -0.2 m is added.
        temp = unchecked((sbyte) _sensorData[12]); temp = temp << 8; temp = temp + _sensorData[13]; 
        _dPos[0] = _dPos[0]  + temp/1000.0d;
        
        temp = unchecked((sbyte) _sensorData[14]); temp = temp << 8; temp = temp + _sensorData[15]; 
        // The angle value times 2, divided by the 258 mm wheelbase, gives radians. A value of 129
        // adds 1.0. Both entries of _dPos keep accumulating until DeltaPosition is replaced.
        _dPos[1] = _dPos[1]  + temp*2.0d/258.0d;
        
        // [0] raw charging byte; [1] unsigned 16-bit /1000 (16000 becomes 16.0); [2] signed 16-bit
        // /1000; [3] signed byte; [4] and [5] unsigned 16-bit /1000.
        _powerSystem[0] = _sensorData[16];
        temp = _sensorData[17]; temp = temp << 8; temp = temp + _sensorData[18]; 
        _powerSystem[1] = temp/1000.0d;
        
        temp = unchecked((sbyte) _sensorData[19]); temp = temp << 8; temp = temp + _sensorData[20]; 
        _powerSystem[2] = temp/1000.0d;
        
        _powerSystem[3] = unchecked((sbyte) _sensorData[21]);
        
        temp = _sensorData[22]; temp = temp << 8; temp = temp + _sensorData[23]; 
        _powerSystem[4] = temp/1000.0d;
        
        temp = _sensorData[24]; temp = temp << 8; temp = temp + _sensorData[25]; 
        _powerSystem[5] = temp/1000.0d;
      } // End Update
    }
    
    lock (_thisLock) 
    {
      // Resending every scan keeps the robot at the stored settings. A nonzero CleanRoutine is
      // therefore sent again on every scan.
      setDriveSpeed(_driveSpeed[0], _driveSpeed[1]);
      setMotors(_cleanMotors);
      setClean(_cleanRoutine);
      setLEDS(_leds[0], _leds[1], _leds[2], _leds[3]);
    }
  }
  
  
  public override String Name
  {
    get { return _name; }
    set { _name = value; }
  }
  
  private void stopActuators()
  {// Basic stop method for the robot, just some convenience for craeting clean environemnts
    // These calls write zeros directly and leave the stored fields unchanged, so the stored
    // settings are what updateIO sends next.
    setDriveSpeed(0.0d, 0.0d);
    setMotors(0);
    setLEDS(false,false,false,false);
  }
  
  /// <summary>
  /// Opcode 139 sends the LED bit field in byte 1 (spot 8, clean 4, max 2, dirt 1; e.g. clean and
  /// dirt give 5), then the power LED colour (byte 2) and intensity (byte 3).
  /// </summary>
  private void setLEDS(Boolean spot, Boolean clean, Boolean max, Boolean dirt)
  {
    _command[0] = (byte)Opcodes.LEDS;
    // Power colour is fixed at 0 and intensity at 255; no property changes them.
    _command[2] = 0;
    _command[3] = 255;
    
    int ledBits = 0;
    ledBits = ledBits + (spot  ? 8:0);
    ledBits = ledBits + (clean ? 4:0);
    ledBits = ledBits + (max ? 2:0);
    ledBits = ledBits + (dirt ? 1:0);
    
    _command[1] = (Byte) ledBits;
    
    try { _serialPort.Write(_command, 0, 4); } catch {Console.WriteLine(" Serial Write error:: Serial Port not communicating"); }
  }
  
  /// <summary>
  /// Velocity is sent in mm/s, clamped to ±500, as two's-complement bytes: -0.1 m/s becomes -100,
  /// giving 0xFF 0x9C. Casting to int truncates toward zero.
  /// </summary>
  public void setDriveSpeed(Double distSpeed, Double angleSpeed)
  {
    Byte velMSB = 0;
    Byte velLSB = 0;
    
    Byte radMSB = 0; 
    Byte radLSB = 0;
    
    Double computedRadius = 0.0d;
    
    
    if (angleSpeed == 0.0d)
    {
      // 128,0 is radius 0x8000, the special value for driving straight.
      radMSB = 128;
      radLSB = 0;
      
      distSpeed = distSpeed*1000.0d; // Convert to mm
      distSpeed = Math.Min(500.0d, distSpeed);
      distSpeed = Math.Max(-500.0d, distSpeed);
      
      velMSB = (Byte) (((int) distSpeed) >> 8);
      velLSB = (Byte) (((int) distSpeed) & 0xFF ); 
    }
    else if (distSpeed == 0.0d) 
    {
      // Turning in place: wheel speed is 129 mm/s per unit of angleSpeed, so 1.0 gives 129. Abs
      // keeps it positive, and the clamp is reached above about 3.88. Radius 0xFFFF (-1) is used
      // for a negative angleSpeed and 0x0001 otherwise.
      distSpeed = (258.0d)*Math.Abs(angleSpeed)/2.0d;
      distSpeed = Math.Min(500.0d, distSpeed);
      distSpeed = Math.Max(-500.0d, distSpeed);
      
      velMSB = (Byte) (((int) distSpeed) >> 8);
      velLSB = (Byte) (((int) distSpeed) & 0xFF ); 
      
      if (angleSpeed < 0 ) { radMSB = 255; radLSB = 255; }
      else { radMSB = 0; radLSB = 1; }
      
    }
    else
    {
      distSpeed = distSpeed*1000.0d; // Convert to mm
      distSpeed = Math.Min(500.0d, distSpeed);
      distSpeed = Math.Max(-500.0d, distSpeed);
            
      velMSB = (Byte) (((int) distSpeed) >> 8);
      velLSB = (Byte) (((int) distSpeed) & 0xFF ); 
      
      // The radius is taken from the already clamped velocity: 200 mm/s divided by 0.5 gives 400
      // mm, sent as 0x01 0x90. It is clamped to ±2000.
      computedRadius = distSpeed/angleSpeed;
      computedRadius = Math.Min(2000.0d, computedRadius);
      computedRadius = Math.Max(-2000.0d, computedRadius);

      radMSB = (Byte) (((int) computedRadius) >> 8);
      radLSB = (Byte) (((int) computedRadius) & 0xFF ); 
      
    }
    
    _command[0] = (byte)Opcodes.DRIVE;
    _command[1] = velMSB;
    _command[2] = velLSB;
    _command[3] = radMSB;
    _command[4] = radLSB;
    
    try { _serialPort.Write(_command, 0, 5); } catch {Console.WriteLine(" Serial Write error:: Serial Port not communicating"); }
  }
  
  private void setMotors(Byte cleanMotors)
  {
    _command[0] = (byte)Opcodes.MOTORS;
    // The bit map is passed unchanged: 4 main brush, 2 vacuum, 1 side brush.
    _command[1] = cleanMotors;
    try { _serialPort.Write(_command, 0, 2); } catch {Console.WriteLine(" Serial Write error:: Serial Port not communicating"); }
  }

  private void setClean(Byte routine) // Clean routine are a table set {0(None), 1(CleanRoutine), 2(MaxRoutine), 3(SpotRoutine)}
  {
    
    // 1 sends 135, 2 sends 136, 3 sends 134; 0 or any other value sends nothing.
    if (routine == 1) 
    {
      _command[0] = 135;
      try { _serialPort.Write(_command, 0, 1); } catch {Console.WriteLine(" Serial Write error:: Serial Port not communicating"); }
    }
    else if (routine == 2) 
    {
      _command[0] = 136;
      try { _serialPort.Write(_command, 0, 1); } catch {Console.WriteLine(" Serial Write error:: Serial Port not communicating"); }
    }
    else if (routine == 3) 
    {
      _command[0] = 134;
      try { _serialPort.Write(_command, 0, 1); } catch {Console.WriteLine(" Serial Write error:: Serial Port not communicating"); }
    }
  }
  
  
  // Accessor for this Lock
  public Object Lock 
  {
    get {return _thisLock;}
    // Replacing the lock changes what updateIO locks on during its next scan.
    set { _thisLock = value;}
  }
  
  public Boolean DataInteg
  {
    get { return _dataInteg;}
  }
  
  public Boolean[] WheelDrops
  {
    // This and the other array getters return the live arrays, which the next decoded packet
    // overwrites.
    get {return _wheelDrops;}
  }
  
  public Boolean[] BumpSensors
  {
    get {return _bumpSensors;}
  }
  
  public Boolean Wall
  {
    get {return _wallData;}
  }
  
  public Boolean[] CliffSensors
  {
    get {return _cliffSensors;}
  }
  
  public Boolean VirtualWall
  {
    get {return _virtualWall;}
  }
  
  public Boolean[] MotorOverCurrents
  {
    get {return _motorOverCurrents;}
  }
  
  public Double[] DirtDetectors
  {
    get {return _dirtDetectors;}
  }
  
  public int RemoteCommand
  {
    get {return _remoteCommand;}
  }
  
  public Boolean[] Buttons
  {
    get {return _buttons;}
  }
  
  public Boolean SpotLED
  {
    // The LED setters are write-only. The values go out with the next scan's LED command.
    set {_leds[0] = value;}
  }
  
  public Boolean CleanLED
  {
    set {_leds[1] = value;}
  }
  
  public Boolean MaxLED
  {
    set {_leds[2] = value;}
  }
  
  public Boolean DirtLED
  {
    set {_leds[3] = value;}
  }
  
  public Double[] DeltaPosition
  {
    get 
    {return _dPos;} 
    // Assigning a new zeroed array resets the accumulated travel. Any array assigned must have at
    // least two entries.
    set {_dPos = value;}
  }
  
  public Double[] PowerSystem
  {
    get {return _powerSystem;}
  }

  public Double[] DriveSpeed
  {
    get { return _driveSpeed; }
    // Assigning the array or changing its elements takes effect at the next scan.
    set { _driveSpeed = value;}
  }
  
  public Byte CleanMotors
  {
    get { return _cleanMotors; }
    set { _cleanMotors = value;}
  }
  
  public Byte CleanRoutine
  {
    get { return _cleanRoutine; }
    // A nonzero value stays in effect and is sent each scan until it is set back to 0.
    set { _cleanRoutine = value;}
  }

  // The function set for the scanrate
  public Double ScanRate
  {
    get { return _scanRate; }
    // Accepts any value, including one faster than configure would allow.
    set { _scanRate = value;}
  }

} // End Roomba Class

} // End namespace
