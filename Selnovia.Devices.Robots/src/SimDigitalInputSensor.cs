/*
 * Stands in for a digital input on the Sim robot. When at least one scan period has passed,
 * activate reads an optional probability from input 0, publishes a newly created false value on
 * output 0 and publishes 0.0 on output 1. It adds no entry to the robot and reads nothing from it
 * after construction. So configure only sets the scan rate, the stored sensor number and the ID.
 */
using System;
using System.Threading;
using Selnovia.Devices;

namespace Selnovia.Devices.Robots
{
    public class SimDigitalInputSensor : SlotModule
    {
        private double _previousScanTime = 0;
        private int _sensorNumber;
        private Sim _simRobot;
        private string _debugText;
        private object data;
        private CDouble _prob = new CDouble(100.0); // probability passed into probability system on output
        private CDouble _zeroProb = new CDouble(0.0); // probability passed into probability system on inputs of other sensor processes
        private double _scanRate = 0.100;
        private CBool _digitalData = new CBool(false);

        public SimDigitalInputSensor(Sim robot)
        {
            _previousScanTime = DateTime.Now.Ticks * .0000001;
            _type = "DigitalInputSensor";
            _simRobot = robot;
            _scanRate = _simRobot.ScanRate;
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
                    // A new CBool is created on every scan, so output 0 gets a different object
                    // each time even though its value is always false.
                    _digitalData = new CBool(false);
                    _output[0].setData(_digitalData);

                }
                _output[1].setData(_zeroProb);

            }
            setDebugText(ref _debugText, 2,"");
        }

        public override void cleanUp()
        {
        }

        /// <summary>
        /// A requested rate below the current one is ignored, so the period starts at the robot's
        /// ScanRate and can only grow. For example, with ScanRate 0.1 a request of 0.05 is dropped
        /// and 0.25 is kept.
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
