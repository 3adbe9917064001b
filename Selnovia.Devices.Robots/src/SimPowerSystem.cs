/*
 * Publishes six simulated power-system values as a slot module with eight outputs. Outputs 0 to 5
 * carry the values, output 6 carries a probability of 0.0, and index 7 goes to setDebugText.
 * Activate refreshes them only when at least one scan period has passed, reading an optional
 * probability from input 0 first. Configure adjusts the rate, sensor number and ID, and the class
 * reads nothing from the Sim robot after construction.
 */
using System;
using System.Threading;
using Selnovia.Devices;

namespace Selnovia.Devices.Robots
{
    public class SimPowerSystem : SlotModule
    {
        private double _previousScanTime = 0;
        private int _sensorNumber;
        private string _debugText;
        private Sim _simRobot;
        private object data;
        private CDouble _prob = new CDouble(100.0); // probability passed into probability system on output
        private CDouble _zeroProb = new CDouble(0.0); // probability passed into probability system on inputs of other sensor processes
        private double _scanRate = 0.100;
        /// <summary>
        /// The six values are created once and not reassigned in this class, so each scan
        /// republishes the same objects on outputs 0 to 5.
        /// </summary>
        private CDouble _powerSystemData0 = new CDouble(false);
        private CDouble _powerSystemData1 = new CDouble(false);
        private CDouble _powerSystemData2 = new CDouble(false);
        private CDouble _powerSystemData3 = new CDouble(false);
        private CDouble _powerSystemData4 = new CDouble(false);
        private CDouble _powerSystemData5 = new CDouble(false);

        public SimPowerSystem(Sim robot)
        {
            _previousScanTime = DateTime.Now.Ticks * .0000001;
            _type = "PowerSystem";
            _simRobot = robot;
            _scanRate = _simRobot.ScanRate;
            addOutput();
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
            // Ticks count 100 ns units, so multiplying by 0.0000001 gives seconds. The absolute
            // difference means a clock set backwards by more than one period also starts a scan.
            if (Math.Abs(_previousScanTime - (DateTime.Now.Ticks * .0000001)) >= _scanRate)
            {
                _previousScanTime = DateTime.Now.Ticks * .0000001;

                // probability for this process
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

                // Each output's Lock is held only while that output is set; output 6 is written
                // without taking its lock.
                lock (_output[0].Lock)
                {
                    _output[0].setData(_powerSystemData0);
                }
                lock(_output[1].Lock)
                {
                    _output[1].setData(_powerSystemData1);
                }
                lock(_output[2].Lock)
                {
                    _output[2].setData(_powerSystemData2);
                }
                lock(_output[3].Lock)
                {
                    _output[3].setData(_powerSystemData3);
                }
                lock(_output[4].Lock)
                {
                    _output[4].setData(_powerSystemData4);
                }
                lock(_output[5].Lock)
                {
                    _output[5].setData(_powerSystemData5);
                }

                _output[6].setData(_zeroProb);

            }
            // Debug text is set on every call, whether or not a scan ran.
            setDebugText(ref _debugText, 7, "");
        }

        public override void cleanUp()
        {
        }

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
