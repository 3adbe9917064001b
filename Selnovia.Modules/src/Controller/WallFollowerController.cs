/*
 * Follows a wall by combining a wall sensor (input 2), left and right bumpers (inputs 3 and 4) and
 * a motion-module clear flag (input 5) into movement and speed commands on outputs 2 and 3. Before
 * that, it handles the emergency stop on input 0 and the execution command on input 1 in the same
 * way as the other controllers. Two fields carry state across passes: _lostWallCount counts passes
 * since the wall sensor last fired, and _lastBump records which bumper was seen last. Together
 * they steer a short recovery turn after the wall is lost. Outputs 0 and 1 echo the stop and
 * execution states, and output 4 carries the log text.
 */
namespace Selnovia.Modules.Controller
{
	using Selnovia;

	public class WallFollowerController : SlotModule
	{
		private bool _enableProcessing = false;

		/// <summary>
		/// Holds 1 after a right bump and -1 after a left bump; the recovery turn uses its negative
		/// as the yaw-speed sign.
		/// </summary>
		private int _lastBump = 1;
		/// <summary>
		/// Starts at 10 so the recovery branch, which needs a count below 10, is not taken until
		/// the wall sensor has fired at least once.
		/// </summary>
		private int _lostWallCount = 10;

		private SixDOF _internalMovementCommand = new SixDOF();

		private SixDOF _internalSpeedCommand = new SixDOF();

		private CInt _eStop = new CInt(0);
		private CInt _executionCommand = new CInt(0);
		
		private SixDOF _movementCommand = new SixDOF();
		
		private SixDOF _speedCommand = new SixDOF();
		private string _debugText = "";
		private CInt _wallSensor = new CInt(0);
		private CInt _leftBumperSensor = new CInt(0);
		private CInt _rightBumperSensor = new CInt(0);
		private CBool _motionModuleClear = new CBool(true);

		public WallFollowerController()
		{
			_type = "WallFollowerController";
			
			
			addInputs(6);
			addOutputs(5);
		}

		private void pause()
		{
			_scratch += "WallFollower: pause \n";
			_enableProcessing = false;
			
			_executionCommand.Data = 2;
			lock (_output[1].Lock)
				_output[1].setData(_executionCommand);
		}

		private void stop()
		{
			_scratch += "WallFollower: stop \n";
			_enableProcessing = false;
			
			_executionCommand.Data = 1;
			lock (_output[1].Lock)
				_output[1].setData(_executionCommand);
			reset();
		}

		private void reset()
		{
			_scratch += "WallFollower: reset \n";

		}

		private void start()
		{
			_scratch += "WallFollower: start \n";
			_enableProcessing = true;
			
			_executionCommand.Data = 0;
			lock (_output[1].Lock)
				_output[1].setData(_executionCommand);

			reset();
		}

		private void emergencyStop()
		{
			_scratch += "WallFollower: ESTOP \n";
			_enableProcessing = false;
			
			_eStop.Data = 1;
			lock (_output[0].Lock)
				_output[0].setData(_eStop);
		}

		private void clearEmergencyStop()
		{
			_scratch += "WallFollower: clearEStop \n";
			_enableProcessing = true;
			
			_eStop.Data = 0;
			lock (_output[0].Lock)
				_output[0].setData(_eStop);

			reset();
		}
		
		public override void activate()
		{
			_scratch = "";
			// The sensor values are reset to false on every pass, so a bumper that is not read in
			// this pass tests false in the _lastBump checks below.
			_wallSensor = (CInt)false;
			_rightBumperSensor = (CInt)false;
			_leftBumperSensor = (CInt)false;
			
			// Because both commands are cleared first, a pass where the motion module is busy
			// skips all the branches below and publishes all-zero commands.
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
				_enableProcessing = true;
			}

			if (!_enableProcessing)
			{
				return;
			}
			
			
			if( readInput(_motionModuleClear, 5, true ) && (bool)_motionModuleClear)
			{
				if(readInput(_wallSensor, 2, false) && (bool)_wallSensor)
				{
					// Seeing the wall resets the loss counter, which allows up to ten recovery
					// passes once the wall disappears.
					_lostWallCount = 0;
					
					// Because of the && chain, the right bumper is read here only when the left
					// one is pressed; otherwise the next branch reads it.
					if(readInput(_leftBumperSensor, 3, false) && (bool)_leftBumperSensor && readInput(_rightBumperSensor, 4, false) && (bool)_rightBumperSensor)
					{
						_scratch += "WF: wall sensor, both bumpers activated \n";
						
						_internalMovementCommand.fromVector(0.05, 0);
						_internalSpeedCommand.fromVector(0.15, 0);
					
						_internalMovementCommand.Yaw = (0.2);
						_internalSpeedCommand.Yaw = (0.25);

						// In this branch both bumpers are true, so _lastBump always becomes 1
						// here.
						if ((bool)_rightBumperSensor)
							_lastBump = 1;
						else if ((bool)_leftBumperSensor)
							_lastBump = -1;
					}
					else if(readInput(_rightBumperSensor, 4, false) && (bool)_rightBumperSensor)
					{
						_internalMovementCommand.fromVector(0.1, 0);
						_internalSpeedCommand.fromVector(0.15, 0);
					
						_internalMovementCommand.Yaw = (0.1);
						_internalSpeedCommand.Yaw = (0.15);

						if ((bool)_rightBumperSensor)
							_lastBump = 1;
						else if ((bool)_leftBumperSensor)
							_lastBump = -1;
					}
					else
					{
						_scratch += "WF: wall sensor true \n";
						_internalMovementCommand.fromVector(0.1, 0);
						_internalSpeedCommand.fromVector(0.1, 0);
					}
				}
				else if(readInput(_leftBumperSensor, 3, false) && (bool)_leftBumperSensor)
				{
					// With no wall signal, the left bumper wins over the right. This case sets
					// only yaw with no forward component, and since the right bumper has not been
					// read this pass, _lastBump becomes -1.
					_scratch += "WF: left bumper activated \n";
					_internalMovementCommand.Yaw = (0.1);
					_internalSpeedCommand.Yaw = (0.25);

					if ((bool)_rightBumperSensor)
						_lastBump = 1;
					else if ((bool)_leftBumperSensor)
						_lastBump = -1;
				}
				else if(readInput(_rightBumperSensor, 4, false) && (bool)_rightBumperSensor)
				{
					_scratch += "WF: right bumper activated \n";
					_internalMovementCommand.fromVector(0.1, 0);
					_internalSpeedCommand.fromVector(0.15, 0);
					
					_internalMovementCommand.Yaw = (0.1);
					_internalSpeedCommand.Yaw = (0.15);

					if ((bool)_rightBumperSensor)
						_lastBump = 1;
					else if ((bool)_leftBumperSensor)
						_lastBump = -1;
				}
				else if(_lostWallCount < 10)
				{
					// Example: once the wall is lost after being seen, each of the next ten passes
					// without a bump creeps forward 0.05 and turns at yaw speed -0.25 times
					// _lastBump (-0.25 after a right bump). Meanwhile _lostWallCount climbs from 0
					// to 10, and after that the search branch takes over.
					_scratch += "WF: wall found recently \n";
					_internalMovementCommand.fromVector(0.05, 0);
					_internalSpeedCommand.fromVector(0.05, 0);

					_internalMovementCommand.Yaw = (0.25);
					_internalSpeedCommand.Yaw = (0.25 * _lastBump * -1);
					_lostWallCount++;
				}
				else
				{
					// Search mode drives straight ahead, forward 0.1 at speed 0.15, with no yaw.
					_scratch += "WF: search for wall \n";
					_internalMovementCommand.fromVector(0.1, 0);
					_internalSpeedCommand.fromVector(0.15, 0);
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
