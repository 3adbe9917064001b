using System;
using System.Threading;

/// <summary>
/// This is an example of an IO slot module.  This particular one is a
/// sonar sensor, but the concept applies to any IO device.
/// </summary>
	namespace Selnovia.Devices.IO
{
	/// <summary>
	/// Our Sonar module that will present our Sonar distance that is has reported to our higher level subsystems via our output Sensor slot.
	/// </summary>
	public class SonarSensor : SlotModule
	{
		private double _previousScanTime;
		private int _sensorNumber;
		private string _debugText;
		private CDouble _prob = (CDouble)100;
		private CDouble _zeroProb = (CDouble)0;
		private double _scanRate = 0.1;
		private CDouble _sonarData = (CDouble)0;
		/// <summary>
		/// This is the constructor to our Sonar sensor.
		/// We set up our slots and previous scan time for when we poll and configure
		/// </summary>
		public SonarSensor()
			{
				
				_previousScanTime = DateTime.Now.Ticks*1e-7;
				_type = "SonarSensor";
				addOutput();
				addOutput();
				addOutput();
				addInput();
				
			}
		
		/// <summary>
		/// In here is where we actually do our module work.  Every time it is called,
		/// the robot operating system polls the module for information.  We will get
		/// our sonar readings in here.
		///
		/// Remember, we need to lock our data as we read it so no one writes to it
		/// until we are done reading it.
		/// </summary>
		public override void activate() {
			
			_scratch = "";
			// Polls only when at least _scanRate seconds (ticks times 1e-7) have elapsed since the
			// last poll.
			if(Math.Abs(_previousScanTime-(DateTime.Now.Ticks*1e-7))>= _scanRate){
				
			_previousScanTime = DateTime.Now.Ticks*1e-7;
				
				if(_input[0] != null)
				{
					lock (_input[0].Lock)
					{
						_data = readInputNoLock(0,true);
						// Zero confidence from the input is skipped, so the last nonzero value is
						// kept.
						if(_data != null && _zeroProb != (_data as CVar).ToDouble())
						{
							_prob = (CDouble)(_data as CVar).ToDouble();
							
						}
					}
				}
				
				lock (_output[0].Lock)
				{
					
					// _sonarData is never assigned in this class, so it publishes its initial
					// value of 0.
					_output[0].setData(_sonarData);
				}
				_output[1].setData(_prob);
				
				setDebugText(ref _debugText,2,_scratch);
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
		/// This configures our Sonar sensor
		/// </summary>
		public void configure(double scanRate, int sensorNumber, int ID)
			{
				// A shorter period than the current one is ignored; the rate can only be slowed.
				if(scanRate >= _scanRate)
					{
						_scanRate = scanRate;	
					}
				_sensorNumber = sensorNumber;
				_ID = ID;
			}
	}
}
