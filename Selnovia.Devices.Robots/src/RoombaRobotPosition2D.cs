/*
 * Exposes a Roomba robot's readings as slot modules, one class per kind of reading, each sampling
 * the shared Roomba object at most once per scan interval. On every activate call a module checks
 * elapsed wall-clock seconds. It takes an optional probability from input 0, then, while holding
 * the robot's lock, copies its reading into one or more outputs. It also writes a probability
 * output that drops to zero whenever the robot's DataInteg flag is false. The position module
 * turns the robot's distance and angle deltas into a per-scan displacement, zeroes those deltas,
 * and keeps four running totals, each cleared by its own input. configure can only lengthen the
 * interval taken from the robot's ScanRate in the constructor.
 */
using System;
using System.Threading;
using Selnovia;
using System.Xml.Serialization;


namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Outputs the robot's motion since the previous scan as a displacement on output 0 and a
    /// probability on output 1. Outputs 2 to 5 carry four running totals that can be reset
    /// independently; inputs 1 to 4 are the reset triggers for those totals, in order.
    /// </summary>
    public class RoombaRobotPosition2D : SlotModule
    {
        
        /// <summary>
        /// Probability passed on while the robot reports good data. It starts at 100 and keeps the
        /// last value read from input 0, so it stays 100 if that input is never connected or only
        /// yields null.
        /// </summary>
        private CDouble _prob = 100.0;
        /// <summary>
        /// Sent in place of _prob whenever DataInteg is false.
        /// </summary>
        private CDouble _zeroProb = 0.0;
        /// <summary>
        /// Wall-clock time in seconds of the last scan. DateTime ticks are 100 ns, so multiplying
        /// by 1E-07 converts them; for example, 12,345,678,900,000 ticks become 1,234,567.89 s.
        /// </summary>
        private double _previousScanTime = 0.0;
        private int _sensorNumber = 0;
        private Roomba _roombaRobot;
        /// <summary>
        /// Minimum seconds between scans. The constructor overwrites it with the robot's ScanRate
        /// before any scan, so the 0.1 here never takes effect.
        /// </summary>
        private double _scanRate = 0.1;
        private string _debugText;
        /// <summary>
        /// Scratch holder for the latest input value; each readInputNoLock call overwrites it.
        /// </summary>
        private object data = null;
        /// <summary>
        /// Displacement for the current scan. It is written to output 0 and then read again as the
        /// increment for all four running totals.
        /// </summary>
        private SixDOF _positionData = new SixDOF();
        /// <summary>
        /// The four running totals feed outputs 2 to 5. Inputs 1 to 4 clear them in that order;
        /// otherwise each grows on every scan.
        /// </summary>
        private SixDOF _accumPosData1 = new SixDOF();
        private SixDOF _accumPosData2 = new SixDOF();
        private SixDOF _accumPosData3 = new SixDOF();
        private SixDOF _accumPosData4 = new SixDOF();

        public RoombaRobotPosition2D(Roomba robot)
        {
            // Starting the timer at construction means the first scan runs only after one full
            // interval has passed.
            _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
            _type = "RobotPosition2D";
            _roombaRobot = robot;
            // The robot's rate becomes the starting interval; configure can raise it but never
            // brings it below this value.
            _scanRate = _roombaRobot.ScanRate;
            // Outputs in index order: 0 displacement, 1 probability, 2 to 5 the four running
            // totals.
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();   
            // Inputs in index order: 0 probability, 1 to 4 reset triggers for the running totals.
            addInput();
            addInput();
            addInput();
            addInput();
            addInput();
        }

        /// <summary>
        /// Runs at most one scan per interval; calls in between go straight to the setDebugText
        /// call at the end.
        /// </summary>
        public override void activate()
        {
           
            // Math.Abs makes the gate symmetric, so a clock set back by more than one interval
            // also triggers a scan. Example with scanRate 0.1 and the last scan at 500.00 s: a
            // call at 500.06 s is skipped, while a call at 500.11 s scans and moves the mark to
            // 500.11.
            if (Math.Abs(_previousScanTime - System.DateTime.Now.Ticks * 1E-07) >= _scanRate)
            {
                // The mark is reset to the current time rather than advanced by one interval, so
                // late calls never cause a burst of catch-up scans.
                _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
                // Input 0 is optional; a null slot or null data leaves _prob at its last value.
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        // Any non-null value is cast to CVar, so an input must carry a CVar; an
                        // object of another type makes the cast throw.
                        data = readInputNoLock(0,true);
                        if (data != null)
                            _prob = ((CVar)data).ToDouble();
                    }                                    
                }

                // The robot lock is held from reading DeltaPosition until zeroing it, so a writer
                // that also takes this lock cannot add motion between the read and the reset.
                // Every module here takes the robot lock before an output lock; keeping that order
                // prevents lock-order deadlocks.
                lock (_roombaRobot.Lock)
                {
                    lock (_output[0].Lock)
                    {
                        // DeltaPosition[1] is used as the yaw and DeltaPosition[0] as the
                        // distance, which is projected along that yaw in radians. Example:
                        // distance 10 at yaw 0 gives X 10, Y 0; at yaw π/2 it gives X ≈ 0, Y 10.
                        _positionData.Yaw = _roombaRobot.DeltaPosition[1];
                        _positionData.X = Math.Cos(_positionData.Yaw) * _roombaRobot.DeltaPosition[0];
                        _positionData.Y = Math.Sin(_positionData.Yaw) * _roombaRobot.DeltaPosition[0];
                        _output[0].setData(_positionData);
                    }
                    // Zeroing the deltas after reading reports each piece of motion once; without
                    // it, every scan would add the same movement again.
                    _roombaRobot.DeltaPosition[0] = 0;
                    _roombaRobot.DeltaPosition[1] = 0;
                    // The probability follows the robot's DataInteg flag. With input 0 at 80,
                    // output 1 gets 80 when the flag is true and 0 when it is false.
                    if (_roombaRobot.DataInteg == false)
                        _output[1].setData(_zeroProb);
                    else
                        _output[1].setData(_prob);
                }
                // Reset inputs are read only inside the timed branch, so a reset takes effect at
                // the next scan. It clears the total before this scan's delta is added.
                if (_input[1] != null)
                {

                    lock (_input[1].Lock)
                    {
                        data = readInputNoLock(1, true);
                        if ((data != null) && ((((CVar)data).ToBool()) == true))
                        {
                            _accumPosData1.clear();
                        }
                    }
                }

                if (_input[2] != null)
                {

                    lock (_input[2].Lock)
                    {
                        data = readInputNoLock(2, true);
                        if ((data != null) && ((((CVar)data).ToBool()) == true))
                        {
                            _accumPosData2.clear();
                        }
                    }
                }

                if (_input[1] != null)
                {

                    lock (_input[1].Lock)
                    {
                        data = readInputNoLock(1, true);
                        if ((data != null) && ((((CVar)data).ToBool()) == true))
                        {
                            _accumPosData1.clear();
                        }
                    }
                }

                if (_input[2] != null)
                {

                    lock (_input[2].Lock)
                    {
                        data = readInputNoLock(2, true);
                        if ((data != null) && ((((CVar)data).ToBool()) == true))
                        {
                            _accumPosData2.clear();
                        }
                    }
                }

                // Inputs 3 and 4 reset the third and fourth totals with the same true-valued
                // check.
                if (_input[3] != null)
                {

                    lock (_input[3].Lock)
                    {
                        data = readInputNoLock(3, true);
                        if ((data != null) && ((((CVar)data).ToBool()) == true))
                        {
                            _accumPosData3.clear();
                        }
                    }
                }

                if (_input[4] != null)
                {

                    lock (_input[4].Lock)
                    {
                        data = readInputNoLock(4, true);
                        if ((data != null) && ((((CVar)data).ToBool()) == true))
                        {
                            _accumPosData4.clear();
                        }
                    }
                }


                // Every running total adds the same per-scan delta, turned by the total's own heading
                // so a drive after a turn moves along the new heading. They differ only in when their
                // reset input last fired. For example, deltas of X 1, 2 and 3 with a reset before
                // the third give 3 here and 6 on a total that was never reset.
                lock (_output[2].Lock)
                {
                    // The scan's X and Y are rotated by the total's current yaw before being
                    // added. Example: with a total yaw of π/2 and a scan of X 10, Y 0, the total
                    // gains X ≈ 0 and Y 10.
                    _accumPosData1.X += Math.Cos(_accumPosData1.Yaw) * _positionData.X - Math.Sin(_accumPosData1.Yaw) * _positionData.Y;
                    _accumPosData1.Y += Math.Sin(_accumPosData1.Yaw) * _positionData.X + Math.Cos(_accumPosData1.Yaw) * _positionData.Y;
                    // Yaw is updated after X and Y, so this scan's move is turned by the heading
                    // held at the start of the scan, not by the new one.
                    _accumPosData1.Yaw += _positionData.Yaw;

                    _output[2].setData(_accumPosData1);
                }

                lock (_output[3].Lock)
                {
                    // Same update as the first total, so two totals that were never reset stay
                    // equal.
                    _accumPosData2.X += Math.Cos(_accumPosData2.Yaw) * _positionData.X - Math.Sin(_accumPosData2.Yaw) * _positionData.Y;
                    _accumPosData2.Y += Math.Sin(_accumPosData2.Yaw) * _positionData.X + Math.Cos(_accumPosData2.Yaw) * _positionData.Y;
                    _accumPosData2.Yaw += _positionData.Yaw;

                    _output[3].setData(_accumPosData2);
                }

                lock (_output[4].Lock)
                {
                    // The third total's reset comes from input 3.
                    _accumPosData3.X += Math.Cos(_accumPosData3.Yaw) * _positionData.X - Math.Sin(_accumPosData3.Yaw) * _positionData.Y;
                    _accumPosData3.Y += Math.Sin(_accumPosData3.Yaw) * _positionData.X + Math.Cos(_accumPosData3.Yaw) * _positionData.Y;
                    _accumPosData3.Yaw += _positionData.Yaw;

                    _output[4].setData(_accumPosData3);
                }

                lock (_output[5].Lock)
                {
                    // The fourth total's reset comes from input 4; its result goes to output 5.
                    _accumPosData4.X += Math.Cos(_accumPosData4.Yaw) * _positionData.X - Math.Sin(_accumPosData4.Yaw) * _positionData.Y;
                    _accumPosData4.Y += Math.Sin(_accumPosData4.Yaw) * _positionData.X + Math.Cos(_accumPosData4.Yaw) * _positionData.Y;
                    _accumPosData4.Yaw += _positionData.Yaw;

                    _output[5].setData(_accumPosData4);
                }

            }
            // Runs on every activate call, whether or not the interval gate let a scan through.
            setDebugText(ref _debugText, 6, "");
        }

        public override void cleanUp()
        {
        }

        /// <summary>
        /// Only lengthens the interval. With a current rate of 0.1, configure(0.05, …) keeps 0.1
        /// and configure(0.5, …) sets 0.5, after which 0.1 cannot be restored. sensorNumber and ID
        /// are stored unchecked.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Puts one of two bump flags on output 0 and the probability on output 1, with input 0 as the
    /// optional probability source.
    /// </summary>
    public class RoombaBumperSensor : SlotModule
    {
        /// <summary>
        /// Holds 100 until input 0 supplies a value, then keeps the last one read.
        /// </summary>
        private CDouble _prob = 100.0;
        private CDouble _zeroProb = 0.0;
        private double _previousScanTime = 0.0;
        private int _sensorNumber = 0;
        private Roomba _roombaRobot;
        private double _scanRate = 0.1;
        /// <summary>
        /// Holder reassigned from the robot on each scan before it is set on output 0.
        /// </summary>
        private CBool _bumperData = false;
        private string _debugText;
        private object data = null;
        
        public RoombaBumperSensor(Roomba robot)
        {
            // Starting the clock here delays the first scan by one full interval.
            _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
            _type = "BumperSensor";
            _roombaRobot = robot;
            _scanRate = _roombaRobot.ScanRate;
            // Output 0 carries the bump flag and output 1 the probability; input 0 supplies the
            // probability.
            addOutput();
            addOutput();
            addOutput();
            addInput();
        }

        public override void activate()
        {

            // Uses the same interval gate, optional input 0 and DataInteg rule as
            // RoombaRobotPosition2D.activate.
            if (Math.Abs(_previousScanTime - System.DateTime.Now.Ticks * 1E-07) >= _scanRate)
            {
                _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, true);
                        if (data != null)
                            _prob = ((CVar)data).ToDouble();
                    }
                }

                lock (_roombaRobot.Lock)
                {
                    lock (_output[0].Lock)
                    {
                        // sensorNumber 0 picks BumpSensors[0]; any other value, including
                        // negatives or 5, picks BumpSensors[1].
                        if (_sensorNumber == 0)
                            _bumperData = _roombaRobot.BumpSensors[0];
                        else
                            _bumperData = _roombaRobot.BumpSensors[1];
                        _output[0].setData(_bumperData);
                    }
                    // A false DataInteg forces the probability to 0, whatever input 0 said.
                    if (_roombaRobot.DataInteg == false)
                       _output[1].setData(_zeroProb);
                    else
                       _output[1].setData(_prob);
                }
                
            }
            setDebugText(ref _debugText, 2, "");
        }

        public override void cleanUp()
        {
        }

        /// <summary>
        /// Same one-way interval rule; sensorNumber is only compared with 0 when activate runs.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Puts one of three wheel-drop flags on output 0 and the probability on output 1.
    /// </summary>
    public class RoombaWheelDropSensor : SlotModule
    {
        private CDouble _prob = 100.0;
        private CDouble _zeroProb = 0.0;
        private double _previousScanTime = 0.0;
        private int _sensorNumber = 0;
        private Roomba _roombaRobot;
        private double _scanRate = 0.1;
        /// <summary>
        /// Holder for the chosen wheel-drop flag, refreshed on each scan.
        /// </summary>
        private CBool _dropData = false;
        private string _debugText;
        private object data = null;

        public RoombaWheelDropSensor(Roomba robot)
        {
            // The first scan waits one interval from construction.
            _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
            _type = "WheelDropSensor";
            _roombaRobot = robot;
            _scanRate = _roombaRobot.ScanRate;
            addOutput();
            addOutput();
            addOutput();
            addInput();
        }

        public override void activate()
        {

            // Scans only after _scanRate seconds have passed in either direction of the clock.
            if (Math.Abs(_previousScanTime - System.DateTime.Now.Ticks * 1E-07) >= _scanRate)
            {
                _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, true);
                        if (data != null)
                            _prob = ((CVar)data).ToDouble();
                    }
                }

                lock (_roombaRobot.Lock)
                {
                    lock (_output[0].Lock)
                    {
                        // Values 0 and 1 pick their own entries; every other value falls through
                        // to WheelDrops[2].
                        if (_sensorNumber == 0)
                            _dropData = _roombaRobot.WheelDrops[0];
                        else if (_sensorNumber == 1)
                            _dropData = _roombaRobot.WheelDrops[1];
                        else
                            _dropData = _roombaRobot.WheelDrops[2];
                        _output[0].setData(_dropData);
                    }
                    // Probability output 1 is zero whenever the robot's DataInteg is false.
                    if (_roombaRobot.DataInteg == false)
                       _output[1].setData(_zeroProb);
                    else
                       _output[1].setData(_prob);
                }

            }
            setDebugText(ref _debugText, 2, "");
        }

        public override void cleanUp()
        {
        }

        /// <summary>
        /// sensorNumber selects the wheel-drop entry read at the next scan; no range check is made
        /// here.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Puts one of four cliff flags on output 0 and the probability on output 1.
    /// </summary>
    public class RoombaCliffSensor : SlotModule
    {
        private CDouble _prob = 100.0;
        private CDouble _zeroProb = 0.0;
        private double _previousScanTime = 0.0;
        private int _sensorNumber = 0;
        private Roomba _roombaRobot;
        private double _scanRate = 0.1;
        /// <summary>
        /// Holder for the selected cliff flag, rewritten on each scan.
        /// </summary>
        private CBool _cliffData = false;
        private string _debugText;
        private object data = null;

        public RoombaCliffSensor(Roomba robot)
        {
            // The first scan waits one interval from construction.
            _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
            _type = "CliffSensor";
            _roombaRobot = robot;
            _scanRate = _roombaRobot.ScanRate;
            addOutput();
            addOutput();
            addOutput();
            addInput();
        }

        public override void activate()
        {

            // Same interval gate as the other modules: Math.Abs of the elapsed seconds against
            // _scanRate.
            if (Math.Abs(_previousScanTime - System.DateTime.Now.Ticks * 1E-07) >= _scanRate)
            {
                _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, true);
                        if (data != null)
                            _prob = ((CVar)data).ToDouble();
                    }
                }

                lock (_roombaRobot.Lock)
                {
                    lock (_output[0].Lock)
                    {
                        // Values 0 to 2 map directly; anything else, such as 7 or -1, reads
                        // CliffSensors[3].
                        if (_sensorNumber == 0)
                            _cliffData = _roombaRobot.CliffSensors[0];
                        else if (_sensorNumber == 1)
                            _cliffData = _roombaRobot.CliffSensors[1];
                        else if (_sensorNumber == 2)
                            _cliffData = _roombaRobot.CliffSensors[2];
                        else
                            _cliffData = _roombaRobot.CliffSensors[3];
                        _output[0].setData(_cliffData);
                    }
                    // The DataInteg check is made while the robot lock is still held, alongside
                    // the flag read.
                    if (_roombaRobot.DataInteg == false)
                       _output[1].setData(_zeroProb);
                    else
                       _output[1].setData(_prob);
                }

            }
            setDebugText(ref _debugText, 2, "");
        }

        public override void cleanUp()
        {
        }

        /// <summary>
        /// The interval only grows; sensorNumber picks among the four cliff entries.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Puts one of two dirt readings on output 0 as a double, and the probability on output 1.
    /// </summary>
    public class RoombaDirtSensor : SlotModule
    {
        private CDouble _prob = 100.0;
        private CDouble _zeroProb = 0.0;
        private double _previousScanTime = 0.0;
        private int _sensorNumber = 0;
        private Roomba _roombaRobot;
        private double _scanRate = 0.1;
        /// <summary>
        /// Numeric holder for the dirt reading, unlike the boolean flags of the other sensor
        /// modules.
        /// </summary>
        private CDouble _dirtData = 0;
        private string _debugText;
        private object data = null;

        public RoombaDirtSensor(Roomba robot)
        {
            // The first scan waits one interval from construction.
            _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
            _type = "DirtSensor";
            _roombaRobot = robot;
            _scanRate = _roombaRobot.ScanRate;
            addOutput();
            addOutput();
            addOutput();
            addInput();
        }

        public override void activate()
        {

            // Reads and publishes only once the interval has elapsed.
            if (Math.Abs(_previousScanTime - System.DateTime.Now.Ticks * 1E-07) >= _scanRate)
            {
                _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, true);
                        if (data != null)
                            _prob = ((CVar)data).ToDouble();
                    }
                }

                lock (_roombaRobot.Lock)
                {
                    lock (_output[0].Lock)
                    {
                        // sensorNumber 0 reads DirtDetectors[0]; any other value reads
                        // DirtDetectors[1].
                        if (_sensorNumber == 0)
                            _dirtData = _roombaRobot.DirtDetectors[0];
                        else
                            _dirtData = _roombaRobot.DirtDetectors[1];
                        _output[0].setData(_dirtData);
                    }
                    // Probability output 1 is zero whenever DataInteg is false.
                    if (_roombaRobot.DataInteg == false)
                       _output[1].setData(_zeroProb);
                    else
                       _output[1].setData(_prob);
                }

            }
            setDebugText(ref _debugText, 2, "");
        }

        public override void cleanUp()
        {
        }

        /// <summary>
        /// A scanRate below the current interval is ignored.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Puts the robot's Wall flag on output 0 and the probability on output 1.
    /// </summary>
    public class RoombaWallSensor : SlotModule
    {
        private CDouble _prob = 100.0;
        private CDouble _zeroProb = 0.0;
        private double _previousScanTime = 0.0;
        private int _sensorNumber = 0;
        private Roomba _roombaRobot;
        private double _scanRate = 0.1;
        /// <summary>
        /// Holder for the Wall flag, refreshed on each scan.
        /// </summary>
        private CBool _wallData = false;
        private string _debugText;
        private object data = null;

        public RoombaWallSensor(Roomba robot)
        {
            // The first scan waits one interval from construction.
            _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
            _type = "WallSensor";
            _roombaRobot = robot;
            _scanRate = _roombaRobot.ScanRate;
            addOutput();
            addOutput();
            addOutput();
            addInput();
        }

        public override void activate()
        {

            // Only scans once the interval has passed.
            if (Math.Abs(_previousScanTime - System.DateTime.Now.Ticks * 1E-07) >= _scanRate)
            {
                _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, true);
                        if (data != null)
                            _prob = ((CVar)data).ToDouble();
                    }
                }

                lock (_roombaRobot.Lock)
                {
                    lock (_output[0].Lock)
                    {
                        // Reads the single Wall value with no index selection.
                        _wallData = _roombaRobot.Wall;
                        _output[0].setData(_wallData);
                    }
                    // A false DataInteg sends 0 as the probability.
                    if (_roombaRobot.DataInteg == false)
                       _output[1].setData(_zeroProb);
                    else
                       _output[1].setData(_prob);
                }

            }
            setDebugText(ref _debugText, 2, "");
             
        }

        public override void cleanUp()
        {
        }

        /// <summary>
        /// A scanRate below the current interval is ignored.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Puts five over-current flags on outputs 0 to 4 and the probability on output 5, all taken
    /// from a single scan.
    /// </summary>
    public class RoombaMotorOverCurrentSensor : SlotModule
    {
        private CDouble _prob = 100.0;
        private CDouble _zeroProb = 0.0;
        private double _previousScanTime = 0.0;
        private int _sensorNumber = 0;
        private Roomba _roombaRobot;
        private double _scanRate = 0.1;
        /// <summary>
        /// One holder per over-current flag, in the same order as the array entries and outputs.
        /// </summary>
        private CBool _motorOverCurrentData0 = false;
        private CBool _motorOverCurrentData1 = false;
        private CBool _motorOverCurrentData2 = false;
        private CBool _motorOverCurrentData3 = false;
        private CBool _motorOverCurrentData4 = false;
        private string _debugText;
        private object data = null;
        /// <summary>
        /// Reference to the robot's array, fetched while the robot lock is held.
        /// </summary>
        private bool[] tempMotorData = null;

        public RoombaMotorOverCurrentSensor(Roomba robot)
        {
            // The first scan waits one interval from construction.
            _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
            _type = "MotorOverCurrentSensor";
            _roombaRobot = robot;
            _scanRate = _roombaRobot.ScanRate;
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addInput();
        }

        public override void activate()
        {

            // Only scans once the interval has passed.
            if (Math.Abs(_previousScanTime - System.DateTime.Now.Ticks * 1E-07) >= _scanRate)
            {
                _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, true);
                        if (data != null)
                            _prob = ((CVar)data).ToDouble();
                    }
                }

                lock (_roombaRobot.Lock)
                {
                    // The array is fetched once and all five entries are read before the robot
                    // lock is released, so a writer holding that lock cannot change the flags
                    // partway through. The array needs at least five entries, or index 4 throws.
                    tempMotorData = _roombaRobot.MotorOverCurrents;

                    lock (_output[0].Lock)
                    {
                        _motorOverCurrentData0 = tempMotorData[0];
                        _output[0].setData(_motorOverCurrentData0);
                    }

                    lock (_output[1].Lock)
                    {
                        _motorOverCurrentData1 = tempMotorData[1];
                        _output[1].setData(_motorOverCurrentData1);
                    }

                    lock (_output[2].Lock)
                    {
                        _motorOverCurrentData2 = tempMotorData[2];
                        _output[2].setData(_motorOverCurrentData2);
                    }

                    lock (_output[3].Lock)
                    {
                        _motorOverCurrentData3 = tempMotorData[3];
                        _output[3].setData(_motorOverCurrentData3);
                    }

                    lock (_output[4].Lock)
                    {
                        _motorOverCurrentData4 = tempMotorData[4];
                        _output[4].setData(_motorOverCurrentData4);
                    }
                    // Here the probability goes to output 5, after the five flags.
                    if (_roombaRobot.DataInteg == false)
                        _output[5].setData(_zeroProb);
                    else
                        _output[5].setData(_prob);
                }

            }
            setDebugText(ref _debugText, 6, "");
        }

        public override void cleanUp()
        {
        }

        /// <summary>
        /// A scanRate below the current interval is ignored.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Puts six power-system readings on outputs 0 to 5 and the probability on output 6.
    /// </summary>
    public class RoombaPowerSystem : SlotModule
    {
        private CDouble _prob = 100.0;
        private CDouble _zeroProb = 0.0;
        private double _previousScanTime = 0.0;
        private int _sensorNumber = 0;
        private Roomba _roombaRobot;
        private double _scanRate = 0.1;
        /// <summary>
        /// One double holder per power reading, in the same order as the array entries.
        /// </summary>
        private CDouble _powerSystemData0 = false;
        private CDouble _powerSystemData1 = false;
        private CDouble _powerSystemData2 = false;
        private CDouble _powerSystemData3 = false;
        private CDouble _powerSystemData4 = false;
        private CDouble _powerSystemData5 = false;
        private string _debugText;
        private object data = null;
        private double[] tempPowerData = null;

        public RoombaPowerSystem(Roomba robot)
        {
            // The first scan waits one interval from construction.
            _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
            _type = "PowerSystem";
            _roombaRobot = robot;
            _scanRate = _roombaRobot.ScanRate;
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addInput();
        }

        public override void activate()
        {

            // Only scans once the interval has passed.
            if (Math.Abs(_previousScanTime - System.DateTime.Now.Ticks * 1E-07) >= _scanRate)
            {
                _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, true);
                        if (data != null)
                            _prob = ((CVar)data).ToDouble();
                    }
                }

                lock (_roombaRobot.Lock)
                {
                    // The array needs at least six entries; entries 0 to 5 go to outputs 0 to 5 in
                    // order, while the robot lock is held.
                    tempPowerData = _roombaRobot.PowerSystem;

                    lock (_output[0].Lock)
                    {
                        _powerSystemData0 = tempPowerData[0];
                        _output[0].setData(_powerSystemData0);
                    }

                    lock (_output[1].Lock)
                    {
                        _powerSystemData1 = tempPowerData[1];
                        _output[1].setData(_powerSystemData1);
                    }

                    lock (_output[2].Lock)
                    {
                        _powerSystemData2 = tempPowerData[2];
                        _output[2].setData(_powerSystemData2);
                    }

                    lock (_output[3].Lock)
                    {
                        _powerSystemData3 = tempPowerData[3];
                        _output[3].setData(_powerSystemData3);
                    }

                    lock (_output[4].Lock)
                    {
                        _powerSystemData4 = tempPowerData[4];
                        _output[4].setData(_powerSystemData4);
                    }

                    lock (_output[5].Lock)
                    {
                        _powerSystemData5 = tempPowerData[5];
                        _output[5].setData(_powerSystemData5);
                    }

                    // Here the probability uses output 6, one past the last reading.
                    if (_roombaRobot.DataInteg == false)
                        _output[6].setData(_zeroProb);
                    else
                        _output[6].setData(_prob);
                }

            }
            setDebugText(ref _debugText, 7, "");
        }

        public override void cleanUp()
        {
        }

        /// <summary>
        /// A scanRate below the current interval is ignored.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Puts the robot's RemoteCommand on output 0 as an integer and the probability on output 1.
    /// </summary>
    public class RoombaRemoteControlCommand : SlotModule
    {
        private CDouble _prob = 100.0;
        private CDouble _zeroProb = 0.0;
        private double _previousScanTime = 0.0;
        private int _sensorNumber = 0;
        private Roomba _roombaRobot;
        private double _scanRate = 0.1;
        /// <summary>
        /// Integer holder for the remote-control command, refreshed on each scan.
        /// </summary>
        private CInt _remoteData = 0;
        private string _debugText;
        private object data = null;

        public RoombaRemoteControlCommand(Roomba robot)
        {
            // The first scan waits one interval from construction.
            _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
            _type = "RemoteControlCommand";
            _roombaRobot = robot;
            _scanRate = _roombaRobot.ScanRate;
            addOutput();
            addOutput();
            addOutput();
            addInput();
        }

        public override void activate()
        {

            // Only scans once the interval has passed.
            if (Math.Abs(_previousScanTime - System.DateTime.Now.Ticks * 1E-07) >= _scanRate)
            {
                _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, true);
                        if (data != null)
                            _prob = ((CVar)data).ToDouble();
                    }
                }

                lock (_roombaRobot.Lock)
                {
                    lock (_output[0].Lock)
                    {
                        // Copied while the robot lock is held, so the value matches the DataInteg
                        // flag checked just below.
                        _remoteData = _roombaRobot.RemoteCommand;
                        _output[0].setData(_remoteData);
                    }
                    // A false DataInteg sends 0 as the probability.
                    if (_roombaRobot.DataInteg == false)
                       _output[1].setData(_zeroProb);
                    else
                       _output[1].setData(_prob);
                }

            }
            setDebugText(ref _debugText, 2, "");
        }

        public override void cleanUp()
        {
        }

        /// <summary>
        /// A scanRate below the current interval is ignored.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }


    /// <summary>
    /// Puts one of four button flags on output 0 and the probability on output 1.
    /// </summary>
    public class RoombaButton : SlotModule
    {
        private CDouble _prob = 100.0;
        private CDouble _zeroProb = 0.0;
        private double _previousScanTime = 0.0;
        private int _sensorNumber = 0;
        private Roomba _roombaRobot;
        private double _scanRate = 0.1;
        /// <summary>
        /// Holder for the selected button flag.
        /// </summary>
        private CBool _buttonData = false;
        private string _debugText;
        private object data = null;

        public RoombaButton(Roomba robot)
        {
            // The first scan waits one interval from construction.
            _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
            _type = "Button";
            _roombaRobot = robot;
            _scanRate = _roombaRobot.ScanRate;
            addOutput();
            addOutput();
            addOutput();
            addInput();
        }

        public override void activate()
        {

            // Only scans once the interval has passed.
            if (Math.Abs(_previousScanTime - System.DateTime.Now.Ticks * 1E-07) >= _scanRate)
            {
                _previousScanTime = System.DateTime.Now.Ticks * 1E-07;
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, true);
                        if (data != null)
                            _prob = ((CVar)data).ToDouble();
                    }
                }

                lock (_roombaRobot.Lock)
                {
                    lock (_output[0].Lock)
                    {
                        // Values 0 to 2 map directly; every other value reads Buttons[3].
                        if (_sensorNumber == 0)
                            _buttonData = _roombaRobot.Buttons[0];
                        else if (_sensorNumber == 1)
                            _buttonData = _roombaRobot.Buttons[1];
                        else if (_sensorNumber == 2)
                            _buttonData = _roombaRobot.Buttons[2];
                        else
                            _buttonData = _roombaRobot.Buttons[3];
                        _output[0].setData(_buttonData);
                    }
                    // A false DataInteg sends 0 as the probability.
                    if (_roombaRobot.DataInteg == false)
                       _output[1].setData(_zeroProb);
                    else
                       _output[1].setData(_prob);
                }

            }
            setDebugText(ref _debugText, 2, "");
        }

        public override void cleanUp()
        {
        }

        /// <summary>
        /// sensorNumber selects the button read at the next scan; the interval can only grow.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }
        


}
