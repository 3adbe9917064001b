/*
 * Sets one TrackBot navigation LED from an integer set point once per scan interval, with an
 * emergency stop input forcing it to 0. activate reads both inputs under their own locks, keeps
 * the last value when a read returns null, and writes into NavLED at the configured index. cleanUp
 * resets that LED to 0. configure picks the index and keeps it within NavLED.
 */
using System;

namespace Selnovia.Devices.Robots
{
    public class TrackBotNavigationLED : SlotModule
    {
        private bool _eStop = false;
        /// <summary>
        /// Starts at 0 and holds the last set point read from input 1.
        /// </summary>
        private int _ledSP;
        private double _scanRate = 0.1;
        private double _previousScanTime = DateTime.Now.Ticks *1E-7;
        /// <summary>
        /// Until configure runs, the module drives NavLED[0].
        /// </summary>
        private int _sensorNumber = 0;
        private TrackBot _trackBotRobot;
        private string _debugText;

        public TrackBotNavigationLED(TrackBot robot)
        {
            _type = "NavigationLED";
            _trackBotRobot = robot;
            
            _scanRate = _trackBotRobot.ScanRate;
            // Input
            // IN 0 - EmergencyStop
            addInput();
            // IN 1 - LEDSetPoint
            addInput();
            // Output
            // OUT 0 - Int LED - state of navigation LEDs
            addOutput();
        }

        public override void activate()
        {
            object data;

            // A scan runs only when at least _scanRate seconds separate now from the previous
            // scan.
            if (Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1E-7) >= _scanRate)
            {
                _previousScanTime = DateTime.Now.Ticks * 1E-7;
                
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, false);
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
                            _ledSP = ((CVar)data).ToInt();
                        }
                    }
                }


                // At this point a safety check could be done to not let the robot crash into things.
                if (_eStop)
                {
                    // The stop overrides the set point on every scan while _eStop is true. _ledSP
                    // is still updated, so the set point takes effect on the first scan after the
                    // stop clears.
                    _trackBotRobot.NavLED[_sensorNumber] = 0;  
                }
                else
                {
                    _trackBotRobot.NavLED[_sensorNumber] = _ledSP;
                }
                 

                
                setDebugText(ref _debugText, 0, "");
            }
        }


        public override void cleanUp()
        {
          	_trackBotRobot.NavLED[_sensorNumber] = 0;
        }

        /// <summary>
        /// configure the navigation LED  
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
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }

            // Out-of-range indices fall back to 0. With two LEDs, both 2 and -1 drive NavLED[0].
            if (sensorNumber >= 0 && sensorNumber < _trackBotRobot.NavLED.Length)
            {
                _sensorNumber = sensorNumber;
            }
            else
            {
                _sensorNumber = 0;
            }

            _ID = ID;
        }
    }
}
