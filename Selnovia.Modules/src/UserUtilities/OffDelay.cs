using System;

using Math = System.Math;

namespace Selnovia.Modules.UserUtilities
{
    /// <summary>An OffDelay module takes a Boolean value
    /// and outputs a value where it will hold the 1 result
    /// for a specified delay after the input returns to 0 and then return to 0.</summary>
    public class OffDelay : SlotModule
    {
        #region Output States and Variables
        /// <summary>Most recently read input value</summary>
        private bool _inputState;

        /// <summary>Text passed on to the debug output</summary>
        private string _scratchText;

        /// <summary>Debug text of this module</summary>
        private string _debugText;

        /// <summary>Output from the last invocation of this module</summary>
        private CDouble[] _result = { 0, 0, 0, 0 };

        /// <summary>Previous value to compare with for detecting changes</summary>
        private bool[] _previousInput = { false, false, false, false };

        /// <summary>Holds the time that the input is received from the previous invocation</summary>
        private double[] _previousTime = { 0, 0, 0, 0 };

        /// <summary>Holds the timespan between the current and last invocation</summary>
        private double[] _timeSpan = { 0, 0, 0, 0 };

        /// <summary>Holds the remaining time the output is kept at 1</summary>
        private double[] _countdown = { 0, 0, 0, 0 };
        #endregion

        #region Configurable Parameters
        /// <summary>The time to keep outputting a True value.</summary>
        private double[] _delay = { 1, 1, 1, 1 };
        #endregion

        #region Constructors and Destructors

        /// <summary>Creates an instance of OffDelay</summary>
        public OffDelay()
        {
            _type = "OffDelay";

            // Create the output and input properties
            addInput();
            // One input per channel, for channels 0 to 3.
            addInput();
            addInput();
            addInput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            // Five outputs are added: channels 0 to 3 write their results by index, and index 4 is
            // the debug text slot used in activate.
            addOutput();
        }

        #endregion

        #region Configuration Functions

        /// <summary>Sets the timer delay.</summary>
        /// <param name="delay0">Delay time in seconds for channel 0.</param>
        /// <param name="delay1">Delay time in seconds for channel 1.</param>
        /// <param name="delay2">Delay time in seconds for channel 2.</param>
        /// <param name="delay3">Delay time in seconds for channel 3.</param>
        public void configure(double delay0, double delay1, double delay2, double delay3)
        {
            _delay[0] = delay0;
            _delay[1] = delay1;
            _delay[2] = delay2;
            _delay[3] = delay3;

            for (int j = 0; j < 4; j++)
            {
                // This clears every channel's output when the delays change, but the countdowns
                // and previous inputs keep their values.
                _result[j].Data = 0;
                writeOutput(j, _result[j]);
            }
        }
        #endregion

        #region Standard Module Implementation

        /// <summary>
        /// This method is required.  All code that should be executed
        /// during a simulation run should occur in this method.
        /// </summary>
        public override void activate()
        {
            for (int i = 0; i < 4; i++)
            {
                // Calculate the current timespan
                _timeSpan[i] = Math.Abs(_previousTime[i] - DateTime.Now.Ticks * 0.0000001);
                // Ticks are 100 ns units, so multiplying by 0.0000001 gives seconds. On the first
                // activation _previousTime is 0, so the timespan is the whole clock value, far
                // larger than any delay.
                _previousTime[i] = DateTime.Now.Ticks * 0.0000001;

                // Read the current state of our input
                if (readInput(ref _inputState, i, true))
                {
                    _result[i].Data = 0;
                    if (_inputState == false)
                    {
                        // if state changed from 1 to 0 start the countdown
                        if (_previousInput[i] == true)
                        {
                            // A falling edge always restarts the countdown at the full delay, even
                            // if an earlier countdown is still running. The first decrement comes
                            // on the next invocation.
                            _countdown[i] = _delay[i];
                        }
                        // countdown is running and not 0
                        else if (_countdown[i] > 0)
                        {
                            // Decrement countdown for new timestep
                            _countdown[i] -= _timeSpan[i];
                        }
                        // while the countdown is running, keep output at 1
                        if (_countdown[i] > 0)
                        {
                            _result[i].Data = 1;

                        }
                    }
                    // input is 1
                    else
                    {
                        _result[i].Data = 1;// set output to 1
                    }

                    // This is only updated when the read succeeds, so edge detection compares
                    // against the last successfully read value.
                    _previousInput[i] = _inputState;
                    // The output is written only when readInput succeeds. On a failed read the
                    // channel's output is not rewritten this cycle.
                    writeOutput(i, _result[i]);
                }
            }
            
            // Slot 4 is the fifth output added in the constructor.
            setDebugText(ref _debugText, 4, _scratchText);
        }

        #region cleanup

        /// <summary>
        /// Called before each run is performed.
        /// It has been left empty here as there is nothing to clean up.
        /// </summary>
        public override void cleanUp()
        {
        }

        #endregion cleanup
        #endregion
    }
}
