using UnityEngine;

/// <summary>
/// A label with a fixed caption, a changeable data string, and a screen rectangle.
/// </summary>
public class SensorGuiLabel {
	
	protected string labelText;
	protected string labelData;
	
	//location and size of the label
	protected Rect boxRect;
	
	/// <summary>
	/// Values are stored as given. Null text is not replaced.
	/// </summary>
	public SensorGuiLabel(string textIn, string dataIn, Rect rectIn) {
		
		labelText = textIn;
		labelData = dataIn;
		boxRect = rectIn;
	}
	
	//accessor and mutator for text
	public string getText() {
		return labelText;
	}
	
	public void setText(string newText) {
		labelText = newText;
	}
	
	//accessor and mutator for the data label
	public string getData() {
		return labelData;
	}
	
	public void setData(string newData) {
		labelData = newData;
	}
	
	//accessor and mutator for the rectangle
	public Rect getRect() {
		return boxRect;
	}
	
	public void setRect(Rect newRect) {
		boxRect = newRect;
	}
}
