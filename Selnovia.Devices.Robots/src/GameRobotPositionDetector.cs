using System;
using System.Xml.Schema;

namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Executable class which wraps a position detector to be used on a game robot
    /// </summary>
    public class GameRobotPositionDetector : SlotModule
    {
        #region Private member variables

        /// <summary>
        /// Read from input 0 but not published; output 1 carries the detection flag instead.
        /// </summary>
        CDouble _prob = 100;
        CDouble _zeroProb = 0;

        private double _previousScanTime;
        private double _scanRate = 0.1;
        private int _sensorNumber;

        SixDOF _positionData = new SixDOF();
        CBool _positionBool = new CBool(false);
        #endregion

        private GameRobot _gameRobot;

        private object data;

        private string _debugText;
        #region Constructors and Configuration

        /// <summary>
        /// Constructor of a GameRobotPositionDetector object
        /// </summary>


        public GameRobotPositionDetector(GameRobot robot)
        {
            // Ticks times 1e-7 gives seconds, the same unit as _scanRate.
            _previousScanTime = DateTime.Now.Ticks * .0000001;//The period that represents this DateTime object, expressed in 100-nanosecond units.
            _type = "PositionDetector";
            _gameRobot = robot;
            _scanRate = _gameRobot.ScanRate;

            addOutput();//enumerated as _output[0]
            addOutput();//enumerated as _output[1] detection state of this module
            addOutput();//enumerated as _output[2] debug message

            addInput();//enumerated as _input[0]

            // Both lists are appended together so that one sensorNumber indexes the pose and the
            // flag.
            _gameRobot.PositionDetection.Add(new SixDOF());
            _gameRobot.PositionDetectionBool.Add(new CBool());
        }

        /// <summary>
        /// Function to activate the GameRobotPositionDetector after it has been added to the scene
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
                    // Copies the pose field by field into a module-owned SixDOF.
                    _positionData.X = _gameRobot.PositionDetection[_sensorNumber].X;
                    _positionData.Y = _gameRobot.PositionDetection[_sensorNumber].Y;
                    _positionData.Z = _gameRobot.PositionDetection[_sensorNumber].Z;
                    _positionData.Roll = _gameRobot.PositionDetection[_sensorNumber].Roll;
                    _positionData.Pitch = _gameRobot.PositionDetection[_sensorNumber].Pitch;
                    _positionData.Yaw = _gameRobot.PositionDetection[_sensorNumber].Yaw;

                    _output[0].setData(_positionData);

                    // Nested inside the output 0 lock. Code that takes these two locks must take
                    // output 0 before output 1, or it can deadlock with this method.
                    lock (_output[1].Lock)
                    {
                        _positionBool.Data = _gameRobot.PositionDetectionBool[_sensorNumber].Data;
                        _output[1].setData(_positionBool);
                    }                        
                }
            }

            // Runs on every call, not only on scan ticks.
            setDebugText(ref _debugText, 2);

        }

        /// <summary>
        /// Function clean-up routine for the GameRobotPositionDetector
        /// </summary>
        public override void cleanUp()
        {

        }

        /// <summary>
        /// Validated against PositionDetection.Count only. PositionDetectionBool is assumed to be
        /// the same length.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }

            if (sensorNumber >= 0 && sensorNumber < _gameRobot.PositionDetection.Count)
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
