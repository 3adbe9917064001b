/*
 * Wraps a native GPS library and publishes its readings through eight module outputs. The
 * constructor adds the outputs and opens the device. Each activate call asks the library to
 * update, then reads time, position, speed, altitude, fix, satellite count and date into those
 * outputs. cleanUp closes the device. The three coordinate and speed fields are reused on every
 * update.
 */
using System;
using System.Runtime.InteropServices;
using Selnovia;
namespace Selnovia.Device.IO
{
	/// <summary>
	/// Pairs a position value with a direction character; GPSPos takes these as ns for latitude and
	/// ew for longitude.
	/// </summary>
	public struct GPSCoord
	{
		public double pos;
		public char heading;
		public GPSCoord(double p, char h)
		{
			pos = p;
			heading = h;
		}
	}

	public struct GPSSpeed
	{
		public double speed;
		public double heading;
		public GPSSpeed(double s, char h)
		{
			speed = s;
			heading = h;
		}
	}

	public struct GPSPos
	{
		public GPSCoord latitude;
		public GPSCoord longitude;
		public double orientation;
		/// <summary>
		/// Setting each member of the nested latitude and longitude structs counts as assigning
		/// them, so every field is set before the constructor returns.
		/// </summary>
		public GPSPos(double lat, char ns, double lon, char ew, double o)
		{
			latitude.pos = lat;
			latitude.heading = ns;
			longitude.pos = lon;
			longitude.heading = ew;
			orientation = o;
		}
		public GPSPos(GPSCoord lat, GPSCoord lon, double o)
		{
			latitude = lat;
			longitude = lon;
			orientation = o;
		}
	}
	
	internal sealed class GPSFunctions
	{
		[DllImport ("/usr/local/lib/libGPSDevice")]
		public static extern long getTime();
		[DllImport ("/usr/local/lib/libGPSDevice")]
		public static extern double getLatitude();
		[DllImport ("/usr/local/lib/libGPSDevice")]
		public static extern char getLatHeading();
		[DllImport ("/usr/local/lib/libGPSDevice")]
		public static extern double getLongitude();
		[DllImport ("/usr/local/lib/libGPSDevice")]
		public static extern char getLonHeading();
		[DllImport ("/usr/local/lib/libGPSDevice")]
		public static extern double getAltitude();
		[DllImport ("/usr/local/lib/libGPSDevice")]
		public static extern int getFix();
		[DllImport ("/usr/local/lib/libGPSDevice")]
		public static extern int getNumsats();
		[DllImport ("/usr/local/lib/libGPSDevice")]
		public static extern double getSpeed();
		[DllImport ("/usr/local/lib/libGPSDevice")]
		public static extern double getHead();
		[DllImport ("/usr/local/lib/libGPSDevice")]
		public static extern long getDate();

		[DllImport ("/usr/local/lib/libGPSDevice")]
		public static extern void initGPSDevice();
		[DllImport ("//usr/local/lib/libGPSDevice")]
		public static extern void closeGPSDevice();
		[DllImport ("/usr/local/lib/libGPSDevice")]
		public static extern int updateGPS();
		[DllImport ("/usr/local/lib/libGPSDevice")]
		public static extern void calcDistance(double Lat1, char NS1, 
			double Lat2, char NS2, double Long1, char EW1, double Long2, char EW2,
			ref double X, ref double Y);

		[DllImport ("/usr/local/lib/libGPSDevice")]
		public static extern void xyDistance(GPSPos p1, GPSPos p2,  ref double X, ref double Y);
	}
	
	public class GPS : SlotModule
	{
		/// <summary>
		/// These fields are overwritten member by member on every successful update and then passed
		/// to writeOutput.
		/// </summary>
		private GPSCoord latitude;
		private GPSCoord longitude;
		private GPSSpeed speed;
		
		public GPS()
		{
			_type = "GPS";
			addOutput(); // Latitude
			addOutput(); // Longitude
			addOutput(); // Heading/speed
			addOutput(); // Altitude
			addOutput(); // Fix status
			addOutput(); // numsats
			addOutput(); // date
			addOutput(); // time
			// The device is opened once, here, before any activate call. cleanUp is the matching
			// close.
			GPSFunctions.initGPSDevice();
		}
		public override void activate()
		{	
			int status = GPSFunctions.updateGPS();
			// Outputs are written only when updateGPS returns 1. Any other status skips the whole
			// block, so no output changes on that call.
			if(status == 1)
			{
				// Output indices follow the order of addOutput calls in the constructor: time was
				// added eighth, so it is index 7, and date is index 6.
				writeOutput(7, GPSFunctions.getTime());
				latitude.pos = GPSFunctions.getLatitude();
				latitude.heading = GPSFunctions.getLatHeading();
				writeOutput (0, latitude);
				longitude.pos = GPSFunctions.getLongitude();
				longitude.heading = GPSFunctions.getLonHeading();
				writeOutput (1, longitude);
				speed.speed = GPSFunctions.getSpeed();
				speed.heading = GPSFunctions.getHead();
				writeOutput (2, speed);
				writeOutput (3, GPSFunctions.getAltitude());
				writeOutput (4, GPSFunctions.getFix());
				writeOutput (5, GPSFunctions.getNumsats());
				writeOutput (6, GPSFunctions.getDate());
			}
			
		}
		public override void cleanUp()
		{
			GPSFunctions.closeGPSDevice();
		}

	}
}
