using System;
using System.Xml.Schema;

namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Executable class which wraps a GPS sensor to be used on a game robot
    /// </summary>
    public class GameRobotGPS : SlotModule
    {
        #region Private member variables

        /// <summary>
        /// Published on _output[1]; defaults to 100 when input 0 gives no value.
        /// </summary>
        CDouble _prob = 100;
        CDouble _zeroProb = 0;

        private double _previousScanTime;
        private double _scanRate = 0.1;
        private int _sensorNumber;

        SixDOF _GPSData = new SixDOF();
        #endregion

        private GameRobot _gameRobot;

        private object data;

        private string _debugText;
        #region Constructors and Configuration

        /// <summary>
        /// Constructor of a GameRobotGPS object
        /// </summary>


        public GameRobotGPS(GameRobot robot)
        {
            // Ticks times 1e-7 gives seconds, the same unit as _scanRate.
            _previousScanTime = DateTime.Now.Ticks * .0000001;//The period that represents this DateTime object, expressed in 100-nanosecond units.
            _type = "GPSSensor";
            _gameRobot = robot;
            _scanRate = _gameRobot.ScanRate;

            addOutput();//enumerated as _output[0]
            addOutput();//enumerated as _output[1] probability of this module
            addOutput();//enumerated as _output[2] debug message

            addInput();//enumerated as _input[0]

            // Appends this module's SixDOF slot. GameRobotLocalGPS also appends a slot through
            // this constructor.
            _gameRobot.GPSSensor.Add(new SixDOF());

        }

        /// <summary>
        /// Function to activate the GameRobotGPS after it has been added to the scene
        /// </summary>
        public override void activate()
        {
            if (Math.Abs(_previousScanTime - DateTime.Now.Ticks * .0000001) >= _scanRate)
            {
                _previousScanTime = DateTime.Now.Ticks * .0000001;

                //get input probability to set this object's probability
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, true);
                        if (data != null)
                        {
                            _prob = ((CVar)data).ToDouble();
                        }
                    }
                }

                lock (_output[0].Lock)
                {
                    // Fields are copied one at a time into a module-owned SixDOF instead of
                    // publishing the robot's object itself. Readers of the output then keep this
                    // copy even if the list entry is later replaced.
                    _GPSData.X = _gameRobot.GPSSensor[_sensorNumber].X;
                    _GPSData.Y = _gameRobot.GPSSensor[_sensorNumber].Y;
                    _GPSData.Z = _gameRobot.GPSSensor[_sensorNumber].Z;
                    _GPSData.Roll = _gameRobot.GPSSensor[_sensorNumber].Roll;
                    _GPSData.Pitch = _gameRobot.GPSSensor[_sensorNumber].Pitch;
                    _GPSData.Yaw = _gameRobot.GPSSensor[_sensorNumber].Yaw;

                    _output[0].setData(_GPSData);
                }

                //set output probabilities
                _output[1].setData(_prob);
            }

            // Runs on every call, not only on scan ticks.
            setDebugText(ref _debugText, 2);

        }

        /// <summary>
        /// Function clean-up routine for the GameRobotGPS
        /// </summary>
        public override void cleanUp()
        {

        }

        /// <summary>
        /// The scan rate can only be raised. An out-of-range index falls back to slot 0.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }

            if (sensorNumber >= 0 && sensorNumber < _gameRobot.GPSSensor.Count)
            {
                _sensorNumber = sensorNumber;
            }
            else
            {
                _sensorNumber = 0;
            }

            _ID = ID;

        }
 
        #endregion
    }
}
