using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Selnovia;

/// <summary>
/// Simulated infrared range sensor: sweeps five rays at the emitter and keeps the shortest hit
/// distance, which getValue and getStatus report.
/// </summary>
public class IRSensor : MonoBehaviour
{
	public int id;
	public GameObject robotObj;
	
	public float linesPerAngle = 3;
	public int scansPerSec = 4;
	public float irArcAngle;
	public float maxRange;
	
	public float startSize = 0.02F;
	public float endSize = 0.05F;
	
	private int fanLines;
	private float offset;
	private float maxOffset;
	private float offsetInc;
	
	public bool doCone = true;
	
	private float rotationsPerFrame;
	private float degreesPerIteration;
	private float currentRotation;
	private float incrementsPerFrame;
	
	private float timer;
	
	private float hitDistance;
	
	private bool visualDisplay;
	public GameObject visualObject;
	private LineRenderer visualBeam;
	
	private Selnovia.CDouble retVal;
	
	// Use this for initialization
	void Start()
	{
		irArcAngle = 2;
		maxRange = 0.8F;
		fanLines = (int)(irArcAngle * linesPerAngle);
		offset = -0.1F;
		maxOffset = 0.1F;
		offsetInc = 0.01F;
		rotationsPerFrame = 1;
		incrementsPerFrame = rotationsPerFrame * 360;
		// With rotationsPerFrame = 1 this gives 360 increments per scan, each turning the sweep by
		// 1.66 degrees, so one scan covers about 598 degrees.
		degreesPerIteration = (incrementsPerFrame / 360) * 1.66F;
		
		if (!doCone) {
			// Without the cone, a scan casts only one set of five rays at the starting rotation.
			incrementsPerFrame = 1;
		}
		
		currentRotation = 0;
		
		
		
		// Each sensor's timer starts offset by its id, e.g. id 3 starts at 0.09 s.
		timer = 0.03F * id;
		
		visualDisplay = false;
		// Until the first scan nothing is seen, the same reading as a ray that hits nothing.
		hitDistance = 20.0F;
		
		visualBeam = (LineRenderer)visualObject.GetComponent("LineRenderer");
		visualBeam.SetWidth(startSize, endSize);
		retVal = new Selnovia.CDouble();
		
		
		
	}
	
	// Update is called once per frame
	void Update()
	{
		timer = timer + Time.deltaTime;
		
		// A scan starts scansPerSec times a second; each runs within one frame, so no two scans
		// share currentRotation and hitDistance.
		if (timer > 1.0F / scansPerSec) {
			timer = 0.0F;
			StartCoroutine("scan");
		}
		
		
		
		
		
	}
	
	IEnumerator scan()
	{
		// Each scan reports only what it sees itself: the first ray fills hitDistance in again.
		hitDistance = 0.0F;
		
		for (int i = 0; i < incrementsPerFrame; i++) {		
			
			
			GameObject emitter = this.gameObject;
			RaycastHit hit = new RaycastHit();
		
			for (int j = 0; j < 5; j++) {
					// Ray j is tilted 5 - j degrees about the emitter's right axis, giving tilts
					// of 5 down to 1, then turned by the current sweep angle about world up.
					Quaternion rot = Quaternion.AngleAxis(5 - j, emitter.transform.right) * Quaternion.AngleAxis(currentRotation, Vector3.up);
					Vector3 vec = rot * -emitter.transform.forward;
				
					Vector3 point = this.gameObject.transform.position;
				
					float tempX;
					float tempY;
					float tempZ;
				
					tempX = robotObj.transform.position.y - 0.021F;
					tempY = point.z;
					tempZ = point.x;	
					
				
					
					// Second probe point with its axes swapped around; only its hit distance is
					// used, by the adjustment below.
					Vector3 point2 = new Vector3(tempX, tempY, tempZ);
				
					Ray ray = new Ray(point2, vec);
					RaycastHit probeHit;
					Physics.Raycast(ray, out probeHit, 20.0f);
					
				
				
					ray = new Ray(point, vec);
				
					
					// A ray that hits nothing reads as far as it reaches.
					if (!Physics.Raycast(ray, out hit, 20.0f)) hit.distance = 20.0F;
			
					// hitDistance only shrinks, or is filled in while it is still zero (the scan's
					// first ray), so it keeps the shortest reading of this scan.
					if(hit.distance < hitDistance) {
							hitDistance = hit.distance;
					} else if (hitDistance == 0.0F) {
						hitDistance = hit.distance;
					}
				
				//if around 200, increment hit distance by 10 if not already
				if ((probeHit.distance > 1.95F) && 
					(probeHit.distance < 2.03F) && 
					(hitDistance < 2.03F)) { 
						// When the probe ray reads between 1.95 and 2.03 and the stored distance
						// is below 2.03, the reading is raised by 0.1.
						hitDistance = hitDistance + 0.1F;
				}
			
				
			}		
				
			
			
			
			if (hit.collider != null) {
			
				if (visualDisplay) {
					
				} else {
					// The beam line is collapsed to the origin whenever the visual display is off.
					visualBeam.SetPosition(0, Vector3.zero);
					visualBeam.SetPosition(1, Vector3.zero);
				}
				
				
			} else {
				
				if (visualDisplay) {
					
				} else {
					visualBeam.SetPosition(0, Vector3.zero);
					visualBeam.SetPosition(1, Vector3.zero);
				}
				
			}
			
			
			
			
			
			currentRotation = currentRotation + degreesPerIteration;
			
		}
		
		
		
		// The sweep starts again at zero once this scan finishes.
		currentRotation = 0.0F;
		yield return 0;
	}
	
	public void displayIR(bool irIn)
	{
		
		visualDisplay = irIn;
		
	}
	
	public Selnovia.CDouble getValue()
	{
		
		// Reuses the same CDouble object on every call, so callers that keep it will see later
		// readings.
		retVal.Data = hitDistance;
		return retVal;
	}
	
	public bool getStatus()
	{
		bool retVal = false;
		
		// Reports a detection when the stored distance is shorter than maxRange (0.8 after Start).
		if (hitDistance < maxRange) {
			retVal = true;
		}
		
		return retVal;
		
		
	}
	
	
	
	
	
}
