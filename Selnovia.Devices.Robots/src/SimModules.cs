using System;
using System.Threading;

namespace Selnovia.Devices.Robots
{
    /////////////////////////////////////////////////////////////////////////////
    // File: SimIMUSensor.cs
    //
    // Purpose: Simulated Robot Module to Control an IMU Sensor
    // 
    // Component Inputs: 1 
    // Component Outputs: 4
    //                    index 0. IMU Acceleration Data
    //                    index 1. IMU Velocity Data
    //                    index 2. Probability Data
    //                    index 3. Any Error Data
    // 
    public class SimIMUSensor : SlotModule
    {
        /// <summary>
        /// A tick is 100 ns, so multiplying by 0.0000001 gives seconds. A scan rate of 0.1 s equals
        /// 1,000,000 ticks.
        /// </summary>
        double _previousScanTime = DateTime.Now.Ticks * 0.0000001;
        int _sensorNumber;
        /// <summary>
        /// The probability starts at 100 and is replaced by whatever the input last supplied. It is
        /// passed through unchanged each scan.
        /// </summary>
        CDouble _prob = 100;
        CDouble _zeroProb = 0;

        //Simulation stuff
        Sim _simRobot;
        double _scanRate = 0.1;
        SixDOF _IMUDataAcc = new SixDOF();
        SixDOF _IMUDataVel = new SixDOF();
        Object data = null;
        string _debugText;

        //Constructor for Simulated Robot Module
        public SimIMUSensor(Sim robot)
        {
            _type = "IMUSensor";
            _simRobot = robot;
            // The robot's scan rate is the floor. configure can only slow this module down from
            // here.
            _scanRate = _simRobot.ScanRate;

            addOutput();                //Acceleration data
            addOutput();                //Velocity Data
            addOutput();                //Probability data
            addOutput();                //Debug Data

            addInput();                 //Input Data
            // Each instance adds one entry, so the instance's construction order becomes its index
            // in IMUSensor. configure checks sensorNumber against this count.
            _simRobot.IMUSensor.Add(new IMUClass());
        }

        //required implemenetation of abstract method
        public override void activate()
        {
            //Only scan if elapsed time is greater than the configured scan rate
            if (Math.Abs(_previousScanTime - (DateTime.Now.Ticks * 0.0000001)) >= _scanRate)
            {
                //Store time of current scan
                _previousScanTime = DateTime.Now.Ticks * 0.0000001;

                //Get data from input
                if (_input[0] != null)
                {
                    // The input's lock is held across the read so the writer cannot replace the
                    // value while it is being read.
                    lock (_input[0].Lock)
                    {  
                        data = readInputNoLock(0, true);
                        if (data != null)
                        {
                            // If nothing is read, _prob keeps its previous value rather than being
                            // reset.
                            _prob = ((CVar)data).ToDouble();
                        }
                    }
                }

                #region Specific Device Code
                //Get Acceleration data from specified sensor (each index represents a specific module instance)
                lock (_output[0].Lock)
                {
                    // The SixDOF is filled field by field while output 0's lock is held. This
                    // stops a reader from seeing a mix of old and new axes.
                    _IMUDataAcc.X = _simRobot.IMUSensor[_sensorNumber].Acceleration.X;
                    _IMUDataAcc.Y = _simRobot.IMUSensor[_sensorNumber].Acceleration.Y;
                    _IMUDataAcc.Z = _simRobot.IMUSensor[_sensorNumber].Acceleration.Z;
                    _IMUDataAcc.Roll = _simRobot.IMUSensor[_sensorNumber].Acceleration.Roll;
                    _IMUDataAcc.Pitch = _simRobot.IMUSensor[_sensorNumber].Acceleration.Pitch;
                    _IMUDataAcc.Yaw = _simRobot.IMUSensor[_sensorNumber].Acceleration.Yaw;
                    // The same _IMUDataAcc object is reused every scan, so this output is
                    // refreshed in place rather than getting a new object.
                    _output[0].setData(_IMUDataAcc);
                }

                //Get Velocity data from specified sensor (each index represents a specific module instance)
                lock (_output[1].Lock)
                {
                    // Velocity is filled under output 1's own lock for the same reason as
                    // acceleration.
                    _IMUDataVel.X = _simRobot.IMUSensor[_sensorNumber].Velocity.X;
                    _IMUDataVel.Y = _simRobot.IMUSensor[_sensorNumber].Velocity.Y;
                    _IMUDataVel.Z = _simRobot.IMUSensor[_sensorNumber].Velocity.Z;
                    _IMUDataVel.Roll = _simRobot.IMUSensor[_sensorNumber].Velocity.Roll;
                    _IMUDataVel.Pitch = _simRobot.IMUSensor[_sensorNumber].Velocity.Pitch;
                    _IMUDataVel.Yaw = _simRobot.IMUSensor[_sensorNumber].Velocity.Yaw;
                    _output[1].setData(_IMUDataVel);
                }
                #endregion

                //Update IMU probability from previous.
                _output[2].setData(_prob);

                //Get Debug Data
                setDebugText(ref _debugText, 3, "");
            }
        }

        //required implemenetation of abstract method
        public override void cleanUp()
        {
        }

        /// <summary>
        /// Configure Simulated IMU parameters
        /// </summary>
        /// <param name="scanRate"></param>
        /// <param name="sensorNumber"></param>
        /// <param name="ID"></param> 
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            // A rate is accepted only if it is equal to or slower than the current one. Example:
            // with a robot rate of 0.1, a request of 0.05 is ignored and 0.5 is taken.
            if ((scanRate) >= (_scanRate))
                _scanRate = scanRate;

            // An index outside the registered sensors falls back to sensor 0 instead of failing
            // later in activate.
            if ((sensorNumber >= 0) & (sensorNumber < _simRobot.IMUSensor.Count))
                _sensorNumber = sensorNumber;
            else
                _sensorNumber = 0;

            // _ID is stored as given, with no range check.
            _ID = ID;
        }
    }

    /////////////////////////////////////////////////////////////////////////////
    // File: SimCompassSensor.cs
    //
    // Purpose: Simulated Robot Module to Control a Compass Sensor
    // 
    // Component Inputs: 1 
    // Component Outputs: 4
    //                    index 0. Compass Data (Deg)
    //                    index 1. Compass Data (Rad)
    //                    index 2. Probability Data
    //                    index 3. Any Error Data
    // 
    public class SimCompassSensor : SlotModule
    {
        /// <summary>
        /// The clock is read in seconds, the same way as in the IMU module.
        /// </summary>
        double _previousScanTime = DateTime.Now.Ticks * 0.0000001;
        int _sensorNumber;
        CDouble _prob = 100;
        CDouble _zeroProb = 0;

        //Simulation stuff
        Sim _simRobot;
        double _scanRate = 0.1;
        CDouble _compassDataDeg = 0;
        CDouble _compassDataRad = 0;
        string _debugText;

        //Constructor for Simulated Robot Module
        public SimCompassSensor(Sim robot)
        {
            _type = "CompassSensor";
            _simRobot = robot;
            _scanRate = _simRobot.ScanRate;

            addOutput();                //Angle data(Deg)
            addOutput();                //Angle data(Rad)
            addOutput();                //Probability data
            addOutput();                //Debug Data

            addInput();                 //Input Data

            // Registers one compass slot per instance, so construction order sets the index.
            _simRobot.CompassSensor.Add(new CDouble(0));
        }

        //required implemenetation of abstract method
        public override void activate()
        {
            //Only scan if elapsed time is greater than the configured scan rate
            if (Math.Abs(_previousScanTime - (DateTime.Now.Ticks * 0.0000001)) >= _scanRate)
            {
                //Store time of current scan
                _previousScanTime = DateTime.Now.Ticks * 0.0000001;

                //Get data from input
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        _data = readInputNoLock(0, true);
                        if (_data != null)
                        {
                            // With no new input, the last probability is kept.
                            _prob = ((CVar)_data).ToDouble();
                        }
                    }
                }

                #region Specific Code
                //Get Data from specified sensor (each index represents a specific module instance)
                lock (_output[0].Lock)
                {
                    // Output 0 is published in degrees exactly as the simulator holds it.
                    _compassDataDeg = _simRobot.CompassSensor[_sensorNumber].Data;
                    _output[0].setData(_compassDataDeg);
                }

                // The radian output is derived from the degree value read just above, so both
                // outputs come from the same sample.
                lock (_output[1].Lock)
                {
                    // Degrees times pi over 180. Example: 90 gives 1.5708 and 180 gives 3.1416.
                    _compassDataRad = (_compassDataDeg.Data)/180 * (Math.PI);
                    _output[1].setData(_compassDataRad);
                }
                #endregion

                //Update compass probability from previous.
                _output[2].setData(_prob);

                //Get Debug Data
                setDebugText(ref _debugText, 3, "");
            }
        }

        //required implemenetation of abstract method
        public override void cleanUp()
        {
        }

        /// <summary>
        /// Configure Simulated Compass Parameters
        /// </summary>
        /// <param name="scanRate"></param>
        /// <param name="sensorNumber"></param>
        /// <param name="ID"></param> 
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            // The scan rate can only be raised above the robot's base rate, never lowered below
            // it.
            if ((scanRate) >= (_scanRate))
                _scanRate = scanRate;

            // An out-of-range sensor number falls back to compass 0.
            if ((sensorNumber >= 0) & (sensorNumber < _simRobot.CompassSensor.Count))
                _sensorNumber = sensorNumber;
            else
                _sensorNumber = 0;

            _ID = ID;
        }
    }

    /////////////////////////////////////////////////////////////////////////////
    // File: SimLaserScanner.cs
    //
    // Purpose: Simulated Robot Module to Control a Laser Scanner
    // 
    // Component Inputs: 1 
    //                  index 0. On signal
    // 
    // Component Outputs: 3
    //                    index 0. Range Data
    //                    index 1. Probability Data
    //                    index 2. Any Error Data
    // 
    public class SimLaserScanner : SlotModule
    {
        double _previousScanTime = DateTime.Now.Ticks * 0.0000001;
        int _sensorNumber;
        CDouble _prob = 100;
        CDouble _zeroProb = 0;
        /// <summary>
        /// _laserData stays null until configure runs, so configure must be called before the first
        /// activate.
        /// </summary>
        RangeData _laserData;

        //Simulation stuff
        double _scanResolution;
        int _scanAngle;
        int _numScans;
        Sim _simRobot;
        double _scanRate = 0.1;
        string _debugText;

        //Constructor for Simulated Robot Module
        public SimLaserScanner(Sim robot)
        {
            _type = "LaserScanner";
            _simRobot = robot;
            _scanRate = _simRobot.ScanRate;

            addOutput();                //Range data
            addOutput();                //Probability data
            addOutput();                //Debug Data

            addInput();                 //Input Data

            // Adds one laser slot per instance. Its buffer is sized later, in configure.
            _simRobot.LaserScanner.Add(new RangeData());
        }

        //required implemenetation of abstract method
        public override void activate()
        {
            //Only scan if elapsed time is greater than the configured scan rate
            if (Math.Abs(_previousScanTime - (DateTime.Now.Ticks * 0.0000001)) >= _scanRate)
            {
                //Store time of current scan
                _previousScanTime = DateTime.Now.Ticks * 0.0000001;

                //Get data from input
                if (_input[0] != null)
                {
                    // The on-signal input is read under its lock. The value is converted to a
                    // probability like the other sensors.
                    lock (_input[0].Lock)
                    {
                        _data = readInputNoLock(0, true);
                        if (_data != null)
                        {
                            _prob = ((CVar)_data).ToDouble();
                        }
                    }
                }

                #region Specific Code
                //Get Range Data from specified laser scanner (each index represents a specific module instance)
                lock (_output[0].Lock)
                {
                    // The output lock is taken first and the simulator lock inside it. Keeping
                    // this order wherever both are held avoids a lock-order deadlock.
                    lock (_simRobot.Lock)
                    {
                	    // The simulator's scan is copied into the module's own buffer, so the
                	    // published data does not change while the simulator writes its next scan.
                	    _simRobot.LaserScanner[_sensorNumber].ScanData.ToFloatArray(_laserData.ScanData.Data);
                    }
                    // The same RangeData object is republished each scan with refreshed contents.
                    _output[0].setData(_laserData);
                }
                #endregion

                //Update laser probability from previous.
                _output[1].setData(_prob);

                //Get Debug Data
                setDebugText(ref _debugText, 2, "");
            }
        }

        //required implemenetation of abstract method
        public override void cleanUp()
        {

        }

        /// <summary>
        /// Configure Simulated Laser Parameters
        /// </summary>
        /// <param name="scanRate"></param>
        /// <param name="sensorNumber"></param>
        /// <param name="resolution"></param> 
        /// <param name="scanAngle"></param> 
        /// <param name="ID"></param> 
        public void configure(double scanRate, int sensorNumber, double resolution, int scanAngle, int ID)
        {
            // As with the other modules, the rate can only be slowed relative to the robot's base
            // rate.
            if ((scanRate) >= (_scanRate))
                _scanRate = scanRate;

            // Out-of-range laser numbers fall back to scanner 0. The buffer setup below then
            // resizes that scanner's data.
            if ((sensorNumber >= 0) & (sensorNumber < _simRobot.LaserScanner.Count))
                _sensorNumber = sensorNumber;
            else
                _sensorNumber = 0;

            _ID = ID;

            if ((_scanResolution >= 0) && (_scanResolution <= 0.5))
                _scanResolution = resolution;
            else if ((resolution > 0.5) && (resolution <= 1))
                _scanResolution = resolution;
            else
                _scanResolution = 1;

            _scanAngle = scanAngle;
            _scanAngle = 180;
            _scanResolution = 1;

            // Both end angles are included. Example: 180 degrees at a resolution of 1 gives 180 /
            // 1 + 1 = 181 readings.
            _numScans = (int)(_scanAngle / _scanResolution) + 1;

            // The simulator buffer and the module's RangeData are built from the same angle and
            // resolution, so their lengths match for the copy in activate.
            _simRobot.LaserScanner[_sensorNumber].ScanData = new CFloatArray(_numScans);
            _simRobot.LaserScanner[_sensorNumber].ScanAngle = _scanAngle;
            _simRobot.LaserScanner[_sensorNumber].Resolution = _scanResolution;
            _simRobot.LaserScanner[_sensorNumber].NumberScans = _numScans;

            // Replaces the previous buffer, so calling configure again resizes the published scan.
            _laserData = new RangeData(_scanResolution, _scanAngle);
        }
    }

    /////////////////////////////////////////////////////////////////////////////
    // File: SimGPS.cs
    //
    // Purpose: Simulated Robot Module to Control a GPS Sensor
    // 
    // Component Inputs: 1 
    // Component Outputs: 3
    //                    index 0. GPS Data
    //                    index 1. Probability Data
    //                    index 2. Any Error Data
    // 
    public class SimGPS : SlotModule
    {
        double _previousScanTime = DateTime.Now.Ticks * 0.0000001;
        int _sensorNumber;
        CDouble _prob = 100;
        CDouble _zeroProb = 0;

        //Simulation stuff
        Sim _simRobot;
        double _scanRate = 0.1;
        /// <summary>
        /// GPS is carried as a six-degree-of-freedom pose: position plus roll, pitch and yaw.
        /// </summary>
        SixDOF _GPSData = new SixDOF();
        string _debugText;

        //Constructor for Simulated Robot Module
        public SimGPS(Sim robot)
        {
            _type = "GPSSensor";
            _simRobot = robot;
            _scanRate = _simRobot.ScanRate;

            addOutput();            //GPS data
            addOutput();            //Probability data
            addOutput();            //Debug String

            addInput();             //Input Data

            // Adds one GPS slot per instance, so construction order sets the index.
            _simRobot.GPSSensor.Add(new SixDOF());
        }

        //required implemenetation of abstract method
        public override void activate()
        {
            // Cleared on every call, so the debug text set below reflects only this call.
            _scratch = "";

            //Only scan if elapsed time is greater than the configured scan rate
            if (Math.Abs(_previousScanTime - (DateTime.Now.Ticks * 0.0000001)) >= _scanRate)
            {
                //Store time of current scan
                _previousScanTime = DateTime.Now.Ticks * 0.0000001;

                //Get data from input
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        _data = readInputNoLock(0, true);
                        if (_data != null)
                        {
                            _prob = ((CVar)_data).ToDouble();
                        }
                    }
                }

                #region Specific Device Code
                //Get GPS Data from specified GPS (each index represents a specific module instance)
                lock (_output[0].Lock)
                {
                    // The pose is copied axis by axis under output 0's lock, so readers never see
                    // a partly updated pose.
                    _GPSData.X = _simRobot.GPSSensor[_sensorNumber].X;
                    _GPSData.Y = _simRobot.GPSSensor[_sensorNumber].Y;
                    _GPSData.Z = _simRobot.GPSSensor[_sensorNumber].Z;
                    _GPSData.Roll = _simRobot.GPSSensor[_sensorNumber].Roll;
                    _GPSData.Pitch = _simRobot.GPSSensor[_sensorNumber].Pitch;
                    _GPSData.Yaw = _simRobot.GPSSensor[_sensorNumber].Yaw;
                    _output[0].setData(_GPSData);
                }
                #endregion

                //Update GPS probability from previous.
                _output[1].setData(_prob);
            }

            //Get Debug Data
            setDebugText(ref _debugText, 2, _scratch);
        }

        //required implemenetation of abstract method
        public override void cleanUp()
        {
        }

        /// <summary>
        /// Configure Simulated GPS parameters
        /// </summary>
        /// <param name="scanRate"></param>
        /// <param name="sensorNumber"></param>
        /// <param name="ID"></param> 
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if ((scanRate) >= (_scanRate))
                _scanRate = scanRate;

            // An out-of-range GPS number falls back to GPS 0.
            if ((sensorNumber >= 0) & (sensorNumber < _simRobot.GPSSensor.Count))
                _sensorNumber = sensorNumber;
            else
                _sensorNumber = 0;

            _ID = ID;
        }
    }

    /////////////////////////////////////////////////////////////////////////////
    // File: SimMotionSystem2D.cs
    //
    // Purpose: Simulated Robot Module to Motion w/2 D.O.F
    // 
    // Component Inputs: 2 
    //                    index 0. eStop
    //                    index 1. Motion Data
    // 
    // Component Outputs: 1
    //                    index 0. Debug
    // 
    public class SimMotionSystem2D : SlotModule
    {
        double _previousScanTime = DateTime.Now.Ticks * 0.0000001;
        int _sensorNumber;
        /// <summary>
        /// eStop is latched. It keeps its last value until a new reading arrives, so one true read
        /// holds the motion stopped.
        /// </summary>
        bool _eStop;

        //Simulation stuff
        Sim _simRobot;
        double _scanRate = 0.1;
        SixDOF _motionData = new SixDOF();
        string _debugText;

        //Constructor for Simulated Robot Module
        public SimMotionSystem2D(Sim robot)
        {
            _type = "MotionSystem2D";
            _simRobot = robot;
            _scanRate = _simRobot.ScanRate;

            addOutput();                    //Debug data
            addInput();                     //eStop
            addInput();                     //Motion Data

            // Adds one motion slot per instance, so construction order sets the index.
            _simRobot.MotionSystem2D.Add(new SixDOF());
        }

        //required implemenetation of abstract method
        public override void activate()
        {
            _scratch = "";

            //Only scan if elapsed time is greater than the configured scan rate
            if (Math.Abs(_previousScanTime - (DateTime.Now.Ticks * 0.0000001)) >= _scanRate)
            {
                //Store time of current scan
                _previousScanTime = DateTime.Now.Ticks * 0.0000001;

                //Get eStop from input
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        // eStop is read before the motion command so the stop decision below uses
                        // this scan's value.
                        _data = readInputNoLock(0, false);
                        if (_data != null)
                        {
                            _eStop = ((CVar)_data).ToBool();
                        }
                    }
                }

                //Get Motion Data from motion system
                if (_input[1] != null)
                {
                    lock (_input[1].Lock)
                    {
                        // If no command arrives, _motionData keeps the last command. Without an
                        // eStop, that command is re-sent to the robot every scan.
                        _data = readInputNoLock(1, false);
                        if (_data != null)
                        {
                            ((SixDOF)_data).copyTo(_motionData);
                        }
                    }
                }

                // eStop takes priority: the simulator's motion entry is cleared no matter what
                // command is held.
                if (_eStop)
                {
                    _simRobot.MotionSystem2D[_sensorNumber].clear();
                }
                else
                {
                    _simRobot.MotionSystem2D[_sensorNumber].copyFrom(_motionData);
                }

            }

            //Get Debug Data
            setDebugText(ref _debugText, 0, _scratch);
        }

        //required implemenetation of abstract method
        public override void cleanUp()
        {
            // On shutdown the motion entry is cleared so the simulated robot does not keep moving
            // on the last command.
            _simRobot.MotionSystem2D[_sensorNumber].clear();
        }

        /// <summary>
        /// Configure Simulated Motion System 2D Parameters
        /// </summary>
        /// <param name="scanRate"></param>
        /// <param name="sensorNumber"></param>
        /// <param name="ID"></param> 
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if ((scanRate) >= (_scanRate))
                _scanRate = scanRate;

            // An out-of-range index falls back to motion system 0.
            if ((sensorNumber >= 0) & (sensorNumber < _simRobot.MotionSystem2D.Count))
                _sensorNumber = sensorNumber;
            else
                _sensorNumber = 0;

            _ID = ID;
        }
    }

    /////////////////////////////////////////////////////////////////////////////
    // File: SimLED.cs
    //
    // Purpose: Simulated Robot Module to control LED w/2 Inputs
    // 
    // Component Inputs: 2 
    //                    index 0. eStop
    //                    index 1. LED Status
    // 
    // Component Outputs: 1
    //                    index 0. Debug
    // 
    public class SimLED : SlotModule
    {
        double _previousScanTime = DateTime.Now.Ticks * 0.0000001;
        int _sensorNumber;
        /// <summary>
        /// eStop is latched between scans until a new reading replaces it.
        /// </summary>
        bool _eStop;
        bool _ledData;

        //Simulation stuff
        Sim _simRobot;
        double _scanRate = 0.1;
        string _debugText;

        //Constructor for simulated Robot Module
        public SimLED(Sim robot)
        {
            _type = "LED";
            _simRobot = robot;
            _scanRate = _simRobot.ScanRate;

            addOutput();       //Debug String

            addInput();       //Input - eStop
            addInput();       //Input - LED Status

            // Adds one LED slot per instance, starting off.
            _simRobot.LED.Add(new CBool(false));
        }

        public override void activate()
        {
            _scratch = "";

            //Only scan if elapsed time is greater than the configured scan rate
            if (Math.Abs(_previousScanTime - (DateTime.Now.Ticks * 0.0000001)) >= _scanRate)
            {
                //Store time of current scan
                _previousScanTime = DateTime.Now.Ticks * 0.0000001;

                //Get eStop from input
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        _data = readInputNoLock(0, false);
                        if (_data != null)
                        {
                            _eStop = ((CVar)_data).ToBool();
                        }
                    }
                }

                //Get LED status from input
                if (_input[1] != null)
                {
                    lock (_input[1].Lock)
                    {
                        _data = readInputNoLock(1, false);
                        if (_data != null)
                        {
                            _ledData = ((CVar)_data).ToBool();
                        }
                    } 
                }

                // While eStop is set the LED is forced off. The requested state is still stored
                // and applied once eStop clears.
                if (_eStop)
                {
                    _simRobot.LED[_sensorNumber].Data = false;
                }
                else
                {
                    _simRobot.LED[_sensorNumber].Data = _ledData;
                }
            }

            // Called every activate, even when no scan is due, so the debug output is always
            // refreshed.
            setDebugText(ref _debugText, 0, _scratch);
        }

        //required implementation of abstract method
        public override void cleanUp()
        {
            // On shutdown the LED is left off.
            _simRobot.LED[_sensorNumber].Data = false;
        }

        /// <summary>
        /// Configures a simulated LED output module
        /// </summary>
        /// <param name="scanRate">simulation scan rate</param>
        /// <param name="sensorNumber">instance number or index number in the _simRobot.LED array</param>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if ((scanRate) >= (_scanRate))
                _scanRate = scanRate;

            // An out-of-range index falls back to LED 0.
            if ((sensorNumber >= 0) & (sensorNumber < _simRobot.LED.Count))
                _sensorNumber = sensorNumber;
            else
                _sensorNumber = 0;

            _ID = ID;
        }
    }                   


    /////////////////////////////////////////////////////////////////////////////
    // File: SimDigitalOutput.cs
    //
    // Purpose: Simulated Robot Module to control Digital Outputs w/2 Inputs
    // 
    // Component Inputs: 2 
    //                    index 0. eStop
    //                    index 1. Digital Out Status
    // 
    // Component Outputs: 1
    //                    index 0. Debug
    // 
    public class SimDigitalOutput : SlotModule
    {
        double _previousScanTime = DateTime.Now.Ticks * 0.0000001;
        int _sensorNumber;
        /// <summary>
        /// eStop is latched until a new reading replaces it.
        /// </summary>
        bool _eStop;
        bool _digitalSP;

        //Simulation stuff
        Sim _simRobot;
        double _scanRate = 0.1;
        string _debugText;

        //Constructor for simulated Robot Module
        public SimDigitalOutput(Sim robot)
        {
            _type = "DigitalOutput";
            _simRobot = robot;
            _scanRate = _simRobot.ScanRate;

            // One debug output and two inputs, matching the index layout in the header.
            addOutput();        //Debug String
            addInput();         //Input - eStop
            addInput();         //Input - Digital Out Status
        }

        public override void activate()
        {
            _scratch = "";

            //Only scan if elapsed time is greater than the configured scan rate
            if (Math.Abs(_previousScanTime - (DateTime.Now.Ticks * 0.0000001)) >= _scanRate)
            {
                //Store time of current scan
                _previousScanTime = DateTime.Now.Ticks * 0.0000001;

                //Get eStop from input
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        _data = readInputNoLock(0, false);
                        if (_data != null)
                        {
                            _eStop = ((CVar)_data).ToBool();
                        }
                    }
                }

                //Get Digital Out SP from input
                if (_input[1] != null)
                {
                    lock (_input[1].Lock)
                    {
                        _data = readInputNoLock(1, true);
                        if (_data != null)
                        {
                            _digitalSP = ((CVar)_data).ToBool();
                        }
                    }
                }
            }

            setDebugText(ref _debugText, 0, _scratch);
        }

        //required implementation of abstract method
        public override void cleanUp()
        {
        }

        /// <summary>
        /// Configures a simulated Digital Output module
        /// </summary>
        /// <param name="scanRate">simulation scan rate</param>
        /// <param name="sensorNumber">instance number of the digital output</param>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if ((scanRate) >= (_scanRate))
                _scanRate = scanRate;

            // Unlike the other modules, the number is stored without any range check.
            _sensorNumber = sensorNumber;

            _ID = ID;
        }
    }
    
    /////////////////////////////////////////////////////////////////////////////
    // File: SimCleanSystem.cs
    //
    // Purpose: Simulated Robot Module to control Cleaning System w/2 Inputs
    // 
    // Component Inputs: 2 
    //                    index 0. eStop
    //                    index 1. Clean Command
    // 
    // Component Outputs: 1
    //                    index 0. Debug
    // 
    public class SimCleanSystem : SlotModule
    {
        double _previousScanTime = DateTime.Now.Ticks * 0.0000001;
        int _sensorNumber;
        /// <summary>
        /// eStop is latched between scans.
        /// </summary>
        bool _eStop;
        bool _cleanCommand;

        //Simulation stuff
        Sim _simRobot;
        double _scanRate = 0.1;
        string _debugText;

        //Constructor for simulated Robot Module
        public SimCleanSystem(Sim robot)
        {
            _type = "CleaningSystem";
            _simRobot = robot;
            _scanRate = _simRobot.ScanRate;

            addOutput();       //Debug String
            addInput();       //Input - eStop
            addInput();       //Input - CleanSystem

            // Adds one cleaning slot per instance, starting off.
            _simRobot.CleanSystem.Add(new CBool(false));
        }

        public override void activate()
        {
            _scratch = "";

            //Only scan if elapsed time is greater than the configured scan rate
            if (Math.Abs(_previousScanTime - (DateTime.Now.Ticks * 0.0000001)) >= _scanRate)
            {
                //Store time of current scan
                _previousScanTime = DateTime.Now.Ticks * 0.0000001;

                //Get eStop from input
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        _data = readInputNoLock(0, false);
                        if (_data != null)
                        {
                            _eStop = ((CVar)_data).ToBool();
                        }
                    }
                }

                //Get Clean Command from input
                if (_input[1] != null)
                {
                    lock (_input[1].Lock)
                    {
                        _data = readInputNoLock(1, true);
                        if (_data != null)
                        {
                            _cleanCommand = ((CVar)_data).ToBool();
                        }
                    }
                }

                // eStop takes priority over the clean command. Both eStop and no command give
                // false, so the system runs only with a command and no eStop.
                if (_eStop)
                {
                    _simRobot.CleanSystem[_sensorNumber].Data = false;
                }
                else if (_cleanCommand)
                {
                    _simRobot.CleanSystem[_sensorNumber].Data = true;
                }
                else
                {
                    _simRobot.CleanSystem[_sensorNumber].Data = false;
                }
            }

            setDebugText(ref _debugText, 0, _scratch);
        }

        //required implementation of abstract method
        public override void cleanUp()
        {
            // On shutdown the cleaning system is left off.
            _simRobot.CleanSystem[_sensorNumber].Data = false;
        }

        /// <summary>
        /// Configures a simulated Cleaning System module
        /// </summary>
        /// <param name="scanRate">simulation scan rate</param>
        /// <param name="sensorNumber">instance number or index number in the _simRobot.CleanSystem array</param>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if ((scanRate) >= (_scanRate))
                _scanRate = scanRate;

            // An out-of-range index falls back to cleaning system 0.
            if ((sensorNumber >= 0) & (sensorNumber < _simRobot.CleanSystem.Count))
                _sensorNumber = sensorNumber;
            else
                _sensorNumber = 0;

            _ID = ID;
        }
    }

    /////////////////////////////////////////////////////////////////////////////
    // File: SimAnalogOuput.cs
    //
    // Purpose: Simulated Robot Module to control Analog Outputs w/2 Inputs
    // 
    // Component Inputs: 2 
    //                    index 0. eStop
    //                    index 1. Analog Out Value
    // 
    // Component Outputs: 1
    //                    index 0. Debug
    // 
    public class SimAnalogOuput : SlotModule
    {
        double _previousScanTime = DateTime.Now.Ticks * 0.0000001;
        int _sensorNumber;
        /// <summary>
        /// eStop is latched until a new reading replaces it.
        /// </summary>
        bool _eStop;
        double _analogData;
        object data;

        //Simulation stuff
        Sim _simRobot;
        double _scanRate = 0.1;
        string _debugText;

        //Constructor for simulated Robot Module
        public SimAnalogOuput(Sim robot)
        {
            _type = "AnalogOutput";
            _simRobot = robot;
            _scanRate = _simRobot.ScanRate;

            addOutput();       //Debug String
            addInput();       //Input - eStop
            addInput();       //Input - AnalogOutput

            // Adds one analog slot per instance, starting at 0.
            _simRobot.AnalogOutput.Add(new CDouble(0));
        }

        public override void activate()
        {
            //Only scan if elapsed time is greater than the configured scan rate
            if (Math.Abs(_previousScanTime - (DateTime.Now.Ticks * 0.0000001)) >= _scanRate)
            {
                //Store time of current scan
                _previousScanTime = DateTime.Now.Ticks * 0.0000001;

                //Get eStop from input
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, false);
                        if (data != null)
                        {
                            _eStop = ((CVar)data).ToBool();
                        }
                    }
                }

                //Get Analog Out Value from input
                if (_input[1] != null)
                {
                    lock (_input[1].Lock)
                    {
                        data = readInputNoLock(1, false);
                        if (data != null)
                        {
                            _analogData = ((CVar)data).ToDouble();
                        }
                    }
                }

                // eStop forces the output to 0.0. The last requested value is kept and restored
                // once eStop clears.
                if (_eStop)
                {
                    _simRobot.AnalogOutput[_sensorNumber].Data = 0.0;
                }
                else
                {
                    _simRobot.AnalogOutput[_sensorNumber].Data = _analogData;
                }
            }

            setDebugText(ref _debugText, 0, "");
        }

        //required implementation of abstract method
        public override void cleanUp()
        {
            // On shutdown the analog output returns to 0.0.
            _simRobot.AnalogOutput[_sensorNumber].Data = 0.0;
        }

        /// <summary>
        /// Configures a simulated Analog Output module
        /// </summary>
        /// <param name="scanRate">simulation scan rate</param>
        /// <param name="sensorNumber">instance number or index number in the _simRobot.AnalogOutput array</param>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if ((scanRate) >= (_scanRate))
                _scanRate = scanRate;

            // An out-of-range index falls back to analog output 0.
            if ((sensorNumber >= 0) & (sensorNumber < _simRobot.AnalogOutput.Count))
                _sensorNumber = sensorNumber;
            else
                _sensorNumber = 0;

            _ID = ID;
        }
    }

    /////////////////////////////////////////////////////////////////////////////
    // File: SimBeeper.cs
    //
    // Purpose: Simulated Robot Module to control Beeper w/2 Inputs
    // 
    // Component Inputs: 2 
    //                    index 0. eStop
    //                    index 1. Beeper Status
    // 
    // Component Outputs: 1
    //                    index 0. Debug
    // 
    public class SimBeeper : SlotModule
    {
        double _previousScanTime = DateTime.Now.Ticks * 0.0000001;
        int _sensorNumber;
        /// <summary>
        /// eStop is latched between scans.
        /// </summary>
        bool _eStop;
        bool _digitalData;
        object data;

        //Simulation stuff
        Sim _simRobot;
        double _scanRate = 0.1;
        string _debugText;

        //Constructor for simulated Robot Module
        public SimBeeper(Sim robot)
        {
            _type = "Beeper";
            _simRobot = robot;
            _scanRate = _simRobot.ScanRate;

            addOutput();       //Debug String

            addInput();       //Input - eStop
            addInput();       //Input - Beeper Status

            // Adds one beeper slot per instance, starting silent.
            _simRobot.Beeper.Add(new CBool(false));
        }

        public override void activate()
        {
            //Only scan if elapsed time is greater than the configured scan rate
            if (Math.Abs(_previousScanTime - (DateTime.Now.Ticks * 0.0000001)) >= _scanRate)
            {
                //Store time of current scan
                _previousScanTime = DateTime.Now.Ticks * 0.0000001;

                //Get eStop from input
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, false);
                        if (data != null)
                        {
                            _eStop = ((CVar)data).ToBool();
                        }
                    }
                }

                //Get Beeper data from input
                if (_input[1] != null)
                {
                    lock (_input[1].Lock)
                    {
                        data = readInputNoLock(1, false);
                        if (data != null)
                        {
                            _digitalData = ((CVar)data).ToBool();
                        }
                    } 
                }

                // eStop forces the beeper off no matter what is requested.
                if (_eStop)
                {
                    _simRobot.Beeper[_sensorNumber].Data = false;
                }
                else
                {
                    _simRobot.Beeper[_sensorNumber].Data = _digitalData;
                }
            }

            setDebugText(ref _debugText, 0, "");
        }

        //required implementation of abstract method
        public override void cleanUp()
        {
            // On shutdown the beeper is left off.
            _simRobot.Beeper[_sensorNumber].Data = false;
        }

        /// <summary>
        /// Configures a simulated Beeper module
        /// </summary>
        /// <param name="scanRate">simulation scan rate</param>
        /// <param name="sensorNumber">instance number or index number in the _simRobot.Beeper array</param>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if ((scanRate) >= (_scanRate))
                _scanRate = scanRate;

            // An out-of-range index falls back to beeper 0.
            if ((sensorNumber >= 0) & (sensorNumber < _simRobot.Beeper.Count))
                _sensorNumber = sensorNumber;
            else
                _sensorNumber = 0;

            _ID = ID;
        }
    }
}
