// Moved out of GPS.cs and left out of the build (see Selnovia.Devices.IO.csproj and README): no constructor and no activate.
using System;
using Selnovia;
namespace Selnovia.Device.IO
{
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
