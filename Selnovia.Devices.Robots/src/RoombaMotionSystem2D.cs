/*
 * Turns a six-degree-of-freedom motion setpoint into Roomba drive commands on a fixed scan period.
 * Each scan that is due reads an emergency-stop flag from input 0 and a SixDOF value from input 1,
 * which copyTo places into _motionData. It then writes DriveSpeed[0] and DriveSpeed[1]. A stop, or
 * a call to cleanUp, writes zero to both.
 */
using System;
using System.Threading;
using Selnovia;
using Selnovia.IO.Ports;

namespace Selnovia.Devices.Robots
{
    // <summary>
    // An example of how to implement a motion system module using the ROOMBA robot interface'.
    // </summary>
    public class RoombaMotionSystem2D : SlotModule
    {
        private bool _eStop;
        private double _previousScanTime;
        private int _sensorNumber;
        private Roomba _roombaRobot;
        private double _scanRate = .1;
        private SixDOF _motionData = new SixDOF();
		private string _debugText;
		private object data;

        // constructor
        public RoombaMotionSystem2D(Roomba robot)
        {
            _previousScanTime = System.DateTime.Now.Ticks * 1e-7;
            _type = "MotionSystem2D";
			_roombaRobot = robot;
			_scanRate = _roombaRobot.ScanRate;
			addOutput();
			addInput();
			addInput();
        }


        public override void activate()
        {
			// Math.Abs lets a clock that steps backwards count as elapsed time. Times are seconds
			// taken from 100 ns ticks.
			if (System.Math.Abs(_previousScanTime - System.DateTime.Now.Ticks*1e-7) >= _scanRate)
			{
				_previousScanTime = System.DateTime.Now.Ticks*1e-7;
				if (_input[0] != null) {
					lock (_input[0].Lock) {
						data = readInputNoLock(0);
				        if (data != null) {
				            _eStop = ((CVar) data).ToBool();
						}   
					}
				}
				if (_input[1] != null) {
					lock (_input[1].Lock) {
						data = readInputNoLock(1);
						// A null read keeps _motionData from the previous scan, so the robot goes
						// on with its last commanded motion.
						if (data != null) {
							((SixDOF) data).copyTo (_motionData);
						}
					}
				}
				
				if (_eStop) {
					_roombaRobot.DriveSpeed[0] = 0;
					_roombaRobot.DriveSpeed[1] = 0;
			    } 
				else {
					// Speed is the planar magnitude, signed by X. For example, X=-3 and Y=4 give
					// -5, and X=0 gives 0 whatever Y is, because Math.Sign(0) is 0. Yaw passes
					// through unchanged as the turn value.
					_roombaRobot.DriveSpeed[0] = (System.Math.Sign(_motionData.X) * System.Math.Sqrt(this._motionData.Y*this._motionData.Y + _motionData.X*_motionData.X));
					_roombaRobot.DriveSpeed[1] = this._motionData.Yaw;
				}
            }
   				setDebugText (ref _debugText, 0, "");
		}

        public override void cleanUp()
        {
            _roombaRobot.DriveSpeed[0] = 0;
            _roombaRobot.DriveSpeed[1] = 0;
        }

        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= this._scanRate)
            {
                this._scanRate = scanRate;
            }
			this._sensorNumber = sensorNumber;
			this._ID = ID;
        }
	}
}
