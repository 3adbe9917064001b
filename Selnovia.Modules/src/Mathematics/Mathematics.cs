using System;


namespace Selnovia.Modules.Mathematics
{
    /// <summary>
    /// pass - through action module template based on
    /// SlotModuleFilter.
    /// 		<para>An instance of this module will take up to four inputs and subtract them to 
    /// form one output signal.
    /// </para>
    /// </summary>
    public class Subtraction : SlotModule
    {
        double _data;
        int _index;
        private string _debugText;
        private CDouble _result = new CDouble(0);

        public Subtraction()
        {
            // Set the filter type. Leave this line alone! You can rename the filter 
            // class, but not this type!
            _type = "Subtraction";
            base.addInput();				// 0
            base.addInput();				// 1
            base.addInput();				// 2
            base.addInput();				// 3
            base.addOutput();				// 4
            base.addOutput();				// 5
        }

        public void configure(string name)
        {
            _name = name;
        }

        /// <summary>Called by the filter processing pipeline on every cycle.</summary>
        public override void activate()
        {
            _result.Data = 0;

            _index = 0;
            // look for the first non-null input:
            while (!readInput(ref _data, _index, false) && _index < 4)
                _index++;
            // if its index is less than 4, set _result to the first input:
            if (_index < 4)
            {
                // The first readable input is the minuend and every later readable input is
                // subtracted; inputs 10, none, 3, 2 give 5, and no readable input gives 0.
                _result.Data = _data;
                _index++;
            }
            // loop through the (rest of) the inputs and subtract them from _result if they're not null:
            while (_index < 4)
            {
                if (readInput(ref _data, _index, false))
                    _result.Data = _result.Data - _data;
                _index++;
            }

            lock (_output[0].Lock)
            {
                _output[0].setData(_result);
            }

            setDebugText(ref _debugText, 1, "");
        }

        /// <summary>Called by the filter processing pipeline before termination 
        /// to allow for any cleanup.</summary>
        public override void cleanUp()
        {
        }


    }



    /// <summary>
    /// pass - through action module template based on
    /// SlotModuleFilter.
    /// 		<para>An instance of this module will take up to four inputs and add them to 
    /// form one output signal.
    /// </para>
    /// </summary>
    public class Addition : SlotModule
    {
        private double _data;
        private int _index;
        private string _debugText;
        private CDouble _result = new CDouble(0);

        public Addition()
        {
            // Set the filter type. Leave this line alone! You can rename the filter 
            // class, but not this type!
            _type = "Addition";
            base.addInput();				// 0
            base.addInput();				// 1
            base.addInput();				// 2
            base.addInput();				// 3
            base.addOutput();				// 4
            base.addOutput();				// 5
        }

        public void configure(string name)
        {
            _name = name;
        }

        /// <summary>Called by the filter processing pipeline on every cycle.</summary>
        public override void activate()
        {
            _result.Data = 0;
            _index = 0;
            // Unreadable inputs are skipped, so no connected input gives 0.
            while (_index < 4)
            {
                if (readInput(ref _data, _index, false))
                    _result.Data += _data;
                _index++;
            }

            lock (_output[0].Lock)
            {
                _output[0].setData(_result);
            }

            setDebugText(ref _debugText, 1, "");
        }

        /// <summary>Called by the filter processing pipeline before termination 
        /// to allow for any cleanup.</summary>
        public override void cleanUp()
        {
        }


    }



    /// <summary>
    /// pass - through action module template based on
    /// SlotModuleFilter.
    /// 		<para>An instance of this module will take up to four inputs and multiply them to 
    /// form one output signal.
    /// </para>
    /// </summary>
    public class Multiplication : SlotModule
    {
        private double _data;
        private double _tempResult;
        private int _index;
        private string _debugText;
        private CDouble _result = new CDouble(0);

        public Multiplication()
        {
            // Set the filter type. Leave this line alone! You can rename the filter 
            // class, but not this type!
            _type = "Multiplication";
            base.addInput();				// 0
            base.addInput();				// 1
            base.addInput();				// 2
            base.addInput();				// 3
            base.addOutput();				// 4
            base.addOutput();				// 5
        }

        /// <summary>Called by the filter processing pipeline on every cycle.</summary>
        public override void activate()
        {
            _tempResult = 0;

            _index = 0;
            // find the first non-null input and set tempResult to it:
            while (!readInput(ref _data, _index, false) && _index < 4)
                _index++;
            // With no readable input the product is 0 rather than 1; otherwise the first readable
            // input seeds the product, so gaps are skipped, not treated as 0.
            if (_index < 4)
            {
                _tempResult = _data;
                _index++;
            }
            // multiply tempResult by the rest of the inputs not null:
            while (_index < 4)
            {
                if (readInput(ref _data, _index, false))
                    _tempResult = _tempResult * _data;
                _index++;
            }

            lock (_output[0].Lock)
            {
                _result.Data = _tempResult;
                _output[0].setData(_result);
            }

            setDebugText(ref _debugText, 1, "");
        }

        /// <summary>Called by the filter processing pipeline before termination 
        /// to allow for any cleanup.</summary>
        public override void cleanUp()
        {
        }


    }



    /// <summary>
    /// pass - through action module template based on
    /// SlotModuleFilter.
    /// -	<para>	An instance of this module will take up to four inputs (and up to 
    /// 			three output signals).
    /// 		</para>
    /// </summary>
    public class Division : SlotModule
    {

        private double _data;
        private int _index;
        private bool _divByZero;
        private CDouble _result = new CDouble(0);
        private string _debugText = "";

        public Division()
        {
            // Set the filter type. Leave this line alone! You can rename the filter 
            // class, but not this type!
            _type = "Division";
            base.addInput();				// 0
            base.addInput();				// 1
            base.addInput();				// 2
            base.addInput();				// 3
            base.addOutput();				// 4
            base.addOutput();				// 5
            base.addOutput();				// 6
        }


        /// <summary>Called by the filter processing pipeline on every cycle.</summary>
        public override void activate()
        {
            _result.Data = 0;
            _divByZero = false;

            _index = 0;
            // find the first non-null input and set _result to it:
            while (!readInput(ref _data, _index, false) && _index < 4)
                _index++;
            if (_index < 4)
            {
                _result.Data = _data;
                _index++;
            }
            // divide the rest of the input signals not null:
            while (_index < 4)
            {
                if (readInput(ref _data, _index, false))
                {
                    // A zero divisor is skipped, but the whole result is then forced to 0 and
                    // output 1 is set to 1; with 12, 2, 0 the output is 0 with the flag set.
                    if (_data != 0)
                        _result.Data = _result.Data / _data;
                    else
                        _divByZero = true;
                }
                _index++;
            }

            if (_divByZero)
            {
                _result.Data = 0;
                lock (_output[1].Lock)
                {
                    _output[1].setData(new CBool(true));
                }
            }
            else
            {
                lock (_output[1].Lock)
                {
                    _output[1].setData(new CBool(false));
                }
            }

            lock (_output[0].Lock)
            {
                _output[0].setData(_result);
            }
            setDebugText(ref _debugText, 2, "");
        }

        /// <summary>Called by the filter processing pipeline before termination 
        /// to allow for any cleanup.</summary>
        public override void cleanUp()
        {

        }


    }



    /// <summary>
    /// pass - through action module template based on
    /// SlotModuleFilter.
    /// -	<para>	An instance of this module will take up to four inputs and apply 
    /// an absolute value operator to each output. (Useful in position comparisons.)
    /// 		</para>
    /// </summary>
    public class AbsoluteValue : SlotModule
    {
        private double _data;
        private int _index;
        private string _debugText;
        private CDouble[] _result = new CDouble[4];

        public AbsoluteValue()
        {
            // Set the filter type. Leave this line alone! You can rename the filter 
            // class, but not this type!
            _type = "AbsoluteValue";
            base.addInputs(4);				// 0-3
            base.addOutputs(4);			// 4-7
            base.addOutput();				// 8
            for (int i = 0; i < _result.Length; i++)
                _result[i] = new CDouble(0);
        }

        public void configure(string name)
        {
            _name = name;
        }

        /// <summary>Called by the filter processing pipeline on every cycle.</summary>
        public override void activate()
        {
            _index = 0;
            while (_index < 4)
            {
                // An unreadable input writes 0 to its output each cycle rather than keeping the
                // previous absolute value.
                if (readInput(ref _data, _index, false))
                {
                    _result[_index].Data = Math.Abs(_data);
                    lock (_output[_index].Lock)
                    {
                        _output[_index].setData(_result[_index]);
                    }
                }
                else
                {
                    lock (_output[_index].Lock)
                    {
                        _output[_index].setData(new CDouble(0));
                    }
                }
                _index++;
            }
            setDebugText(ref _debugText, 4, "");
        }

        /// <summary>Called by the filter processing pipeline before termination 
        /// to allow for any cleanup.</summary>
        public override void cleanUp()
        {

        }


    }

}
