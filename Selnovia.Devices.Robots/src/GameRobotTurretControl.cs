/*
 * Passes a numeric control value from input 1 into one WeaponControl entry of a shared GameRobot,
 * with input 0 acting as an emergency stop that forces the value to 0. The constructor appends a
 * new CDouble entry to the robot's WeaponControl list. At each throttled scan, activate reads both
 * inputs and writes the entry. cleanUp zeroes the entry. configure chooses which entry is written,
 * 0 by default.
 */
using System;
using System.Threading;

namespace Selnovia.Devices.Robots
{
    public class GameRobotTurretControl : SlotModule 
    {
        #region Private Members
        /// <summary>
        /// Latched: keeps its last value while input 0 is missing or reads null.
        /// </summary>
        bool _eStop;
        double _previousScanTime;
        int _sensorNumber;
        double _scanRate = 0.1;
        object data;
        /// <summary>
        /// Last control value read; it is written to the robot again on every scan until a new
        /// value arrives.
        /// </summary>
        CDouble _controlData = new CDouble();
        GameRobot _gameRobot;
        private string _debugText;
        #endregion


        #region Constructors and Destructors
        public GameRobotTurretControl(GameRobot robot)
        {
            this._previousScanTime = (DateTime.Now.Ticks * 1e-7);
            this._type = "Protection";
            _gameRobot = robot;
            this._scanRate = this._gameRobot.ScanRate;
            this.addInput(); //eStop
            this.addInput();
            _gameRobot.WeaponControl.Add(new CDouble());
            this.addOutput();
        }
        #endregion


        #region Override Methods
        public override void activate()
        {
            // Inputs are read only once _scanRate seconds have passed since the previous scan.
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
                        if(data != null) _controlData.Data = ((CVar)data).ToDouble();
                    }
                }
                // The stop wins. For example, with eStop true and control 0.7, the entry becomes
                // 0; 0.7 returns at the first scan after the stop clears.
                if (this._eStop) this._gameRobot.WeaponControl[_sensorNumber].Data = 0;
                else this._gameRobot.WeaponControl[_sensorNumber].Data = this._controlData.Data;
            }
            // Runs on every activate call, not just on throttled scans.
            this.setDebugText(ref _debugText, 0, "");
        }




        public override void cleanUp()
        {
            // Zeroes the same entry that activate writes.
            this._gameRobot.WeaponControl[_sensorNumber].Data = 0;
        }
        #endregion


        #region Public Methods
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            // Only a larger scanRate is accepted: with a robot ScanRate of 0.1, configure(0.05,
            // ...) keeps 0.1.
            if (scanRate >= this._scanRate) this._scanRate = scanRate;
            // An invalid index falls back to entry 0.
            if (sensorNumber >= 0 && sensorNumber < this._gameRobot.WeaponControl.Count) this._sensorNumber = sensorNumber;
            else this._sensorNumber = 0;
            this._ID = ID;
        }
        #endregion
    }
}
