using System;
using System.Threading;

/// <summary>
/// This is an example of an IO slot module.  This particular one is a
/// laser scanner, but the concept applies to any IO device.
/// </summary>
	namespace Selnovia.Devices.IO
{
	/// <summary>
	/// Our laser module that will present ranges gathered from our laser range finder
	/// to our higher level subsystems via our output Sensor slot.
	/// </summary>
	public class LaserScanner : SlotModule
	{
		private double _previousScanTime;
		private int _sensorNumber;
		private RangeData _laserData;
		private double _scanResolution;
		private int _scanAngle;
		private int _numScans;
		private string _debugText;
		private CDouble _prob = (CDouble)100;
		private CDouble _zeroProb = (CDouble)0;
		private double _scanRate = 0.1;
		/// <summary>
		/// This is the constructor to our laser scanner.
		/// We set up our slots and previous scan time for when we poll and configure
		/// </summary>
		public LaserScanner()
			{
				try
					{
						// Starting the timer at construction means the first publish comes one
						// scan period after the module is created.
						_previousScanTime = DateTime.Now.Ticks*1e-7;
						_type = "LaserScanner";
						addOutput();
						addOutput();
						addOutput();
						
						addInput();
					}
				catch(Exception ex)
					{
						Console.WriteLine("Error in laser scanner constructor: " + ex);
					}
				
			}
		
		/// <summary>
		/// In here is where we actually do our module work.  Every time it is called,
		/// the robot operating system polls the module for information.  We will get
		/// our laser scans in here.
		///
		/// Remember, we need to lock our data as we read it so no one writes to it
		/// until we are done reading it.
		/// </summary>
		public override void activate() {
			
			_scratch = "";
			// Runs only once at least _scanRate seconds have passed since the last poll;
			// Ticks*1e-7 turns 100 ns ticks into seconds. Math.Abs lets a clock that steps back
			// still trigger a poll.
			if(Math.Abs(_previousScanTime-(DateTime.Now.Ticks*1e-7))>= _scanRate){
				
			_previousScanTime = DateTime.Now.Ticks*1e-7;
				
				if(_input[0] != null)
				{
					lock (_input[0].Lock)
					{
						_data = readInputNoLock(0,true);
						// A confidence of zero on the input is ignored, so the last nonzero
						// confidence (starting at 100) stays in force.
						if(_data != null && _zeroProb != (_data as CVar).ToDouble())
						{
							_prob = (CDouble)(_data as CVar).ToDouble();
							
						}
					}
				}
				
				lock (_output[0].Lock)
				{
					
					_output[0].setData(_laserData);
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
		/// This configures our laser device
		/// </summary>
		public void configure(double scanRate, int sensorNumber, double resolution, int scanAngle,int ID)
			{
				try
					{
						// The rate can only be slowed; any value under the current 0.1 s default
						// is ignored.
						if(scanRate >= _scanRate)
							{
								_scanRate = scanRate;	
							}
						_sensorNumber = sensorNumber;
						_ID = ID;
						if(resolution >= 0.0 && resolution <= 0.5)
							{
								_scanResolution = resolution;
							}	
						else if(resolution > 0.5 && resolution <= 1.0)
							{
								_scanResolution = resolution;
							}
						else
							{
								_scanResolution = 1.0;
							}
						_scanAngle = scanAngle;
						// Whatever angle and resolution were passed in, the scan is fixed at 180
						// degrees at 1.0 resolution.
						_scanAngle = 180;
						_scanResolution = 1.0;
						// Both endpoints are counted, e.g. 180 / 1.0 + 1 = 181 readings.
						_numScans = (int)(_scanAngle/_scanResolution) + 1;
						
						_laserData = new RangeData(_scanResolution,_scanAngle);
					
						
					}
				catch(Exception ex)
					{
						Console.WriteLine("Error in laser scanner configure: " + ex);	
					}
				
			}
	}
}
