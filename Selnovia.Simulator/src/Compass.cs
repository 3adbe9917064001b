using UnityEngine;
using Selnovia;

/// <summary>
/// Heading of this object in degrees, 0 to 360, clockwise from the scene's z axis (north, as
/// GPSSensor takes it).
/// </summary>
public class Compass : MonoBehaviour {

	private CDouble heading = new CDouble();

	void Update() {
		heading.Data = transform.eulerAngles.y;
	}

	public CDouble getValue() {
		return heading;
	}
}
