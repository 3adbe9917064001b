using UnityEngine;

//superclass used by all sensor classes.  returns a gui and labels specific to the class
public class SensorData {
	
	//one gui per data struct + 1 general (for pos/ bot type)
	protected SensorGuiLabel[] guiLabel;
	
	public SensorData() {
	}
	
	public SensorGuiLabel[] getLabels() {
		// Returns the array itself, not a copy.
		return guiLabel;
	}
}
