/* Stand-in for the GPS receiver's library libGPSDevice (/usr/local/lib/libGPSDevice), which
   Selnovia.Devices.IO/src/Device/IO/GPS.cs calls. It reads NMEA 0183 sentences, one a line, from the file
   or serial device named by the environment variable GPS_DEVICE (a log file, or e.g. /dev/ttyUSB1
   set to the receiver's speed with stty) and answers the calls from the last GGA and RMC sentences
   that carried a fix. Latitude and longitude are unsigned decimal degrees with their hemisphere
   letter, speed is in knots, heading in degrees, altitude in metres; time is hhmmss, date ddmmyy. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static FILE *dev;
static long long gpsTime, gpsDate;
static double lat, lon, alt, speed, head;
static char latH, lonH;
static int fix, numsats;

void initGPSDevice(void)
{
	const char *name = getenv("GPS_DEVICE");
	if (dev) fclose(dev);
	dev = name ? fopen(name, "r") : NULL;
	if (!dev) fprintf(stderr, "libGPSDevice: cannot open GPS_DEVICE '%s'\n", name ? name : "");
}

void closeGPSDevice(void)
{
	if (dev) fclose(dev);
	dev = NULL;
}

/* NMEA gives ddmm.mmmm (dddmm.mmmm for longitude). */
static double degrees(const char *field)
{
	double v = atof(field);
	int d = (int)(v / 100);
	return d + (v - d * 100) / 60;
}

/* Reads sentences until a GGA or RMC one; returns 1 when it carries a fix, 0 when not or at the end. */
int updateGPS(void)
{
	char line[256], *f[20], *p, *star;
	while (dev && fgets(line, sizeof line, dev)) {
		unsigned sum = 0;
		int n = 0, o;
		if (line[0] != '$' || !(star = strchr(line, '*'))) continue;
		for (p = line + 1; p < star; p++) sum ^= (unsigned char)*p;
		if (strtoul(star + 1, NULL, 16) != sum) continue; /* a damaged or partial line */
		*star = 0;
		for (p = line; n < 20; *p++ = 0) {
			f[n++] = p;
			if (!(p = strchr(p, ','))) break;
		}
		if (n < 10 || strlen(f[0]) != 6) continue;
		if (!strcmp(f[0] + 3, "GGA")) {
			if (atoi(f[6]) == 0) return 0;
			fix = atoi(f[6]); numsats = atoi(f[7]); alt = atof(f[9]);
			o = 2;
		} else if (!strcmp(f[0] + 3, "RMC")) {
			if (f[2][0] != 'A') return 0;
			speed = atof(f[7]); head = atof(f[8]); gpsDate = atoll(f[9]);
			o = 3; /* the position follows RMC's status field */
		} else continue;
		gpsTime = atoll(f[1]);
		lat = degrees(f[o]); latH = f[o + 1][0];
		lon = degrees(f[o + 2]); lonH = f[o + 3][0];
		return 1;
	}
	return 0;
}

long long getTime(void) { return gpsTime; }
long long getDate(void) { return gpsDate; }
double getLatitude(void) { return lat; }
char getLatHeading(void) { return latH; }
double getLongitude(void) { return lon; }
char getLonHeading(void) { return lonH; }
double getAltitude(void) { return alt; }
int getFix(void) { return fix; }
int getNumsats(void) { return numsats; }
double getSpeed(void) { return speed; }
double getHead(void) { return head; }
