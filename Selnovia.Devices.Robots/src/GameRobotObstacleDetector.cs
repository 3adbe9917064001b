/*
 * Reads one obstacle-detector entry of a shared GameRobot and republishes it on module outputs, no
 * more often than the scan rate. The constructor adds an eight-value entry to the robot's
 * ObstacleDetectors list, plus eleven outputs and one input. A scan in activate copies the chosen
 * entry to output 0 as an array and to outputs 1 to 8 element by element, and passes input 0 on to
 * output 9. configure selects the entry; it is entry 0 until then.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Selnovia.Devices.Robots
{
    public class GameRobotObstacleDetector : SlotModule 
    {
        #region Private Members
        double _previousScanTime;
        /// <summary>
        /// _prob starts at 100 and is replaced by each non-null read of input 0; it is published on
        /// output 9.
        /// </summary>
        CDouble _prob = new CDouble(100), _zeroProb = new CDouble(0);
        CDoubleArray _obstacleData = new CDoubleArray(8);
        double _scanRate = 0.1;
        int _sensorNumber;
        private GameRobot _gameRobot;
        private List<CDouble> _obstacleList = new List<CDouble>();
        private String _debugText;
        #endregion


        #region Constructors and Destructors
        public GameRobotObstacleDetector(GameRobot robot)
        {
            // Seconds derived from 100 ns ticks, the same unit as _scanRate.
            this._previousScanTime = (DateTime.Now.Ticks * 1e-7);
            this._type = "ObstacleDetection";
            this._gameRobot = robot;
            this._scanRate = this._gameRobot.ScanRate;
            this.addOutputs(11);
            this.addInput();
            this._gameRobot.ObstacleDetectors.Add(new CFloatArray(8));
            for (int i = 0; i < 8; i++)
            {
                _obstacleList.Add(new CDouble(0));
            }
        }
        #endregion


        #region Override Methods
        public override void activate()
        {
            // Throttle: for example, with a rate of 0.1 and a last scan at 20.00, a call at 20.06
            // does nothing and one at 20.10 scans; Math.Abs also lets a backward clock jump
            // trigger a scan.
            if (Math.Abs(this._previousScanTime - (DateTime.Now.Ticks * 1e-7)) >= this._scanRate)
            {
                this._previousScanTime = (DateTime.Now.Ticks * 1e-7);
                if (this._input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        this._data = readInputNoLock(0, true);
                        // A null read leaves the previous _prob in place.
                        if (this._data != null) this._prob = ((CVar)this._data).ToDouble();
                    }
                }

                lock (_output[0].Lock)
                {
                    // Float entry converted into the reused double buffer, so output 0 keeps the
                    // same array object with new contents.
                    _gameRobot.ObstacleDetectors[_sensorNumber].ToDoubleArray(_obstacleData.Data);
                    this._output[0].setData(this._obstacleData);
                }
                // Element k goes to output k+1; each output's CDouble object is reused and
                // overwritten.
                for (int i = 1; i <= 8; i++)
                {
                    this._obstacleList[i-1].Data = _obstacleData.Data[i - 1];
                    lock (_output[i].Lock)
                    {
                        this._output[i].setData(this._obstacleList[i-1]);
                    }
                }
                this._output[9].setData(this._prob);
                // Output 10 is the one index not written with data above.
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
            // A smaller scanRate than the current one is ignored, so the module never scans faster
            // than the robot's ScanRate.
            if (scanRate >= this._scanRate) this._scanRate = scanRate;
            // Invalid indexes fall back to entry 0.
            if (sensorNumber >= 0 && sensorNumber < this._gameRobot.ObstacleDetectors.Count) this._sensorNumber = sensorNumber;
            else this._sensorNumber = 0;
            this._ID = ID;
        }
        #endregion
    }
}
