/*
 * Every frame, casts a 0.05-unit ray along the object's forward axis to detect a close Wall,
 * Roomba or trackbot-platform tag. When displayWall has enabled it, the same segment is drawn as a
 * tapered beam.
 */
using UnityEngine;
using System.Collections;
using Selnovia;

public class WallSensor : MonoBehaviour
{
	public int id = -1;
	public int scansPerSec = 4;

	private LineRenderer visualBeam;
	private bool visualDisplay;
	
	private CBool sensorValue;
	private float timer;

	void Start() {
		visualDisplay = false;
		visualBeam = (LineRenderer)GetComponent("LineRenderer");
		visualBeam.SetWidth(0.02F, 0.05F);

		sensorValue = new CBool();
		sensorValue.Data = false;
	}
	
	void Update() {
		StartCoroutine("emitRay");
	}
	
	IEnumerator emitRay() {
		Vector3 l = transform.TransformDirection(Vector3.forward) * 0.05f;
		visualBeam.SetPosition(0, transform.position);
		visualBeam.SetPosition(1, transform.position + l);
		if (visualDisplay)
			visualBeam.enabled = true;
		else
			visualBeam.enabled = false;

		Ray ray = new Ray(transform.position, l);
		RaycastHit hit;
		// A hit on any other tag leaves sensorValue unchanged, so it keeps its last value until
		// the ray misses entirely.
		if (Physics.Raycast(ray, out hit, 0.05f))
		{
			if (hit.collider.gameObject.tag == "Wall" || hit.collider.gameObject.tag == "Roomba" || hit.collider.gameObject.tag == "trackbot-platform") { 
				sensorValue.Data = true; 
			}
		} else
			sensorValue.Data = false;

		yield break;
	}

	public CBool getStatus() {
		return sensorValue;
	}

	public void displayWall(bool displayIn) {
		visualDisplay = displayIn;
	}
}
