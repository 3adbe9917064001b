/*
 * Reports the last hit distance and drives a growing visual pulse for it. Update starts the scan
 * coroutine on a timer and, while the visual object is active, multiplies its scale every frame,
 * snapping it back to the starting size once its x scale passes a length scaled from hitDistance.
 */
using UnityEngine;
using System.Collections;
using Selnovia;

public class SonarSensor : MonoBehaviour {

	public int id;
	public GameObject robotObj;
	public float sonarArcAngle;
	public float linesPerAngle;
	public float maxRange;

	private int fanLines;
	private float offset;
	private float maxOffset;
	private float offsetInc;
	private float rotationsPerFrame;
	private float degreesPerIteration;
	private float currentRotation;
	private float incrementsPerFrame;
	private float[] lengths;
	private float timer;
	private float hitDistance;

	public int scansPerSec = 2;
		
	//Visual Display
	public GameObject visualObject;
	private Vector3 visStartSize;
	private float visExpansionRate;
	private float visLength;
	private float visMaxRange;

	/// <summary>
	/// getValue writes hitDistance into this one shared object and returns it, so every caller
	/// holds the same instance and sees later values.
	/// </summary>
	private CDouble retVal = new CDouble();

	/// <summary>
	/// Starts a scan once more than 1/scansPerSec seconds have gone by; at the default of 2 that is
	/// every 0.5 s. The timer starts again with each scan.
	/// </summary>
	void Update () {
		if(timer > 1.0/scansPerSec) {
			timer = 0;
			StartCoroutine("scan");
		}
		if(visualObject.active){
			Vector3 inc = new Vector3(visExpansionRate,visExpansionRate,visExpansionRate);
			// Vector3.Scale multiplies component by component, so a rate of 1.1 grows the object
			// by 10% each frame.
			visualObject.transform.localScale = Vector3.Scale(visualObject.transform.localScale,inc); 
			// Maps the hit distance into display units, e.g. hitDistance 1, maxRange 2 and
			// visMaxRange 4 give a length of 2.
			visLength = hitDistance*visMaxRange/maxRange;
			if(visualObject.transform.localScale.x > visLength)
			   visualObject.transform.localScale = visStartSize;
		}
		timer += Time.deltaTime;
	}
	
	
	IEnumerator scan () {
		yield return new WaitForSeconds(0.3f);
	}
	
	public void displaySonar(bool displayIn){
		if(displayIn){
			visualObject.SetActiveRecursively(true);
		}
		else{
			visualObject.SetActiveRecursively(false);
		}	
	}
	
	public CDouble getValue() {
		retVal.Data = hitDistance;
		return retVal;
	}
	
}
