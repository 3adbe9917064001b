/*
 * Drives a line follower that sweeps until it finds the line. Each activate call first handles the
 * emergency-stop flag on input 0 and the execution command on input 1. While processing is
 * enabled, it turns the optical reading on input 2 and the motion-module clear flag on input 3
 * into a movement command and a speed command. These are built in cleared scratch copies and
 * published on outputs 2 and 3. Outputs 0 and 1 echo the stop and execution states, and output 4
 * carries this pass's log text.
 */
namespace Selnovia.Modules.Controller
{

	using System;
	using Selnovia;

	public class LineTrackerController : SlotModule
	{
		private bool _enableProcessing = false;

		private float _currSweep = 0;
		/// <summary>
		/// Yaw step of the sweep: over successive sweep passes _currSweep runs 0.45, 0.9, 1.8, 3.6
		/// until the line is found.
		/// </summary>
		private float _sweepInc = (float).45;

		private int _dir = 1;
		private SixDOF _internalMovementCommand = new SixDOF();

		private SixDOF _internalSpeedCommand = new SixDOF();

		private CInt _eStop = new CInt(0);
		private CInt _executionCommand = new CInt(0);

		private SixDOF _movementCommand = new SixDOF();

		private SixDOF _speedCommand = new SixDOF();
		private string _debugText = "";
		private CInt _opticalSensor = new CInt(0);
		private CBool _motionModuleClear = new CBool(true);

		public LineTrackerController()
		{
			_type = "LineTrackerController";
			
			
			// Inputs: 0 emergency stop, 1 execution command, 2 optical sensor, 3 motion-module
			// clear; outputs: 0 emergency stop, 1 execution command, 2 movement, 3 speed, 4 debug
			// text.
			addInputs(4);
			addOutputs(5);
		}

		private void pause()
		{
			_scratch += "LineTracker: pause \n";
			_enableProcessing = false;
			
			_executionCommand.Data = 2;
			lock (_output[1].Lock)
				_output[1].setData(_executionCommand);
		}

		private void stop()
		{
			_scratch += "LineTracker: stop \n";
			_enableProcessing = false;
			
			_executionCommand.Data = 1;
			lock (_output[1].Lock)
				_output[1].setData(_executionCommand);
			reset();
		}

		private void reset()
		{
			_scratch += "LineTracker: reset \n";

		}

		private void start()
		{
			_scratch += "LineTracker: start \n";
			_enableProcessing = true;
			
			_executionCommand.Data = 0;
			lock (_output[1].Lock)
				_output[1].setData(_executionCommand);

			reset();
		}

		private void emergencyStop()
		{
			_scratch += "LineTracker: ESTOP \n";
			_enableProcessing = false;
			
			_eStop.Data = 1;
			lock (_output[0].Lock)
				_output[0].setData(_eStop);
		}

		private void clearEmergencyStop()
		{
			_scratch += "LineTracker: clearEStop \n";
			_enableProcessing = true;
			
			_eStop.Data = 0;
			lock (_output[0].Lock)
				_output[0].setData(_eStop);

			reset();
		}
		
		public override void activate()
		{
			_scratch = "";
			if (readInput(_eStop, 0, true))
			{
				if (_eStop == 1)
				{
					emergencyStop();
				}
				else if (_eStop == 0)
				{
					clearEmergencyStop();
				}
			}
			else if (readInput(_eStop, 0, false) && _eStop == 1)
			{
				emergencyStop();
			}

			if (readInput(_executionCommand, 1, true))
			{
				switch (_executionCommand.Data)
				{
					case 0: //start
						start();
						break;
					case 1: //stop
						stop();
						break;
					case 2: //pause
						pause();
						break;
					case 3: //reset
						reset();
						break;

					case 5: //shutdown
						stop();
						break;
				}
			}
			else if (!_enableProcessing && _eStop != 1 && (_input[1] == null || !_input[1].IsConnected))
			{
				// With nothing connected on input 1 and no emergency stop in force, processing
				// switches itself on, so the module also runs without a command source.
				_enableProcessing = true;
			}

			if (!_enableProcessing)
			{
				return;
			}
			
			// Cleared on every enabled pass, so when the motion module is busy the commands
			// published below are all zero.
			_internalMovementCommand.clear();
			_internalSpeedCommand.clear();
			
			readInput(_opticalSensor, 2, true);
			
			// A reading below 150 counts as being on the line.
			if (_input[2] != null && (int)_opticalSensor < 150)
			{
				_currSweep = 0;
				// Resetting the sweep to zero makes the next search start small again once the
				// line is lost.
				_dir *= -1;
				
				
				_internalMovementCommand.fromVector(0.1, 0);
				_internalSpeedCommand.fromVector(0.25, 0);
			
				_scratch += "LineTracker: Line found; go forward " + _speedCommand.ToString()+ "\n";
			}
			else if( readInput(_motionModuleClear, 3, true ) && (bool)_motionModuleClear)
			{
				_dir *= -1;
				// A zero sweep first grows by 0.45, and from then on it doubles each pass, e.g.
				// 0.45 to 0.9.
				if (Math.Abs(_currSweep) >= _sweepInc)
				{
					_currSweep *= (float)2.0;
				}
				else
				{
					_currSweep += _sweepInc;
				}
				
				_internalMovementCommand.Yaw = _currSweep;
				// _dir flips on every sweep pass, so the yaw speed alternates between 0.2 and -0.2
				// while the sweep reach widens.
				_internalSpeedCommand.Yaw = (0.2 * _dir);
				
				_scratch += "LineTracker: Line not found; continue sweep with currSweep " + _currSweep + "speed " +
					_speedCommand.ToString() + "\n";
			}
			else
			{
				_scratch += "LineTracker: Motion Controller busy;clear outputs \n";
			}

			
			
			lock (_output[2].Lock)
			{
				_movementCommand.copyFrom(_internalMovementCommand);

				_output[2].setData(_movementCommand);
			}
			
			lock (_output[3].Lock)
			{
				_speedCommand.copyFrom(_internalSpeedCommand);

				_output[3].setData(_speedCommand);
			}
			
			setDebugText(ref _debugText, 4, _scratch);
		}

		public override void cleanUp()
		{
		}
	}

}
