using System;
using System.Xml.Schema;

namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Executable class which reports the opponent hit state of a game robot
    /// </summary>
    public class GameRobotOpponentHit : SlotModule
    {
        #region Private member variables

        /// <summary>
        /// Protected so subclasses share these fields. This value is published on _output[1] and
        /// stays at 100 until input 0 supplies one.
        /// </summary>
        protected CDouble _prob = 100;
        protected CDouble _zeroProb = 0;

        protected double _previousScanTime;
        protected double _scanRate = 0.1;
        protected int _sensorNumber;

        protected CBool _hitData = false;
        #endregion

        protected GameRobot _gameRobot;

        protected string _debugText;

        #region Constructors and Configuration

        /// <summary>
        /// Constructor of a GameRobotOpponentHit object
        /// </summary>


        public GameRobotOpponentHit(GameRobot robot)
        {
            // Ticks times 1e-7 gives seconds, the same unit as _scanRate.
            _previousScanTime = DateTime.Now.Ticks * .0000001;//The period that represents this DateTime object, expressed in 100-nanosecond units.
            _type = "OpponentHit";
            _gameRobot = robot;
            _scanRate = _gameRobot.ScanRate;

            addOutput();//enumerated as _output[0]
            addOutput();//enumerated as _output[1] probability of this module
            addOutput();//enumerated as _output[2] debug message

            addInput();//enumerated as _input[0]

            // Appends this module's slot. Subclasses call this constructor, so every subclass
            // instance adds its own slot.
            _gameRobot.OpponentHit.Add(new CBool(false));
        }

        /// <summary>
        /// Function to activate the GameRobotOpponentHit after it has been added to the scene
        /// </summary>
        public override void activate()
        {
            // Time gate; Math.Abs lets a backwards clock step still trigger a scan.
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
                    // Slot 0 is used until configure sets another valid index.
                    _hitData = _gameRobot.OpponentHit[_sensorNumber].Data;
                    _output[0].setData(_hitData);
                }

                //set output probabilities
                _output[1].setData(_prob);
            }

            // Runs on every call, not only on scan ticks.
            setDebugText(ref _debugText, 2);

        }

        /// <summary>
        /// Function clean-up routine for the GameRobotOpponentHit
        /// </summary>
        public override void cleanUp()
        {

        }

        /// <summary>
        /// The scan rate can only be raised. An index outside the current OpponentHit range falls
        /// back to 0.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }

            if (sensorNumber >= 0 && sensorNumber < _gameRobot.OpponentHit.Count)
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
