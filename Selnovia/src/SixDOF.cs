/*
 * Stores a pose as six doubles in one array, indexed 0 to 5 as X, Y, Z, Roll, Pitch and Yaw; the
 * named properties and the indexer all read and write that same array. The static copy routine
 * underlies copyTo, copyFrom and the copy constructor, and the operators add or increment axis by
 * axis.
 */
using System;

namespace Selnovia
{
	public class SixDOF : System.MarshalByRefObject{
		public static readonly int maxDOF = 6;
		public static void copy(SixDOF src, SixDOF dest){
			for(int i=0; i < maxDOF; i++)
				dest._axes[i] = src._axes[i];
		}
		
		public void copyTo(SixDOF dest){
			copy(this, dest);
		}
		
		public void copyFrom(SixDOF src){
			copy(src, this);
		}
		
		/// <summary>
		/// Initialized before any constructor body runs, so the copy constructor's copyFrom always
		/// has an array to fill.
		/// </summary>
		private double [] _axes = new double[maxDOF];

		public SixDOF(){
			for(int i=0; i < maxDOF; i++)
				this._axes[i] = 0.0;
		}
		
		public SixDOF(SixDOF obj){
			copyFrom(obj);
		}


		public SixDOF(double x, double y, double z, double roll, double pitch, double yaw){
			this.X = x;
			this.Y = y;
			this.Z = z;
			this.Roll = roll;
			this.Pitch = pitch;
			this.Yaw = yaw;
		}
		
		//set all the axes to zero
		public void clear(){
			for(int i=0; i < maxDOF; i++)
				this._axes[i] = 0.0;
		}
		
		//set the axes
		public void set(double x, double y, double z, double roll, double pitch, double yaw){
			this.X = x;
			this.Y = y;
			this.Z = z;
			this.Roll = roll;
			this.Pitch = pitch;
			this.Yaw = yaw;
		}

		public void fromVector( double dist, double theta )
		{
			// theta is taken in radians by Math.Cos and Math.Sin: dist 2 and theta π/2 give X ≈ 0,
			// Y = 2 and Yaw = π/2, with Z, Roll and Pitch zeroed.
			this.X = Math.Cos(theta)*dist;
			this.Y = Math.Sin(theta)*dist;
			this.Yaw = theta;
			this.Z = 0;
			this.Roll = 0;
			this.Pitch = 0;
		}

		public override string ToString(){
			string ret;
			// The 0.## format prints at most two decimals and no trailing zeros, so 1.234 shows as
			// 1.23 and 2.0 as 2.
			ret = String.Format("X: {0:0.##} Y: {1:0.##} Z: {2:0.##} R: {3:0.##} P: {4:0.##} Yw: {5:0.##} ",
			                                   this._axes[0],this._axes[1],this._axes[2],
			                                   this._axes[3],this._axes[4],this._axes[5]);
			return ret;
		}
		
		public string toFullString(){
			string ret = "";
			ret += "X: " + this._axes[0];
			ret += " Y: " + this._axes[1];
			ret += " Z: " + this._axes[2];
			ret += " Roll: " + this._axes[3];
			ret += " Pitch: " + this._axes[4];
			ret += " Yaw: " + this._axes[5];
			return ret;
		}
		
		/// <summary>
		/// True only when all six axes equal 0 exactly; -0.0 counts as zero.
		/// </summary>
		public bool isEmpty(){
			for(int i=0; i < maxDOF; i++)
				if(this._axes[i] != 0)
					return false;
			return true;
		}
		
		#region Properties
		//axes are zero-indexed
		public double this[int i]{
			get {return this._axes[i];}
			set {this._axes[i] = value;}
		}
		
		#region easy axis access
		// Properties
		public double X{
			get {return this._axes[0];}
			set {this._axes[0] = value;}
		}
		public double Y{
			get {return this._axes[1];}
			set {this._axes[1] = value;}
		}
		public double Z{
			get {return this._axes[2];}
			set {this._axes[2] = value;}
		}
		public double Roll{
			get {return this._axes[3];}
			set {this._axes[3] = value;}
		}
		public double Pitch{
			get {return this._axes[4];}
			set {this._axes[4] = value;}
		}
		public double Yaw{
			get {return this._axes[5];}
			set {this._axes[5] = value;}
		}
		#endregion		
		#endregion
		
		#region Operators
		/// <summary>
		/// Changes the operand itself and returns it, so after p++ both the returned value and p
		/// are the same incremented object.
		/// </summary>
		public static SixDOF operator ++ (SixDOF obj){
			for(int i=0; i < maxDOF; i++)
				obj[i]++;
			return obj;
		}
		public static SixDOF operator + (SixDOF a, SixDOF b){
			// A new object holds the sums, leaving both operands unchanged.
			SixDOF ret = new SixDOF();
			for(int i=0; i < maxDOF; i++)
				ret[i] = a[i] + b[i];
			return ret;
		}
		#endregion
	}
}
