/*
 * Drives one of four Roomba indicator LEDs on a fixed scan period. Each scan that is due reads an
 * emergency-stop flag from input 0 and an on/off setpoint from input 1, each under that input's
 * lock. It then writes the setpoint to the LED chosen by _sensorNumber, or writes false while
 * stopped. configure sets that number, and cleanUp switches the same LED off.
 */
using System;
using System.Threading;
using Selnovia;
using Selnovia.IO.Ports;

namespace Selnovia.Devices.Robots
{
    // <summary>
    // An example of how to implement an LED module using the ROOMBA robot interface'.
    // </summary>
    public class RoombaLED : SlotModule
    {
        private bool _eStop;
        private double _previousScanTime;
        private int _sensorNumber;
        private bool _ledSP;
        private Roomba _roombaRobot;
        private double _scanRate = .1;
		private string _debugText;
		private object data;

        // constructor
        public RoombaLED(Roomba robot)
        {
            // Seconds derived from DateTime ticks, which are 100 ns each, so the first scan runs
            // once _scanRate seconds have passed.
            _previousScanTime = System.DateTime.Now.Ticks * 1e-7;
            _type = "LED";
			_roombaRobot = robot;
			_scanRate = _roombaRobot.ScanRate;
			addInput();
			addInput();
			addOutput();
        }


        public override void activate()
        {
			if (System.Math.Abs(_previousScanTime - System.DateTime.Now.Ticks*1e-7) >= this._scanRate)
			{
				_previousScanTime = System.DateTime.Now.Ticks*1e-7;
				if (_input[0] != null) {
					lock (_input[0].Lock) {
						data = readInputNoLock (0);
						// A null read leaves the previous value in place, so the LED keeps its
						// last setpoint until new data arrives.
						if (data != null) {
							_eStop = ((CVar) data).ToBool();
						}
					}
				}
				if (_input[1] != null) {
					lock (_input[1].Lock) {
						data = readInputNoLock (1);
						if (data != null) {
							_ledSP = ((CVar) data).ToBool();
						}
					}
				}
				// _sensorNumber selects the LED: 0 is Spot, 1 is Clean, 2 is Max and 3 is Dirt.
				// Any other value writes nothing, both here and in cleanUp.
				if (_eStop) {
					if (_sensorNumber == 0) {
			     		_roombaRobot.SpotLED = false;
					}
					else if (_sensorNumber == 1) {
						_roombaRobot.CleanLED = false;
					}
					else if (_sensorNumber == 2) {
						_roombaRobot.MaxLED = false;
					}
					else if (_sensorNumber == 3) {
						_roombaRobot.DirtLED = false;
					}
			    } 
				else {
					if (_sensorNumber == 0) {
			     		_roombaRobot.SpotLED = _ledSP;
					}
					else if (_sensorNumber == 1) {
						_roombaRobot.CleanLED = _ledSP;
					}
					else if (_sensorNumber == 2) {
						_roombaRobot.MaxLED = _ledSP;
					}
					else if (_sensorNumber == 3) {
						_roombaRobot.DirtLED = _ledSP;
					}
			    }
			}
   				setDebugText (ref _debugText, 0, "");
		}

        public override void cleanUp()
        {
			if (_sensorNumber == 0) {
	     		_roombaRobot.SpotLED = false;
			}
			else if (_sensorNumber == 1) {
				_roombaRobot.CleanLED = false;
			}
			else if (_sensorNumber == 2) {
				_roombaRobot.MaxLED = false;
			}
			else if (_sensorNumber == 3) {
				_roombaRobot.DirtLED = false;
			}
        }

        public void configure(double scanRate, int sensorNumber, int ID)
        {
            // Only a longer period is accepted, so this module never scans faster than the robot's
            // ScanRate taken in the constructor.
            if (scanRate >= this._scanRate)
            {
                this._scanRate = scanRate;
            }
			this._sensorNumber = sensorNumber;
			this._ID = ID;
        }
	}
}
