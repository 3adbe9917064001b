/*
 * Every 1/scansPerSec seconds (0.25 s at the default 4), casts a ray straight down and stores true
 * only when nothing lies within 0.05 units.
 */
using UnityEngine;
using System.Collections;
using Selnovia;

public class WheelDropSensor : MonoBehaviour
{
	public int id = -1;
	public int scansPerSec = 4;

	private CBool sensorValue;
	private float timer;

	void Start() {
		sensorValue = new CBool();
		sensorValue.Data = false;
	}

	void Update() {
		timer += Time.deltaTime;
		if (timer > 1.0 / scansPerSec) {
			StartCoroutine("emitRay");
		}
	}

	IEnumerator emitRay() {
		bool isOnGround = true;
		Vector3 l = transform.TransformDirection(Vector3.up) * -0.03f;
		if (Physics.Raycast(transform.position, l, 0.05f))
		{
			isOnGround = false;
		}
		
		sensorValue.Data = isOnGround;
		// This runs before the yield, so the timer resets in the same frame the coroutine starts.
		timer = 0.0f;
		yield return 0;
	}

	public CBool getStatus() {
		return sensorValue;
	}

}
