/*
 * Switches the Roomba's cleaning motors on a fixed scan period. Each scan that is due reads an
 * emergency-stop flag from input 0 and a clean command from input 1, each under that input's own
 * lock, and then writes CleanMotors. The stop flag takes priority over the command, and cleanUp
 * sets the motors back to zero.
 */
using System;
using System.Threading;
using Selnovia;
using Selnovia.IO.Ports;

namespace Selnovia.Devices.Robots
{
    // <summary>
    // An example of how to implement a cleaning system module using the ROOMBA robot interface'.
    // </summary>
    public class RoombaCleanSystem : SlotModule
    {
        private bool _eStop;
        private double _previousScanTime;
        private int _sensorNumber;
        private bool _cleanCommand = false;
        private Roomba _roombaRobot;
        private double _scanRate = .1;
		private string _debugText;
		private object data;

        // constructor
        public RoombaCleanSystem(Roomba robot)
        {
            _previousScanTime = System.DateTime.Now.Ticks * 1e-7;
            _type = "CleaningSystem";
			_roombaRobot = robot;
			_scanRate = _roombaRobot.ScanRate;
			addOutput();
			addInput();
			addInput();
        }


        public override void activate()
        {
			// Times are in seconds, because DateTime ticks are 100 ns and are multiplied by 1e-7.
			// Math.Abs means a clock that steps backwards also triggers a scan. With _scanRate
			// 0.1, a previous time of 100.00 and a current time of 100.05, nothing runs.
			if (System.Math.Abs(_previousScanTime - System.DateTime.Now.Ticks*1e-7) >= this._scanRate)
			{
				_previousScanTime = System.DateTime.Now.Ticks*1e-7;
				if (_input[0] != null) {
					lock (_input[0].Lock) {
						data = readInputNoLock(0);
				        // A null read keeps the last value, so an input that sends nothing holds
				        // its previous state.
				        if (data != null) {
				            _eStop = ((CVar) data).ToBool();
						}
					}
				}
					
				if (_input[1] != null) {
					lock (_input[1].Lock) {
						data = readInputNoLock(1);
						if (data != null) {
							_cleanCommand = ((CVar) data).ToBool();
						}
					}
				}
				if (_eStop) {
					_roombaRobot.CleanMotors = 0;
			     }
				else if (_cleanCommand) {
					_roombaRobot.CleanMotors = 7;
				}
				else {
					_roombaRobot.CleanMotors = 0;
				}
			}
   				setDebugText (ref _debugText, 0, "");
		}

        public override void cleanUp()
        {
            _roombaRobot.CleanMotors = 0;
        }

        public void configure(double scanRate, int sensorNumber, int ID)
        {
            // The period can only grow. If _scanRate is 0.1, configure(0.05, ...) keeps 0.1, while
            // configure(0.5, ...) sets 0.5.
            if (scanRate >= this._scanRate)
            {
                this._scanRate = scanRate;
            }
			this._sensorNumber = sensorNumber;
			this._ID = ID;
        }
	}
}
