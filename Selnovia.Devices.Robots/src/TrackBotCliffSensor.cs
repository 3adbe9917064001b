/*
 * Publishes one TrackBot cliff sensor as module outputs once per scan interval: output 0 carries
 * the sensor's boolean reading and output 1 a probability. The probability comes from input 0 when
 * the input supplies a value and otherwise keeps its last value, starting at 100. It is replaced
 * by a zero when the robot's DataInteg flag is false. configure selects the sensor to read and
 * passes the range to the robot.
 */
using System;

namespace Selnovia.Devices.Robots
{
    public class TrackBotCliffSensor : SlotModule
    {
        private CDouble _prob = new CDouble(100);
        private CDouble _zeroProb = new CDouble(0);
        private CBool _cliffData = new CBool(false);
        private double _scanRate = 0.1;
        private double _previousScanTime = DateTime.Now.Ticks *1E-7;
        private int _sensorNumber = 0;
        private TrackBot _trackBotRobot;
        private string _debugText;

        public TrackBotCliffSensor(TrackBot robot)
        {
            _type = "CliffSensor";
            _trackBotRobot = robot;
            _scanRate = _trackBotRobot.ScanRate;
            // Output
            // OUT 0 - Boolean CliffSensors in underside of casing
            addOutput();
            // OUT 1 - Probability
            addOutput();    
            // OUT 2 - Distance maximum range
            addOutput();
            // IN 0 - Probability
            addInput();
        }

        public override void activate()
        {
            object data;

            // Same elapsed-seconds test as the other TrackBot modules, so scans run no more often
            // than every _scanRate seconds.
            if (Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1E-7) >= _scanRate)
            {
                _previousScanTime = DateTime.Now.Ticks * 1E-7;
                
                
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
                
                // _trackBotRobot.Lock is held across both outputs, so the cliff reading and
                // DataInteg come from the same robot state. Output 0's lock is taken inside it.
                lock (_trackBotRobot.Lock){
                    lock (_output[0].Lock)
                    {
                        // _cliffData is a single reused object whose Data is overwritten on each
                        // scan before it is handed to output 0.
                        _cliffData.Data = _trackBotRobot.CliffSensors[_sensorNumber];
                        _output[0].setData(_cliffData);
                    }
                    if (!_trackBotRobot.DataInteg)
                    {
                        _output[1].setData(_zeroProb);
                    }
                    else
                    {
                        _output[1].setData(_prob);
                    }
                } // lock

                setDebugText(ref _debugText, 2, "");
            }
            
        }


        public override void cleanUp()
        {
        }

        /// <summary>
        /// configure the cliff sensor  
        /// </summary>
        /// <param name="scanRate">
        /// A <see cref="System.Double"/>
        /// </param>
        /// <param name="sensorNumber">
        /// A <see cref="System.Int32"/>
        /// </param>
        /// <param name="range">
        /// A <see cref="System.Int32"/>
        /// </param>
        /// <param name="ID">
        /// A <see cref="System.Int32"/>
        /// </param>
        public void configure(double scanRate, int sensorNumber, int range, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }

            // An out-of-range index falls back to sensor 0. With four cliff sensors, both 4 and -1
            // select sensor 0.
            if (sensorNumber >= 0 && sensorNumber < _trackBotRobot.CliffSensors.Length)
            {
                _sensorNumber = sensorNumber;
            }
            else
            {
                _sensorNumber = 0;
            }

            _ID = ID;

            _trackBotRobot.setCliffRange(sensorNumber, range);
        }
    }
}
