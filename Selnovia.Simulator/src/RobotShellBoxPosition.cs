using UnityEngine;

// The other half of RobotShell.
public partial class RobotShell : MonoBehaviour {

	/// <summary>
	/// Places the edit box at the robot as the top camera shows it, kept on the screen. Screen
	/// points count up from the bottom and GUI rows down from the top.
	/// </summary>
	private void adjustBoxPosition() {
		if (orthoCam == null) {
			orthoCam = GameObject.Find("TopOrtho");
		}
		Vector3 screenPos = orthoCam.camera.WorldToScreenPoint(transform.position);
		float x = Mathf.Min(screenPos.x, Screen.width - mainBoxWidth);
		float y = Mathf.Min(Screen.height - screenPos.y, Screen.height - mainBoxHeight);
		mainBoxRect = new Rect(x, y, mainBoxWidth, mainBoxHeight);
	}
}
