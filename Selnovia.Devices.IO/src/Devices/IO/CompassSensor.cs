using System;
using System.Threading;

/// <summary>
/// This is an example of an IO slot module.  This particular one is a
/// compass sensor, but the concept applies to any IO device.
/// </summary>
	namespace Selnovia.Devices.IO
{
	/// <summary>
	/// Our Compass module that will present our current compass heading to our higher level subsystems via our output Sensor slot.
	/// </summary>
	public class CompassSensor : SlotModule
	{
		private double _previousScanTime;
		private int _sensorNumber;
		private string _debugText;
		private CDouble _prob = (CDouble)100;
		private CDouble _zeroProb = (CDouble)0;
		private double _scanRate = 0.1;
		private CDouble _compassData = (CDouble)0;
		/// <summary>
		/// This is the constructor to our compass sensor.
		/// We set up our slots and previous scan time for when we poll and configure
		/// </summary>
		public CompassSensor()
			{
				try
					{_previousScanTime = DateTime.Now.Ticks*1e-7;
					_type = "CompassSensor";
					addOutput();
					addOutput();
					addOutput();
					addOutput();
					
					addInput();}
				catch(Exception ex)
					{Console.WriteLine("Error in compass constructor: " + ex);}
			}
		
		/// <summary>
		/// In here is where we actually do our module work.  Every time it is called,
		/// the robot operating system polls the module for information.  We will get
		/// our compass heading in here.
		///
		/// Remember, we need to lock our data as we read it so no one writes to it
		/// until we are done reading it.
		/// </summary>
		public override void activate() {
			// Any exception while polling is caught and logged, so one bad cycle does not stop the
			// module.
			try
				{
			_scratch = "";
			// Polls only when _scanRate seconds have passed; Ticks*1e-7 converts to seconds.
			if(Math.Abs(_previousScanTime-(DateTime.Now.Ticks*1e-7))>= _scanRate){
				
			_previousScanTime = DateTime.Now.Ticks*1e-7;
				
				if(_input[0] != null)
				{
					lock (_input[0].Lock)
					{
						_data = readInputNoLock(0,true);
						// A zero confidence is skipped and the previous confidence is kept.
						if(_data != null && _zeroProb != (_data as CVar).ToDouble())
						{
							_prob = (CDouble)(_data as CVar).ToDouble();
							
						}
					}
				}
				
				// The same heading value is published on both output 0 and output 1.
				lock (_output[0].Lock)
				{
					
					_output[0].setData(_compassData);
				}
				lock (_output[1].Lock)
				{
					
					_output[1].setData(_compassData);
				}
				// Confidence goes on output 2, after the two heading slots.
				_output[2].setData(_prob);
				
				setDebugText(ref _debugText,3,_scratch);
			}
			}
			catch(Exception ex)
					{Console.WriteLine("Error in compass activate: " + ex);}
		}
		
		/// <summary>
		/// This is where the ROS polls the module to tell it to clean up before
		/// it is closed.  Not much to do here.
		/// </summary>
		public override void cleanUp()
			{
			}
		/// <summary>
		/// This configures our compass sensor
		/// </summary>
		public void configure(double scanRate, int sensorNumber, int ID)
		{
			try
				{
					// The scan period can only be increased above the current value.
					if(scanRate >= _scanRate)
						{
							_scanRate = scanRate;	
						}
					_sensorNumber = sensorNumber;
					_ID = ID;
				}
			catch(Exception ex)
				{
					Console.WriteLine("Error in compass configure: " + ex);	
				}
		}
	}
}
