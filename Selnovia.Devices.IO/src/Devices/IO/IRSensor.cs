using System;
using System.Threading;

/// <summary>
/// This is an example of an IO slot module.  This particular one is an
/// IR sensor, but the concept applies to any IO device.
/// </summary>
	namespace Selnovia.Devices.IO
{
	/// <summary>
	/// Our IR module that will present a distance from our IR to our higher level subsystems via our output Sensor slot.
	/// </summary>
	public class IRSensor : SlotModule
	{
		private double _previousScanTime;
		private int _sensorNumber;
		private string _debugText;
		private CDouble _prob = (CDouble)100;
		private CDouble _zeroProb = (CDouble)0;
		private double _scanRate = 0.1;
		private double maxRange = 0.8;
		private CDouble _IRData = (CDouble)0;
		private CBool _IRDataDigital = (CBool)false;
		/// <summary>
		/// This is the constructor to our IR.
		/// We set up our slots and previous scan time for when we poll and configure
		/// </summary>
		public IRSensor()
			{
				
				_previousScanTime = DateTime.Now.Ticks*1e-7;
				_type = "IRSensor";
				addOutput();
				addOutput();
				addOutput();
				addOutput();
				addInput();
				
			}
		
		/// <summary>
		/// In here is where we actually do our module work.  Every time it is called,
		/// the robot operating system polls the module for information.  We will get
		/// our scans in here.
		///
		/// Remember, we need to lock our data as we read it so no one writes to it
		/// until we are done reading it.
		/// </summary>
		public override void activate() {
			
			_scratch = "";
			// Runs only once at least _scanRate seconds have passed; Ticks*1e-7 gives seconds.
			if(Math.Abs(_previousScanTime-(DateTime.Now.Ticks*1e-7))>= _scanRate){
				
			_previousScanTime = DateTime.Now.Ticks*1e-7;
				
				if(_input[0] != null)
				{
					lock (_input[0].Lock)
					{
						_data = readInputNoLock(0,true);
						// A zero confidence on the input is ignored and the previous value is
						// kept.
						if(_data != null && _zeroProb != (_data as CVar).ToDouble())
						{
							_prob = (CDouble)(_data as CVar).ToDouble();
							
						}
					}
				}
				
				lock (_output[0].Lock)
				{
					// The analog output always carries the configured maximum range, not a
					// measured distance.
					_IRData.Data = maxRange;
					_output[0].setData(_IRData);
				}
				lock (_output[1].Lock)
				{
					_output[1].setData(_IRDataDigital);
				}
				_output[2].setData(_prob);
				
				// The number of outputs passed here differs from the LaserScanner and SonarSensor
				// modules, which have one fewer data slot before the confidence.
				setDebugText(ref _debugText,3,_scratch);
			}
		}
		
		/// <summary>
		/// This is where the ROS polls the module to tell it to clean up before
		/// it is closed.  Not much to do here.
		/// </summary>
		public override void cleanUp()
			{
			}
		/// <summary>
		/// This configures our IR device
		/// </summary>
		public void configure(double scanRate, int sensorNumber, double range,int ID)
			{
				// The scan period can only be raised above the current value, never lowered.
				if(scanRate >= _scanRate)
					{
						_scanRate = scanRate;	
					}
				// A negative range is clamped to zero.
				if(range >= 0)
					{
						maxRange = range;
					}
				else
					{
						maxRange = 0.0;
					}
				_sensorNumber = sensorNumber;
				_ID = ID;
			}
	}
}
