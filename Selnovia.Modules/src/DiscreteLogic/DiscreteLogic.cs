/*
 * Implements slot modules for discrete logic and signal routing: NOR, XOR and NOT gates,
 * multiplexers, a demultiplexer, 16-bit packing and unpacking, integer comparison, and change,
 * rising and falling edge detectors. Each constructor registers slots with addInput/addOutput or
 * addInputs/addOutputs. That registration order fixes the indices that activate later reads and
 * writes through _output. Each activate call reads with readInput, computes into result objects
 * the instance keeps and reuses, writes them with setData while holding that output's Lock, and
 * ends with setDebugText. Only the edge detectors keep a value, _last, that changes the result of
 * the next call.
 */
using System;
using System.Threading;

namespace Selnovia.Modules.DiscreteLogic
{
    /// <summary>
    /// This module is a 4-input discrete NOR gate which writes its result as a CBool
    /// to its first output.
    /// </summary>
    public class DiscreteNOR : SlotModule
    {
        private string _debugText;
        /// <summary>
        /// A single CBool reused on every activate call and handed to output 0. It holds the OR of
        /// the inputs until the final inversion.
        /// </summary>
        private CBool _result = new CBool(false);

        /// <summary>
        /// Registers inputs 0–3 and two outputs. activate writes only the first output, index 0 in
        /// _output.
        /// </summary>
        public DiscreteNOR()
        {
            _type = "DiscreteNOR";
            base.addInput();		// 0
            base.addInput();		// 1
            base.addInput();		// 2
            base.addInput();		// 3
            base.addOutput();		// 4
            base.addOutput();		// 5

        }


        /// <summary>
        /// An input counts only if its slot is connected and readInput returns non-null. With
        /// nothing connected the OR stays false and the output is true. Example: false, true,
        /// unconnected, false gives an OR of true, so the output is false.
        /// </summary>
        public override void activate()
        {
            _result.Data = false;
            // The !_result.Data condition stops the loop at the first true input, since the OR can
            // no longer change. Later inputs are then not read at all during this call.
            for (int i = 0; i < 4 && !_result.Data; i++)
            {
                if (_input[i] != null)
                {
                    _data = readInput(i, false);
                    if (_data != null)
                        _result.Data |= ((CVar)_data).ToBool();
                }
            }
            // Inverting turns the OR into NOR. This has to come after the loop, because the loop
            // condition relies on the un-inverted value.
            _result.Data = !_result.Data;

            lock (_output[0].Lock)	// lock is probably unnecessary, but doesn't hurt.
            {
                _output[0].setData(_result);
            }

            // The count passed matches the number of outputs the module writes: 1 here, 4 for
            // DiscreteNOT, 16 for DiscreteInt16ToBool.
            setDebugText(ref _debugText, 1, "");

        }

        public override void cleanUp()
        {
        }
    }

    /// <summary>
    /// This module is a 4-input discrete XOR gate which writes its result as a CBool
    /// to its first output.
    /// </summary>
    public class DiscreteXOR : SlotModule
    {
        private string _debugText;
        /// <summary>
        /// A reused result object that holds the running XOR of the inputs read so far.
        /// </summary>
        private CBool _result = (CBool)false;

        public DiscreteXOR()
        {
            _type = "DiscreteXOR";
            base.addInput();		// 0
            base.addInput();		// 1
            base.addInput();		// 2
            base.addInput();		// 3
            base.addOutput();		// 4
            base.addOutput();		// 5

        }


        /// <summary>
        /// Computes odd parity over the inputs that are connected and read non-null. Absent inputs
        /// are skipped, so with none the output is false. Example: true, unconnected, true, true
        /// has three trues, so the output is true.
        /// </summary>
        public override void activate()
        {
            _result.Data = false;
            // _data acts as the "first value found" test of the first loop, so it has to start
            // each call as null.
            _data = null;

            int i = 0;
            // Seeds the result with the first readable input. The for increment still runs after
            // that iteration, so i ends one past the seeding slot and the second loop starts at
            // the next one.
            for (; i < 4 && _data == null; i++)
            {
                if (_input[i] != null)
                {
                    _data = readInput(i, false);
                    if (_data != null)
                        _result.Data = ((CVar)_data).ToBool();
                }
            }
            // XORs each remaining readable input into the seed. A null read here only skips that
            // one input.
            for (; i < 4; i++)
            {
                if (_input[i] != null)
                {
                    _data = readInput(i, false);
                    if (_data != null)
                        _result.Data ^= ((CVar)_data).ToBool();
                }

            }
            lock (_output[0].Lock)	// lock is probably unnecessary, but doesn't hurt.
            {
                _output[0].setData(_result);
            }
            setDebugText(ref _debugText, 1, "");

        }

        public override void cleanUp()
        {
        }


    }




    /// <summary>
    /// This module inverts each of its 4 inputs and writes the results as CBools
    /// to the matching outputs.
    /// </summary>
    public class DiscreteNOT : SlotModule
    {
        private string _debugText;
        private int index;

        /// <summary>
        /// One reused CBool per input/output pair; entry i is written to output i.
        /// </summary>
        private CBool[] _result = { (CBool)false, (CBool)false, (CBool)false, (CBool)false };

        /// <summary>
        /// Four inputs and five outputs. activate writes outputs 0–3; the fifth is registered but
        /// not written here.
        /// </summary>
        public DiscreteNOT()
        {
            _type = "DiscreteNOT";
            base.addInput();		// 0
            base.addInput();		// 1
            base.addInput();		// 2
            base.addInput();		// 3
            base.addOutput();		// 4
            base.addOutput();		// 5
            base.addOutput();		// 6
            base.addOutput();		// 7
            base.addOutput();		// 8
        }


        /// <summary>
        /// Writes the inverse of input i to output i. An unconnected or null input yields false,
        /// not the inverse of false, so only a readable false produces true. Example: true, false,
        /// unconnected, false gives outputs false, true, false, true.
        /// </summary>
        public override void activate()
        {

            for (index = 0; index < 4; index++)
            {
                // Resetting first makes a missing input yield false instead of the previous call's
                // value.
                _result[index].Data = false;

                if (_input[index] != null)
                {
                    _data = readInput(index, false);
                    if (_data != null)
                        _result[index].Data = !(((CVar)_data).ToBool());
                }

                // Every one of outputs 0–3 is written each call, including those whose input is
                // missing.
                lock (_output[index].Lock)	// lock is probably unnecessary, but doesn't hurt.
                {
                    _output[index].setData(_result[index]);
                }
            }

            setDebugText(ref _debugText, 4, "");

        }
        public override void cleanUp()
        {
        }


    }



    /// <summary>
    /// This module is a 4x1 multiplexer with analog inputs and outputs
    /// </summary>
    public class Discrete41MUX : SlotModule
    {
        private double input;
        private bool control0;
        private bool control1;
        private string _debugText;
        /// <summary>
        /// A reused output object whose Data is overwritten with the selected input on each call.
        /// </summary>
        private CDouble _result = (CDouble)false;

        /// <summary>
        /// Inputs 0–1 are the select lines and inputs 2–5 the data. Only output 0 is written by
        /// activate.
        /// </summary>
        public Discrete41MUX()
        {
            _type = "Discrete41MUX";
            base.addInput();		// control 0
            base.addInput();		// control 1
            base.addInput();		// input 0
            base.addInput();		// input 1
            base.addInput();		// input 2
            base.addInput();		// input 3
            base.addOutput();		// Output
            base.addOutput();		// Blank test outout
        }


        /// <summary>
        /// Routes one data input to output 0. The chosen slot is 2 + (control0 ? 1 : 0) + (control1
        /// ? 2 : 0). Example: control0 true with control1 false selects input 3, and both true
        /// select input 5.
        /// </summary>
        public override void activate()
        {

            // Defaults are reset each call, so if a readInput call leaves its variable unchanged,
            // false selects and 0.0 is output instead of the previous call's values.
            input = 0.0;
            control0 = false;
            control1 = false;

            readInput(ref control0, 0, false);
            readInput(ref control1, 1, false);

            if (control0)
            {
                if (control1)
                {
                    readInput(ref input, 5, false);
                }
                else
                {
                    readInput(ref input, 3, false);
                }
            }
            else
            {
                if (control1)
                {
                    readInput(ref input, 4, false);
                }
                else
                {
                    readInput(ref input, 2, false);
                }
            }

            lock (_output[0].Lock)	// lock is probably unnecessary, but doesn't hurt.
            {
                _result.Data = input;
                _output[0].setData(_result);
            }
            setDebugText(ref _debugText, 1, "");

        }

        public override void cleanUp()
        {
        }


    }

    /// <summary>
    /// This module is a 1x4 demultiplexer with analog inputs and outputs
    /// </summary>
    public class Discrete14DEMUX : SlotModule
    {
        private double input;
        private bool control0;
        private bool control1;
        private string _debugText;
        /// <summary>
        /// One reused result object per data output.
        /// </summary>
        private CDouble _result0 = new CDouble(false);
        private CDouble _result1 = new CDouble(false);
        private CDouble _result2 = new CDouble(false);
        private CDouble _result3 = new CDouble(false);

        public Discrete14DEMUX()
        {
            _type = "Discrete14DEMUX";
            base.addInput();		// control 0
            base.addInput();		// control 1
            base.addInput();		// input
            base.addOutput();		// output 0
            base.addOutput();		// output 1
            base.addOutput();		// output 2
            base.addOutput();		// output 3
            base.addOutput();		// Blank test outout
        }


        /// <summary>
        /// Sends the input to exactly one of outputs 0–3 and 0.0 to the others. Both controls true
        /// select output 0, control1 alone output 1, control0 alone output 2, and neither output 3.
        /// This runs in the opposite order to Discrete41MUX, where both true select the last data
        /// input. Example: control0 false, control1 true and input 2.5 give outputs 0, 2.5, 0, 0.
        /// </summary>
        public override void activate()
        {

            input = 0.0;
            control0 = false;
            control1 = false;

            readInput(ref control0, 0, false);
            readInput(ref control1, 1, false);
            readInput(ref input, 2, false);

            lock (_output[0].Lock)	// lock is probably unnecessary, but doesn't hurt.
            {
                _result0.Data = (control1 && control0) ? input : 0.0;
                _output[0].setData(_result0);
            }
            lock (_output[1].Lock)
            {
                _result1.Data = (control1 && !control0) ? input : 0.0;
                _output[1].setData(_result1);
            }
            lock (_output[2].Lock)
            {
                _result2.Data = (!control1 && control0) ? input : 0.0;
                _output[2].setData(_result2);
            }
            lock (_output[3].Lock)
            {
                _result3.Data = (!control1 && !control0) ? input : 0.0;
                _output[3].setData(_result3);
            }
            setDebugText(ref _debugText, 4, "");

        }

        public override void cleanUp()
        {
        }


    }

    /// <summary>
    /// This module takes in 16 binary inputs and returns one 16 bit value
    /// </summary>
    public class DiscreteBoolToInt16 : SlotModule
    {
        private int _temp;
        private string _debugText;
        private CInt _result = new CInt(0);

        /// <summary>
        /// Registers 16 inputs, where slot i is bit i, and two outputs; only output 0 is written.
        /// </summary>
        public DiscreteBoolToInt16()
        {
            _type = "DiscreteBoolToInt16";
            base.addInput();		// 0
            base.addInput();		// 1
            base.addInput();		// 2
            base.addInput();		// 0
            base.addInput();		// 1
            base.addInput();		// 2
            base.addInput();		// 0
            base.addInput();		// 1
            base.addInput();		// 2
            base.addInput();		// 0
            base.addInput();		// 1
            base.addInput();		// 2
            base.addInput();		// 0
            base.addInput();		// 1
            base.addInput();		// 2
            base.addInput();		// 2
            base.addOutput();		// Output
            base.addOutput();		// Blank test outout
        }


        /// <summary>
        /// Packs the inputs into an integer with input i as bit i, so input 0 is the least
        /// significant bit. Missing or null inputs contribute 0. Example: inputs 0 and 3 reading 1
        /// and the rest 0 give 1 + 8 = 9.
        /// </summary>
        public override void activate()
        {
            _result.Data = 0;

            for (int i = 0; i < 16; i++)
            {
                if (_input[i] != null)
                {
                    _data = readInput(i, false);
                    if (_data != null)
                    {
                        _temp = ((CVar)_data).ToInt();
                        // Values are shifted and added, not masked to one bit. A value other than
                        // 0 or 1 adds its full shifted amount, so input 2 reading 3 adds 12 and
                        // overlaps bit 3.
                        _result.Data += (_temp << i);
                    }
                }
            }

            lock (_output[0].Lock)	// lock is probably unnecessary, but doesn't hurt.
            {
                _output[0].setData(_result);
            }

            setDebugText(ref _debugText, 1, "");

        }
        public override void cleanUp()
        {
        }



    }

    /// <summary>
    /// This module takes in 1 16 bit input and returns 16 binary outputs
    /// </summary>
    public class DiscreteInt16ToBool : SlotModule
    {
        private int _temp;
        private string _debugText;

        /// <summary>
        /// Sixteen reused CBools. Entry i holds bit 15 − i and is written to output 15 − i.
        /// </summary>
        private CBool[] _result = { (CBool)false, (CBool)false, (CBool)false, (CBool)false,
			(CBool)false, (CBool)false, (CBool)false, (CBool)false, (CBool)false, (CBool)false, 
			(CBool)false, (CBool)false, (CBool)false, (CBool)false, (CBool)false, (CBool)false };


        /// <summary>
        /// One integer input and seventeen outputs. Outputs 0–15 carry bits; the last is not
        /// written by activate.
        /// </summary>
        public DiscreteInt16ToBool()
        {
            _type = "DiscreteInt16ToBool";
            base.addInput();		// 0
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addOutput();		// 16
            base.addOutput();		// Blank test outout
        }


        /// <summary>
        /// Unpacks the low 16 bits of input 0 so that output k carries bit k. Example: input 5
        /// (binary 101) makes outputs 0 and 2 true and the rest false.
        /// </summary>
        public override void activate()
        {
            // This is the default when input 0 is unconnected or reads null, and it makes every
            // output true.
            _temp = 0xFFFF;

            if (_input[0] != null)
            {
                _data = readInput(0, false);
                if (_data != null)
                {
                    _temp = ((CVar)_data).ToInt();
                    // Keeps only the low 16 bits. So -1 becomes 0xFFFF with all outputs true, and
                    // 0x10001 turns on only output 0.
                    _temp &= 0xFFFF;
                }
            }

            for (int i = 0; i < 16; i++)
            {
                // Isolates bit 15 − i and shifts it down to 0 or 1. Example: _temp 5 and i 13 test
                // bit 2, and (5 & 4) >> 2 = 1 gives true.
                _result[i].Data = (((_temp & (1 << (15 - i))) >> (15 - i)) == 1);
                lock (_output[15 - i].Lock)	// lock is probably unnecessary, but doesn't hurt.
                {
                    _output[15 - i].setData(_result[i]);
                }
            }

            setDebugText(ref _debugText, 16, "");
        }
        public override void cleanUp()
        {
        }


    }



    /// <summary>
    /// This module compares two integer inputs and writes the equal, greater-than and
    /// less-than results as CBools to its first three outputs.
    /// </summary>
    public class CompareDigital : SlotModule
    {
        private int signal1;
        private int signal2;
        private string _debugText;
        /// <summary>
        /// Reused result objects for output 0 (equal), 1 (greater than) and 2 (less than).
        /// </summary>
        private CBool eq = new CBool(false);
        private CBool gt = new CBool(false);
        private CBool lt = new CBool(false);

        /// <summary>
        /// Two integer inputs and four outputs; the fourth is not written by activate.
        /// </summary>
        public CompareDigital()
        {
            _type = "CompareDigital";
            base.addInput();		// 0
            base.addInput();		// 1
            base.addOutput();		// 2
            base.addOutput();		// 3
            base.addOutput();		// 4
            addOutput();		// Blank test outout
        }


        /// <summary>
        /// Compares input 0 against input 1 after ToInt. Outputs are written only when both slots
        /// are connected and both reads are non-null; otherwise none of the three is written during
        /// this call. Example: 3 and 5 give equal false, greater false, less true.
        /// </summary>
        public override void activate()
        {

            if ((_input[0] != null) && (_input[1] != null))
            {
                _data = readInput(0, false);
                if (_data != null)
                {
                    // signal1 is updated as soon as input 0 reads, even if input 1 then reads
                    // null.
                    signal1 = ((CVar)_data).ToInt();

                    _data = readInput(1, false);
                    if (_data != null)
                    {
                        signal2 = ((CVar)_data).ToInt();

                        lock (_output[0].Lock)	// lock is probably unnecessary, but doesn't hurt.
                        {
                            eq.Data = (signal1 == signal2);
                            _output[0].setData(eq);
                        }
                        lock (_output[1].Lock)	// lock is probably unnecessary, but doesn't hurt.
                        {
                            gt.Data = (signal1 > signal2);
                            _output[1].setData(gt);
                        }
                        lock (_output[2].Lock)	// lock is probably unnecessary, but doesn't hurt.
                        {
                            lt.Data = (signal1 < signal2);
                            _output[2].setData(lt);
                        }
                    }
                }
            }

            setDebugText(ref _debugText, 3, "");

        }

        public override void cleanUp()
        {
        }


    }


    /// <summary>
    /// This module writes 1 to each of its 4 outputs whose input value has changed
    /// since the last reading, and 0 otherwise.
    /// </summary>
    public class EdgeDetector : SlotModule
    {
        /// <summary>
        /// This double field hides the inherited _data within this class. readInput fills it
        /// through its ref overload.
        /// </summary>
        private double _data;
        private int _index;
        private string _debugText;
        private CDouble[] _result = { (CDouble)0, (CDouble)0, (CDouble)0, (CDouble)0 };

        /// <summary>
        /// _last[i] is the value most recently seen on input i and starts at 0. Because of that
        /// start, a first reading other than 0 counts as a change.
        /// </summary>
        private CDouble[] _last = { (CDouble)0, (CDouble)0, (CDouble)0, (CDouble)0 };
        private CDouble[] _temp = { (CDouble)0, (CDouble)0, (CDouble)0, (CDouble)0 };

        /// <summary>
        /// addInputs(4) and addOutputs(4) provide slots 0–3 each; the extra output is not written
        /// by activate.
        /// </summary>
        public EdgeDetector()
        {
            _type = "EdgeDetector";
            addInputs(4);
            addOutputs(4);
            addOutput();	// blank test output
        }


        public void configure(string name)
        {
            _name = name;
        }


        /// <summary>
        /// For each input that reads, writes 1 if the value differs exactly from _last and 0
        /// otherwise. Example: 0.5 after 0.5 gives 0, and 0.5000001 after 0.5 gives 1. When a read
        /// fails, that output is not written and _last is kept.
        /// </summary>
        public override void activate()
        {
            for (_index = 0; _index < 4; _index++)
            {
                // A fresh 0 value each call, which becomes the output unless a change is found.
                _temp[_index] = (CDouble)0;

                if (readInput(ref _data, _index, false))
                {
                    if (_data != _last[_index].Data)
                    {
                        _temp[_index] = (CDouble)1;
                        _last[_index].Data = _data;
                    }

                    lock (_output[_index].Lock)	// lock is probably unnecessary, but doesn't hurt.
                    {
                        _result[_index] = _temp[_index];
                        _output[_index].setData(_result[_index]);
                    }
                }
            }
            setDebugText(ref _debugText, 4, "");

        }

        public override void cleanUp()
        {
        }
    }

    /// <summary>
    /// This module writes 1 to each of its 4 outputs whose input has gone from 0 to 1
    /// since the last reading, and 0 otherwise.
    /// </summary>
    public class RisingEdgeDetector : SlotModule
    {
        private double _data;
        private int _index;
        private string _debugText;
        private CDouble[] _result = { (CDouble)0, (CDouble)0, (CDouble)0, (CDouble)0 };

        /// <summary>
        /// _last starts at 0, so an initial reading of 1 counts as a rising edge.
        /// </summary>
        private CDouble[] _last = { (CDouble)0, (CDouble)0, (CDouble)0, (CDouble)0 };
        private CDouble[] _temp = { (CDouble)0, (CDouble)0, (CDouble)0, (CDouble)0 };

        public RisingEdgeDetector()
        {
            Console.WriteLine("creating Rising Edge Detector");
            _type = "RisingEdgeDetector";
            addInputs(4);
            addOutputs(4);
            addOutput();	// blank test output
        }


        public void configure(string name)
        {
            _name = name;
        }



        /// <summary>
        /// Output i is 1 only when input i moves from below 0.001 to above 0.999 in one step.
        /// Example: 0 → 1 gives 1, but 0 → 0.5 → 1 gives 0 both times, because _last becomes 0.5 at
        /// the middle step.
        /// </summary>
        public override void activate()
        {
            for (_index = 0; _index < 4; _index++)
            {
                _temp[_index].Data = 0.0;

                if (readInput(ref _data, _index, false))
                {
                    if (_data != _last[_index].Data)
                    {
                        if (_data > 0.999 && _last[_index].Data < 0.001)
                            _temp[_index].Data = 1.0;
                        // _last follows every change, not only edges; this is why an intermediate
                        // value breaks an edge.
                        _last[_index].Data = _data;
                    }

                    lock (_output[_index].Lock)	// lock is probably unnecessary, but doesn't hurt.
                    {
                        _result[_index].Data = _temp[_index].Data;
                        _output[_index].setData(_result[_index]);
                    }
                }
            }
            setDebugText(ref _debugText, 4, "");

        }

        public override void cleanUp()
        {
        }
    }

    /// <summary>
    /// This module writes 1 to each of its 4 outputs whose input has gone from 1 to 0
    /// since the last reading, and 0 otherwise.
    /// </summary>
    public class FallingEdgeDetector : SlotModule
    {
        private double _data;
        private int _index;
        private string _debugText;
        private CDouble[] _result = { (CDouble)0, (CDouble)0, (CDouble)0, (CDouble)0 };

        private CDouble[] _last = { (CDouble)0, (CDouble)0, (CDouble)0, (CDouble)0 };
        private CDouble[] _temp = { (CDouble)0, (CDouble)0, (CDouble)0, (CDouble)0 };

        public FallingEdgeDetector()
        {
            _type = "FallingEdgeDetector";
            addInputs(4);
            addOutputs(4);
            addOutput();	// blank test output
        }


        public void configure(string name)
        {
            _name = name;
        }


        /// <summary>
        /// Output i is 1 only when input i goes from above 0.999 to below 0.001 in one step.
        /// Example: 1 → 0 gives 1, but 1 → 0.5 → 0 gives 0. Since _last starts at 0, no falling
        /// edge is reported before a value above 0.999 has been read.
        /// </summary>
        public override void activate()
        {
            for (_index = 0; _index < 4; _index++)
            {
                _temp[_index] = (CDouble)0;

                if (readInput(ref _data, _index, false))
                {
                    if (_data != _last[_index].Data)
                    {
                        if (_data < 0.001 && _last[_index].Data > 0.999)
                            _temp[_index] = (CDouble)1;
                        _last[_index].Data = _data;
                    }

                    lock (_output[_index].Lock)	// lock is probably unnecessary, but doesn't hurt.
                    {
                        _result[_index] = _temp[_index];
                        _output[_index].setData(_result[_index]);
                    }
                }
            }
            setDebugText(ref _debugText, 4, "");

        }

        public override void cleanUp()
        {
        }

    }


    /// <summary>
    /// This module is a 8x4 multiplexer with analog inputs and outputs
    /// </summary>
    public class Discrete84MUX : SlotModule
    {
        private bool control;
        private string _debugText;
        private CDouble[] _result = { (CDouble)0, (CDouble)0, (CDouble)0, (CDouble)0 };
        /// <summary>
        /// This double array hides the inherited _input connection array within this class. Here it
        /// only holds the four values read in a call.
        /// </summary>
        private double[] _input = new double[4];

        /// <summary>
        /// Input 0 is the select line, inputs 1–4 one bank and inputs 5–8 the other; outputs 0–3
        /// carry the selected bank.
        /// </summary>
        public Discrete84MUX()
        {
            _type = "Discrete84MUX";

            addInput();		// control
            addInput();		// input 0.0
            addInput();		// input 1.0
            addInput();		// input 1.1
            addInput();		// input 1.2
            addInput();		// input 0 1.0
            addInput();		// input 0 1.1
            addInput();		// input 0 1.2
            addInput();		// input 0 1.3

            addOutput();		// Output 0
            addOutput();		// Output 1
            addOutput();		// Output 2
            addOutput();		// Output 3
            addOutput();		// Blank test outout
        }


        /// <summary>
        /// A true control copies inputs 1–4 to outputs 0–3, and false copies inputs 5–8. Example:
        /// control false with input 6 at 2.0 sets output 1 to 2.0.
        /// </summary>
        public override void activate()
        {

            // Reset each call, as in Discrete41MUX, so a value falls back to 0.0 if readInput
            // leaves it unchanged.
            _input[0] = 0.0;
            _input[1] = 0.0;
            _input[2] = 0.0;
            _input[3] = 0.0;
            control = false;

            readInput(ref control, 0, false);

            if (control)
            {
                readInput(ref _input[0], 1, false);
                readInput(ref _input[1], 2, false);
                readInput(ref _input[2], 3, false);
                readInput(ref _input[3], 4, false);
            }
            else
            {
                readInput(ref _input[0], 5, false);
                readInput(ref _input[1], 6, false);
                readInput(ref _input[2], 7, false);
                readInput(ref _input[3], 8, false);
            }

            for (int i = 0; i < 4; i++)
            {
                lock (_output[i].Lock)	// lock is probably unnecessary, but doesn't hurt.
                {

                    _result[i].Data = _input[i];
                    _output[i].setData(_result[i]);
                }

            }
            setDebugText(ref _debugText, 4, "");

        }

        public override void cleanUp()
        {
        }


    }

    /// <summary>
    /// This module is a 8x4 multiplexer with analog inputs and outputs
    /// </summary>
    public class Discrete84MUXSixDOF : SlotModule
    {
        private bool control;
        private string _debugText;
        private SixDOFArray _result = new SixDOFArray(4);
        /// <summary>
        /// Four reused SixDOF buffers. This _input also hides the inherited connection array within
        /// this class.
        /// </summary>
        private SixDOFArray _input = new SixDOFArray(4);

        public Discrete84MUXSixDOF()
        {
            _type = "Discrete84MUXSixDOF";

            addInput();		// control
            addInput();		// input 0.0
            addInput();		// input 1.0
            addInput();		// input 1.1
            addInput();		// input 1.2
            addInput();		// input 0 1.0
            addInput();		// input 0 1.1
            addInput();		// input 0 1.2
            addInput();		// input 0 1.3

            addOutput();		// Output 0
            addOutput();		// Output 1
            addOutput();		// Output 2
            addOutput();		// Output 3
            addOutput();		// Blank test outout
        }


        /// <summary>
        /// Same bank selection as Discrete84MUX, but for SixDOF values. readInput is given
        /// _input[i] itself to fill, which is why each entry is cleared first.
        /// </summary>
        public override void activate()
        {

            _input[0].clear();
            _input[1].clear();
            _input[2].clear();
            _input[3].clear();
            control = false;

            readInput(ref control, 0, false);

            if (control)
            {
                readInput(_input[0], 1, false);
                readInput(_input[1], 2, false);
                readInput(_input[2], 3, false);
                readInput(_input[3], 4, false);
            }
            else
            {
                readInput(_input[0], 5, false);
                readInput(_input[1], 6, false);
                readInput(_input[2], 7, false);
                readInput(_input[3], 8, false);
            }

            for (int i = 0; i < 4; i++)
            {
                lock (_output[i].Lock)	// lock is probably unnecessary, but doesn't hurt.
                {

                    // The selected value is copied into _result[i] with copyFrom, and _result[i],
                    // not _input[i], is what the output receives.
                    _result[i].copyFrom(_input[i]);
                    _output[i].setData(_result[i]);
                }

            }
            setDebugText(ref _debugText, 4, "");

        }

        public override void cleanUp()
        {
        }


    }
}
