using System;
using System.Threading;

/// <summary>
/// This is an example of an IO slot module.  This particular one is a
/// light sensor, but the concept applies to any IO device.
/// </summary>
	namespace Selnovia.Devices.IO
{
	/// <summary>
	/// Our Light module that will present our Light intensity to our higher level subsystems via our output Sensor slot.
	/// </summary>
	public class LightSensor : SlotModule
	{
		private double _previousScanTime;
		private int _sensorNumber;
		private string _debugText;
		private CDouble _prob = (CDouble)100;
		private CDouble _zeroProb = (CDouble)0;
		private double _scanRate = 0.1;
		private CDouble _LightData = (CDouble)0;
		/// <summary>
		/// This is the constructor to our light sensor.
		/// We set up our slots and previous scan time for when we poll and configure
		/// </summary>
		public LightSensor()
			{
				
				_previousScanTime = DateTime.Now.Ticks*1e-7;
				_type = "LightSensor";
				addOutput();
				addOutput();
				addOutput();
				
				addInput();
				
			}
		
		/// <summary>
		/// In here is where we actually do our module work.  Every time it is called,
		/// the robot operating system polls the module for information.  We will get
		/// our light intensity in here.
		///
		/// Remember, we need to lock our data as we read it so no one writes to it
		/// until we are done reading it.
		/// </summary>
		public override void activate() {
			
			_scratch = "";
			if(Math.Abs(_previousScanTime-(DateTime.Now.Ticks*1e-7))>= _scanRate){
				
			_previousScanTime = DateTime.Now.Ticks*1e-7;
			// Readings are published only while the value is in 0..255; _LightData is never set
			// here, so its initial 0 is published.
			if(_LightData >=0 && _LightData <= 255)
				{
					if(_input[0] != null)
						{
							lock (_input[0].Lock)
								{
									_data = readInputNoLock(0,true);
									// Zero confidence is ignored; the last nonzero value is kept.
									if(_data != null && _zeroProb != (_data as CVar).ToDouble())
										{
											_prob = (CDouble)(_data as CVar).ToDouble();
							
										}
								}
						}
				
					lock (_output[0].Lock)
						{
					
							_output[0].setData(_LightData);
						}
					_output[1].setData(_prob);
					
				}
				// Debug text is updated every period, even when no reading is published.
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
		/// This configures our light sensor
		/// </summary>
		public void configure(double scanRate, int sensorNumber, int ID)
			{
				// Requests faster than the current period are ignored.
				if(scanRate >= _scanRate)
					{
						_scanRate = scanRate;	
					}
				_sensorNumber = sensorNumber;
				_ID = ID;
			}
	}
}
