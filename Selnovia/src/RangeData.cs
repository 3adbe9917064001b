/*
 * Holds one laser range scan: its angular extent, angle step, derived reading count and the
 * readings as a CFloatArray. copyTo and copyFrom move the scalar fields, enlarge the target buffer
 * when it is too small, then copy the readings with ToFloatArray.
 */
using System;

namespace Selnovia
{
	//This class represents a laser range scan...

	public class RangeData : System.MarshalByRefObject{

		
		private int _numScans;
		private int _scanAngle;
		private double _scanResolution;
		private CFloatArray _laserData;

		/// <summary>
		/// Any resolution from 0 to 1 inclusive is kept and anything else becomes 1; the count
		/// includes both ends, so an angle of 180 at 0.5 gives 180/0.5 + 1 = 361 readings.
		/// </summary>
		public RangeData(double angleResolution, int scanAngle){
			
			// Check that resolution is between 0 and 1... if not set to 1.
			
			if( angleResolution >= 0 && angleResolution <= 0.5)
				this._scanResolution = angleResolution;
			else if( angleResolution > 0.5 && angleResolution <= 1.0)
				this._scanResolution = angleResolution;
			else		
				this._scanResolution = 1;

			this._scanAngle = scanAngle;
			this._numScans = ( int ) ( this._scanAngle / this._scanResolution ) + 1 ;

			this._laserData = new CFloatArray(this._numScans);
		}
		/// <summary>
		/// _numScans is still 0 here, so the readings array starts empty.
		/// </summary>
		public RangeData(){
			
			this._laserData = new CFloatArray(this._numScans);

		}
		
		public void copyTo( RangeData dest )
		{
			dest.NumberScans = this.NumberScans;
			dest.ScanAngle = this.ScanAngle;
			dest.Resolution = this.Resolution;
			
			// A larger existing buffer is kept, along with its Size and any trailing readings past
			// NumberScans.
			if( dest.NumberScans > dest.ScanData.Size )
				dest._laserData = new CFloatArray( dest.NumberScans );
			
			this.ScanData.ToFloatArray( dest.ScanData.Data );
		}
		
		public void copyFrom( RangeData src )
		{
			this.NumberScans = src.NumberScans;
			this.ScanAngle = src.ScanAngle;
			this.Resolution = src.Resolution;
			
			if( this.NumberScans > this.ScanData.Size )
				this._laserData = new CFloatArray( this.NumberScans );
			
			src.ScanData.ToFloatArray( this.ScanData.Data );				
		}

		/// Number of scans in range scan
		///
		public int NumberScans
		{
			get { return _numScans; }
			set { _numScans = value; }
		}

		///Angle of the whole scan
		public int ScanAngle
		{
			get { return _scanAngle; }
			set { _scanAngle = value; }
		}

		///Angle resolution
		public double Resolution
		{
			get { return _scanResolution; }
			set { _scanResolution = value; }
		}

		///The actual laser data in ranges... for millimeters.
		public CFloatArray ScanData
		{
			get { return _laserData; }
			set { _laserData = value; }
		}

		public override string ToString()
		{
			return this._laserData.ToString();
		}
	}
}
