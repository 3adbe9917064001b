using System;
using System.Xml.Schema;

namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Executable class which wraps a status sensor to be used on a game robot
    /// </summary>

    public class GameRobotStatusSensor : SlotModule
    {
        #region Private member variables

        /// <summary>
        /// Published on _output[1]; stays at 100 until input 0 supplies a value.
        /// </summary>
        CDouble _prob = 100;
        CDouble _zeroProb = 0;

        private double _previousScanTime;
        private double _scanRate = 0.1;
        private int _sensorNumber;

        CDouble _statusData = 0;
        #endregion

        private GameRobot _gameRobot;

        private string _debugText;
        #region Constructors and Configuration

        /// <summary>
        /// Constructor of a GameRobotStatusSensor object
        /// </summary>
        public GameRobotStatusSensor(GameRobot robot)
        {
            // Ticks times 1e-7 gives seconds, the same unit as _scanRate.
            _previousScanTime = DateTime.Now.Ticks * .0000001;//The period that represents this DateTime object, expressed in 100-nanosecond units.
            _type = "StatusSensor";
            _gameRobot = robot;
            _scanRate = _gameRobot.ScanRate;

            addOutput();//enumerated as _output[0]
            addOutput();//enumerated as _output[1] probability of this module
            addOutput();//enumerated as _output[2] debug message

            addInput();//enumerated as _input[0]

            // Appends this module's slot. The hull and energy subclasses each append their own
            // slot through this constructor.
            _gameRobot.StatusSensors.Add(new CDouble(0));
        }

        /// <summary>
        /// Function to activate the GameRobotStatusSensor after it has been added to the scene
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
                        _data = readInputNoLock(0, true);
                        if (_data != null)
                        {
                            _prob = ((CVar)_data).ToDouble();
                        }
                    }
                }

                lock (_output[0].Lock)
                {
                    // Slot 0 is used until configure selects another valid index.
                    _statusData = _gameRobot.StatusSensors[_sensorNumber].Data;
                    _output[0].setData(_statusData);
                }
                
                //set output probabilities
                _output[1].setData(_prob);

                // Debug text is updated only on scan ticks.
                setDebugText(ref _debugText, 2);
            }
        }

        /// <summary>
        /// Function clean-up routine for the GameRobotStatusSensor
        /// </summary>
        public override void cleanUp()
        {
        }

        /// <summary>
        /// The scan rate can only be raised. An index outside the StatusSensors range falls back to
        /// 0.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }

            if (sensorNumber >= 0 && sensorNumber < _gameRobot.StatusSensors.Count)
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
