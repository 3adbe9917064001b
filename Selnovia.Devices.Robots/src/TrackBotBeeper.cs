/*
 * Drives the TrackBot beeper from two module inputs, an emergency stop and a set point, at most
 * once per scan interval. activate reads each connected input under that input's lock and keeps
 * the last value when a read returns null. It then writes the result to _trackBotRobot.Beeper, and
 * the emergency stop forces it off. cleanUp switches the beeper off.
 */
using System;

namespace Selnovia.Devices.Robots
{
    public class TrackBotBeeper : SlotModule
    {
        private bool _eStop = false;
        private bool _beeperSP;
        private double _scanRate = 0.1;
        private double _previousScanTime = DateTime.Now.Ticks *1E-7;
        private int _sensorNumber = 0;
        private TrackBot _trackBotRobot;
        private string _debugText;

        public TrackBotBeeper(TrackBot robot)
        {
            _type = "Beeper";
            _trackBotRobot = robot;
            
            // The scan interval starts at the robot's ScanRate, and configure can only raise it
            // from there.
            _scanRate = _trackBotRobot.ScanRate;
            // Input
            // IN 0 - EmergencyStop
            addInput();
            // IN 1 - BeeperSetPoint
            addInput();
            // Output
            // OUT 0 - Int Beep signal
            addOutput();
        }

        public override void activate()
        {
            object data;

            // Ticks times 1E-7 gives seconds, and a scan runs once at least _scanRate seconds
            // separate now from the last scan. With 0.1, a call 0.05 s after the last scan is
            // skipped, while one 0.12 s after runs.
            if (Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1E-7) >= _scanRate)
            {
                _previousScanTime = DateTime.Now.Ticks * 1E-7;
                
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, false);
                        // A null read leaves _eStop at its last value, so a stop stays in force
                        // until the input delivers false.
                        if (data != null)
                        {
                            _eStop = ((CVar)data).ToBool();
                        }
                    }
                }
                
                if (_input[1] != null)
                {
                    lock (_input[1].Lock)
                    {
                        data = readInputNoLock(1, true);
                        if (data != null)
                        {
                            _beeperSP = ((CVar)data).ToBool();
                        }
                    }
                }


                // At this point a safety check could be done to not let the robot crash into things.
                if (_eStop)
                {
                    _trackBotRobot.Beeper = false;  
                }
                else
                {
                    // _beeperSP is updated even during a stop, so the set point applies on the
                    // first scan after the stop clears.
                    _trackBotRobot.Beeper = _beeperSP;
                }
                 

                
                setDebugText(ref _debugText, 0, "");
            }
        }


        public override void cleanUp()
        {
        	_trackBotRobot.Beeper = false;
        }

        /// <summary>
        /// configure the beeper 
        /// </summary>
        /// <param name="scanRate">
        /// A <see cref="System.Double"/>
        /// </param>
        /// <param name="sensorNumber">
        /// A <see cref="System.Int32"/>
        /// </param>
        /// <param name="ID">
        /// A <see cref="System.Int32"/>
        /// </param>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            // A scan rate smaller than the current one is ignored.
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }

            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }
}
