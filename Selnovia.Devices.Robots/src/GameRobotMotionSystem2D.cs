/*
 * Forwards motion commands from input 1 into one SixDOF entry of a shared GameRobot, with input 0
 * acting as an emergency stop. The constructor appends a new entry to the robot's MotionSystem2D
 * list. At each throttled scan, activate reads both inputs, then clears the entry while the stop
 * is set, or otherwise copies the latest command into it. cleanUp clears the entry, so the robot
 * keeps no motion command after the module stops.
 */
using System;
using System.Threading;

namespace Selnovia.Devices.Robots
{
    public class GameRobotMotionSystem2D : SlotModule 
    {
        #region Private Members
        /// <summary>
        /// Latched: keeps its last read value whenever input 0 is missing or yields null.
        /// </summary>
        bool _eStop;
        double _previousScanTime;
        int _sensorNumber;
        double _scanRate = 0.1;
        object data;
        /// <summary>
        /// Holds the last command received; it is written to the robot at every scan, even when
        /// input 1 provides nothing new.
        /// </summary>
        SixDOF _motionData = new SixDOF();
        GameRobot _gameRobot;
        private string _debugText;
        #endregion


        #region Constructors and Destructors
        public GameRobotMotionSystem2D(GameRobot robot)
        {
            this._previousScanTime = (DateTime.Now.Ticks * 1e-7);
            this._type = "MotionSystem2D";
            _gameRobot = robot;
            this._scanRate = this._gameRobot.ScanRate;
            this.addInput(); //eStop
            this.addInput();
            _gameRobot.MotionSystem2D.Add(new SixDOF());
            this.addOutput();
        }
        #endregion


        #region Override Methods
        public override void activate()
        {
            // Scans only once _scanRate seconds have passed since the last scan, measured in
            // seconds from DateTime ticks.
            if (Math.Abs(this._previousScanTime - (DateTime.Now.Ticks * 1e-7)) >= this._scanRate)
            {
                this._previousScanTime = (DateTime.Now.Ticks * 1e-7);
                if (this._input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, false);
                        if (data != null) _eStop = ((CVar)data).ToBool();
                    }
                }
                if (this._input[1] != null)
                {
                    lock (_input[1].Lock)
                    {
                        data = readInputNoLock(1, false);
                        // Copies into the module's own buffer rather than keeping a reference to
                        // the input's object.
                        if(data != null) ((SixDOF)data).copyTo(_motionData);
                    }
                }
                // The stop is checked after both inputs are read, so a command that arrives while
                // the stop is set is stored but not applied until the stop clears.
                if (this._eStop) this._gameRobot.MotionSystem2D[_sensorNumber].clear();
                else this._gameRobot.MotionSystem2D[_sensorNumber].copyFrom(this._motionData);
                // Unlike the protection, weapon and turret modules, the debug text is updated only
                // on scans that pass the throttle.
                this.setDebugText(ref _debugText, 0, "");
            }
        }




        public override void cleanUp()
        {
            // Same entry as activate writes, chosen by _sensorNumber.
            this._gameRobot.MotionSystem2D[_sensorNumber].clear();
        }
        #endregion


        #region Public Methods
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            // The rate only rises: with a robot ScanRate of 0.1, configure(0.02, ...) keeps 0.1.
            if (scanRate >= this._scanRate) this._scanRate = scanRate;
            // An out-of-range index falls back to entry 0 so that later list accesses stay valid.
            if (sensorNumber >= 0 && sensorNumber < this._gameRobot.MotionSystem2D.Count) this._sensorNumber = sensorNumber;
            else this._sensorNumber = 0;
            this._ID = ID;
        }
        #endregion
    }
}
