/*
 * Base of the typed arrays: stores the shared element count and declares the conversion and copy
 * methods, whose default bodies do nothing. Deriving from MarshalByRefObject lets instances be
 * used through remoting proxies across application domains.
 */
using System;

namespace Selnovia
{
	public class CVarArray : System.MarshalByRefObject
	{
		/// <summary>
		/// Element count that every subclass's loops use.
		/// </summary>
		protected int _size;

		public CVarArray()
		{
		}

		public int Size
		{
			get{return _size;}
			set{_size = value;}
		}

		public virtual void ToIntArray(int[] array){}
		public virtual void ToDoubleArray(double[] array){}
		public virtual void ToFloatArray(float[] array){}
		public virtual void ToBoolArray(bool[] array){}
		public override string ToString(){return "";}


		//these methods must be overridden in any child classes
		public virtual void CopyFrom(CDoubleArray src){}
		public virtual void CopyTo(CDoubleArray dest){}

		public virtual void CopyFrom(CIntArray src){}
		public virtual void CopyTo(CIntArray dest){}

		public virtual void CopyFrom(CFloatArray src){}
		public virtual void CopyTo(CFloatArray dest){}

		public virtual void CopyFrom(CBoolArray src){}
		public virtual void CopyTo(CBoolArray dest){}

	}
}
