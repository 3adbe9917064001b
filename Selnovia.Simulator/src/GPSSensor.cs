using System.Collections;
using UnityEngine;
using Selnovia.Devices.Robots;


/// <summary>
/// Reports this object's position relative to the GPSReference object. Local x counts as east and
/// local z as north, both in meters.
/// </summary>
public class GPSSensor : MonoBehaviour {
	
	public GameObject gpsGO;
	
	private GPSReference gpsRef;
	private double easting;
	private double northing;
	private int zone;
	private double lat;
	private double lon;
	
	private ArrayList latlon_meters;
	
	private bool useLatLon;
	
	public GPSSensor() {
	}
	
	void Start() {
		useLatLon = true;
		
		gpsGO = GameObject.Find("GPSReference");
		gpsRef = (GPSReference)gpsGO.GetComponent("GPSReference");
		
		// Seeds the scale from the reference latitude so the first Update has one. This throws if
		// no GPSReference object exists.
		latlon_meters = FindMetersPerLat(gpsRef.lat);
	}
	
	void Update() {
		// in easting/northing terms, (in meters)
		easting = gpsRef.easting + (gpsGO.transform.InverseTransformPoint(transform.position)).x;
		northing = gpsRef.northing + (gpsGO.transform.InverseTransformPoint(transform.position)).z;
		
		// in latitude-longitude terms (in decimal degrees)
		lat = (gpsRef.lat) + ((gpsGO.transform.InverseTransformPoint(transform.position)).z / (double)latlon_meters[0]);
		lon = (gpsRef.lon) + ((gpsGO.transform.InverseTransformPoint(transform.position)).x / (double)latlon_meters[1]);
		
		// The scale used next frame comes from this frame's latitude, so it lags by one frame.
		latlon_meters = FindMetersPerLat((float)lat);
	}
	
	// calculate the meters that accrue with each change in latitude and longitude
	private ArrayList FindMetersPerLat(float lat) {
		// apparently these are calculated the same regardless of location
		double b = 111132.92;
		double c = -559.82;
		double d = 1.175;
		double e = -0.0023;
		double g = 111412.84;
		double h = -93.5;
		double i = 0.118;
		
		// initialize the sin/cos function values to 0
		double sig_lat = 0.0;
		double cos_lat = 0.0;
		
		// convert latitude to radians
		lat = (float)(lat * Mathf.PI / 180d);
		
		sig_lat = b + c * Mathf.Cos((2 * lat)) + d * Mathf.Cos((4 * lat)) + e * Mathf.Cos((6 * lat));
		cos_lat = g * Mathf.Cos((1 * lat)) + h * Mathf.Cos((3 * lat)) + i * Mathf.Cos((5 * lat));
		
		ArrayList results = new ArrayList();
		
		// Index 0 is meters per degree of latitude and index 1 is meters per degree of longitude.
		// At latitude 0 these are about 110574.27 and 111319.46.
		results.Add(sig_lat);
		results.Add(cos_lat);
		
		return results;
	}
	
	public double getLat() {
		return lat;
	}
	
	public double getLon() {
		return lon;
	} 
}
