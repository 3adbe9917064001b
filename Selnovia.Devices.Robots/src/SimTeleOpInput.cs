/*
 * Turns a simulated teleoperation controller on the Sim robot into fifteen outputs: four scaled
 * stick axes on outputs 0 to 3, ten button states on outputs 4 to 13, and index 14 for
 * setDebugText. The constructor adds a 14-value array to the robot's TeleOp list. Configure
 * selects which array to read and sets each axis's high and low limits. Once per scan period,
 * activate rescales the first four values and turns the last ten into flags.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Selnovia.Devices;

namespace Selnovia.Devices.Robots
{
	public class SimTeleOpInput : SlotModule
	{
		private double _previousScanTime = 0;
		private int _sensorNumber;
		private Sim _simRobot;
		private string _debugText;
		private CDouble _prob = new CDouble(100.0); // probability passed into probability system on output
		private CDouble _zeroProb = new CDouble(0.0); // probability passed into probability system on inputs of other sensor processes
		private double _scanRate = 0.100;

		/// <summary>
		/// Holds the ten button flags. The constructor fills it so that indices 0 to 9 exist before
		/// activate writes them.
		/// </summary>
		private List<CBool> _buttons = new List<CBool>();

		private CDouble _stick1UD = new CDouble(0);
		private CDouble _stick1LR = new CDouble(0);
		private CDouble _stick2UD = new CDouble(0);
		private CDouble _stick2LR = new CDouble(0);

		/// <summary>
		/// Each axis has its own high and low limit; the defaults map the raw range onto -1 to 1.
		/// </summary>
		private double _stick1UDH = 1.0;
		private double _stick1UDL = -1.0;
		private double _stick1LRH = 1.0;
		private double _stick1LRL = -1.0;
		private double _stick2UDH = 1.0;
		private double _stick2UDL = -1.0;
		private double _stick2LRH = 1.0;
		private double _stick2LRL = -1.0;

		public SimTeleOpInput(Sim robot)
		{
			_previousScanTime = DateTime.Now.Ticks * .0000001;
			_type = "TeleOpController";
			_simRobot = robot;
			_scanRate = _simRobot.ScanRate;
			addOutputs(14);
			addOutput();
			addInput();

			_simRobot.TeleOp.Add(new CIntArray(14));
			
			for (int i=0; i<10; i++)
			{
				_buttons.Add(new CBool(false));
			}
            			
		}

		public override void activate()
		{

			if(Math.Abs(_previousScanTime - (DateTime.Now.Ticks * .0000001)) >= _scanRate)
			{
				_previousScanTime = DateTime.Now.Ticks * .0000001;
				// _scratch is cleared on each scan and handed to setDebugText at the end.
				_scratch = "";
				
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
					_stick1UD.Data = scaleInput(_simRobot.TeleOp[_sensorNumber].Data[0], _stick1UDH, _stick1UDL);
					_output[0].setData(_stick1UD);
				}
				
				lock(_output[1].Lock)
				{
					_stick1LR.Data = scaleInput(_simRobot.TeleOp[_sensorNumber].Data[1], _stick1LRH, _stick1LRL);
					_output[1].setData(_stick1LR);
				}
				
				lock(_output[2].Lock)
				{
					_stick2UD.Data = scaleInput(_simRobot.TeleOp[_sensorNumber].Data[2], _stick2UDH, _stick2UDL);
					_output[2].setData(_stick2UD);
				}
				
				lock(_output[3].Lock)
				{
					_stick2LR.Data = scaleInput(_simRobot.TeleOp[_sensorNumber].Data[3], _stick2LRH, _stick2LRL);
					_output[3].setData(_stick2LR);
				}
				
				// Array entries 4 to 13 map to buttons 0 to 9; any nonzero value counts as
				// pressed.
				for (int i=4; i<14; i++)
				{
					lock(_output[i].Lock)
					{
						_buttons[i-4] = !(_simRobot.TeleOp[_sensorNumber].Data[i] == 0);
						_output[i].setData(_buttons[i-4]);
					}
				}
				
				setDebugText(ref _debugText, 14, _scratch);
			}
		}
		
		public override void cleanUp()
		{
		}
		
		public void configure(double scanRate, int sensorNumber, int ID, double stick1UDH, double stick1UDL, double stick1LRH, double stick1LRL, double stick2UDH, double stick2UDL, double stick2LRH, double stick2LRL)
		{
			// fastest rate will be sensor scan rate
			if (scanRate >= _scanRate)
			{
				_scanRate = scanRate;
			}
			
			if (sensorNumber >= 0  && sensorNumber < _simRobot.TeleOp.Count) 
			{
				_sensorNumber = sensorNumber;
			}
			else
			{
				_sensorNumber = 0;
			}
			
			_ID = ID;
			
			_stick1UDH = stick1UDH;
			_stick1UDL = stick1UDL;
			_stick1LRH = stick1LRH;
			_stick1LRL = stick1LRL;
			_stick2UDH = stick2UDH;
			_stick2UDL = stick2UDL;
			_stick2LRH = stick2LRH;
			_stick2LRL = stick2LRL;
		}
		
		/// <summary>
		/// Maps -100..100 linearly onto low..high without clamping. With high 1 and low -1, an
		/// input of 50 gives 150*2/200-1 = 0.5 and an input of 150 gives 1.5. Swapping high and low
		/// inverts the axis.
		/// </summary>
		private double scaleInput(double input, double high, double low) {			
			input = ((input+100.0)*(high-low)/200.0)+low;
			return input;
		}
	}
	
}
