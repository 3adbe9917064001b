/*
 * Delays the rising edge of four boolean channels. Output i becomes 1 only after input i has
 * stayed true for at least _delay[i] seconds, and reads 0 otherwise; output 4 carries the debug
 * text.
 */
namespace Selnovia.Modules.UserUtilities
{

	using System;
	using Selnovia;

	public class OnDelay : SlotModule
	{
		private bool _inputState = false;
		private string _scratchText;

		private string _debugText;

		private CDouble[] _result = new CDouble[4] {new CDouble(0), new CDouble(0), new CDouble(0), new CDouble(0)};

		private bool[] _previousInput = new bool[4];
		private double[] _previousTime = new double[4];
		private double[] _timeSpan = new double[4];
		private double[] _countdown = new double[4];
		/// <summary>
		/// Delays in seconds, 1 for each channel until configure replaces them.
		/// </summary>
		private double[] _delay = new double[4]{1, 1, 1, 1};

		public OnDelay()
		{
			_type = "OnDelay";

			addInput();
			addInput();
			addInput();
			addInput();
			
			addOutput();
			addOutput();
			addOutput();
			addOutput();
			addOutput();
		}

		/// <summary>
		/// Sets the four delays and writes 0 to all four outputs.
		/// </summary>
		public void configure(double delay0, double delay1, double delay2, double delay3)
		{
			_delay[0] = delay0;
			_delay[1] = delay1;
			_delay[2] = delay2;
			_delay[3] = delay3;

			for (int i = 0; i < 4; i++)
			{
				_result[i].Data = 0;
				writeOutput(i, _result[i]);
			}
		}

		public override void activate()
		{
			for (int i = 0; i < 4; i++)
			{
				// Ticks are 100-nanosecond units, so multiplying by 0.0000001 gives seconds;
				// _timeSpan is the time since this channel's previous pass.
				_timeSpan[i] = Math.Abs(_previousTime[i] - (System.DateTime.Now.Ticks * 0.0000001));
				_previousTime[i] = System.DateTime.Now.Ticks * 0.0000001;
				
				if (readInput(ref _inputState, i, true))
				{
					_result[i].Data = 0;
					if (_inputState)
					{
						// A rising edge loads the full delay, and each later true pass subtracts
						// the elapsed time. For example, a delay of 1 with passes 0.3 s apart
						// gives 1, 0.7, 0.4, 0.1, -0.2, so the output turns 1 on the fifth pass.
						if (_previousInput[i] == false)
						{
							_countdown[i] = _delay[i];
						}
						else if (_countdown[i] > 0)
						{
							_countdown[i] -= _timeSpan[i];
						}
						
						if(_countdown[i] <= 0)
						{
							_result[i].Data = 1;
						}
					}
					_previousInput[i] = _inputState;
					
					// The output is written only on passes where the read returns true.
					writeOutput(i, _result[i]);
				}
			}
			
			setDebugText(ref _debugText, 4, _scratchText);
		}

		public override void cleanUp()
		{
		}
	}
}
