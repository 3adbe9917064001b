/*
 * Drives one fire flag in a shared GameRobot from input 1, with input 0 acting as an emergency
 * stop that forces the flag to false. The constructor appends a new CBool to the robot's Weapons
 * list. At each throttled scan, activate reads both inputs and writes the flag. cleanUp sets the
 * flag to false. The weapon types in this set (cannons, EMI pulse, energy weapon, light grenade,
 * turret laser) add nothing to this behaviour.
 */
using System;
using System.Threading;

namespace Selnovia.Devices.Robots
{
    public class GameRobotWeapon : SlotModule 
    {
        #region Private Members
        /// <summary>
        /// Latched: keeps its last value whenever input 0 is missing or reads null.
        /// </summary>
        bool _eStop;
        double _previousScanTime;
        int _sensorNumber;
        double _scanRate = 0.1;
        object data;
        /// <summary>
        /// Last fire request; it stays applied every scan until input 1 changes it.
        /// </summary>
        CBool _weaponData = new CBool();
        GameRobot _gameRobot;
        private string _debugText;
        #endregion


        #region Constructors and Destructors
        public GameRobotWeapon(GameRobot robot)
        {
            this._previousScanTime = (DateTime.Now.Ticks * 1e-7);
            this._type = "Weapon";
            _gameRobot = robot;
            this._scanRate = this._gameRobot.ScanRate;
            this.addInput(); //eStop
            this.addInput(); //fire
            _gameRobot.Weapons.Add(new CBool());
            this.addOutput();
        }
        #endregion


        #region Override Methods
        public override void activate()
        {
            // Scans only after _scanRate seconds. Example: rate 0.1, last scan 3.00, a call at
            // 3.05 skips.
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
                        if(data != null) _weaponData.Data = ((CVar)data).ToBool();
                    }
                }
                // With eStop true the flag is false whatever is requested; a held fire request
                // resumes at the first scan after the stop clears.
                if (this._eStop) this._gameRobot.Weapons[_sensorNumber].Data = false;
                else this._gameRobot.Weapons[_sensorNumber].Data = this._weaponData.Data;
            }
            // Called on every activate call, outside the throttle.
            this.setDebugText(ref _debugText, 0, "");
        }




        public override void cleanUp()
        {
            // Sets the selected entry to false.
            this._gameRobot.Weapons[_sensorNumber].Data = false;
        }
        #endregion


        #region Public Methods
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            // The rate only rises above its current value, so it never drops below the robot's
            // ScanRate.
            if (scanRate >= this._scanRate) this._scanRate = scanRate;
            // An out-of-range index falls back to entry 0.
            if (sensorNumber >= 0 && sensorNumber < this._gameRobot.Weapons.Count) this._sensorNumber = sensorNumber;
            else this._sensorNumber = 0;
            this._ID = ID;
        }
        #endregion
    }
}
