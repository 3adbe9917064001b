/*
 * Presents five simulated motor over-current flags as a slot module with seven outputs. Outputs 0
 * to 4 carry the flags, output 5 carries a probability of 0.0, and index 6 goes to setDebugText.
 * Activate refreshes them only when at least one scan period has passed, reading an optional
 * probability from input 0 first. Configure adjusts the rate, sensor number and ID, and the class
 * adds nothing to and reads nothing from the Sim robot after construction.
 */
using System;
using System.Threading;
using Selnovia.Devices;

namespace Selnovia.Devices.Robots
{
    public class SimMotorOverCurrentSensor : SlotModule
    {
        private double _previousScanTime = 0;
        private int _sensorNumber;
        private Sim _simRobot;
        private string _debugText;
        private object data;
        private CDouble _prob = new CDouble(100.0); // probability passed into probability system on output
        private CDouble _zeroProb = new CDouble(0.0); // probability passed into probability system on inputs of other sensor processes
        private double _scanRate = 0.100;
        /// <summary>
        /// The five flags start false and are not reassigned in this class, so every scan
        /// republishes the same five objects.
        /// </summary>
        private CBool _motorOverCurrentData0 = new CBool(false);
        private CBool _motorOverCurrentData1 = new CBool(false);
        private CBool _motorOverCurrentData2 = new CBool(false);
        private CBool _motorOverCurrentData3 = new CBool(false);
        private CBool _motorOverCurrentData4 = new CBool(false);

        public SimMotorOverCurrentSensor(Sim robot)
        {
            _previousScanTime = DateTime.Now.Ticks * .0000001;
            _type = "MotorOverCurrentSensor";
            _simRobot = robot;
            _scanRate = _simRobot.ScanRate;
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addInput();
        }

        public override void activate()
        {
            if (Math.Abs(_previousScanTime - (DateTime.Now.Ticks * .0000001)) >= _scanRate)
            {
                _previousScanTime = DateTime.Now.Ticks * .0000001;

                // probability for this process
                if (_input[0] != null)
                {
                    // The input is read while its Lock is held. A null read keeps the previous
                    // probability, which starts at 100.
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, true);

                        if (data != null)
                        {
                            _prob = ((CVar)data).ToDouble();
                        }
                    }
                }

                // Each output is locked only while its own value is set, one after another, so no
                // two output locks are held at once.
                lock (_output[0].Lock)
                {
                    _output[0].setData(_motorOverCurrentData0);
                }
                lock(_output[1].Lock)
                {
                    _output[1].setData(_motorOverCurrentData1);
                }
                lock(_output[2].Lock)
                {
                    _output[2].setData(_motorOverCurrentData2);
                }
                lock(_output[3].Lock)
                {
                    _output[3].setData(_motorOverCurrentData3);
                }
                lock(_output[4].Lock)
                {
                    _output[4].setData(_motorOverCurrentData4);
                }

                _output[5].setData(_zeroProb);

            }
            setDebugText(ref _debugText, 6, "");
        }

        public override void cleanUp()
        {
        }

        /// <summary>
        /// Rates below the current period are ignored: with a robot ScanRate of 0.1,
        /// configure(0.05, ...) keeps 0.1.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            // fastest rate will be sensor scan rate
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }
}
