namespace Selnovia
{
	/// <summary>
	/// Module to read and write variables across Selnovia modules.
	///
	/// Inputs:  any number of inputs
	/// Outputs: same as inputs
	/// 
	/// Parameters: numConnect (Mandatory) the number of inputs/output to create
	/// </summary>
	public class Interface : SlotModule
	{
		
		//constructor
		public Interface()
		{
			_type = "Interface";
		}
		
		public void configure(int numConnect)
		{
			this._numConnect = numConnect;
			for(int i = 0; i < numConnect; i++)
            {
				addInput();
                addOutput();
            }
		}
		
		
		/// <summary>
		/// Copies each connected input to the matching output index, skipping unconnected inputs
		/// and null values.
		/// </summary>
		public override void activate()
		{	
			for(int i = 0; i < _numConnect; i++)
			{
                if (_input[i] == null)
                    continue;
                _data = readInput(i, true);
                if (_data == null)
                    continue;

                // Holds the output's lock around setData, which also takes the same lock; the
                // monitor is re-entrant so this is allowed.
                lock (_output[i].Lock)
                {
                    _output[i].setData(_data);
                }
			}        			
		}
		
		public override void cleanUp()
		{
			
		}
		
		//private properties
		private int _numConnect;
	}
}
