using UnityEngine;

/// <summary>
/// Inertial sensor measured from this object's movement between frames: velocity along x, y (the
/// scene's z) and z (height) and the pitch, yaw and roll rates in degrees, and their changes per
/// second. getValue gives the accelerations at 0 to 5 and the velocities at 6 to 11, each in the
/// order x, y, z, pitch, yaw, roll.
/// </summary>
public class IMUSensor : MonoBehaviour {

	private float[] values = new float[12];
	private Vector3 prevPos;
	private Vector3 prevAngles;
	private bool first = true;

	void Update() {
		Vector3 pos = transform.position;
		Vector3 angles = transform.eulerAngles;
		if (!first && Time.deltaTime > 0) {
			float[] vel = { pos.x - prevPos.x, pos.z - prevPos.z, pos.y - prevPos.y,
				Mathf.DeltaAngle(prevAngles.x, angles.x), Mathf.DeltaAngle(prevAngles.y, angles.y), Mathf.DeltaAngle(prevAngles.z, angles.z) };
			for (int i = 0; i < 6; i++) {
				vel[i] /= Time.deltaTime;
				values[i] = (vel[i] - values[i + 6]) / Time.deltaTime;
				values[i + 6] = vel[i];
			}
		}
		first = false;
		prevPos = pos;
		prevAngles = angles;
	}

	public float[] getValue() {
		return values;
	}
}
