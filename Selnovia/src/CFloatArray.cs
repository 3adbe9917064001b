/*
 * Float counterpart of the other typed arrays: a float buffer plus the inherited count,
 * convertible to int, double and bool arrays. Each CopyFrom overload sizes this buffer to the
 * source's count and lets the source convert into it; each CopyTo sizes the other object's buffer
 * and converts this one's values into it, so the element rules are those of the To…Array methods.
 */
namespace Selnovia
{
	public class CFloatArray : CVarArray
	{
		float[] data;

		public CFloatArray(int size)
		{
			data = new float[size];

			_size = size;
		}

		public CFloatArray()
		{
			data = new float[0];

			_size = 0;
		}

		public float this[int i]
		{
			get{return data[i];}
			set{data[i] = value;}
		}

		/// <summary>
		/// Replacing the buffer does not update Size.
		/// </summary>
		public float[] Data
		{
			get{return data;}
			set{
					data=value;
			         }
		}


		public override void ToIntArray(int[] array)
		{
			// At most min(Size, array.Length) values are written; the cast drops the fraction
			// toward zero, so 3.9f becomes 3 and -3.9f becomes -3.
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
			// Widening float to double keeps each value exactly.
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
			// Zero and negative zero map to false; every other value, NaN included, maps to true.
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
			// Lists the whole buffer, not just the first Size values, each followed by a space,
			// and ends with a newline.
			for(int i=0; i<data.Length; i++){
				
				ret += data[i].ToString() + " ";	
			}			
			
			return ret + "\n";
		}

		//converts double to float - possible information loss
		public override void CopyFrom(CDoubleArray src)
		{
			// Size is set before allocation because the new length is read back from _size; equal
			// counts reuse the current buffer.
			if(Size != src.Size)
			{
				Size = src.Size;
				data = new float[_size];
			}

			src.ToFloatArray(data);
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
				data = new float[_size];
			}

			src.ToFloatArray(data);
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
				data = new float[_size];
			}

			src.ToFloatArray(data);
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
				data = new float[_size];
			}

			src.ToFloatArray(data);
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
