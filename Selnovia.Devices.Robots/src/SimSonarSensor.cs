/*
 * Simulates one sonar range sensor. The constructor appends an entry to the Sim robot's
 * SonarSensor list, and configure selects which entry to read. Once per scan period, activate
 * copies that entry's value to output 0 and the current probability to output 1.
 */
using System;
using System.Threading;
using Selnovia.Devices;
namespace Selnovia.Devices.Robots
{
	public class SimSonarSensor : SlotModule
	{
		private double _previousScanTime = 0;
		private int _sensorNumber;
		private Sim _simRobot;
		private string _debugText;
		private CDouble _prob = new CDouble(100.0); // probability passed into probability system on output
		private CDouble _zeroProb = new CDouble(0.0); // probability passed into probability system on inputs of other sensor processes
		private double _scanRate = 0.100;
		private CDouble _sonarData = new CDouble(0);

		public SimSonarSensor(Sim robot)
		{
			_previousScanTime = DateTime.Now.Ticks * .0000001;
			_type = "SonarSensor";
			_simRobot = robot;
			_scanRate = _simRobot.ScanRate;
			addOutput();
			addOutput();
			addOutput();
			addInput();
			_simRobot.SonarSensor.Add(new CDouble(0));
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
						_data = readInputNoLock(0, true);
						if (_data != null)
						{
							_prob = ((CVar)_data).ToDouble();
						}
					}
				}

				lock (_output[0].Lock)
				{
					_sonarData = _simRobot.SonarSensor[_sensorNumber].Data;

					_output[0].setData(_sonarData);
				}
				_output[1].setData(_prob);
				// Debug text at index 2, the third output, is refreshed only when a scan runs.
				setDebugText(ref _debugText, 2, "");
			}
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
			// An out-of-range index falls back to 0, which exists because the constructor has
			// already added an entry.
			if (sensorNumber >= 0  && sensorNumber < _simRobot.SonarSensor.Count)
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
