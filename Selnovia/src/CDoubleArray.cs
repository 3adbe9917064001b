/*
 * Holds a double buffer with the element count from CVarArray and converts it to int, float or
 * bool arrays, or copies it unchanged to another double array. The CopyFrom and CopyTo overloads
 * resize the target when counts differ and then hand its buffer to the source's conversion method,
 * so the narrowing rules live in the To…Array methods.
 */
namespace Selnovia
{
	public class CDoubleArray : CVarArray
	{
		double[] data;

		public CDoubleArray(int size)
		{
			data = new double[size];

			_size = size;
		}

		public CDoubleArray()
		{
			data = new double[0];

			_size = 0;
		}

		public double this[int i]
		{
			get{return data[i];}
			set{data[i] = value;}
		}

		/// <summary>
		/// Assigning Data leaves Size as it was, and the conversions read data up to Size.
		/// </summary>
		public double[] Data
		{
			get{return data;}
			set{
					data=value;
			         }
		}


		public override void ToIntArray(int[] array)
		{
			// Copies min(Size, array.Length) values; the int cast truncates toward zero, so 2.7
			// gives 2 and -2.7 gives -2.
			if(_size == array.Length)
				for(int j=0; j<_size;j++)
					array[j] = (int)data[j];
			else if(_size < array.Length)
				for(int k=0; k<_size;k++)
					array[k] = (int)data[k];
			else 
				for(int l=0; l<array.Length;l++)
					array[l] = (int)data[l];
			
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

		public override void ToFloatArray(float[] array)
		{
			// Each value is rounded to the nearest float, so precision beyond float's 24-bit
			// mantissa is lost.
			if(_size == array.Length)
				for(int j=0; j<_size;j++)
					array[j] = (float)data[j];
			else if(_size < array.Length)
				for(int k=0; k<_size;k++)
					array[k] = (float)data[k];
			else 
				for(int l=0; l<array.Length;l++)
					array[l] = (float)data[l];
			
		}

		public override void ToBoolArray(bool[] array)
		{
			// Only values equal to 0, including -0.0, become false; any other value, NaN included,
			// becomes true.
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

		public override void CopyFrom(CDoubleArray src)
		{
			// Reallocation happens only when counts differ, with Size set first since the new
			// length is read from _size; an equal-sized buffer is reused and overwritten.
			if(Size != src.Size)
			{
				Size = src.Size;
				data = new double[_size];
			}

			src.ToDoubleArray(data);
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
				data = new double[_size];
			}

			src.ToDoubleArray(data);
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
				data = new double[_size];
			}

			src.ToDoubleArray(data);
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
				data = new double[_size];
			}

			src.ToDoubleArray(data);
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
