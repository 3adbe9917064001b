/*
 * Integer typed array: an int buffer with the count kept in CVarArray, converting to double, float
 * and bool arrays or copying to another int array. Copies in either direction first make the
 * target's count match, allocating a fresh buffer only on a mismatch. The source's To…Array method
 * then writes into that buffer element by element.
 */
namespace Selnovia
{
	public class CIntArray : CVarArray
	{
		int[] data;

		public CIntArray(int size)
		{
			data = new int[size];

			_size = size;
		}

		public CIntArray()
		{
			data = new int[0];

			_size = 0;
		}


		/// <summary>
		/// Setting Data leaves Size unchanged.
		/// </summary>
		public int[] Data
		{
			get{return data;}
			set{
					data=value;
			         }
		}

		public int this[int i]
		{
			get{return data[i];}
			set{data[i] = value;}
		}


		/// <summary>
		/// Copies the first min(Size, array.Length) values; a longer target keeps its trailing
		/// entries.
		/// </summary>
		public override void ToIntArray(int[] array)
		{
			if(_size == array.Length)
				for(int j=0; j<_size;j++)
					array[j] = data[j];
			else if(_size < array.Length)
				for(int k=0; k<_size;k++)
					array[k] = data[k];
			else 
				for(int l=0; l<array.Length;l++)
					array[l] = data[l];
			
		}

		public override void ToDoubleArray(double[] array)
		{
			if(_size == array.Length)
				for(int j=0; j<_size;j++)
					array[j] = data[j];
			else if(_size < array.Length)
				for(int k=0; k<_size;k++)
					array[k] = data[k];
			else 
				for(int l=0; l<array.Length;l++)
					array[l] = data[l];
			
		}

		/// <summary>
		/// Ints beyond 2^24 in magnitude may not fit a float exactly: 16777217 becomes 16777216.
		/// </summary>
		public override void ToFloatArray(float[] array)
		{
			if(_size == array.Length)
				for(int j=0; j<_size;j++)
					array[j] = data[j];
			else if(_size < array.Length)
				for(int k=0; k<_size;k++)
					array[k] = data[k];
			else 
				for(int l=0; l<array.Length;l++)
					array[l] = data[l];
			
		}

		public override void ToBoolArray(bool[] array)
		{
			// Any nonzero value, negative ones too, gives true; only 0 gives false.
			if(_size == array.Length)
				for(int j=0; j<_size;j++)
					array[j] = (data[j]==0)? false : true;
			else if(_size < array.Length)
				for(int k=0; k<_size;k++)
					array[k] = (data[k]==0)? false : true;
			else 
				for(int l=0; l<array.Length;l++)
					array[l] = (data[l]==0)? false : true;
			
		}

		public override string ToString()
		{
			string ret="";
			for(int i=0; i<data.Length; i++){
				
				ret += data[i].ToString() + " ";	
			}			
			
			return ret + "\n";
		}


		//converts double to int - possible information loss
		public override void CopyFrom(CDoubleArray src)
		{
			// Reuses the buffer when counts match; otherwise sets Size first, since the new length
			// comes from _size, and then allocates.
			if(Size != src.Size)
			{
				Size = src.Size;
				data = new int[_size];
			}

			src.ToIntArray(data);
		}

		public override void CopyTo(CDoubleArray dest)
		{
			if(Size != dest.Size)
			{
				dest.Size = Size;
				dest.Data = new double[_size];
			}
			
			this.ToDoubleArray(dest.Data);
		}


		public override void CopyFrom(CIntArray src)
		{
			if(Size != src.Size)
			{
				Size = src.Size;
				data = new int[_size];
			}

			src.ToIntArray(data);
		}

		 public override void CopyTo(CIntArray dest)
		{
			if(Size != dest.Size)
			{
				dest.Size = Size;
				dest.Data = new int[_size];
			}
			
			this.ToIntArray(dest.Data);
		}

		public override void CopyFrom(CFloatArray src)
		{
			if(Size != src.Size)
			{
				Size = src.Size;
				data = new int[_size];
			}

			// CFloatArray.ToIntArray truncates toward zero, so 1.9f arrives here as 1.
			src.ToIntArray(data);
		}

		 public override void CopyTo(CFloatArray dest)
		{
			if(Size != dest.Size)
			{
				dest.Size = Size;
				dest.Data = new float[_size];
			}
			
			this.ToFloatArray(dest.Data);
		}

		public override void CopyFrom(CBoolArray src)
		{
			if(Size != src.Size)
			{
				Size = src.Size;
				data = new int[_size];
			}

			src.ToIntArray(data);
		}

		 public override void CopyTo(CBoolArray dest)
		{
			if(Size != dest.Size)
			{
				dest.Size = Size;
				dest.Data = new bool[_size];
			}
			
			this.ToBoolArray(dest.Data);
		}
	}
}
