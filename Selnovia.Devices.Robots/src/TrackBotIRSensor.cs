/*
 * Publishes one TrackBot IR sensor once per scan interval: output 0 carries the configured maximum
 * range, output 1 the sensor's occupied flag, and output 2 a probability from input 0. The
 * probability starts at 100 and keeps its last value when the input supplies nothing. configure
 * chooses the sensor index and sets the range, which it also passes to the robot.
 */
using System;

namespace Selnovia.Devices.Robots
{
    public class TrackBotIRSensor : SlotModule
    {
        private CDouble _prob = new CDouble(100);
        private CDouble _zeroProb = new CDouble(0);
        private CDouble _IRData = new CDouble(0);
        private CBool _IRDataDigital = new CBool(false);
        private double _scanRate = 0.1;
        private double _previousScanTime = DateTime.Now.Ticks *1E-7;
        private int _sensorNumber = 0;
        private TrackBot _trackBotRobot;
        /// <summary>
        /// Output 0 reports this value on every scan; it starts at 0.2 and configure replaces it.
        /// </summary>
        private double maxRange = 0.2;
        private string _debugText;

        public TrackBotIRSensor(TrackBot robot)
        {
            _type = "IRSensor";
            _trackBotRobot = robot;
            _scanRate = _trackBotRobot.ScanRate;
            // Output
            // OUT 0 - Distance
            addOutput();
            // OUT 1 - Boolean IRData - occupied or not
            addOutput();
            // OUT 2 - Probability
            addOutput();
            // OUT 3 - Debug text
            addOutput();
            // IN 0 - Probability
            addInput();
        }

        public override void activate()
        {
            // A scan runs only when at least _scanRate seconds separate now from the previous
            // scan.
            if (Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1E-7) >= _scanRate)
            {
                _previousScanTime = DateTime.Now.Ticks * 1E-7;

                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        _data = readInputNoLock(0, true);
                        if (_data != null)
                        {
                            _prob = ((CVar)_data).ToDouble();
                        }
                        
                    }
                }

            lock (_output[0].Lock){
                _IRData.Data = maxRange;
                _output[0].setData(_IRData);
            }
            lock (_output[1].Lock){
                // _sensorNumber is kept within IRSensors by configure, which falls back to 0 for
                // an out-of-range index.
                _IRDataDigital.Data = _trackBotRobot.IRSensors[_sensorNumber];
                _output[1].setData(_IRDataDigital);
                }
                _output[2].setData(_prob);

                setDebugText(ref _debugText, 3, "");
            }
        }


        public override void cleanUp()
        {
        }

       
        public void configure(double scanRate, int sensorNumber, double range, int ID)
        {
            // A scan rate smaller than the current one is ignored, so the rate never drops below
            // the robot's ScanRate.
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }

            if (sensorNumber >= 0 && sensorNumber < _trackBotRobot.IRSensors.Length)
            {
                _sensorNumber = sensorNumber;
            }
            else
            {
                _sensorNumber = 0;
            }

            _ID = ID;

            maxRange = range;

            _trackBotRobot.setIRRange(sensorNumber, range);
        }
    }
}
