/*
 * Two slot modules simulate infrared range sensors on the Sim robot. Each constructor adds one
 * reading entry to the robot's IRSensor list and one range entry to IRRange. Configure chooses the
 * entry, sets the cutoff range and writes it back into IRRange, and activate compares the shared
 * reading against that cutoff once per scan period. SimIRSensor publishes the clipped distance and
 * a detected flag, while SimIRDigitalSensor's output 0 always carries the cutoff and only its flag
 * follows the reading.
 */
using System;
using System.Threading;
using Selnovia.Devices;
namespace Selnovia.Devices.Robots
{
	public class SimIRSensor : SlotModule
	{
		private double _previousScanTime = 0;
		private int _sensorNumber;
		private Sim _simRobot;
		private CDouble _IRData = new CDouble(0);
		private CBool _IRDataDigital = new CBool(false);
		private string _debugText;
		private CDouble _prob = new CDouble(100.0); // probability passed into probability system on output
		private CDouble _zeroProb = new CDouble(0.0); // probability passed into probability system on inputs of other sensor processes
		private double _scanRate = 0.100;
		private double maxRange = 0.8;
		
		public SimIRSensor(Sim robot)
		{
			_previousScanTime = DateTime.Now.Ticks * .0000001;
			_type = "IRSensor";
			_simRobot = robot;
			_scanRate = _simRobot.ScanRate;
			addOutput();
			addOutput();
			addOutput();
			addOutput();
			addInput();
			
			_simRobot.IRSensor.Add(new CDouble(0));
			_simRobot.IRRange.Add(new CInt(0));

		}
		
		public override void activate()
		{
			if(Math.Abs(_previousScanTime - (DateTime.Now.Ticks * .0000001)) >= _scanRate)
			{
				_previousScanTime = DateTime.Now.Ticks * .0000001;
				
				// probability for this process
				if(_input[0] != null)
				{
					lock(_input[0].Lock)
					{
						_data = readInputNoLock(0, true);
						if(_data != null)
						{
							_prob = ((CVar)_data).ToDouble();
						}
					}
				}

				lock(_output[0].Lock)
				{
					// With maxRange 0.8, a reading of 0.5 publishes 0.5 and true, while 1.2 or
					// exactly 0.8 publishes 0.8 and false, so output 0 never exceeds maxRange.
					if(_simRobot.IRSensor[_sensorNumber].Data < maxRange)
					{
						_IRData.Data = _simRobot.IRSensor[_sensorNumber].Data;
						_IRDataDigital.Data = true;
					}
					else
					{						
						_IRData.Data = maxRange;
						_IRDataDigital.Data = false;
					}
					_output[0].setData(_IRData);
				}
                
				// Output 1 has its own lock, so the analog and digital values are published under
				// separate locks rather than together.
				lock(_output[1].Lock)
				{
					_output[1].setData(_IRDataDigital);
				}
				_output[2].setData(_prob);
				// Debug text is refreshed only when a scan runs; index 3 is the fourth output, the
				// one not written above.
				setDebugText(ref _debugText, 3, "");
			}
		}
		
		public override void cleanUp()
		{
		}
		
		public void configure(double scanRate, int sensorNumber, double range, int ID)
		{
			// fastest rate will be sensor scan rate
			if (scanRate >= _scanRate)
			{
				_scanRate = scanRate;
			}
			// An index outside the IRSensor list falls back to 0. The constructor has already
			// added one entry, so index 0 exists.
			if (sensorNumber >= 0  && sensorNumber < _simRobot.IRSensor.Count)
			{
				_sensorNumber = sensorNumber;
			}
			else
			{
				_sensorNumber = 0;
			}
			// A negative range is replaced by 0, both for the cutoff and for the value written to
			// IRRange. With a cutoff of 0, only readings below 0 set the flag.
			if (range >= 0)
			{
				maxRange = range;
			}
			else
			{
				range = 0;
				maxRange = 0;
			}
			_ID = ID;
			_simRobot.IRRange[_sensorNumber].Data = range;
		}
	}
	
	public class SimIRDigitalSensor : SlotModule
	{
		private double _previousScanTime = 0;
		private int _sensorNumber;
		private Sim _simRobot;
		private CDouble _IRData = new CDouble(0);
		private CBool _IRDataDigital = new CBool(false);
		private string _debugText;
		private CDouble _prob = new CDouble(100.0); // probability passed into probability system on output
		private CDouble _zeroProb = new CDouble(0.0); // probability passed into probability system on inputs of other sensor processes
		private double _scanRate = 0.100;
		private double maxRange = 0.8;
		
		public SimIRDigitalSensor(Sim robot)
		{
			_previousScanTime = DateTime.Now.Ticks * .0000001;
			_type = "IRSensor";
			_simRobot = robot;
			_scanRate = _simRobot.ScanRate;
			addOutput();
			addOutput();
			addOutput();
			addOutput();
			addInput();
			
			_simRobot.IRSensor.Add(new CDouble(0));
			_simRobot.IRRange.Add(new CInt(0));

		}
		
		public override void activate()
		{
			if(Math.Abs(_previousScanTime - (DateTime.Now.Ticks * .0000001)) >= _scanRate)
			{
				_previousScanTime = DateTime.Now.Ticks * .0000001;
				
				// probability for this process
				if(_input[0] != null)
				{
					lock(_input[0].Lock)
					{
						_data = readInputNoLock(0, true);
						if(_data != null)
						{
							_prob = ((CVar)_data).ToDouble();
						}
					}
				}
                
				lock(_output[0].Lock)
				{
					if(_simRobot.IRSensor[_sensorNumber].Data < maxRange)
					{
						// Both branches publish maxRange on output 0; only the flag on output 1
						// reflects whether the reading is below the cutoff.
						_IRData.Data = maxRange;
						_IRDataDigital.Data = true;
					}
					else
					{						
						_IRData.Data = maxRange;
						_IRDataDigital.Data = false;
					}
					_output[0].setData(_IRData);
				}
                
				lock(_output[1].Lock)
				{
					_output[1].setData(_IRDataDigital);
				}
				_output[2].setData(_prob);
				setDebugText(ref _debugText, 3, "");
			}
		}
		
		public override void cleanUp()
		{
		}
		
		public void configure(double scanRate, int sensorNumber, double range, int ID)
		{
			// fastest rate will be sensor scan rate
			if (scanRate >= _scanRate)
			{
				_scanRate = scanRate;
			}
			if (sensorNumber >= 0  && sensorNumber < _simRobot.IRSensor.Count)
			{
				_sensorNumber = sensorNumber;
			}
			else
			{
				_sensorNumber = 0;
			}
			if (range >= 0)
			{
				maxRange = range;
			}
			else
			{
				range = 0;
				maxRange = 0;
			}
			_ID = ID;
			_simRobot.IRRange[_sensorNumber].Data = range;
		}
	}
}
