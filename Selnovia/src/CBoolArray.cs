/*
 * Holds a bool buffer plus the element count kept in CVarArray, and converts it to int, double or
 * float arrays as 1/0 or to another bool array as is. Each CopyFrom or CopyTo call first resizes
 * the target when its Size differs, then lets the source's To…Array method fill the target's
 * buffer. Size and the buffer are stored separately, so replacing Data does not change Size.
 */
namespace Selnovia
{
	public class CBoolArray : CVarArray
	{
		bool[] data;

		public CBoolArray(int size)
		{
			data = new bool[size];

			_size = size;
		}

		public CBoolArray()
		{
			data = new bool[0];

			_size = 0;
		}

		/// <summary>
		/// Replaces the buffer without updating Size; the conversion loops index data up to Size,
		/// so Size must not exceed the new array's length.
		/// </summary>
		public bool[] Data
		{
			get{return data;}
			set{
					data=value;
			         }
		}

		public bool this[int i]
		{
			get{return data[i];}
			set{data[i] = value;}
		}


		public override void ToIntArray(int[] array)
		{
			// All three branches copy min(Size, array.Length) entries and leave the rest of array
			// untouched: Size 5 into a length-3 array copies indices 0 to 2. Each true becomes 1
			// and each false 0.
			if(_size == array.Length)
				for(int j=0; j<_size;j++)
					array[j] = (data[j]==false) ? 0 : 1;
			else if(_size < array.Length)
				for(int k=0; k<_size;k++)
					array[k] = (data[k]==false) ? 0 : 1;
			else 
				for(int l=0; l<array.Length;l++)
					array[l] = (data[l]==false) ? 0 : 1;
			
		}

		public override void ToDoubleArray(double[] array)
		{
			if(_size == array.Length)
				for(int j=0; j<_size;j++)
					array[j] = (data[j]==false) ? 0 : 1;
			else if(_size < array.Length)
				for(int k=0; k<_size;k++)
					array[k] = (data[k]==false) ? 0 : 1;
			else 
				for(int l=0; l<array.Length;l++)
					array[l] = (data[l]==false) ? 0 : 1;
			
		}

		public override void ToFloatArray(float[] array)
		{
			if(_size == array.Length)
				for(int j=0; j<_size;j++)
					array[j] = (data[j]==false) ? 0 : 1;
			else if(_size < array.Length)
				for(int k=0; k<_size;k++)
					array[k] = (data[k]==false) ? 0 : 1;
			else 
				for(int l=0; l<array.Length;l++)
					array[l] = (data[l]==false) ? 0 : 1;
			
		}

		public override void ToBoolArray(bool[] array)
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
		/// Walks the whole buffer rather than Size, giving "True False \n" for {true, false}.
		/// </summary>
		public override string ToString()
		{
			string ret="";
			for(int i=0; i<data.Length; i++){
				
				ret += data[i].ToString() + " ";	
			}			
			
			return ret + "\n";
		}


		public override void CopyFrom(CDoubleArray src)
		{
			// The buffer is reallocated only when the counts differ; Size is assigned first
			// because the new length is read back from _size.
			if(Size != src.Size)
			{
				Size = src.Size;
				data = new bool[_size];
			}

			src.ToBoolArray(data);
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
				data = new bool[_size];
			}

			src.ToBoolArray(data);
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

		//just float -> bool - possible information loss
		public override void CopyFrom(CFloatArray src)
		{
			if(Size != src.Size)
			{
				Size = src.Size;
				data = new bool[_size];
			}

			src.ToBoolArray(data);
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
				data = new bool[_size];
			}

			src.ToBoolArray(data);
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
