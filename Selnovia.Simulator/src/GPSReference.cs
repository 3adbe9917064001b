using UnityEngine;

public class GPSReference : MonoBehaviour {

	public float easting;
	public float northing;
	public float lat;
	public float lon;
	
	// Use this for initialization
	void Start () {
		easting = 582480;
		northing = 4123420;
		lat = 49.884790f;
		lon = -97.148090f;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
