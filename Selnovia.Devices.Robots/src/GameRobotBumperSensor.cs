using System;
using System.Xml.Schema;

namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Executable class which wraps a Contact Sensor to be used on a game robot
    /// </summary>
    public class GameRobotBumperSensor : SlotModule
    {
        #region Private member variables

        /// <summary>
        /// Probability published on _output[1]. It stays at 100 until input 0 supplies a value.
        /// </summary>
        CDouble _prob = 100;
        CDouble _zeroProb = 0;

        private double _previousScanTime;
        private double _scanRate = 0.1;
        private int _sensorNumber;

        CBool _bumperData = false;
        #endregion

        private GameRobot _gameRobot;

        private object data;

        private string _debugText;
        #region Constructors and Configuration

        /// <summary>
        /// Constructor of a GameRobotBumperSensor object
        /// </summary>


        public GameRobotBumperSensor(GameRobot robot)
        {
            // DateTime.Ticks counts 100 ns units, so multiplying by 1e-7 gives seconds. For
            // example, 25,000,000 ticks is 2.5 s, which is the same unit as _scanRate.
            _previousScanTime = DateTime.Now.Ticks * .0000001;//The period that represents this DateTime object, expressed in 100-nanosecond units.
            _type = "ContactSensor";
            _gameRobot = robot;
            // Copies the robot's rate at construction time. Later changes to robot.ScanRate are
            // not seen here.
            _scanRate = _gameRobot.ScanRate;

            addOutput();//enumerated as _output[0]
            addOutput();//enumerated as _output[1] probability of this module
            addOutput();//enumerated as _output[2] debug message

            addInput();//enumerated as _input[0]

            // Appends this sensor's slot. Its index is Bumper.Count - 1 after this call, which is
            // the value to pass later as sensorNumber.
            _gameRobot.Bumper.Add(new CBool(false));
        }

        /// <summary>
        /// Function to activate the GameRobotBumperSensor after it has been added to the scene
        /// </summary>
        public override void activate()
        {
            // Math.Abs makes a backwards clock step still count as elapsed time. Calls that arrive
            // within the period publish nothing new.
            if (Math.Abs(_previousScanTime - DateTime.Now.Ticks * .0000001) >= _scanRate)
            {
                _previousScanTime = DateTime.Now.Ticks * .0000001;

                //get input probability to set this object's probability
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        // Read while holding the input's lock. The NoLock variant depends on the
                        // caller holding it.
                        data = readInputNoLock(0, true);
                        if (data != null)
                        {
                            _prob = ((CVar)data).ToDouble();
                        }
                    }
                }

                lock (_output[0].Lock)
                {
                    // Until configure runs, _sensorNumber is 0, so the sensor reads slot 0 even if
                    // it owns a different one.
                    _bumperData = _gameRobot.Bumper[_sensorNumber].Data;
                    _output[0].setData(_bumperData);
                }

                //set output probabilities
                _output[1].setData(_prob);
            }

            // Runs on every call, including calls between scans.
            setDebugText(ref _debugText, 2);

        }

        /// <summary>
        /// Function clean-up routine for the GameRobotBumperSensor
        /// </summary>
        public override void cleanUp()
        {

        }

        /// <summary>
        /// The scan rate can only be raised, as in GameRobot.configure. A sensorNumber outside the
        /// current Bumper range silently falls back to 0, and only slots that already exist at call
        /// time count as valid.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }

            if (sensorNumber >= 0 && sensorNumber < _gameRobot.Bumper.Count)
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
