/*
 * Supplies two sensor labels with empty data, a robot label above a position label, at fixed
 * screen rectangles.
 */
using UnityEngine;

public class RoombaSensorData : SensorData {
	
	public RoombaSensorData() {
		guiLabel = new SensorGuiLabel[2];
		
		//position of gui
		Rect guiRect = new Rect(25, 330, 300, 60);
		guiLabel[0] = new SensorGuiLabel("Robot: ", "", guiRect);
		
		guiRect = new Rect(25, 350, 300, 160);
		guiLabel[1] = new SensorGuiLabel("Position: ", "", guiRect);
	}
}
