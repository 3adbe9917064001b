namespace Selnovia.Modules.Controller
{
	using Selnovia;

	/// <summary>
	/// Queues incoming waypoints and dispatches them in order; commands with an ID above the
	/// current waypoint ID wait in the queue until the processing list is empty, when the current
	/// ID moves up to theirs, and dispatched ones are held in a processing list until their channel
	/// reports 1.
	/// </summary>
	public class WaypointController : SlotModule
	{
		private bool _moduleFinished = false;

		private bool _enableProcessing = false;
		private bool _shutdownReceived = false;
		private int _currentWaypointID = 0;
		private int _scratchInt = 0;
        private bool _done = false;
		
		private SixDOF _waypoint = new SixDOF();
		private SixDOFArray _tempCommand = new SixDOFArray(0);
		private System.Collections.Queue _waypointQueue = new System.Collections.Queue(5);
		private System.Collections.Generic.List<SixDOFArray> _processingList = new System.Collections.Generic.List<SixDOFArray>();
		
		private CInt _eStop = new CInt(0);
		private CInt _executionCommand = new CInt(0);
		private CBool[] _moduleCommand = { new CBool(), new CBool(), new CBool(), new CBool(), new CBool(), new CBool() };
		private SixDOF _navCommand = new SixDOF();
		
        private string _debugText = "";
        private SixDOFArray _scratchDOFArray = new SixDOFArray(0);

        public WaypointController()
		{
			_type = "WaypointController";
			
			
			addInputs(4);
			addOutputs(4);
		}

		private void pause()
		{
			_enableProcessing = false;
			
			_executionCommand.Data = 2;
			lock (_output[1].Lock)
				_output[1].setData(_executionCommand);
		}

		private void stop()
		{
			_enableProcessing = false;
			
			_executionCommand.Data = 1;
			lock (_output[1].Lock)
				_output[1].setData(_executionCommand);

			reset();
		}

		private void reset()
		{
			_waypoint.clear();
			_waypointQueue.Clear();
		}

		private void start()
		{
			_enableProcessing = true;
			
			_executionCommand.Data = 0;
			lock (_output[1].Lock)
				_output[1].setData(_executionCommand);

			reset();
		}

		private void emergencyStop()
		{
			_enableProcessing = false;
			
			_eStop.Data = 1;
			lock (_output[0].Lock)
				_output[0].setData(_eStop);
		}

		private void clearEmergencyStop()
		{
			_enableProcessing = true;
			
			_eStop.Data = 0;
			lock (_output[0].Lock)
				_output[0].setData(_eStop);

			reset();
		}
		
		public override void activate()
		{

			// Input 0 carries the emergency stop: 1 disables processing and echoes 1 on output 0,
			// 0 re-enables processing and clears the waypoint queue.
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
			else if (readInput(_eStop, 0, true) && _eStop == 1)
			{
				emergencyStop();
			}

			_scratch = "" ;
			// Execution codes on input 1: 0 start, 1 stop, 2 pause, 3 reset, 5 shutdown; any other
			// value is ignored. Start and stop both clear the queue.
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
						_shutdownReceived = true;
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


			if (readInput(_waypoint, 3, true))
			{
				// A copy is queued because _waypoint is refilled by the next read.
				_waypointQueue.Enqueue(new SixDOF(_waypoint));
			}

			processQueue();
			
			setDebugText(ref _debugText, 3, _scratch);
		}

		/// <summary>
		/// Processes that waypoint queue
		/// </summary> 
		private void processQueue()
		{
				// Entry [0][1] of each pending command names the input channel whose value of 1
				// marks it finished; i is stepped back after a removal so the next element is not
				// skipped.
				for(int i = 0; i < _processingList.Count; i++)
				{
					if(readInput(ref _scratchInt, (int)_processingList[i][0][1],true) && _scratchInt == 1)
					{
                        _processingList.Remove(_processingList[i]);
                        i--;
					}
				}
			
			// New commands go out only once every earlier command has finished, and the loop keeps
			// dispatching until the head is blocked or the queue is empty.
			if (_processingList.Count == 0)
			{
				if (_waypointQueue.Count > 0 && _waypointQueue.Peek() is SixDOFArray && ((SixDOFArray)_waypointQueue.Peek())[0][0] > _currentWaypointID)
					_currentWaypointID = (int)((SixDOFArray)_waypointQueue.Peek())[0][0];
                _done = false;
                while(!_done)
                {
				    // Only command arrays are dispatched here; the poses that input 3 queues go out
				    // through the finished signal below.
				    if (_waypointQueue.Count > 0 && _waypointQueue.Peek() is SixDOFArray && ((SixDOFArray)_waypointQueue.Peek())[0][0] <= _currentWaypointID)
				    {
                        _done = true;
					    _tempCommand = (SixDOFArray)_waypointQueue.Peek();
					    int channel = (int)_tempCommand[0][1];
					    
					    // Element [0][5] must be below 0.001 before the head is sent; otherwise it
					    // stays queued.
					    if (_tempCommand[0][5] < 0.001)
					    {
						    if (readInput(ref _scratchInt, (int)_tempCommand[0][1], true) && _scratchInt == 1)
						    {
							    // Channel 0 carries a navigation pose taken from element [1]; any
							    // other channel receives a boolean taken from [0][2] on output
							    // channel, using _moduleCommand[channel - 1].
							    if ((int)_tempCommand[0][1] == 0)
							    {
								    if (_tempCommand.Size > 0)
								    {
									    _navCommand.copyFrom(_tempCommand[1]);
									    lock (_output[channel].Lock)
                                            _output[channel].setData(_navCommand);
				                        _scratchDOFArray = new SixDOFArray(1);
				                        _scratchDOFArray[0] = _tempCommand[0];
                                        _processingList.Add(_scratchDOFArray);
								        _waypointQueue.Dequeue();
                                        _done = false;
								    }
							    }
							    else if (_tempCommand.Size == 0)
							    {
								    _moduleCommand[channel - 1].Data = (bool)(CBool)_tempCommand[0][2];

									lock (_output[channel].Lock)
										_output[channel].setData(_moduleCommand[channel - 1]);

				                    _scratchDOFArray = new SixDOFArray(1);
				                    _scratchDOFArray[0] = _tempCommand[0];
                                    _processingList.Add(_scratchDOFArray);
								    _waypointQueue.Dequeue();
                                    _done = false;
							    }
						    }
					    }
				    }
                    else
                    {
                        _done = true;
                    }
                }
                
            }
			
			// A true finished signal on input 2 forwards the next queued waypoint on output 2; with an
			// empty queue nothing is sent.
			if (readInput(ref _moduleFinished, 2, true) && _moduleFinished)
			{
				if (_waypointQueue.Count == 0)
				{
					return;
				}


				// Each queued pose is its own copy, so it is published as it is; _waypoint is
				// refilled by the next read on input 3.
				lock (_output[2].Lock)
					_output[2].setData(_waypointQueue.Dequeue());
			}
		}

		public override void cleanUp()
		{
		}
	}

}
