using System;

namespace Selnovia
{
	/// <summary>
	/// Array of poses whose Size can be smaller than the allocated length, so the slots can be
	/// reused.
	/// </summary>
	public class SixDOFArray : System.MarshalByRefObject
	{
		private SixDOF[] _data;
		private int _size;	
		
		//for a new, empty SixDOF array
		public SixDOFArray(int size){
			this._data = new SixDOF[size];	//allocate required memory
			this._size = size;
			
			if(this._size > 0)
			{
				//instantiate all objects in the array
				for(int i=0; i<this._size; i++)	
					this._data[i] = new SixDOF();
			}
		}
		
		//copy the array old into this new object
		public SixDOFArray(SixDOFArray old){	
			this._size = old.Size;
			this._data = new SixDOF[old.Size];	//allocate required memory
			
			if(this._size > 0)
			{
				//instantiate all objects in the array
				for(int i=0; i < this._size; i++)	
					this._data[i] = new SixDOF(old[i]);
			}
		}
		
		//makes this like newData, whether newData is bigger or smaller
		public void copyFrom(SixDOFArray newData)
		{
			if(newData.Size == this._size)
			{
				for(int i=0; i<this._size; i++)
				{
					this._data[i].copyFrom(newData[i]);
				}
			}
			else if(newData.Size < this._size)
			{
				this._size = newData.Size;
				for(int i=0; i<this._size; i++)
				{
					this._data[i].copyFrom(newData[i]);
				}
			}
			else
				if(newData.Size > this._size)
			{
				
				// Capacity is exceeded, so every slot is replaced with a fresh pose before
				// copying.
				if(newData.Size > this._data.Length)
				{
					this._size = newData.Size;
					this._data = new SixDOF[newData.Size];
					for(int i=0; i<this._size; i++)
						this._data[i] = new SixDOF();
				}
				else
				{
					// Capacity suffices; the existing pose objects are reused and overwritten.
					this._size = newData.Size;
				}

				for(int i=0; i<this._size; i++)
				{
					this._data[i].copyFrom(newData[i]);
				}
			}
		}
		
		public int Size{
			get {return this._size;}
		}
		
		public SixDOF[] Data
		{
			get{return this._data;}
			set{this._data = value;}
		}
		
		public SixDOF this[int i]
		{
			get{return this._data[i];}
			set{this._data[i] = value;}
		}
		
		public override string ToString(){
			string ret = "";
			// Prints every allocated slot, including those beyond Size.
			for(int i=0; i < this._data.Length; i++)
				ret += this._data[i].ToString() + "\n";
			return ret;
		}
	}
}
