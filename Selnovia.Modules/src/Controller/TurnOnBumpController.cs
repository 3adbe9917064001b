/*
 * Steers a robot that bumps and turns. Each activate call clears both scratch commands and then
 * handles the emergency-stop flag on input 0 and the execution command on input 1. While
 * processing is enabled and the motion module on input 4 reports clear, it picks one of three
 * moves from the left bumper on input 2 and the right bumper on input 3. The movement and speed
 * commands go out on outputs 2 and 3 on every enabled pass. Outputs 0 and 1 echo the stop and
 * execution states, and output 4 carries the log text.
 */
using Selnovia;

namespace Selnovia.Modules.Controller
{
	public class TurnOnBumpController : SlotModule
	{
		private bool _enableProcessing = false;

		private SixDOF _internalMovementCommand = new SixDOF();

		private SixDOF _internalSpeedCommand = new SixDOF();

		private CInt _eStop = new CInt(0);
		private CInt _executionCommand = new CInt(0);

		private SixDOF _movementCommand = new SixDOF();

		private SixDOF _speedCommand = new SixDOF();
		private string _debugText = "";
		private bool _leftBumperSensor = false;
		private bool _rightBumperSensor = false;
		private bool _motionModuleClear = false;

		public TurnOnBumpController()
		{
			_type = "TurnOnBumpController";


			// Inputs: 0 emergency stop, 1 execution command, 2 left bumper, 3 right bumper, 4
			// motion-module clear; outputs: 0 emergency stop, 1 execution command, 2 movement, 3
			// speed, 4 debug text.
			addInputs(6);
			addOutputs(5);
		}

		private void pause()
		{
			_scratch += "TurnOnBumpController: pause \n";
			_enableProcessing = false;

			_executionCommand.Data = 2;
			lock (_output[1].Lock)
				_output[1].setData(_executionCommand);
		}

		private void stop()
		{
			_scratch += "TurnOnBumpController: stop \n";
			_enableProcessing = false;

			_executionCommand.Data = 1;
			lock (_output[1].Lock)
				_output[1].setData(_executionCommand);
			reset();
		}

		private void reset()
		{
			_scratch += "TurnOnBumpController: reset \n";

		}

		private void start()
		{
			_scratch += "TurnOnBumpController: start \n";
			_enableProcessing = true;

			_executionCommand.Data = 0;
			lock (_output[1].Lock)
				_output[1].setData(_executionCommand);

			reset();
		}

		private void emergencyStop()
		{
			_scratch += "TurnOnBumpController: ESTOP \n";
			_enableProcessing = false;

			_eStop.Data = 1;
			lock (_output[0].Lock)
				_output[0].setData(_eStop);
		}

		private void clearEmergencyStop()
		{
			_scratch += "TurnOnBumpController: clearEStop \n";
			_enableProcessing = true;

			_eStop.Data = 0;
			lock (_output[0].Lock)
				_output[0].setData(_eStop);

			reset();
		}

		public override void activate()
		{
			_scratch = "";

			// Cleared at the start of every pass, so a pass where the motion module is not clear
			// publishes all-zero commands rather than the previous pass's values.
			_internalSpeedCommand.clear();
			_internalMovementCommand.clear();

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
				// Codes 0, 1, 2, 3 and 5 are handled; 5 stops just like 1, and any other code is
				// ignored.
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
				// Without a command source on input 1 and with no emergency stop in force,
				// processing enables itself.
				_enableProcessing = true;
			}

			if (!_enableProcessing)
			{
				return;
			}

			if (readInput(ref _motionModuleClear, 4, true) && _motionModuleClear)
			{
				// The left bumper is checked first, so when both are pressed the left-bumper turn
				// wins and the right bumper is not read.
				if (readInput(ref _leftBumperSensor, 2, false) && _leftBumperSensor)
				{
					_scratch += "Bump: left bumper activated \n";
					_internalMovementCommand.fromVector(0.2, 0);
					_internalSpeedCommand.fromVector(0.3, 0);

					_internalMovementCommand.Yaw = (0.2);
					// Both bumper cases move forward 0.2 with yaw 0.2; only the sign of the yaw
					// speed differs, -0.3 here and 0.3 for the right bumper, so the two bumpers
					// turn the robot in opposite directions.
					_internalSpeedCommand.Yaw = (-0.3);
				}
				else if (readInput(ref _rightBumperSensor, 3, false) && _rightBumperSensor)
				{
					_scratch += "Bump: right bumper activated \n";
					_internalMovementCommand.fromVector(0.2, 0);
					_internalSpeedCommand.fromVector(0.3, 0);

					_internalMovementCommand.Yaw = (0.2);
					_internalSpeedCommand.Yaw = (0.3);
				}
				else
				{
					// With neither bumper pressed it drives straight, forward 0.2 at speed 0.3,
					// until a bump occurs.
					_scratch += "Bump: search for wall \n";
					_internalMovementCommand.fromVector(0.2, 0);
					_internalSpeedCommand.fromVector(0.3, 0);
				}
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
