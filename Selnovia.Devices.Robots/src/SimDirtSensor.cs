/*
 * Publishes a simulated dirt reading for the Sim robot. On each activate call that comes at least
 * one scan period after the previous scan, it takes the optional probability from input 0. It then
 * writes its _dirtData value, 0 from construction and not changed in this class, to output 0 and
 * writes 0.0 to output 1.
 */
using System;
using System.Threading;
using Selnovia.Devices;
namespace Selnovia.Devices.Robots
{
	public class SimDirtSensor : SlotModule
	{
		private double _previousScanTime = 0;
		private int _sensorNumber;
		private Sim _simRobot;
		private object data;
		private string _debugText;
		private CDouble _prob = new CDouble(100.0); // probability passed into probability system on output
		private CDouble _zeroProb = new CDouble(0.0); // probability passed into probability system on inputs of other sensor processes
		private double _scanRate = 0.100;
		private CDouble _dirtData = new CDouble(0);

		public SimDirtSensor(Sim robot)
		{
			_previousScanTime = DateTime.Now.Ticks * .0000001;
			_type = "DirtSensor";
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
					_output[0].setData( _dirtData);
				}
				_output[1].setData(_zeroProb);

			}
			// The debug text is set on every call, including calls that fall inside the scan
			// period and skip the outputs.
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
			_sensorNumber = sensorNumber;
			_ID = ID;
		}
	}
}
