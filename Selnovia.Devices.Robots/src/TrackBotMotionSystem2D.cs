/*
 * Turns a 2D motion set point into the TrackBot's two drive values once per scan interval, subject
 * to an emergency stop input. activate reads input 0 as a boolean stop and copies input 1, a
 * SixDOF, into _motionData; null reads keep the previous values. While stopped, both drive values
 * are zero. Otherwise DriveSpeed[0] is a signed speed and DriveSpeed[1] the yaw. cleanUp zeroes
 * both.
 */
using System;

namespace Selnovia.Devices.Robots
{
    public class TrackBotMotionSystem2D : SlotModule
    {
        private bool _eStop = false;
        /// <summary>
        /// Holds the last set point received and is reused whenever input 1 supplies nothing.
        /// </summary>
        private SixDOF _motionData = new SixDOF();
        private double _scanRate = 0.1;
        private double _previousScanTime = DateTime.Now.Ticks *1E-7;
        private int _sensorNumber = 0;
        private TrackBot _trackBotRobot;
        private string _debugText;

        public TrackBotMotionSystem2D(TrackBot robot)
        {
            _type = "MotionSystem2D";
            _trackBotRobot = robot;
            
            _scanRate = _trackBotRobot.ScanRate;
            
            // Input
            // IN 0 - EmergencyStop
            addInput();
            // IN 1 - MotionSystem2D
            addInput();
            // Output
            // OUT 0 - Float DriveSpeeds - Actual motor speed of left and right motors
            addOutput();
        }

        public override void activate()
        {
            object data;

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
                            // _eStop keeps its value until input 0 delivers a new one, so a stop
                            // persists across scans with no input data.
                            _eStop = ((CVar)data).ToBool();
                        }
                    }
                }

                if (_input[1] != null)
                {
                    lock (_input[1].Lock)
                    {
                        data = readInputNoLock(1, false);
                        if (data != null)
                        {
  							((SixDOF)data).copyTo(_motionData);
                        }
                    }
                }


                // At this point a safety check could be done to not let the robot crash into things.
                if (_eStop)
                {
                    _trackBotRobot.DriveSpeed[0] = 0;
                    _trackBotRobot.DriveSpeed[1] = 0;
                }
                else
                {
                	// Speed is the length of (X, Y) carrying the sign of X. X = 0.3, Y = 0.4 gives
                	// 0.5 and X = -0.3 gives -0.5. X = 0 gives 0 for any Y, because Math.Sign(0)
                	// is 0.
                	_trackBotRobot.DriveSpeed[0] = Math.Sign(_motionData.X) * Math.Sqrt(_motionData.Y * _motionData.Y + _motionData.X * _motionData.X);
                	_trackBotRobot.DriveSpeed[1] = _motionData.Yaw; 
                }
                 

                
                setDebugText(ref _debugText, 0, "");
            }
        }


        public override void cleanUp()
        {
          	_trackBotRobot.DriveSpeed[0] = 0;
            _trackBotRobot.DriveSpeed[1] = 0;
        }


        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }

            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }
}
