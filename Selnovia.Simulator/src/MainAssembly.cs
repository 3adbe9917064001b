/*
 * Keeps a list of RobotData records that mirror the robot GameObjects in the scene, together with
 * the textures, licence strings and angle helpers the simulator uses around them. Awake loads the
 * colour textures, builds the message list handed to CollisionDetector and starts an empty robot
 * list. addRobot and loadRobots add records. The update methods find a record by its GameObject's
 * instance ID and copy transform, name, code or colour into it, and the delete methods destroy
 * objects and drop their records. checkNames and validateDataCode check the records, and
 * OnApplicationQuit removes a temporary XML file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Timers;

public class MainAssembly : MonoBehaviour
{
	
	/// <summary>
	/// The order of the Add calls in Awake sets each string's index in this list; inserting or
	/// removing one shifts every later index.
	/// </summary>
	List<string> protectionMessages = new List<string>();
	
	
	
	/// <summary>
	/// One record per robot; lookups call GetInstanceID on each record's obj up to the match, so
	/// every record needs its obj set.
	/// </summary>
	public List<RobotData> robots;
	
	//stores which robot is currently selected
	public GameObject selectedRobot;
	
	//stores the 2d robot textures for handling colors
	public Texture2D[] colorTextures;
	
	//shell templates for instantiating each robot type 
	public GameObject shellTemplate_Roomba;
	public GameObject shellTemplate_Create;
	public GameObject shellTemplate_PackBot;
	public GameObject shellTemplate_TrackBot;
	
	/// <summary>
	/// Set in Awake; chooses between Unix and Windows file names and path separators.
	/// </summary>
	public System.PlatformID platformID;
	
	/// <summary>
	/// Layout of the window drawn by betaWindowDisplay.
	/// </summary>
	private Rect windowRect;
	private Rect windowButtonRect;
	private Rect windowLabelRect;
	
	/// <summary>
	/// While true, OnGUI draws the expiry window; the Close button and OnTimedEvent clear it.
	/// </summary>
	private bool betaExp;
	
	public CollisionDetector collisionObject;
	
	// Use this for initialization
	void Awake()
	{
		// Keeps the simulation running when the window loses focus; DontDestroyOnLoad keeps this
		// object and its robot list across scene loads.
		Application.runInBackground = true;
		DontDestroyOnLoad(this);
		selectedRobot = null;
		
		//setup the colors
		colorTextures = new Texture2D[18];

		// Six colours per robot type, in blocks of six: Roomba 0-5, Create 6-11, PackBot 12-17.
		// loadRobots indexes this array with a record's colour directly, so a colour must be 0-17;
		// Create green is 6 + 2 = 8.
		colorTextures[0] = (Texture2D)Resources.Load ("Roomba/Textures/RoombaMap_Red");
		colorTextures[1] = (Texture2D)Resources.Load ("Roomba/Textures/RoombaMap");
		colorTextures[2] = (Texture2D)Resources.Load ("Roomba/Textures/RoombaMap_Green");
		colorTextures[3] = (Texture2D)Resources.Load ("Roomba/Textures/RoombaMap_Yellow");
		colorTextures[4] = (Texture2D)Resources.Load ("Roomba/Textures/RoombaMap_Black");
		colorTextures[5] = (Texture2D)Resources.Load ("Roomba/Textures/RoombaMap_White");
		
		//Create
		colorTextures[6] = (Texture2D)Resources.Load ("Create/Textures/CreateMap_Red");
		colorTextures[7] = (Texture2D)Resources.Load ("Create/Textures/CreateMap_Blue");
		colorTextures[8] = (Texture2D)Resources.Load ("Create/Textures/CreateMap_Green");
		colorTextures[9] = (Texture2D)Resources.Load ("Create/Textures/CreateMap_Yellow");
		colorTextures[10] = (Texture2D)Resources.Load ("Create/Textures/CreateMap_Black");
		colorTextures[11] = (Texture2D)Resources.Load ("Create/Textures/CreateMap_White");
		
		
		//PackBot
		colorTextures[12] = (Texture2D)Resources.Load ("PackBot/Textures/PackBotMap_Red");
		colorTextures[13] = (Texture2D)Resources.Load ("PackBot/Textures/PackBotMap_Blue");
		colorTextures[14] = (Texture2D)Resources.Load ("PackBot/Textures/PackBotMap_Green");
		colorTextures[15] = (Texture2D)Resources.Load ("PackBot/Textures/PackBotMap_Yellow");
		colorTextures[16] = (Texture2D)Resources.Load ("PackBot/Textures/PackBotMap_Black");
		colorTextures[17] = (Texture2D)Resources.Load ("PackBot/Textures/PackBotMap_White");
		

		long dt = 633377229000000000L;

		long ddt = 633375501000000000L;



		OperatingSystem os = Environment.OSVersion;
		this.platformID = os.Platform;
		
		// Indices count from here: the entry chosen by platform below lands at index 19.
		protectionMessages.Add ("This software has been activated and is fully functional");
		protectionMessages.Add ("This software failed to activate ");
		protectionMessages.Add ("The software has been deactivated on this system");
		protectionMessages.Add ("The software failed to deactivate on this system");
		protectionMessages.Add ("applicationdata/zoomOutCursor.png");
		
		protectionMessages.Add ("");
		protectionMessages.Add ("Selnovia");
		
		protectionMessages.Add ("robotFoundry");
		
		protectionMessages.Add ("SerialNumber");
		
		protectionMessages.Add ("PUBLISHER_ID_PLACEHOLDER");
		
		protectionMessages.Add ("ACTIVATION_KEY_PLACEHOLDER"); 
		
		protectionMessages.Add ("SERIAL_NUMBER_PLACEHOLDER");
		
		protectionMessages.Add ("SERIAL_NUMBER_PLACEHOLDER");
		
		protectionMessages.Add ("http://store.vendor.example/sales");
		
		protectionMessages.Add ("");
		
		protectionMessages.Add ("applicationdata/zoomCursor.png");
		protectionMessages.Add ("Request Completed");
		protectionMessages.Add ("Request Failed");
		protectionMessages.Add ("Bad Serial Number; please re-enter");
		
		// Either branch adds exactly one entry, so every later index is the same on both
		// platforms.
		if (this.platformID == System.PlatformID.Unix) {
			protectionMessages.Add ("EWSMacCompress.tar.gz");					
		} else {
			protectionMessages.Add (@"\eWebClient.dll");			
		}
		
		
		protectionMessages.Add ("applicationdata/simSplash.png");
		protectionMessages.Add ("Program Corrupted: please reinstall from the original download");
		protectionMessages.Add ("Action failed due to licensing failure; please purchase a serial number or contact www.vendor.example for support");
		protectionMessages.Add ("Action failed; this demo has expired. Please visit www.vendor.example for a new one.");
		protectionMessages.Add ("Maximum modules exceeded: Only 35 modules are allowed in an architecture in the demo version");
		protectionMessages.Add ("Maximum canvas size exceeded: The maximum canvas size is 1000x1000 in the demo version");
		protectionMessages.Add ("Maximum scriptes exceeded: Only 2 scripting modules are allowed in the demo version");
		protectionMessages.Add ("Script length exceeded: Scripting modules have a maximum length of 1500 characters in the demo version");
		// The licence state, in its unactivated start (Unknown); its engine file is looked for in the working folder.
		collisionObject = new CollisionDetector("", protectionMessages);


		// Starts empty; loadRobots appends to it and does not clear it.
		robots = new List<RobotData>();
		
	
	}
	
	/// <summary>
	/// Has the System.Timers Elapsed signature; it clears betaExp and logs to both the console and
	/// the Unity log.
	/// </summary>
	private void OnTimedEvent(object source, ElapsedEventArgs e) {
		
		betaExp = false;
		Console.WriteLine (" BETA EXPIRED");
		Debug.Log(" BETA EXPIRED");
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	
	void OnGUI() {
		
		
		
		if (betaExp) {
				// GUI.Window returns the possibly dragged rectangle; storing it back keeps the
				// window where the user left it.
				windowRect = GUI.Window(0, windowRect, betaWindowDisplay, "Beta Expired");
				Debug.Log ("show window");
		}
		
	}
	
	
	
	
	/// <summary>
	/// Stores the robot's current transform. The name is the type plus the count before adding,
	/// counted across all types: with two records already present, a Create becomes "Create2".
	/// </summary>
	public void addRobot(GameObject robotIn, RobotType typeIn)
	{
		RobotData newData = new RobotData();
		
		newData.obj = robotIn;
		
		newData.x = robotIn.transform.position.x;
		newData.y = robotIn.transform.position.y;
		newData.z = robotIn.transform.position.z;
		
		newData.rotation = robotIn.transform.rotation;
		
		newData.Type = typeIn;
		newData.Name = typeIn.ToString() + robots.Count;
		
		
		
		robots.Add(newData);
		
		return;
	}
	
	
	/// <summary>
	/// Bounds are inclusive: x must lie in -7..7 and y in -16..-4.5, so (0, -10) passes and (0, -4)
	/// fails.
	/// </summary>
	public bool withinAssemblyBounds(float x, float y)
	{
		bool retVal = true;
		
		if ((x < -7.0F) || (x > 7.0F) || (y < -16.0F) || (y > -4.5F)) {
			retVal = false;	
		}
		
		return retVal;
	}
	
	
	//instantiate robots from a list of Robot Data -- one RobotData per robot instance
	public void loadRobots(List<RobotData> robotsIn)
	{
		
		
		// A new record is built from each input entry and appended; the input list itself is not
		// stored.
		for (int i = 0; i < robotsIn.Count; i++) {

			RobotData record = new RobotData(robotsIn[i]);
			robots.Add(record);
			
			Vector3 pos = new Vector3(robotsIn[i].x, robotsIn[i].y, robotsIn[i].z);
			
			GameObject shellTemplate;
			
			// Any type other than Roomba, Create or PackBot gets the TrackBot shell.
			if (robotsIn[i].Type == RobotType.Roomba) {
				shellTemplate = shellTemplate_Roomba;
			} else if (robotsIn[i].Type == RobotType.Create) {
				shellTemplate = shellTemplate_Create;
			} else if (robotsIn[i].Type == RobotType.PackBot) {
				shellTemplate = shellTemplate_PackBot;
			} else {
				shellTemplate = shellTemplate_TrackBot;
			}
			
			
			
			// The object goes to the record just added (the list may already hold records).
			record.obj = 
				(GameObject)Instantiate(
					shellTemplate, pos, record.rotation);
			
			//set the correct texture for the robot
			record.obj.renderer.material.mainTexture = colorTextures[record.colour];
			
			//assign the code
			RobotShell shellCode = (RobotShell) record.obj.GetComponent(typeof(RobotShell));
			
			// The shell fields come from the input entry, with CodeName going into the shell's
			// code field.
			string codeIn = robotsIn[i].CodeName;
			shellCode.codeFieldVal = codeIn;
			shellCode.robotType = robotsIn[i].Type;
			shellCode.currentColor = robotsIn[i].colour;
			
			shellCode.robotName = robotsIn[i].Name;
			
			
		}
		
		return;
	}
	
	public void updateRobot(GameObject robotIn)
	{
		// Objects without a record are ignored.
		RobotData tempData = this.findByGameObject (robotIn);

		if (tempData == null) {
			return;
		}		

		tempData.x = robotIn.transform.position.x;
		tempData.y = robotIn.transform.position.y;
		tempData.z = robotIn.transform.position.z;
		
		tempData.rotation = robotIn.transform.rotation;
		
		return;
	}
	
	/// <summary>
	/// Same as the overload above, but also renames the record.
	/// </summary>
	public void updateRobot(GameObject robotIn, string nameIn)
	{
		RobotData tempData = this.findByGameObject (robotIn);
		if (tempData == null) {
			return;
		}
		
		tempData.x = robotIn.transform.position.x;
		tempData.y = robotIn.transform.position.y;
		tempData.z = robotIn.transform.position.z;
		
		tempData.rotation = robotIn.transform.rotation;
		
		tempData.Name = nameIn;
		
		return;
		
	}
	
	public void updateRobotCode(GameObject robotIn, string codeIn)
	{
		RobotData tempData = this.findByGameObject (robotIn);
		if (tempData == null) {
			return;
		}
		
		// This is the field validateDataCode checks against the empty string.
		tempData.Code = codeIn;
		
		return;
	}
	
	public void updateRobotColour(GameObject robotIn, int colourIn)
	{
		RobotData tempData = this.findByGameObject (robotIn);
		if (tempData == null) {
			return;
		}
		
		// Used as the colorTextures index the next time robots are loaded.
		tempData.colour = colourIn;
		
		return;
	}
	
	/// <summary>
	/// Linear search by instance ID; returns the first match, or null if none matches.
	/// </summary>
	private RobotData findByGameObject(GameObject needle)
	{
		RobotData retVal = null;
		
		for (int i = 0; i < robots.Count; i++) {
			if (robots[i].obj.GetInstanceID() == needle.GetInstanceID()) {
				retVal = robots[i];
				
				break;
			}			
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Returns false at the first record whose Code equals ""; an empty list passes.
	/// </summary>
	public bool validateDataCode()
	{
		bool retVal = true;
		
		for (int i = 0; i < robots.Count; i++) {
			if (robots[i].Code == "") {
				retVal = false;
				break;				
			}
			
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Fails when any name is "Not set", is empty, or repeats an earlier name exactly
	/// (case-sensitive). For names A, B, A it fails at the third record. An empty list passes.
	/// </summary>
	public bool checkNames()
	{
		bool retVal = true;
		if (robots.Count == 1) {
			//only one robot
			if ((robots[0].Name == "Not set") || ((robots[0].Name).Length == 0)) {
				retVal = false;
			}
			
			return retVal;
		}
		
		List<string> namesList = new List<string>();
		
		for (int i = 0; i < robots.Count; i++) {
			if ((robots[i].Name == "Not set") || ((robots[i].Name).Length == 0)) {
				//name isn't set; fail
				
				
				retVal = false;
				return retVal;
			}
						
			// The first name has nothing to clash with, so it is added without a check.
			if (i == 0) {
				//first check always will succeed
				namesList.Add(robots[i].Name);				
			} else {
				//subsequent checks
				for (int j = 0; j < namesList.Count; j++) {
					if (robots[i].Name == namesList[j]) {
						//match
						
						retVal = false;					
						return retVal;
					}
				}
				
				
				
				//this is a unique name, add to the list
				namesList.Add(robots[i].Name);
			}
			
			
			
			
		} 
		
		
		
		
		return retVal;
	}
	
	
	/// <summary>
	/// If the selected object has no record, nothing is destroyed and the selection is kept.
	/// </summary>
	public void deleteCurrentRobot()
	{
		if (this.selectedRobot == null) {
			return;
		}
		
		for (int i = 0; i < robots.Count; i++) {
			if (robots[i].obj.GetInstanceID() == selectedRobot.GetInstanceID()) {
				// Unity destroys the object at the end of the frame, while the record is removed
				// at once.
				Destroy (selectedRobot);
				selectedRobot = null;
				
				robots.RemoveAt(i);
				
				break;
			}
		}
	}
	
	
	public void deleteAllRobots()
	{
		int count = robots.Count;
		
		for (int i = 0; i < count; i++) {
			
			Destroy (robots[i].obj);
		}
		
		// A fresh list replaces the old one, so anything still holding the old list keeps the old
		// records.
		robots = new List<RobotData>();
		
		selectedRobot = null;
	}
	
	void OnApplicationQuit()
	{
		
		string loadState;
		
		// The file sits in the applicationdata folder under the working directory, with the
		// separator chosen by platform.
		if (this.platformID == System.PlatformID.Unix) {
			loadState = "applicationdata/temp.xml";
		} else {
			loadState = "applicationdata" + "\\" + "temp.xml";
		}
		
		if (System.IO.File.Exists(loadState)) { 
			
			System.IO.File.Delete(loadState);
			
		}
		
	}
	
	/// <summary>
	/// Applies 270 - theta with no wrap, so real 300 gives model -30.
	/// </summary>
	public float convertRealToModelAngle(float theta)
	{
		
		/****************************
		 * Angle Conversion
		 * ************************/
		float thetaModel = 270.0F - theta;
		
		return thetaModel;
	}
	
	
	
	/// <summary>
	/// The same formula with one wrap for negatives: model -30 gives 300, and model 180 gives real
	/// 90. This undoes convertRealToModelAngle for inputs in 0..360.
	/// </summary>
	public float convertModelToRealAngle(float angleIn)
	{
		float thetaReal = 270.0F - angleIn;
		if (thetaReal < 0) {
			thetaReal = 360.0F + thetaReal;
		}
		
		return thetaReal;
	}
	
	/// <summary>
	/// Callback for GUI.Window; pressing Close clears betaExp, so the window is no longer drawn
	/// from the next OnGUI call onward.
	/// </summary>
	void betaWindowDisplay(int windowID) {
		
        GUI.Label(windowLabelRect, "The beta period for robotSim has expired. Please visit www.vendor.example for a current version of the software.");
        if (GUI.Button(windowButtonRect, "Close")) {
			betaExp = false;
			
		}
	}
}
