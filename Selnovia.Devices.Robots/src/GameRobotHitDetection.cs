/*
 * Samples one hit-detection entry held by a shared GameRobot and republishes it as module outputs
 * at a throttled rate. The constructor appends a fresh eight-value entry to the robot's
 * HitDetection list and creates eleven outputs and one input. Each time activate runs and the scan
 * interval has elapsed, it copies the selected entry to output 0 as a whole array and to outputs 1
 * to 8 as single values, and passes input 0 through to output 9. configure picks which list entry
 * is read; until it is called, entry 0 is used.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Selnovia.Devices.Robots
{
    public class GameRobotHitDetection : SlotModule 
    {
        #region Private Members
        double _previousScanTime;
        /// <summary>
        /// _prob holds the last value read from input 0, starting at 100, and is republished on
        /// output 9 at every scan.
        /// </summary>
        CDouble _prob = new CDouble(100), _zeroProb = new CDouble(0);
        CDoubleArray _hitData = new CDoubleArray(8);
        double _scanRate = 0.1;
        int _sensorNumber;
        private GameRobot _gameRobot;
        private List<CDouble> _hitList = new List<CDouble>();
        private String _debugText;
        #endregion


        #region Constructors and Destructors
        public GameRobotHitDetection(GameRobot robot)
        {
            // One tick is 100 ns, so multiplying by 1e-7 gives seconds, the unit _scanRate is
            // compared in.
            this._previousScanTime = (DateTime.Now.Ticks * 1e-7);
            this._type = "HitDetection";
            this._gameRobot = robot;
            this._scanRate = this._gameRobot.ScanRate;
            this.addOutputs(11);
            this.addInput();
            this._gameRobot.HitDetection.Add(new CFloatArray(8));
            for (int i = 0; i < 8; i++)
            {
                _hitList.Add(new CDouble(0));
            }
        }
        #endregion


        #region Override Methods
        public override void activate()
        {
            // Scans only after at least _scanRate seconds; Math.Abs lets a backward clock jump
            // trigger one too. Example: rate 0.1, last scan 500.00, now 500.04 skips, now 500.11
            // runs.
            if (Math.Abs(this._previousScanTime - (DateTime.Now.Ticks * 1e-7)) >= this._scanRate)
            {
                this._previousScanTime = (DateTime.Now.Ticks * 1e-7);
                if (this._input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        this._data = readInputNoLock(0, true);
                        // If input 0 yields nothing, _prob keeps its previous value.
                        if (this._data != null) this._prob = ((CVar)this._data).ToDouble();
                    }
                }

                lock (_output[0].Lock)
                {
                    // Converts the robot's float entry into the reused double buffer, so output 0
                    // gets the same array object each scan with new contents.
                    _gameRobot.HitDetection[_sensorNumber].ToDoubleArray(_hitData.Data);
                    this._output[0].setData(this._hitData);
                }
                // Outputs 1 to 8 mirror elements 0 to 7; each keeps the same CDouble object,
                // overwritten in place.
                for (int i = 1; i <= 8; i++)
                {
                    this._hitList[i-1].Data = _hitData.Data[i - 1];
                    lock (_output[i].Lock)
                    {
                        this._output[i].setData(this._hitList[i-1]);
                    }
                }
                this._output[9].setData(this._prob);
                // Index 10 is the one output not filled with data above.
                this.setDebugText(ref _debugText, 10, "");
            }
        }




        public override void cleanUp()
        {
        }
        #endregion


        #region Public Methods
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            // The rate can only go up: with a robot ScanRate of 0.1, configure(0.05, ...) keeps
            // 0.1 and configure(0.5, ...) sets 0.5.
            if (scanRate >= this._scanRate) this._scanRate = scanRate;
            // An index outside the robot's list falls back to entry 0 instead of throwing later in
            // activate.
            if (sensorNumber >= 0 && sensorNumber < this._gameRobot.HitDetection.Count) this._sensorNumber = sensorNumber;
            else this._sensorNumber = 0;
            this._ID = ID;
        }
        #endregion
    }
}
