using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Selnovia
{
	/// <summary>
	/// Provides the base concept of slot modules used to transfer data between
	/// slots in Selnovia.  Each SlotModule maintains lists of SelnoviaData objects
	/// dubbed input and output, which are used as transfer constructs between
	/// modules, thus allowing complexity.  These input/output slot data lists
	/// need not be the same size or type of data among the slot modules.
	/// Instanced objects of SlotModule must have a means to convert from
	/// one SelnoviaData type to another.
	/// </summary>
	public abstract class SlotModule
	{
        /// <summary>
        /// A list of input SlotData objects.  Data is stored internal in a generic object for
        /// flexibility.
        /// </summary>
		protected List<SlotData> _input;

        /// <summary>
        /// A list of output SlotData objects.  Data is stored internal in a generic object for
        /// flexibility.
        /// </summary>
		protected List<SlotData> _output;

        /// <summary>
        /// Internal "speed" container for string to index mapping.
        /// </summary>
        private Hashtable _inHT;
        /// <summary>
        /// Internal "speed" container for string to index mapping.
        /// </summary>
        private Hashtable _outHT;
        /// <summary>
        /// A stamping pattern to determine if new data is available for given inputs indexes.
        /// </summary>
        private List<long> _inputStamp;
        /// <summary>
        /// An internal "speed" variable for readInput/readOutputs.
        /// </summary>
		protected object _data;
        /// <summary>
        /// An internal holding container to attribute incoming data (for example, a readInput
        /// would use a scratch for a given type, and then a vood method would take the data within
        /// its scope and copy it into the variable of the input reference class.
        /// </summary>
		protected string _scratch;
        /// <summary>
        /// A module specific string variable debugging information.
        /// </summary>
        private string _debugInfo;

        /// <summary>
        /// The type of slot module that is to be constructed (i.e. logic, sensor, motor, actuator, nav, os, fusion, planner, etc.)
        /// </summary>
		protected string _type = "SlotModule";

        /// <summary>
        /// The ID of the SlotModule, assigned at compile time
        /// </summary>
		protected int _ID = -1;

        /// <summary>
        /// The name of the module - useful for debugging/description
        /// </summary>
		protected string _name = "";

        public abstract void activate();

        public abstract void cleanUp();
		public SlotModule()
		{
			_input = new List<SlotData>();
            _output = new List<SlotData>();
            _inputStamp = new List<long>();
            _inHT = new Hashtable();
            _outHT = new Hashtable();
			
			// Scan this module's public instance fields for slot attributes. Only the first custom
			// attribute of each field is checked, so an Input or Output attribute listed after any
			// other attribute adds no slot.
			Type t = this.GetType();
			FieldInfo[] fields = t.GetFields(BindingFlags.Instance|BindingFlags.Public);
			foreach (FieldInfo field in fields)	{
				object[] attrs = field.GetCustomAttributes(true);
				if (attrs.Length == 0)
					continue;
				// Each attributed field adds one slot. No field-to-index map is built here, so a
				// slot's index is just its count position in this scan.
				if (attrs[0] is InputAttribute)
                {
                    // A new input starts as null with stamp 0, which means "not connected" until
                    // connectInput fills it.
                    addInput();
                }
                else if (attrs[0] is OutputAttribute) {
                    // Outputs, unlike inputs, always own a SlotData object, so another module can
                    // connect to them at once.
                    addOutput();
                }
			}
		}

        /// <summary>
        /// Initializes the inputs/outputs as per their types and names.
        /// </summary>
        public virtual void initializeIO()
        {
		}
   
        /// <summary>
        /// Instructs the slot module to generate debugging information based on its input,
        /// and write the information to a given output as a string type.  Allows a programmer
        /// to effectively debug a system through conceptual slot module placement.
        /// </summary>
        /// <param name="debugText"></param>
        /// <param name="index"></param>
        /// <param name="extraInfo">Appends an additional information string for additional debugging</param>
        public void setDebugText(ref string debugText, int index, string extraInfo) {
            // Runs only when the chosen output index is in range, holds a SlotData and is
            // connected. Otherwise debugText and the output are left as they were.
            if (index < _output.Count && _output[index] != null && _output[index].IsConnected)
            {
                _debugInfo = extraInfo;
                // Each input is read through readInput with newData false. That still advances the
                // input's stamp, so a later newData read of the same input returns nothing until
                // the source writes again.
                for (int i = 0; i < _input.Count;++i) {
                    if (_input[i] != null && _input[i].IsConnected)
                    {
                        // This lock is taken again inside readInput. Monitor locks are re-entrant
                        // on the same thread, so the nesting does not block.
                        lock (_input[i].Lock)
                        {
                            _data = readInput(i, false);
                            if (_data != null)
                                _debugInfo += 
                                    "input " + i + ": " + _data.ToString() + "\n";
                            else
                                _debugInfo += "input " + i + " is null.\n";
                        }
                    }
                }
                for (int i = 0; i < _output.Count; ++i) {
                    if (_output[i] != null)
                    {
                        lock (_output[i].Lock)
                        {
                            // The target output is only labelled, not printed, since its old
                            // content is the previous debug text.
                            if (i == index)
                            {
                                _debugInfo += "output " +i + ": is debugging text \n";
                            }
                            else if (_output[i].Data != null)
                            {
                                _debugInfo +=
                                    "output " + i + ": " + _output[i].Data.
                                     ToString() + "\n";
                            }
                            else
                            {
                                _debugInfo +=
                                    "output " + i + ": is null \n";
                            }
                        }
                    }
                    else 
                    {
                        _debugInfo += "output " + i + ": is null \n";
                    }
                }
                // The header uses the module name when one is set, else the module type, e.g.
                // "Lidar:\ninput 0: 5\n".
                if (_debugInfo.Length > 0)
                {
                    if (_name.Length > 0)
                        _debugInfo = _name + ":\n" + _debugInfo;
                    else
                        _debugInfo = _type + ":\n" + _debugInfo;
                    // The result goes both to the caller's ref string and to the target output,
                    // under that output's lock.
                    lock (_output[index].Lock)
                    {
                        debugText = _debugInfo;
                       _output[index].setData(debugText);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an input slot module to this one.  The input is initialized to a null pointer.
        /// </summary>
        public void addInput() {
            // _input and _inputStamp are parallel lists. Every add or remove must touch both so
            // that index i always pairs a slot with its last-read stamp.
            _input.Add(null);
            _inputStamp.Add(0);
        }

        /// <summary>
        /// Adds a given number of inputs to the slot module.  All inputs are set to null.
        /// </summary>
        /// <param name="num"></param>
        public void addInputs(int num) {
            for (int i = 0; i < num; ++i)
                addInput();
        }

        /// <summary>
        /// Removes the input at a given index from the slot module.
        /// </summary>
        /// <param name="index"></param>
        public void removeInput(int index)
        {
            // Removing shifts every later input down by one, so indexes already used by
            // connections or generated code move with it.
            _input.RemoveAt(index);
            _inputStamp.RemoveAt(index);
        }

        /// <summary>
        /// Adds an output "socket" to the slot module.  Output is initialized
        /// with a null data.
        /// </summary>
        public void addOutput() {
            // An output is never null after this, and writes to it go through setData.
            _output.Add(new SlotData());
        }

        /// <summary>
        /// Adds a given number of outputs.
        /// </summary>
        /// <param name="num"></param>
        public void addOutputs(int num) {
            for (int i = 0; i < num; ++i)
                addOutput();
        }

        /// <summary>
        /// Removes the output at a given index from the slot module.
        /// </summary>
        /// <param name="index"></param>
        public void removeOutput(int index)
        {
            // Later outputs shift down by one, and modules already connected to them keep their
            // SlotData references.
            _output.RemoveAt(index);
        }

        /// <summary>
        /// Reads input as an integer type.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool readInput(CInt input) {
            // _inHT is keyed by the wrapper object itself, so lookup works only for that exact
            // CInt instance. A missing key leaves input unchanged.
            _data = _inHT[input];
            if (_data != null) {
                int i = (int) _data;
                if (_input[i] != null)
                {
                    lock (_input[i].Lock)
                    {
                        _inputStamp[i] = _input[i].Timestamp;
                        // The slot's data must be a CVar, or the cast throws. The stamp is taken
                        // first, so the value counts as read even if the cast fails.
                        input.Data = ((CVar)_input[i].Data).ToInt();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes output to a given slot module using the datatype as the key to
        /// determine which data to write to.
        /// </summary>
        /// <param name="data"></param>
        public void writeOutput(object data) {
            // The output index is looked up by the data object itself. An object never registered
            // in _outHT is silently dropped.
            _data = _outHT[data];
            if (_data != null) {
                int i = (int) _data;
                if (i < _output.Count)
                    _output[i].setData(data);
            }
        }

        /// <summary>
        /// Reads in the a given output given the index (for example, to use in series filters).
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public object readOutput(int index) {
            // _data is shared instance scratch, so concurrent calls on the same module can
            // overwrite each other's result.
            _data = null;
            if (index >= _output.Count)
                return null;
            if (_output[index] == null)
                return null;
            // Locking the SlotData keeps a concurrent setData from being seen half-done.
            lock (_output[index].Lock) {
                _data = _output[index].Data;
            }
            return _data;
        }

        /// <summary>
		/// Reads input as an index arguement pointer and returns a generic object representing the
		/// valid data from the input slot.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="newData">determines if there's currently new data to be read</param>
		/// <returns></returns>
		public object readInput(int index, bool newData) {
			// Returns null for an out-of-range index, an unconnected slot, no new data when
			// newData is set, or null stored data. Callers cannot tell these cases apart.
			_data = null;
			if (index >= _input.Count)
				return null;
			if (_input[index] == null)
				return null;
			// The newness test runs before the lock. A write landing between the test and the read
			// is still picked up, and its stamp is recorded.
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return null;
			lock (_input[index].Lock)
			{
				// The stamp is recorded before the data is copied, so the value now held counts as
				// seen for later newData reads.
				_inputStamp[index] = _input[index].Timestamp;
				_data = _input[index].Data;
			}
			return _data;
		}

        /// <summary>
		/// Reads input as an index arguement pointer and returns a casted string representing the
		/// valid data from the input slot.
		/// </summary>
		/// <param name="input"></param>
        /// <param name="index"></param>
		/// <param name="newData">determines if there's currently new data to be read</param>
		/// <returns></returns>
		public bool readInput(ref string input, int index, bool newData) {
			// Same contract as the object overload, but returns false instead of null. The ref
			// target is written only on success.
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				// The stamp advances even when the data is null, so a null write is consumed and a
				// later newData read skips it.
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				// A direct cast, so the slot must hold a string or this throws
				// InvalidCastException.
				input = (string) _input[index].Data;
			}
			return true;
		}

        /// <summary>
		/// Reads input as an index arguement pointer and returns a casted integer representing the
		/// valid data from the input slot.
		/// </summary>
		/// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
		/// <returns></returns>
		public bool readInput(ref int input, int index, bool newData) {
            if (index >= _input.Count)
                return false;
            if (_input[index] == null)
                return false;
            if (newData && !_input[index].hasNewData(_inputStamp[index]))
                return false;
            lock (_input[index].Lock)
            {
                _inputStamp[index] = _input[index].Timestamp;
                if (_input[index].Data == null)
                    return false;
                // The slot must hold a CVar. Its subclass decides the conversion, e.g. a CDouble
                // of 2.9 gives 2.
                input = ((CVar)_input[index].Data).ToInt();
            }
            return true;
		}
        /// <summary>
        /// Reads input as an index arguement pointer and returns a casted double representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(ref double input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock) 
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				// Any CVar subclass is accepted. The base CVar returns 0.0.
				input = ((CVar)_input[index].Data).ToDouble();
			}
			return true;
		}
        /// <summary>
        /// Reads input as an index arguement pointer and returns a casted bool representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(ref bool input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				// A CVar is true when its value is non-zero.
				input = ((CVar)_input[index].Data).ToBool();
			}
			return true;
		}
        /// <summary>
        /// Reads input as an index arguement pointer and returns a casted byte representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(ref byte input, int index, bool newData)
        {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				// The int to byte conversion is unchecked, so a CInt of 300 arrives as 44.
				input = ((CVar)_input[index].Data).ToByte();
			}
			return true;
		}
        /// <summary>
        /// Reads input as an index arguement pointer and returns a casted char representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(ref char input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				// This is an unboxing cast, so the slot must hold a boxed char exactly. A CVar or
				// int here throws.
				input = (char) _input[index].Data;
			}
			return true;
		}
        /// <summary>
        /// Reads input as an index arguement pointer and returns a casted CInt representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(CInt input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				// Fills the caller's existing wrapper in place, so the caller sees the value
				// without a ref parameter.
				input.Data = ((CVar)_input[index].Data).ToInt();
			}
			return true;
		}
        /// <summary>
        /// Reads input as an index arguement pointer and returns a casted CDouble representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(CDouble input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				input.Data = ((CVar)_input[index].Data).ToDouble();
			}
			return true;
		}
		
        /// <summary>
        /// Reads input as an index arguement pointer and returns a casted CBool representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(CBool input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				input.Data = ((CVar)_input[index].Data).ToBool();
			}
			return true;
		}
		/// <summary>
        /// Reads input as an index arguement pointer and returns a casted CByte representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(CByte input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				input.Data = ((CVar)_input[index].Data).ToByte();
			}
			return true;
		}
		/// <summary>
        /// Reads input as an index arguement pointer and returns a casted CVar representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(ref CVar input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				// A CVar has no member to copy into, so the caller's variable takes the stored
				// object itself, as readInput(int) returns it.
				input = (CVar)_input[index].Data;
			}
			return true;
		}
		/// <summary>
        /// Reads input as an index arguement pointer and returns a casted SixDOF representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(SixDOF input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				// copyFrom fills the caller's instance, so the caller and the source never share
				// the stored object.
				input.copyFrom((SixDOF) _input[index].Data);
			}
			return true;
		}

		/// <summary>
        /// Reads input as an index arguement pointer and returns a casted RangeData representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(RangeData input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				input.copyFrom((RangeData) _input[index].Data);
			}
			return true;
		}
		/// <summary>
        /// Reads input as an index arguement pointer and returns a casted Image representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(Image input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				input.copyFrom((Image) _input[index].Data);
			}
			return true;
		}
		/// <summary>
        /// Reads input as an index arguement pointer and returns a casted CIntArray representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(CIntArray input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				((CVarArray) _input[index].Data).CopyTo(input);
			}
			return true;
		}

		/// <summary>
        /// Reads input as an index arguement pointer and returns a casted CDoubleArray representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(CDoubleArray input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				((CVarArray) _input[index].Data).CopyTo(input);
			}
			return true;
		}
		/// <summary>
        /// Reads input as an index arguement pointer and returns a casted CFloatArray representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(CFloatArray input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				((CVarArray) _input[index].Data).CopyTo(input);
			}
			return true;
		}
		/// <summary>
        /// Reads input as an index arguement pointer and returns a casted CBoolArray representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(CBoolArray input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				((CVarArray) _input[index].Data).CopyTo(input);
			}
			return true;
		}
		/// <summary>
        /// Reads input as an index arguement pointer and returns a casted CVarArray representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(ref CVarArray input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				// The caller's variable takes the stored array itself, as readInput(int) returns it.
				input = (CVarArray) _input[index].Data;
			}
			return true;
		}
		/// <summary>
        /// Reads input as an index arguement pointer and returns a casted SixDOFArray representing the
        /// valid data from the input slot.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <param name="newData">determines if there's currently new data to be read</param>
        /// <returns></returns>
        public bool readInput(SixDOFArray input, int index, bool newData) {
			if (index >= _input.Count)
				return false;
			if (_input[index] == null)
				return false;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return false;
			lock (_input[index].Lock)
			{
				_inputStamp[index] = _input[index].Timestamp;
				if (_input[index].Data == null)
					return false;
				input.copyFrom((SixDOFArray) _input[index].Data);
			}
			return true;
		}
		/// <summary>
		/// Reads input as an index arguement pointer and returns a generic object representing the
		/// valid data from the input slot - DOES NOT LOCK
		/// </summary>
		/// <param name="index"></param>
		/// <param name="newData">determines if there's currently new data to be read</param>
		/// <returns></returns>
		public object readInputNoLock(int index, bool newData) {
			if (index >= _input.Count)
				return null;
			if (_input[index] == null)
				return null;
			if (newData && !_input[index].hasNewData(_inputStamp[index]))
				return null;
			// No lock is taken here. A caller that needs a consistent read should hold
			// getInputLock(index) around this call.
			_inputStamp[index] = _input[index].Timestamp;
			return _input[index].Data;
		}
        /// <summary>
        /// Generated output is typically location based since the compiler knows the index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="data"></param>
        public void writeOutput(int index, object data) {
            // An index past the end is ignored without error. Index 0 is the first attributed
            // output field in scan order.
            if (index < _output.Count)
                _output[index].setData(data);
        }
        /// <summary>
		/// Updates the stamp of a given input with the input's current time stamp.
		/// </summary>
        public void updateTimestamp(int index) {
            // Marks the current value as seen without reading it, so a following newData read
            // waits for the next write.
            if (index < _input.Count && _input[index] != null)
            {
                lock (_input[index].Lock)
                {
                    _inputStamp[index] = _input[index].Timestamp;
                }
            }
        }
        /// <summary>
        /// Disconnects a given input slot
        /// </summary>
        /// <param name="inputIndex"></param>
        public void disconnectInput(int inputIndex)
        {
            if (inputIndex < _input.Count)
            {
                // The SlotData belongs to the source module's output, so clearing IsConnected also
                // changes that output as the source sees it.
                if (_input[inputIndex] != null)
                    _input[inputIndex].IsConnected = false;
                // Back to the null state, so reads return null or false until the input is
                // reconnected.
                _input[inputIndex] = null;
            }
        }

        /// <summary>
        /// Public method to connect inputs to a given source.  The source module must have a granted outputIndex
        /// already created and initialized.
        /// </summary>
        /// <param name="inputIndex"></param>
        /// <param name="obj"></param>
        /// <param name="outputIndex"></param>
        public void connectInput(int inputIndex, SlotModule obj,int outputIndex)
        {
            // The input holds a reference to the source's own output SlotData, not a copy. Both
            // modules then share one Data value and one Lock. No bounds check is made here, so a
            // bad index on either side throws ArgumentOutOfRangeException.
            _input[inputIndex] = obj._output[outputIndex];
            _input[inputIndex].IsConnected = true;
        }
        /// <summary>
        /// Short forms of the index reads: readInput(int) and readInput(ref double) read the current value,
        /// the others only data written since the last read.
        /// </summary>
        public object readInputNoLock(int index) { return readInputNoLock(index, true); }
        public object readInput(int index) { return readInput(index, false); }
        public bool readInput(ref bool input, int index) { return readInput(ref input, index, true); }
        public bool readInput(ref double input, int index) { return readInput(ref input, index, false); }
        public bool readInput(ref string input, int index) { return readInput(ref input, index, true); }
        public bool readInput(SixDOF input, int index) { return readInput(input, index, true); }
        public void setDebugText(ref string debugText, int index) { setDebugText(ref debugText, index, ""); }
        /// <summary>
        /// Returns the lock object of a given input.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public object getInputLock(int  index)
        {
            // Returns null for an out-of-range index or an input that is not connected.
            if (index >= _input.Count || _input[index] == null)
                return null;
            return _input[index].Lock;
        }
    }
}
