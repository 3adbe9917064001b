/*
 * Debug and test modules for a slot-module graph. They cover value generators that count
 * activations and step a number, boolean or six-axis value by a fixed increment, constants and
 * variables that republish stored values, a memory that latches on a trigger, and loggers that
 * write input values or strings to a text file. Each class sets _type and declares its slots in
 * its constructor, takes its parameters through configure, and does one step of work per activate
 * call, publishing into output slots while holding the slot's Lock. Generators keep turn and reset
 * counters between activations, so their output depends on how many times activate has run. The
 * file-writing modules open a stream at construction or in configure and close it in cleanUp.
 */
using System;
using Selnovia;
using System.Diagnostics;
using System.IO;

namespace Selnovia.Modules
{
    namespace Debug
    {

        /// <summary>
        /// Emits an integer that steps by a fixed increment every few activations and returns to
        /// the start value after a reset count. Turns can be counted freely or only when boolean
        /// input 0 (increment) or input 1 (reset) reads true.
        /// </summary>
        public class IntegerOut : SlotModule
        {
            int _startValue;
            int _incrementValue;
            int _incrementDelay;
            int _resetDelay;
            /// <summary>
            /// The CInt handed to output 0; configure replaces it with one built from the start
            /// value.
            /// </summary>
            CInt _value = new CInt();
            /// <summary>
            /// Turns counted since the last increment or reset; compared before it is advanced at
            /// the end of activate.
            /// </summary>
            int _currTurn;
            int _resetCounter;
            bool _incOnTrigger = false;
            bool _resetOnTrigger = false;
            bool _trigger;

            public IntegerOut()
            {
                _type = "IntegerOut";
                _value.Data = 0;
                _incrementValue = 0;
                _incrementDelay = 0;
                _currTurn = 0;
                _resetDelay = 0;
                // Input 0 gates increment counting and input 1 gates reset counting, each only
                // when the matching trigger flag is set.
                addInput();
                addInput();
                addOutput();
            }
            public void configure(Int32 startValue, Int32 incrementValue, Int32 incrementDelay, Int32 resetDelay, bool incOnTrigger, bool resetOnTrigger)
            {
                // The reset target is read back from the converted CInt, so a reset restores
                // exactly what the output started with.
                _value = (CInt)startValue;
                _startValue = (Int32)_value;
                _incrementValue = incrementValue;
                _incrementDelay = incrementDelay;
                _resetDelay = resetDelay;
                _incOnTrigger = incOnTrigger;
                _resetOnTrigger = resetOnTrigger;
            }
            public override void activate()
            {
                // Reset is tested first and needs a nonzero counter. With resetDelay 3 and
                // free-running counting the counter is 3 at the start of the fourth activation,
                // which resets. With a delay of 0 it resets on every activation after the first.
                if (_resetCounter > 0 && _resetCounter >= _resetDelay)
                {
                    _resetCounter = 0;
                    _currTurn = 0;
                    _value.Data = _startValue;
                }
                // Because the reset above clears _currTurn, a delay of 0 steps on every
                // activation, including the first, so the first published value is already start
                // plus one increment. With delay 2 the counter reads 0,1,2 at the start of
                // activations 1 to 3, so the value steps on activations 3, 5, 7.
                if (_currTurn >= _incrementDelay)
                {
                    _currTurn = 0;
                    _value.Data += _incrementValue;
                }
                // Publishing comes before the counters advance, so this turn's value reflects only
                // counts from earlier activations.
                lock (_output[0].Lock) { _output[0].setData(_value); }
                // In trigger mode a turn counts only when readInput succeeds and the flag it fills
                // is true. The same _trigger field is reused for input 1 below.
                if (!_incOnTrigger) { _currTurn++; }
                else if (readInput(ref _trigger, 0) && _trigger) { _currTurn++; }
                if (!_resetOnTrigger) { _resetCounter++; }
                else if (readInput(ref _trigger, 1) && _trigger) { _resetCounter++; }
            }
            public override void cleanUp()
            {
            }

        }
        /// <summary>
        /// Double-valued generator like IntegerOut, with the step order changed. Counters advance
        /// before they are tested, an increment needs strictly more than incrementDelay counted
        /// turns, and a reset delay of zero or less disables resets.
        /// </summary>
        public class CVarCreator : SlotModule
        {
            /// <summary>
            /// Running value, kept apart from _value and copied into it only inside the output
            /// lock.
            /// </summary>
            double _internalValue;
            double _startValue;
            double _incrementValue;
            int _incrementDelay;
            int _resetDelay;
            CDouble _value = new CDouble();
            int _currTurn;
            int _resetCounter;
            bool _incOnTrigger = false;
            bool _resetOnTrigger = false;
            bool _trigger;
            string _debugText;

            public CVarCreator() // call this the constructor
            {
                _type = "CVarCreator";
                _value.Data = 0.0;
                _internalValue = 0.0;
                _incrementValue = 0.0;
                _incrementDelay = 0;
                _currTurn = 0;
                _resetDelay = 0;
                _resetCounter = 0;
                addInput();
                addInput();
                addOutput();
                // Output 0 carries the value. The second output matches the index 1 passed to
                // setDebugText.
                addOutput();
            }
            public void configure(double startValue, double incrementValue, int incrementDelay, int resetDelay, bool incOnTrigger, bool resetOnTrigger)
            {
                // _startValue comes from the converted CDouble and _internalValue from the raw
                // argument; both hold the configured start.
                _value = (CDouble)startValue;
                _startValue = (Double)_value;
                _internalValue = startValue;
                _incrementValue = incrementValue;
                _incrementDelay = incrementDelay;
                _resetDelay = resetDelay;
                _incOnTrigger = incOnTrigger;
                _resetOnTrigger = resetOnTrigger;
            }
            public override void activate()
            {
                // Cleared each activation and not appended to below, so the debug text passed on
                // is empty.
                _scratch = "";
                if (!_incOnTrigger) { _currTurn++; }
                else if (readInput(ref _trigger, 0) && _trigger) { _currTurn++; }
                // Strict test. With incrementDelay 2 the counter reaches 3 on activation 3, so
                // steps land on activations 3, 6, 9. With delay 0 every counted turn steps,
                // including the first.
                if (_currTurn > _incrementDelay)
                {
                    _currTurn = 0;
                    _internalValue += _incrementValue;
                }

                if (!_resetOnTrigger) { _resetCounter++; }
                else if (readInput(ref _trigger, 1) && _trigger) { _resetCounter++; }
                // With resetDelay 4 the counter reaches 4 on the fourth counted turn. The reset
                // runs after the increment, so it undoes any step made earlier in the same
                // activation and clears the turn count.
                if (_resetDelay > 0 && _resetCounter >= _resetDelay)
                {
                    _resetCounter = 0;
                    _currTurn = 0;
                    _internalValue = _startValue;
                }
                // _value is written and published under output 0's Lock, so the update and the
                // publish share one lock hold.
                lock (_output[0].Lock)
                {
                    _value.Data = _internalValue;
                    _output[0].setData(_value);
                }

                setDebugText(ref _debugText, 1, _scratch);
            }
            public override void cleanUp()
            {
            }
        }
        /// <summary>
        /// Runs a CVarCreator-style counter independently on each of the SixDOF.maxDOF axes. Every
        /// per-axis setting, counter and flag is held in a SixDOF indexed by axis, and the whole
        /// vector is published on output 0.
        /// </summary>
        public class SixDOFCreator : SlotModule
        {
            SixDOF _value = new SixDOF();
            SixDOF _startValue = new SixDOF();
            SixDOF _incrementValue = new SixDOF();
            SixDOF _incrementDelay = new SixDOF();
            SixDOF _resetDelay = new SixDOF();
            /// <summary>
            /// Counters are stored as doubles because they live in SixDOF slots.
            /// </summary>
            SixDOF _currTurn = new SixDOF();
            SixDOF _resetCounter = new SixDOF();
            /// <summary>
            /// Trigger flags are stored as 1 or 0 and tested against .01, so any magnitude below
            /// that means free-running.
            /// </summary>
            SixDOF _incOnTrigger = new SixDOF();
            SixDOF _resetOnTrigger = new SixDOF();
            bool _trigger;
            string _debugText;

            public SixDOFCreator()
            {
                _type = "SixDOFCreator";
                // Six pairs of inputs, one pair per axis. Axis i uses input 2*i as its increment
                // trigger and 2*i+1 as its reset trigger; for example, axis 2 uses inputs 4 and 5.
                addInputs(2);
                addInputs(2);
                addInputs(2);
                addInputs(2);
                addInputs(2);
                addInputs(2);
                addOutput();
                addOutput();
            }
            public void configure(double startValue_X, double incrementValue_X, int incrementDelay_X, int resetDelay_X, bool incTrigger_X, bool resetTrigger_X,
                double startValue_Y, double incrementValue_Y, int incrementDelay_Y, int resetDelay_Y, bool incTrigger_Y, bool resetTrigger_Y,
                double startValue_Z, double incrementValue_Z, int incrementDelay_Z, int resetDelay_Z, bool incTrigger_Z, bool resetTrigger_Z,
                double startValue_Roll, double incrementValue_Roll, int incrementDelay_Roll, int resetDelay_Roll, bool incTrigger_Roll, bool resetTrigger_Roll,
                double startValue_Pitch, double incrementValue_Pitch, int incrementDelay_Pitch, int resetDelay_Pitch, bool incTrigger_Pitch, bool resetTrigger_Pitch,
                double startValue_Yaw, double incrementValue_Yaw, int incrementDelay_Yaw, int resetDelay_Yaw, bool incTrigger_Yaw, bool resetTrigger_Yaw)
            {
                _startValue = new SixDOF(startValue_X, startValue_Y, startValue_Z, startValue_Roll, startValue_Pitch, startValue_Yaw);

                _value.copyFrom(_startValue);

                _incrementValue = new SixDOF(incrementValue_X, incrementValue_Y, incrementValue_Z, incrementValue_Roll, incrementValue_Pitch, incrementValue_Yaw);

                _incrementDelay = new SixDOF(incrementDelay_X, incrementDelay_Y, incrementDelay_Z, incrementDelay_Roll, incrementDelay_Pitch, incrementDelay_Yaw);

                _resetDelay = new SixDOF(resetDelay_X, resetDelay_Y, resetDelay_Z, resetDelay_Roll, resetDelay_Pitch, resetDelay_Yaw);

                // Booleans become 1 or 0 so they fit the same SixDOF storage as the other per-axis
                // settings.
                _incOnTrigger = new SixDOF(incTrigger_X ? 1 : 0, incTrigger_Y ? 1 : 0, incTrigger_Z ? 1 : 0, incTrigger_Roll ? 1 : 0, incTrigger_Pitch ? 1 : 0, incTrigger_Yaw ? 1 : 0);

                _resetOnTrigger = new SixDOF(resetTrigger_X ? 1 : 0, resetTrigger_Y ? 1 : 0, resetTrigger_Z ? 1 : 0, resetTrigger_Roll ? 1 : 0, resetTrigger_Pitch ? 1 : 0, resetTrigger_Yaw ? 1 : 0);

            }
            public override void activate()
            {
                _scratch = "";
                for (int i = 0; i < SixDOF.maxDOF; i++)
                {
                    // Counting happens before the test, as in CVarCreator.
                    if (Math.Abs(_incOnTrigger[i]) < .01) { _currTurn[i] += 1.0; }
                    else if (readInput(ref _trigger, i * 2) && _trigger) { _currTurn[i] += 1.0; }

                    // Strict test: with a delay of 2 an axis steps on every third counted turn,
                    // and with 0 on every counted turn.
                    if (_currTurn[i] > _incrementDelay[i])
                    {
                        _currTurn[i] = 0.0;
                        _value[i] += _incrementValue[i];
                        // One line is added per axis that stepped; the collected text becomes the
                        // debug text for slot 1.
                        _scratch += "value is  " + _value[i] + "\n";
                    }

                    if (Math.Abs(_resetOnTrigger[i]) < .01) { _resetCounter[i] += 1.0; }
                    else if (readInput(ref _trigger, i * 2 + 1) && _trigger) { _resetCounter[i] += 1.0; }
                    // A reset delay of 0 still resets, on every counted turn. A delay of 3 resets
                    // on the fourth, and only a negative delay disables it. The reset follows the
                    // increment, so it wins in the same activation.
                    if (_resetDelay[i] >= 0.0 && _resetCounter[i] > _resetDelay[i])
                    {
                        _resetCounter[i] = 0.0;
                        _currTurn[i] = 0.0;
                        _value[i] = _startValue[i];
                    }
                }
                lock (_output[0].Lock) { _output[0].setData(_value); }
                setDebugText(ref _debugText, 1, _scratch);
            }
            public override void cleanUp()
            {
            }
        }

        /// <summary>
        /// Publishes four configured doubles on outputs 0 to 3 on every activation. The fifth
        /// output matches the index 4 passed to setDebugText.
        /// </summary>
        public class NumberConstant : SlotModule
        {
            string _debugText;
            /// <summary>
            /// The cells are zero until configure runs; configure overwrites their Data rather than
            /// replacing the CDouble objects.
            /// </summary>
            CDouble[] _value = { (CDouble)0, (CDouble)0, (CDouble)0, (CDouble)0 };

            public NumberConstant()
            {
                _type = "NumberConstant";

                addOutput();
                addOutput();
                addOutput();
                addOutput();
                addOutput();
            }
            public void configure(double startValueA, double startValueB, double startValueC, double startValueD)
            {
                _value[0].Data = startValueA;
                _value[1].Data = startValueB;
                _value[2].Data = startValueC;
                _value[3].Data = startValueD;
            }
            public override void activate()
            {
                // Each value is set under its own slot's Lock, one slot at a time.
                for (int i = 0; i < 4; i++)
                {
                   lock (_output[i].Lock) { _output[i].setData(_value[i]); }
                    
                }
                setDebugText(ref _debugText, 4, "");

            }
            public override void cleanUp()
            {
            }
        }
        /// <summary>
        /// Publishes four configured SixDOF values on outputs 0 to 3 on every activation.
        /// </summary>
        public class SixDOFConstant : SlotModule
        {
            int _index = 0;
            string _debugText;
            SixDOFArray _curr = new SixDOFArray(4);

            public SixDOFConstant()
            {
                _type = "SixDOFConstant";

                addInputs(4);
                // Outputs 0 to 3 carry the four constants. The extra output matches the index 4
                // given to setDebugText.
                addOutputs(4);

                addOutput();
            }
            public void configure(
                double a_X, double a_Y, double a_Z, double a_Roll, double a_Pitch, double a_Yaw,
                double b_X, double b_Y, double b_Z, double b_Roll, double b_Pitch, double b_Yaw,
                double c_X, double c_Y, double c_Z, double c_Roll, double c_Pitch, double c_Yaw,
                double d_X, double d_Y, double d_Z, double d_Roll, double d_Pitch, double d_Yaw)
            {
                _curr[0].set(a_X, a_Y, a_Z, a_Roll, a_Pitch, a_Yaw);
                _curr[1].set(b_X, b_Y, b_Z, b_Roll, b_Pitch, b_Yaw);
                _curr[2].set(c_X, c_Y, c_Z, c_Roll, c_Pitch, c_Yaw);
                _curr[3].set(d_X, d_Y, d_Z, d_Roll, d_Pitch, d_Yaw);
            }
            public override void activate()
            {
                // _index is a field, so it must be reset before each pass.
                _index = 0;

                while (_index < 4)
                {
                    lock (_output[_index].Lock) { _output[_index].setData(_curr[_index]); }
                    _index++;
                }
                setDebugText(ref _debugText, 4, "");
            }
            public override void cleanUp()
            {
            }
        }

        /// <summary>
        /// Boolean generator built on a numeric counter. The number is stepped and reset like
        /// IntegerOut, always free-running, and the output is true when the truncated count is odd.
        /// For example, startValue false, increment 1 and delay 0 give true, false, true and so on
        /// until a reset.
        /// </summary>
        public class BooleanOut : SlotModule
        {
            bool _startValue;
            /// <summary>
            /// Kept as a double though only whole increments are added; the parity test truncates
            /// it to int.
            /// </summary>
            double _value;
            CBool _displayValue = new CBool(false);
            int _incrementValue;
            int _incrementDelay;
            int _resetDelay;
            int _currTurn;
            int _resetCounter;

            public BooleanOut()
            {
                _type = "BooleanOut";
                _value = 0;
                _incrementValue = 0;
                _incrementDelay = 0;
                _currTurn = 0;
                _resetCounter = 0;
                addOutput();
            }
            public void configure(bool startValue, Int32 incrementValue, Int32 incrementDelay, Int32 resetDelay)
            {
                // The start value is encoded as 1 for true and 0 for false, so parity reproduces
                // it after a reset.
                _value = startValue ? 1 : 0;
                _startValue = startValue;
                _incrementValue = incrementValue;
                _incrementDelay = incrementDelay;
                _resetDelay = resetDelay;
            }
            public override void activate()
            {

                // Unlike IntegerOut, the increment is tested before the reset, so a reset in the
                // same activation discards that step.
                if (_currTurn >= _incrementDelay)
                {
                    _currTurn = 0;
                    _value += _incrementValue;
                }

                // A reset needs a nonzero counter, so with resetDelay 0 the first reset comes on
                // the second activation.
                if (_resetCounter > 0 && _resetCounter >= _resetDelay)
                {
                    _resetCounter = 0;
                    _currTurn = 0;
                    _value = _startValue ? 1 : 0;
                }

                lock (_output[0].Lock)
                {
                    // Only the low bit decides. A count of 3 gives true and 4 gives false, and -1
                    // gives true because (-1) & 1 is 1.
                    if ((((int)(_value)) & 1) == 1)
                    {
                        _displayValue = (CBool)true;
                        _output[0].setData(_displayValue);
                    }
                    else
                    {
                        _displayValue = (CBool)false;
                        _output[0].setData(_displayValue);
                    }
                }

                // Both counters advance after publishing, so the tests above see counts from
                // earlier activations.
                _currTurn += 1;
                _resetCounter++;
            }
            public override void cleanUp()
            {
            }
        }
        /// <summary>
        /// Free-running six-axis generator with no inputs. For each axis it steps the value once
        /// the turn counter reaches incrementDelay, and restores the start value once the reset
        /// counter reaches a positive resetDelay.
        /// </summary>
        public class SixDOFOut : SlotModule
        {
            SixDOF _value = new SixDOF();
            SixDOF _startValue = new SixDOF();
            SixDOF _incrementValue = new SixDOF();
            SixDOF _incrementDelay = new SixDOF();
            SixDOF _resetDelay = new SixDOF();
            SixDOF _currTurn = new SixDOF();
            SixDOF _resetCounter = new SixDOF();
            string _debugText;

            public SixDOFOut()
            {
                _type = "SixDOFOut";
                addOutput();
                addOutput();
            }
            public void configure(double startValue_X, double incrementValue_X, int incrementDelay_X, int resetDelay_X,
                double startValue_Y, double incrementValue_Y, int incrementDelay_Y, int resetDelay_Y,
                double startValue_Z, double incrementValue_Z, int incrementDelay_Z, int resetDelay_Z,
                double startValue_Roll, double incrementValue_Roll, int incrementDelay_Roll, int resetDelay_Roll,
                double startValue_Pitch, double incrementValue_Pitch, int incrementDelay_Pitch, int resetDelay_Pitch,
                double startValue_Yaw, double incrementValue_Yaw, int incrementDelay_Yaw, int resetDelay_Yaw)
            {
                _startValue = new SixDOF(startValue_X, startValue_Y, startValue_Z, startValue_Roll, startValue_Pitch, startValue_Yaw);
                _value.copyFrom(_startValue);
                _incrementValue = new SixDOF(incrementValue_X, incrementValue_Y, incrementValue_Z, incrementValue_Roll, incrementValue_Pitch, incrementValue_Yaw);
                _incrementDelay = new SixDOF(incrementDelay_X, incrementDelay_Y, incrementDelay_Z, incrementDelay_Roll, incrementDelay_Pitch, incrementDelay_Yaw);
                _resetDelay = new SixDOF(resetDelay_X, resetDelay_Y, resetDelay_Z, resetDelay_Roll, resetDelay_Pitch, resetDelay_Yaw);
            }
            public override void activate()
            {

                for (int i = 0; i < SixDOF.maxDOF; i++)
                {
                    // Test-then-count order, as in IntegerOut: the counters are compared here and
                    // advanced only at the end of activate.
                    if (_currTurn[i] >= _incrementDelay[i])
                    {
                        _currTurn[i] = 0;
                        _value[i] += _incrementValue[i];
                    }

                    // Requiring _resetDelay[i] > 0 disables resets for zero or negative delays,
                    // unlike SixDOFCreator, where zero still resets.
                    if (_resetDelay[i] > 0.0 && _resetCounter[i] >= _resetDelay[i])
                    {
                        _resetCounter[i] = 0;
                        _currTurn[i] = 0;
                        _value[i] = _startValue[i];
                    }

                }
                lock (_output[0].Lock) { _output[0].setData(_value); }

                // Counters advance through SixDOF's ++ operator after publishing.
                _currTurn++;
                _resetCounter++;
                setDebugText(ref _debugText, 1, "");
            }
            public override void cleanUp()
            {
            }
        }

        /// <summary>
        /// Logs one line per activation: the configured label followed by input 0 converted to a
        /// boolean. The last boolean read is kept and written again when input 0 is unconnected or
        /// gives null.
        /// </summary>
        public class DisplayCVar : SlotModule
        {
            CBool _displayValue;
            string _displayText;
            string _fileName;
            FileStream _fs;
            StreamWriter _writer;

            public DisplayCVar()
            {
                _type = "DisplayCVar";
                _displayValue = (CBool)(0);
                _displayText = "";
                addInput();

                _fileName = "debug.log"; // default file is debug.log

                // The existence test must come before opening, because FileMode.Append creates the
                // file.
                bool newFile = !File.Exists(_fileName); // if it is a new file add a message
                // FileShare.ReadWrite lets other loggers opened on the same default file hold
                // their own handles at the same time.
                _fs = new FileStream(_fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                _writer = new StreamWriter(_fs);
                if (newFile)
                {
                    _writer.WriteLine("Log file created {0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                }

            }
            /// <summary>
            /// Closes the writer opened by the constructor before opening the new file, so an
            /// instance holds one stream at a time. The new file is appended to, not truncated.
            /// </summary>
            public void configure(string displayText, string fileName)
            {
                _displayText = displayText;
                _fileName = fileName;
                _writer.Close();
                bool newFile = !File.Exists(_fileName); // if it is a new file add a message
                _fs = new FileStream(_fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                _writer = new StreamWriter(_fs);
                if (newFile)
                {
                    _writer.WriteLine("Log file created {0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                }
            }
            public override void activate()
            {
                if (_input[0] != null)
                {
                    _data = readInput(0);
                    // Any CVar is accepted; ToBool does the conversion, so non-boolean values are
                    // logged as booleans.
                    if (_data != null) { _displayValue = (CBool)(_data as CVar).ToBool(); }
                }

                // StreamWriter buffers by default, so lines may reach the file only when the
                // writer is closed in configure or cleanUp.
                _writer.WriteLine("{0} {1}", _displayText, _displayValue);
            }
            public override void cleanUp()
            {
                _writer.Close();
            }
        }
        /// <summary>
        /// Same logging pattern as DisplayCVar, but reads a SixDOF from input 0 and writes its six
        /// components, each labelled by axis.
        /// </summary>
        public class DisplaySixDOF : SlotModule
        {
            SixDOF _displayValue = new SixDOF();
            string _displayText;
            string _fileName;
            FileStream _fs;
            StreamWriter _writer;

            public DisplaySixDOF()
            {
                _type = "DisplaySixDOF";
                _displayText = "";
                _displayValue.clear();
                addInput();

                _fileName = "debug.log"; // default file is debug.log

                bool newFile = !File.Exists(_fileName); // if it is a new file add a message
                _fs = new FileStream(_fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                _writer = new StreamWriter(_fs);
                if (newFile)
                {
                    _writer.WriteLine("Log file created {0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                }

            }
            public void configure(string displayText, string fileName)
            {
                _displayText = displayText;
                _fileName = fileName;
                _writer.Close();
                bool newFile = !File.Exists(_fileName); // if it is a new file add a message
                _fs = new FileStream(_fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                _writer = new StreamWriter(_fs);
                if (newFile)
                {
                    _writer.WriteLine("Log file created {0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                }
            }
            public override void activate()
            {
                if (_input[0] != null)
                {
                    _data = readInput(0);
                    // The last value read stays in _displayValue and is logged again when later
                    // reads give nothing.
                    if (_data != null) { _displayValue = (SixDOF)(_data); }
                }

                _writer.WriteLine("{0} X:{1} Y:{2} Z:{3} Roll:{4} Pitch:{5} Yaw:{6}", _displayText, _displayValue.X, _displayValue.Y, _displayValue.Z,
                    _displayValue.Roll, _displayValue.Pitch, _displayValue.Yaw);
            }
            public override void cleanUp()
            {
                _writer.Close();
            }
        }

  
        /// <summary>
        /// Writes each string read from any of its 16 inputs to a file as its own line and flushes
        /// after every activation. Unlike the Display loggers, it opens the file only in configure
        /// and with FileMode.Create, so existing content is truncated. Every exception in
        /// configure, activate and cleanUp is swallowed, including the null writer seen when
        /// configure never ran.
        /// </summary>
        public class FileWriter : SlotModule
        {
            string _fileName;
            int _index = 0, _inputs = 16;
            FileStream _fs;
            StreamWriter _writer;

            public FileWriter()
            {
                _type = "FileWriter";

                _fileName = "debug.log"; // default file is debug.log

                addInputs(_inputs);
            }
            public void configure(string fileName)
            {
                // An empty name falls back to debug.log. A null name throws here, outside the try.
                if (fileName.Length < 1)
                { fileName = "debug.log"; }

                _fileName = fileName;
                try
                {
                    bool newFile = !File.Exists(_fileName);
                    // The "created" line depends on the earlier existence check. The "appending"
                    // line below is written on every successful configure.
                    _fs = new FileStream(_fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    _writer = new StreamWriter(_fs);

                    if (newFile) // if it is a new file add a message
                    {
                        _writer.WriteLine("Log file created {0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                    }
                    _writer.WriteLine("Log file appending {0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                    _writer.Flush(); //make sure it wrote
                }
                catch { }
            }
            public override void activate()
            {
                try
                {
                    _index = 0;
                    while (_index < _inputs)
                    {
                        // Inputs for which readInput returns false are skipped, so line order
                        // follows input index, 0 to 15.
                        if (readInput(ref _scratch, _index))
                        {
                            _writer.WriteLine(_scratch);
                        }
                        _index++;
                    }
                    _writer.Flush();
                }
                catch { }
            }
            public override void cleanUp()
            {
                try { _writer.Flush(); _writer.Close(); }
                catch { }
            }
        }

        /// <summary>
        /// Four double cells. Each takes the value from its matching input when a read succeeds and
        /// otherwise keeps its last value; configure sets the starting values.
        /// </summary>
        public class CVarVariable : SlotModule
        {
            double _data;
            int _index;
            CDouble[] _curr = { (CDouble)0, (CDouble)0, (CDouble)0, (CDouble)0 };
            string _debugText;
            
            public CVarVariable()
            {
                _type = "CVarVariable";

                addInput();
                addInput();
                addInput();
                addInput();

                addOutputs(4);
                // Outputs 0 to 3 carry the cells. The fifth output matches the index 4 passed to
                // setDebugText.
                addOutput();
            }
            public void configure(double a, double b, double c, double d)
            {
                _curr[0].Data = a;
                _curr[1].Data = b;
                _curr[2].Data = c;
                _curr[3].Data = d;
            }
            public override void activate()
            {
                _index = 0;
                while (_index < 4)
                {
                    // The read, the cell update and the publish all happen under output i's Lock
                    // in one hold.
                    lock (_output[_index].Lock)
                    {
                        if (readInput(ref _data, _index))
                        {
                            _curr[_index].Data = _data;
                        }
                        _output[_index].setData(_curr[_index]);
                    }
                    _index++;
                }
                setDebugText(ref _debugText, 4, "");
            }
            public override void cleanUp()
            {
            }
        }
        /// <summary>
        /// Sample-and-hold for four doubles. For cell i, input 2*i is a boolean trigger and input
        /// 2*i+1 the value; cell 1, for example, uses inputs 2 and 3. A cell changes only on an
        /// activation where its trigger reads true.
        /// </summary>
        public class CVarMemory: SlotModule
        {
            double _data;
            int _index;
            CDouble[] _curr = { (CDouble)0, (CDouble)0, (CDouble)0, (CDouble)0 };
            string _debugText;
            bool _trigger;
  
            public CVarMemory()
            {
                _type = "CVarMemory";

                addInput();
                addInput();
                addInput();
                addInput();
                addInput();
                addInput();
                addInput();
                addInput();
                
                addOutputs(4);
                addOutput();
            }
            public void configure(double a, double b, double c, double d)
            {
                _curr[0].Data = a;
                _curr[1].Data = b;
                _curr[2].Data = c;
                _curr[3].Data = d;
            }
            public override void activate()
            {
                _index = 0;
                while (_index < 4)
                {
                    if (readInput(ref _trigger, _index * 2) && _trigger)
                    {
                        readInput(ref _data, _index * 2 + 1);
                        // The cell is written under its output's Lock, then the lock is taken
                        // again to publish.
                        lock (_output[_index].Lock) { _curr[_index].Data = _data; }
                    }
                    lock (_output[_index].Lock) { _output[_index].setData(_curr[_index]); }
                    _index++;
                }
                setDebugText(ref _debugText, 4, "");
            }
            public override void cleanUp()
            {
            }
        }
        
        
        
        /// <summary>
        /// SixDOF counterpart of CVarVariable: inputs 0 to 3 feed cells 0 to 3, which hold their
        /// last value when no read succeeds.
        /// </summary>
        public class SixDOFVariable : SlotModule
        {
            SixDOF _data = new SixDOF();
            int _index;
            SixDOFArray _curr = new SixDOFArray(4);
            string _debugText;

            public SixDOFVariable()
            {
                _type = "SixDOFVariable";

                addInputs(4);
                addOutputs(4);
                addOutput();
            }
            public void configure(
                double a_X, double a_Y, double a_Z, double a_Roll, double a_Pitch, double a_Yaw,
                double b_X, double b_Y, double b_Z, double b_Roll, double b_Pitch, double b_Yaw,
                double c_X, double c_Y, double c_Z, double c_Roll, double c_Pitch, double c_Yaw,
                double d_X, double d_Y, double d_Z, double d_Roll, double d_Pitch, double d_Yaw)
            {
                _curr[0].set(a_X, a_Y, a_Z, a_Roll, a_Pitch, a_Yaw);
                _curr[1].set(b_X, b_Y, b_Z, b_Roll, b_Pitch, b_Yaw);
                _curr[2].set(c_X, c_Y, c_Z, c_Roll, c_Pitch, c_Yaw);
                _curr[3].set(d_X, d_Y, d_Z, d_Roll, d_Pitch, d_Yaw);
            }
            public override void activate()
            {
                _index = 0;

                while (_index < 4)
                {
                    lock (_output[_index].Lock)
                    {
                        // The shared _data buffer is passed to readInput, and its contents are
                        // copied into cell i when the read succeeds.
                        if (readInput(_data, _index))
                        {
                            _curr[_index].copyFrom(_data);
                        }
                        _output[_index].setData(_curr[_index]);
                    }
                    _index++;
                }
                setDebugText(ref _debugText, 4, "");
            }
            public override void cleanUp()
            {
            }
        }
    }

}
