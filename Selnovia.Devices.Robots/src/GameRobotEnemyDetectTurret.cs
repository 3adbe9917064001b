using System;
using System.Xml.Schema;

namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Reads a WeaponFeedback level and publishes it on output 0, along with two thresholded flags
    /// on outputs 1 and 2.
    /// </summary>
    public class GameRobotEnemyDetectTurret : SlotModule
    {
        #region Private member variables

        CDouble _prob = 100;
        CDouble _zeroProb = 0;

        private double _previousScanTime;
        private double _scanRate = 0.1;
        private int _sensorNumber;

        /// <summary>
        /// Level read from WeaponFeedback. The flags below are derived from it on each scan.
        /// </summary>
        CInt _enemyData = 0;
        CBool _coarseDetect = false;
        CBool _fineDetect = false;
        #endregion

        private GameRobot _gameRobot;

        private string _debugText;
        #region Constructors and Configuration

        /// <summary>
        /// Constructor of a GameRobotEnemyDetectTurret object
        /// </summary>
        public GameRobotEnemyDetectTurret(GameRobot robot)
        {
            // Ticks times 1e-7 gives seconds, the same unit as _scanRate.
            _previousScanTime = DateTime.Now.Ticks * .0000001;//The period that represents this DateTime object, expressed in 100-nanosecond units.
            _type = "EnemyDetectTurret";
            _gameRobot = robot;
            _scanRate = _gameRobot.ScanRate;

            addOutput();//enumerated as _output[0]
            addOutput();//enumerated as _output[1]
            addOutput();//enumerated as _output[2]
            addOutput();//enumerated as _output[3] probability of this module
            addOutput();//enumerated as _output[4] debug message

            addInput();//enumerated as _input[0]

            // The slot lives in WeaponFeedback, so configure bounds sensorNumber by that list.
            _gameRobot.WeaponFeedback.Add(new CInt(0));
        }

        /// <summary>
        /// Function to activate the GameRobotEnemyDetectTurret after it has been added to the scene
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

                // Output 0 must be written first, because the two flags below are computed from
                // the _enemyData value it stores.
                lock (_output[0].Lock)
                {
                    _enemyData = _gameRobot.WeaponFeedback[_sensorNumber].Data;
                    _output[0].setData(_enemyData);
                }
                lock (_output[1].Lock)
                {
                    // Coarse flag: true for any level of 1 or more.
                    _coarseDetect = (_enemyData.Data > 0);
                    _output[1].setData(_coarseDetect);
                }
                lock (_output[2].Lock)
                {
                    // Fine flag: true only for a level of 2 or more. A level of 2 sets both flags;
                    // a level of 1 sets only the coarse flag.
                    _fineDetect = (_enemyData.Data > 1);
                    _output[2].setData(_fineDetect);
                }
                //set output probabilities
                _output[3].setData(_prob);
                // Debug text is set on output 4, and only on scan ticks.
                setDebugText(ref _debugText, 4);
            }
        }

        /// <summary>
        /// Function clean-up routine for the GameRobotEnemyDetectTurret
        /// </summary>
        public override void cleanUp()
        {
        }

        /// <summary>
        /// The scan rate can only be raised. An index outside the WeaponFeedback range falls back
        /// to 0.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }

            if (sensorNumber >= 0 && sensorNumber < _gameRobot.WeaponFeedback.Count)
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
