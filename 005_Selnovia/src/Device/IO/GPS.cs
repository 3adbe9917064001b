using System;
using System.Runtime.InteropServices;
using Selnovia;
namespace Selnovia.Device.IO
{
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
		/// <summary>
		/// The heading comes in as a char and is stored as its numeric code.
		/// </summary>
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
		/// The ns and ew characters give the hemisphere of each coordinate.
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
		/// <summary>
		/// This path is written with a doubled leading slash, unlike the other imports of the same
		/// library.
		/// </summary>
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
			// The native device is opened once here and closed in cleanUp.
			GPSFunctions.initGPSDevice();
		}
		public override void activate()
		{	
			int status = GPSFunctions.updateGPS();
			// Outputs are written only when updateGPS returns 1; on any other status every output
			// keeps its last value.
			if(status == 1)
			{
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

	public class GPSPosition : SlotModule
	{
		private GPSPos currGps;
		private GPSPos prevGps;
		private bool posSet;
		private double X;
		private double Y;
		private SixDOF dPos;
		private GlobalPosition initialPos;
		private GPSPos initialGps;
		public override void cleanUp() { }
		
		public SixDOF readScanPoint()
		{
			if(updateGPSPosition())
			{
				prevGps = currGps;
				// Offsets from the initial fix are multiplied by 1000 before being added to the
				// start pose, e.g. X = 0.25 gives +250.
				GPSFunctions.xyDistance(initialGps, currGps, ref X, ref Y);
				dPos.X = initialPos.X + (X * 1000.0);
				dPos.Y = initialPos.Y + (Y * 1000.0);
				dPos.Yaw = initialPos.Yaw + currGps.orientation;
				Console.WriteLine("p: [{0},{1},{2}]", dPos.X, dPos.Y, dPos.Yaw);
			}
			// If any input was missing, the previous pose is returned unchanged.
			return dPos;
		}
		public bool updateGPSPosition()
		{
			object data;
			int i = 0;
			bool ret = true;

			// update direction
			data = readInput (3, true);
			if(data != null)
			{
				// The heading arrives in degrees and is stored in radians, e.g. 90 becomes about
				// 1.5708.
				currGps.orientation = (((GPSSpeed)data).heading * 3.1415926535) / 180.0;
				i++;
			}
			// Read the lattitude
			data = readInput (1, true);
			if(data != null)
			{
				currGps.latitude = (GPSCoord)data;
				i++;
			}
			// read the longitude
			data = readInput (2, true);
			if(data != null)
			{
				currGps.longitude = (GPSCoord)data;
				i++;
			}
			// The result is true only when all three inputs (heading, latitude, longitude) were
			// read; partial reads still overwrite currGps.
			if(i < 3)
				ret = false;
			return ret;
		}
		public GPSPos getGPSPosition()
		{
			object data;
			// Missing inputs are left as zero with '0' hemisphere characters; the count in i is
			// not checked.
			GPSPos p = new GPSPos(0.0, '0', 0.0, '0', 0.0);
			int i = 0;
			// update direction
			data = readInput (3, true);
			if(data != null)
			{
				p.orientation = (((GPSSpeed)data).heading * Math.PI) / 180.0;
				i++;
			}
			// Read the lattitude
			data = readInput (1, true);
			if(data != null)
			{
				p.latitude = (GPSCoord)data;
				i++;
			}
			// read the longitude
			data = readInput (2, true);
			if(data != null)
			{
				p.longitude = (GPSCoord)data;
				i++;
			}
			
			return p;
		}
	}
}
