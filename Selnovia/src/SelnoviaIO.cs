using System;

namespace Selnovia
{
	/// <summary>
	/// This class defines a MarshalByRefObject-CVar data type.
	/// This class is used throughout the selnovia framework for eventual
	/// translation between C++ Numeric and C# types.
	/// </summary>
	public class CVar : MarshalByRefObject
	{
		/// <summary>
		/// The base class data type spawns child classes such as:
        /// - CInt 
        /// - CDouble
        /// - CFloat
        /// - CByte
        /// - CBool
        /// Each with a corresponding data member and conversion operator, as
        /// well as a  equality test method.
		/// </summary>
		public CVar () {
		}
		/// <summary>
		/// Casts to int numeric type.
		/// </summary>
		/// <returns></returns>
		public virtual int ToInt() { return 0; }
		/// <summary>
		/// Casts to double numeric type.
		/// </summary>
		/// <returns></returns>
		public virtual double ToDouble() { return 0.0; }
		/// <summary>
		/// Casts to float numeric type.
		/// </summary>
		/// <returns></returns>
		public virtual float ToFloat() { return 0; }
        /// <summary>
        /// Casts to byte numeric type.
        /// </summary>
        /// <returns></returns>
		public virtual byte ToByte() { return 0; }
		/// <summary>
		/// Casts to a boolean numeric type.
		/// </summary>
		/// <returns></returns>
		public virtual bool ToBool() { return false; }
	}
	
	/// <summary>
    /// The CInt class uses a simple underlying integer for interface functionality.  It
    /// inherits the CVar class.
    /// </summary>
	public class CInt : CVar
	{
		/// <summary>
		/// The main int data member.
		/// </summary>
		private int data;
		
		/// <summary>
		/// Constructors can use any numeric type above for initialization.
		/// </summary>
		public CInt(){ data = 0; }
		/// <summary>
		/// A double or float source is cast with (int), which truncates toward zero, e.g. 2.9 gives
		/// 2 and -2.9 gives -2.
		/// </summary>
		public CInt(int i) { data = i; }
        public CInt(CInt i) { data = i.Data;}
		public CInt(double d) { data = (int)d; }
		public CInt(CDouble d) { data = (int)d.Data; }
		public CInt(float d) { data = (int)d; }
		public CInt(CFloat d) { data = (int)d.Data; }
        /// <summary>
        /// true maps to 1 and false to 0. The reverse conversion treats any non-zero value as true.
        /// </summary>
        public CInt(bool b) { data = b == true ? 1 : 0; }
        public CInt(CBool b) { data = b.Data == true ? 1 : 0; }
        public CInt(byte b) { data = b; }
		public CInt(CByte b) { data = b.Data; }
	
		/// <summary>
		/// Standardized property access to any data member.
		/// </summary>
		public int Data
		{
			set {data = value;}
			get {return data;}
		}
	
		/// <summary>
		/// Conversion Methods to base CVar built in types.
		/// </summary>
		/// <returns></returns>
		public override int ToInt() { return data; }
		public override double ToDouble() { return data;}
		public override float ToFloat() { return data;}
        /// <summary>
        /// An unchecked narrowing that keeps the low 8 bits, e.g. 300 becomes 44 and -1 becomes
        /// 255.
        /// </summary>
        public override byte ToByte() { return (byte)data; }
		public override bool ToBool() { return data != 0; }
		
		/// <summary>
		/// Standand ToString method for communications or debugging.
		/// </summary>
		/// <returns></returns>
		public override string ToString ()
		{
			return data.ToString();
		}
		
		/// <summary>
		/// Implicit cast constructors
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public static implicit operator CInt (double d) 
		{ return new CInt(d); }
		public static implicit operator CInt (CDouble d) 
		{ return new CInt(d); }
		public static implicit operator CInt (float d) 
		{ return new CInt(d); }
		public static implicit operator CInt (CFloat d) 
		{ return new CInt(d); }
		public static implicit operator CInt (int i) 
		{ return new CInt(i); }
		/// <summary>
		/// Because conversions run both ways with int, mixed expressions may pick an operator by
		/// overload resolution rather than by intent.
		/// </summary>
		public static implicit operator int(CInt i) { return i.Data; }
		public static implicit operator CInt (bool b) 
		{ return new CInt(b); }
		public static implicit operator CInt (CBool b) 
		{ return new CInt(b); }
		public static implicit operator bool(CInt i) { return i.data != 0; }
		public static implicit operator CInt (byte b) 
		{ return new CInt(b); }
		public static implicit operator CInt (CByte b) 
		{ return new CInt(b); }
		public static implicit operator byte(CInt i) { return (byte) i.data; }
	
		/// <summary>
		/// Compares only against a raw int. Passing a null CInt throws NullReferenceException.
		/// </summary>
		public static bool operator ==(CInt b1, int b2) {
			return b1.data == b2;
		}
		
		public static bool operator !=(CInt b1, int b2) {
			return b1.data != b2;
		}
	}
	
	/// <summary>
    /// The CDouble class uses a simple underlying double for interface functionality.  It
    /// inherits the CVar class.
    /// </summary>
	public class CDouble : CVar
    {
		/// <summary>
		/// The main Double data member.
		/// </summary>
        private double data;
		
        /// <summary>
        /// Constructors can use any numeric type above for initialization.
        /// </summary>
		public CDouble(){ data = 0.0; }
		/// <summary>
		/// Reading through int, float, bool or byte widens without loss, so only values coming back
		/// out of a CDouble can lose precision.
		/// </summary>
		public CDouble(double d) { data = d; }
        public CDouble(CDouble d) { data = d.Data; }
		public CDouble(int d) { data = d; }
		public CDouble(CInt d) { data = d.Data; }
		public CDouble(float d) { data = d; }
		public CDouble(CFloat d) { data = d.Data; }
        public CDouble(bool b) { data = b == true ? 1.0 : 0.0; }
        public CDouble(CBool b) { data = b.Data == true ? 1.0 : 0.0; }
        public CDouble(byte b) { data = b; }
        public CDouble(CByte b) { data = b.Data; }
		
        /// <summary>
		/// Standardized property access to any data member.
		/// </summary>
        public double Data
        {
            set {data = value;}
            get {return data;}
        }
		
		/// <summary>
		/// Conversion Methods to base CVar built in types.
		/// </summary>
		/// <returns></returns>
		public override int ToInt() { return (int)data; }
		public override double ToDouble() { return data;}
		public override float ToFloat() { return (float) data;}
        public override byte ToByte() { return (byte)data; }
		public override bool ToBool() { return data != 0.0; }
		
        /// <summary>
		/// Standand ToString method for communications or debugging.
		/// </summary>
		/// <returns></returns>
		public override string ToString ()
		{
			return data.ToString();
		}
		
		/// <summary>
		/// Implicit cast constructors
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
        public static implicit operator CDouble (double d) 
		{ return new CDouble(d); }
        public static implicit operator CDouble (CInt i) 
        { return new CDouble(i); }
        public static implicit operator CDouble (int i) 
        { return new CDouble(i); }
        public static implicit operator CDouble (CFloat i) 
        { return new CDouble(i); }
        public static implicit operator CDouble (float i) 
        { return new CDouble(i); }
		public static implicit operator double(CDouble d) { return d.Data; }
		public static implicit operator CDouble (bool b) 
		{ return new CDouble(b); }
		public static implicit operator CDouble (CBool b) 
		{ return new CDouble(b); }
		public static implicit operator bool(CDouble d) 
		{ return d.data != 0.0; }
		public static implicit operator CDouble (byte b) 
		{ return new CDouble(b); }
		public static implicit operator CDouble (CByte b) 
		{ return new CDouble(b); }
		public static implicit operator byte(CDouble d) 
		{ return (byte) d.data; }
	
		/// <summary>
		/// An exact floating-point comparison, so 0.1 + 0.2 does not equal 0.3.
		/// </summary>
		public static bool operator ==(CDouble b1, double b2) {
			return b1.data == b2;
		}		
		public static bool operator !=(CDouble b1, double b2) {
			return b1.data != b2;
		}
    }
	
	/// <summary>
    /// The CFloat class uses a simple underlying float for interface functionality.  It
    /// inherits the CVar class.
    /// </summary>
	public class CFloat : CVar
    {
		/// <summary>
		/// The main Float data member.
		/// </summary>
        private float data;
		
        /// <summary>
		/// Constructors can use any numeric type above for initialization.
		/// </summary>
		public CFloat(){ data = 0; }
		/// <summary>
		/// Narrowing to float keeps about 7 significant digits, e.g. 0.1 is stored as 0.100000001.
		/// </summary>
		public CFloat(double d) { data = (float)d; }
        public CFloat(CDouble d) { data = (float)d.Data; }
		/// <summary>
		/// Ints above 16777216 cannot all be held exactly in a float and get rounded.
		/// </summary>
		public CFloat(int d) { data = d; }
		public CFloat(CInt d) { data = d.Data; }
		public CFloat(float d) { data = d; }
		public CFloat(CFloat d) { data = d.Data; }
        public CFloat(bool b) { data = b == true ? 1 : 0; }
        public CFloat(CBool b) { data = b.Data == true ? 1 : 0; }
        public CFloat(byte b) { data = b; }
        public CFloat(CByte b) { data = b.Data; }
		
        /// <summary>
         /// Standardized property access to any data member.
         /// </summary>
        public float Data
        {
            set {data = value;}
            get {return data;}
        }
		
		/// <summary>
		/// Conversion Methods to base CVar built in types.
		/// </summary>
		/// <returns></returns>
		public override int ToInt() { return (int)data; }
		public override double ToDouble() { return data;}
		public override float ToFloat() { return data;}
        public override byte ToByte() { return (byte)data; }
		public override bool ToBool() { return data != 0; }
		
		/// <summary>
		/// Standand ToString method for communications or debugging.
		/// </summary>
		/// <returns></returns>
		public override string ToString ()
		{
			return data.ToString();
		}
		
		/// <summary>
		/// Implicit cast constructors
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
        public static implicit operator CFloat (float i) 
        { return new CFloat(i); }
        public static implicit operator CFloat (CInt i) 
        { return new CFloat(i); }
        public static implicit operator CFloat (int i) 
        { return new CFloat(i); }
        public static implicit operator CFloat (CDouble i) 
        { return new CFloat(i); }
        public static implicit operator CFloat (double d) 
		{ return new CFloat(d); }
		public static implicit operator float(CFloat d) { return d.Data; }
		public static implicit operator CFloat (bool b) 
		{ return new CFloat(b); }
		public static implicit operator CFloat (CBool b) 
		{ return new CFloat(b); }
		public static implicit operator bool(CFloat d) 
		{ return d.data != 0; }
		public static implicit operator CFloat (byte b) 
		{ return new CFloat(b); }
		public static implicit operator CFloat (CByte b) 
		{ return new CFloat(b); }
		public static implicit operator byte(CFloat d) 
		{ return (byte) d.data; }
	
		/// <summary>
		/// An exact float comparison. A CFloat built from the double 0.1 equals 0.1f but not 0.1
		/// widened from a double.
		/// </summary>
		public static bool operator ==(CFloat b1, float b2) {
			return b1.data == b2;
		}
		public static bool operator !=(CFloat b1, float b2) {
			return b1.data != b2;
		}
		
	}
	
}
