/*
 * Copies one opponent-detector entry, an array of eight SixDOF values held by a shared GameRobot,
 * onto module outputs at a throttled rate. The constructor adds a new eight-entry SixDOFArray to
 * the robot's OpponentDetectors list, and creates eleven outputs and one input. On each scan,
 * activate copies the selected entry into output 0, copies each of its eight elements into outputs
 * 1 to 8, and passes the value read from input 0 to output 9. The entry used is 0 until configure
 * selects another.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Selnovia.Devices.Robots
{
    public class GameRobotOpponentDetector : SlotModule 
    {
        #region Private Members
        double _previousScanTime;
        /// <summary>
        /// _prob starts at 100; each non-null read of input 0 replaces it, and it goes to output 9.
        /// </summary>
        CDouble _prob = new CDouble(100), _zeroProb = new CDouble(0);
        SixDOFArray _opponentData = new SixDOFArray(8);
        double _scanRate = 0.1;
        int _sensorNumber;
        private GameRobot _gameRobot;
        /// <summary>
        /// One SixDOF per output 1 to 8, created once and overwritten each scan, so each output
        /// keeps the same object.
        /// </summary>
        private List<SixDOF> _opponentList = new List<SixDOF>();
        private String _debugText;
        #endregion


        #region Constructors and Destructors
        public GameRobotOpponentDetector(GameRobot robot)
        {
            this._previousScanTime = (DateTime.Now.Ticks * 1e-7);
            this._type = "OpponentDetection";
            this._gameRobot = robot;
            this._scanRate = this._gameRobot.ScanRate;
            this.addOutputs(11);
            this.addInput();
            this._gameRobot.OpponentDetectors.Add(new SixDOFArray(8));
            for (int i = 0; i < 8; i++)
            {
                _opponentList.Add(new SixDOF());
            }
        }
        #endregion


        #region Override Methods
        public override void activate()
        {
            // Scans only when _scanRate seconds have passed. Example: rate 0.25, last scan 8.00, a
            // call at 8.20 skips and one at 8.30 scans.
            if (Math.Abs(this._previousScanTime - (DateTime.Now.Ticks * 1e-7)) >= this._scanRate)
            {
                this._previousScanTime = (DateTime.Now.Ticks * 1e-7);
                if (this._input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        this._data = readInputNoLock(0, true);
                        // If the read is null, _prob keeps its previous value.
                        if (this._data != null) this._prob = ((CVar)this._data).ToDouble();
                    }
                }

                lock (_output[0].Lock)
                {
                    // Copies the robot's entry into the module's own array, so output 0 carries a
                    // copy rather than the robot's object.
                    _opponentData.copyFrom (_gameRobot.OpponentDetectors[_sensorNumber]);
                    this._output[0].setData(this._opponentData);
                }
                for (int i = 1; i <= 8; i++)
                {
                    lock (_output[i].Lock)
                    {
                        // Unlike the obstacle and hit modules, the element copy happens inside the
                        // output lock.
                        this._opponentList[i-1].copyFrom(_opponentData[i - 1]);
                        this._output[i].setData(this._opponentList[i-1]);
                    }
                }
                this._output[9].setData(this._prob);
                // Index 10 is the one output not written with data above.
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
            // The rate can only increase: a robot ScanRate of 0.1 with configure(0.05, ...) stays
            // at 0.1.
            if (scanRate >= this._scanRate) this._scanRate = scanRate;
            // An out-of-range index falls back to entry 0.
            if (sensorNumber >= 0 && sensorNumber < this._gameRobot.OpponentDetectors.Count) this._sensorNumber = sensorNumber;
            else this._sensorNumber = 0;
            this._ID = ID;
        }
        #endregion
    }
}
