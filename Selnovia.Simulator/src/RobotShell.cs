using UnityEngine;

public partial class RobotShell : MonoBehaviour {
	
	/// <summary>
	/// mainBoxRect positions the GUI group and boxRect is drawn relative to that group, so
	/// boxRect's coordinates are offsets inside mainBoxRect.
	/// </summary>
	private Rect mainBoxRect, boxRect;
	
	private float mainBoxWidth;
	private float mainBoxHeight;
	
	private GameObject orthoCam;
	
	//hud variables
	public string robotName;
	public RobotType robotType;
	
	private Rect nameLabelRect, nameFieldRect;
	
	public string codeFieldVal;
	private Rect codeLabelRect, codeFieldRect;
	
	private string xVal;
	private Rect xLabelRect, xFieldRect;
	
	private string yVal;
	private Rect yLabelRect, yFieldRect;
	
	private string zVal;
	private Rect zLabelRect, zFieldRect;
		
	private string rotVal;
	private Rect rotLabelRect, rotFieldRect;
	
	
	private Rect buttonRect, colorRect;
	private Rect closeRect;
	
	//child script variables
	private MainAssembly mainCode;
	private string[] robotColors;
	public int currentColor;
	
	//gameobjects
	private GameObject mainPlaceholder;
	
	//lets you access components of other objects
	void Awake () {
		currentColor = 0;
		
		mainPlaceholder = GameObject.Find("MainAssemblyScriptPlaceholder");
		
		mainCode = (MainAssembly) mainPlaceholder.GetComponent(typeof(MainAssembly));
		
		//make myself the default robot
		mainCode.selectedRobot = gameObject;
		
		//tells the asssemblyscript which prefab code uses
		robotType = RobotType.Other;
		
		//set default field values
		codeFieldVal = "Not set";
		robotName = "Not set";
	}
	
	//lays out the edit box and opens it at the robot with its values (after the placer has set type and name)
	void Start () {
		mainBoxWidth = 200;
		mainBoxHeight = 215;
		boxRect = new Rect(0, 0, mainBoxWidth, mainBoxHeight);
		nameLabelRect = new Rect(10, 25, 60, 20); nameFieldRect = new Rect(75, 25, 115, 20);
		codeLabelRect = new Rect(10, 50, 60, 20); codeFieldRect = new Rect(75, 50, 115, 20);
		xLabelRect = new Rect(10, 75, 60, 20); xFieldRect = new Rect(75, 75, 115, 20);
		yLabelRect = new Rect(10, 100, 60, 20); yFieldRect = new Rect(75, 100, 115, 20);
		zLabelRect = new Rect(10, 125, 60, 20); zFieldRect = new Rect(75, 125, 115, 20);
		rotLabelRect = new Rect(10, 150, 60, 20); rotFieldRect = new Rect(75, 150, 115, 20);
		buttonRect = new Rect(10, 180, 85, 25); colorRect = new Rect(105, 180, 85, 25); closeRect = new Rect(178, 2, 20, 20);
		// In colorTextures order: red, the model's own blue, green, yellow, black, white
		robotColors = new string[] {"Red", "Blue", "Green", "Yellow", "Black", "White"};
		adjustBoxPosition();
		populateFields();
	}
	
    void Update () {
		
    }
	
	void OnGUI() {
		
		if (mainPlaceholder == null) {
			return;
		}
		
		//when this robot is selected, display the box.
		if (mainCode.selectedRobot == null) {
			return;
		}
		// Only the selected robot draws its box, so one shell's edit panel is on screen at a time.
		if (mainCode.selectedRobot.GetInstanceID() == gameObject.GetInstanceID()) {
			GUI.BeginGroup(mainBoxRect);
			
				GUI.Box(boxRect, robotType.ToString());
			
				GUI.Label(nameLabelRect, "Name: ");
				robotName = GUI.TextField(nameFieldRect, robotName);
				
				GUI.Label(codeLabelRect,"Code: ");
				GUI.Label(codeFieldRect, codeFieldVal);
				
				GUI.Label (xLabelRect, "x: ");
				xVal = GUI.TextField(xFieldRect, xVal);
				
				GUI.Label (yLabelRect, "y: ");
				yVal = GUI.TextField(yFieldRect, yVal);
				
				GUI.Label (zLabelRect, "z: ");
				zVal = GUI.TextField(zFieldRect, zVal);
				
				
				GUI.Label (rotLabelRect, "rotation: ");
				rotVal = GUI.TextField(rotFieldRect, rotVal);
				
				// The bounds check gets xVal and yVal, and yVal holds the transform's z, so the
				// test is on the ground plane. float.Parse throws on text that is not a number.
				if ((GUI.Button(buttonRect, "Update")) && (mainCode.withinAssemblyBounds(float.Parse(xVal), float.Parse(yVal)))) {
						updateGUIData();
				}
				
				if (GUI.Button(closeRect, "")) {
					mainCode.selectedRobot = null;
				}
				
				//if it has code, display the color change button
				if (codeFieldVal != "Not set") {
		
					// Fold the stored index back to 0-5 so it can index robotColors. For example,
					// 13 becomes 1 and 7 becomes 1.
					int colorIndex = currentColor;
					
					//if we're a Create with color red (12) then change to 0
					if (colorIndex > 11) {
						colorIndex -= 12;
					}
					
					//if we're a Roomba with color red (6) then change to 0
					else if (colorIndex > 5) {
						colorIndex -= 6;
					}
					
					
					if (GUI.Button(colorRect, robotColors[colorIndex])) {
						// Wraps to 0 after the last entry in robotColors.
						currentColor ++;
						
						if (currentColor > robotColors.Length - 1) {
							currentColor = 0;
						}	
						
						//check robotType
						if (robotType == RobotType.Roomba) {
							// Texture offsets by type: Roomba 0, Create 6, PackBot and TrackBot
							// 12. The same offsets are passed to updateRobotColour.
							renderer.material.mainTexture = (Texture) mainCode.colorTextures[currentColor];
							mainCode.updateRobotColour(gameObject, currentColor);
						}
						else if (robotType == RobotType.Create) {
							renderer.material.mainTexture = (Texture) mainCode.colorTextures[currentColor + 6];
							mainCode.updateRobotColour(gameObject, currentColor + 6);
						}
						else if (robotType == RobotType.PackBot) {
							renderer.material.mainTexture = (Texture) mainCode.colorTextures[currentColor + 12];
							mainCode.updateRobotColour(gameObject, currentColor + 12);
						}
						else if (robotType == RobotType.TrackBot) {
							renderer.material.mainTexture = (Texture) mainCode.colorTextures[currentColor + 12];
							mainCode.updateRobotColour(gameObject, currentColor + 12);
						}
					}	
				}
				
			GUI.EndGroup();

		}
 
        // GUI.changed is also set by typing in any field, so the name is pushed on every edit, not
        // only on Update.
        if(GUI.changed) {
			mainCode.updateRobot(gameObject, robotName);
		}
	}
	
	//called when gameobject is selected (hud is selected)
	void OnMouseUp () {
		
		// The fields are refreshed from the transform before selecting, so the box opens with
		// current values.
		adjustBoxPosition();
		populateFields();
		mainCode.selectedRobot = gameObject;
		
		mainCode.updateRobot(gameObject);
	}
	
	private void populateFields() {
		xVal = transform.position.x.ToString();
		
		//z holds the height
		yVal = transform.position.z.ToString ();
		
		//y and z are switched due to robot errors
		zVal = transform.position.y.ToString();
		
		rotVal = mainCode.convertModelToRealAngle(transform.rotation.eulerAngles.y).ToString();
	}
	
	//for code asigning and the initial box creation.  the pref box creates the guishell, and then this is called when
	//drag and drop ends over an object
	//expects a filename of just the letter (B in B.cs)
	public void setCode(string codeIn, string codeLabelIn) {
		
		// codeLabelIn is only displayed. codeIn is what is sent to MainAssembly.
		codeFieldVal = codeLabelIn;
		
		mainCode.updateRobotCode(gameObject, codeIn);
		
		//check robotType
		if (robotType == RobotType.Roomba) {
			renderer.material.mainTexture = (Texture) mainCode.colorTextures[currentColor];
			mainCode.updateRobotColour(gameObject, currentColor);
		}
		else if (robotType == RobotType.Create) {
			//create colors start at 6
			renderer.material.mainTexture = (Texture) mainCode.colorTextures[currentColor + 6];
			mainCode.updateRobotColour(gameObject, currentColor + 6);
		}
		else {
			// Anything that isn't a Roomba or a Create uses offset 12, so an index above 11 is
			// folded first. For example, 14 becomes 2 and then 14 again.
			if (currentColor > 11) {
				currentColor -= 12;
			}
			//packboats start after the roombas and creates - red is 12
			renderer.material.mainTexture = (Texture) mainCode.colorTextures[currentColor + 12];
			mainCode.updateRobotColour(gameObject, currentColor + 12);
		}
	}
	
	//the update button will call this.  it updates position
	private void updateGUIData() {

		float tempX = float.Parse(xVal);
		// Swap back: the y field is stored in z and the z field in y.
		float tempY = float.Parse(zVal);
		float tempZ = float.Parse(yVal);
		
		float eulerYVal = mainCode.convertRealToModelAngle(float.Parse(rotVal));
		
		Vector3 newPos = new Vector3(tempX, tempY, tempZ);

			transform.position = newPos;
		
		// Rotate applies a delta, so the difference is taken. For example, current 90 and target
		// 30 give -60.
		float rotDiff = eulerYVal - transform.rotation.eulerAngles.y;
		Vector3 rotAmount = new Vector3(0, rotDiff, 0);
		transform.Rotate(rotAmount);
		adjustBoxPosition();
		
		mainCode.updateRobot(gameObject, robotName);
	}
	
	
	
}
