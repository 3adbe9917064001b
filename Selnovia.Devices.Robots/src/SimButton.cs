/*
 * Publishes one simulated button from the shared Sim robot as a slot module. The constructor
 * registers a new entry in the robot's Buttons list, and configure picks which entry to read. Each
 * activate call that comes at least one scan period after the last scan copies that entry's value
 * to output 0 and the current probability to output 1.
 */
using System;
using System.Threading;
using Selnovia.Devices;
namespace Selnovia.Devices.Robots
{
	public class SimButton : SlotModule
	{
		private double _previousScanTime = 0;
		private int _sensorNumber;
		private Sim _simRobot;
		private object data;
		private string _debugText;
		private CDouble _prob = new CDouble(100.0); // probability passed into probability system on output
		private CDouble _zeroProb = new CDouble(0.0); // probability passed into probability system on inputs of other sensor processes
		private double _scanRate = 0.100;
		private CBool _buttonData = new CBool(false);

		public SimButton(Sim robot)
		{
			_previousScanTime = DateTime.Now.Ticks * .0000001;
			_type = "ButtonSensor";
			_simRobot = robot;
			_scanRate = _simRobot.ScanRate;
			addOutput();
			addOutput();
			addOutput();
			addInput();
			_simRobot.Buttons.Add(new CBool(false));
		}

		public override void activate()
		{
			// If the last scan was at t=10.00 s and the rate is 0.1 s, a call at 10.05 s does
			// nothing and one at 10.12 s scans. Math.Abs also lets a backward clock jump of more
			// than one period start a scan.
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
					_buttonData = _simRobot.Buttons[_sensorNumber].Data;
					_output[0].setData(_buttonData);
				}
				_output[1].setData(_prob);

			}
			setDebugText(ref _debugText, 2, "");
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
			if (sensorNumber >= 0  && sensorNumber < _simRobot.Buttons.Count)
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
