/*
 * Drives the configuration screen where robots are assembled before a simulation. Unity calls
 * Awake, Start, Update and OnGUI in turn. Each frame OnGUI draws the top buttons, the room picker
 * and the code-block toolbar, and opens modal windows by setting show flags that the window
 * callbacks later clear. Code-block thumbnails are rebuilt from dllList, which holds directories
 * from either the bundled samples folder or the user's Simbots folder; a rebuild deletes every
 * CodeBlock-tagged object and then creates up to six thumbs starting at codeBlockStartPos.
 * Projects are saved and loaded through SimXML and mainCode.robots, and Start writes a temp
 * snapshot before loading the scene for currentRoom.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;

using Selnovia.Devices.Robots;

public class ConfigScript : MonoBehaviour {

	private Rect startButtonRect, newButtonRect, saveButtonRect, loadButtonRect, optionsButtonRect, quitButtonRect;
	private Rect roomButtonRect, roomUpButtonRect;
	private Texture2D upArrowTexture;
	private Rect roomDownButtonRect;
	private Texture2D downArrowTexture;
	private Rect codeUpButtonRect, codeDownButtonRect;
	private Rect windowRect, windowLargeRect, windowLabelRect, windowButtonRect, windowOkButtonRect, windowCancelButtonRect, windowButtonLargeRect;
	private Rect windowActivateButtonRect, windowPurchaseButtonRect, windowTryButtonRect, windowSerialButtonRect;
	private Rect serialFieldRect;
	private string serialNumber;
	private Rect codeToolbarRect;
	/// <summary>
	/// codeToolbarIndex is the tab the toolbar reports this frame, while currentTab is the tab
	/// whose thumbs are shown; OnGUI rebuilds the thumbs when the two differ.
	/// </summary>
	private int codeToolbarIndex, currentTab;
	private string[] codeToolbarLabels;
	private Rect robotToolbarRect;
	public GameObject codeThumb;
	private GameObject furniture, bfRoom, hexagon, startPoint, trashIcon, trashCollider;
	/// <summary>
	/// One directory path per code block for the tab shown; codeBlockStartPos indexes into it.
	/// </summary>
	private string[] dllList;
	private SimXML projectConfig;

	private MainAssembly mainCode;
	private bool returnFromSim;
	private Texture2D[] roomTextures;
	/// <summary>
	/// Index into roomTextures, from 0 to 6; it picks which room pieces are shown and which scene
	/// Start loads.
	/// </summary>
	private int currentRoom;
	private string errorMessage;
	private bool displayError;
	private string projectName;
	private bool showSaveFileDialog;
	private bool showLoadFileDialog;
	private bool showNewDialog;
	private bool showOptionsDialog;
	private bool showActivateDialog, showActivateResultsDialog;
	private bool showTryDialog;
	private string textFieldString;
	private Vector2 scrollViewVector;
	private bool showCodeArrows;
	private int numDisplayedCodeBlocks;
	private int codeBlockStartPos;
	/// <summary>
	/// Argument passed to messageResponse in the results window; it starts at 1, and the activate
	/// and deactivate paths may set it to 0 or 2.
	/// </summary>
	private int colID;
	/// <summary>
	/// Full paths of the *.xml files under userdata/Projects, cached by refreshProjects.
	/// </summary>
	public string[] projectList;
	private FileSystemWatcher watcher;

	void Awake () {
		// The screen starts on the Samples tab, so the first list comes from the bundled folder.
		dllList = Directory.GetDirectories("applicationdata/dlls");
		projectConfig = new SimXML();
		
		GameObject maCode = GameObject.Find("MainAssemblyScriptPlaceholder");
		// mainCode must be set before refreshProjects, which reads its platformID.
		mainCode = (MainAssembly) maCode.GetComponent(typeof(MainAssembly));
		currentRoom = 0;

		// Seven thumbnails, roomThumb0 to roomThumb6; room index wrapping uses this length.
		roomTextures = new Texture2D[7];
		for (int i = 0; i < roomTextures.Length; ++i) {
			string str = "AssemblyRoom/Textures/roomThumb" + i;
			roomTextures[i] = (Texture2D) Resources.Load(str);
		}

		upArrowTexture = (Texture2D) Resources.Load("GUI/Arrow_up");
		downArrowTexture = (Texture2D) Resources.Load("GUI/Arrow_down");

		showCodeArrows = true;
		numDisplayedCodeBlocks = 6;
		codeBlockStartPos = 0;

		codeToolbarIndex = 0;
		currentTab = codeToolbarIndex;
		// Needs dllList, numDisplayedCodeBlocks and codeBlockStartPos to be set above.
		createCodeBlockThumbs();

		serialNumber = "";
		colID = 1;

		refreshProjects();
	}

	/// <summary>
	/// Lays out the screen and its dialogs, finds the room pieces and the trash (shown in their
	/// room 0 and first-tab states), and starts with no project name.
	/// </summary>
	void Start () {
		// Rects anchored to the right or bottom edge are computed once from the screen size; on a
		// 1024x768 screen the Start button sits at (914, 718).
		float w = Screen.width, h = Screen.height;
		newButtonRect = new Rect(10, 10, 80, 30); loadButtonRect = new Rect(100, 10, 80, 30); saveButtonRect = new Rect(190, 10, 80, 30);
		optionsButtonRect = new Rect(280, 10, 80, 30); quitButtonRect = new Rect(370, 10, 80, 30); startButtonRect = new Rect(w - 110, h - 50, 100, 40);
		roomButtonRect = new Rect(w - 210, 60, 160, 120); roomUpButtonRect = new Rect(w - 45, 60, 35, 55); roomDownButtonRect = new Rect(w - 45, 125, 35, 55);
		codeToolbarRect = new Rect(10, 50, 200, 25); codeUpButtonRect = new Rect(215, 80, 35, 35); codeDownButtonRect = new Rect(215, h - 90, 35, 35);
		codeToolbarLabels = new string[] {"Samples", "Simbots"};
		windowRect = new Rect(w / 2 - 153, h / 2 - 100, 306, 200); windowLargeRect = new Rect(w / 2 - 153, h / 2 - 210, 306, 420);
		windowLabelRect = new Rect(20, 30, 266, 100); windowOkButtonRect = new Rect(20, 150, 120, 30); windowCancelButtonRect = new Rect(166, 150, 120, 30);
		windowButtonLargeRect = new Rect(10, 380, 286, 30); windowActivateButtonRect = new Rect(10, 40, 286, 30); windowPurchaseButtonRect = new Rect(10, 80, 286, 30);
		windowTryButtonRect = new Rect(10, 120, 286, 30); serialFieldRect = new Rect(20, 140, 266, 20); windowSerialButtonRect = new Rect(10, 170, 286, 30);
		furniture = GameObject.Find("Furniture"); bfRoom = GameObject.Find("BFRoom"); hexagon = GameObject.Find("Hexagon"); startPoint = GameObject.Find("StartPoint");
		trashIcon = GameObject.Find("TrashIcon"); trashCollider = GameObject.Find("TrashCollider");
		trashIcon.active = false;
		trashCollider.active = false;
		updateRoomDisplay();
		projectName = "";
		textFieldString = "";
	}

	void createCodeBlockThumbs() {
		float spacing = 30;
		// The visible range is from codeBlockStartPos up to endPos, clipped to the list length;
		// with 4 directories and a start of 0, endPos is 4 and four thumbs are made.
		int endPos = codeBlockStartPos + numDisplayedCodeBlocks;
		if (endPos > dllList.Length) {
			endPos = dllList.Length;
		}

		// The scroll arrows appear only when there are more directories than fit on screen.
		if (dllList.Length > numDisplayedCodeBlocks) {
			showCodeArrows = true;
		} else {
			showCodeArrows = false;
		}
		int displayed = 0;
		for (int i = codeBlockStartPos; i < endPos; ++i) {
			// Each thumb starts at the prefab's inset and moves down by 30 plus 66 per earlier
			// thumb; the third thumb (displayed 2) drops 162 pixels, and its yPos becomes 212.
			float yOffset = 66 * displayed;

			Vector3 pos = new Vector3(0, 0, 1);
			GameObject gameObj = (GameObject) Instantiate(codeThumb, pos, Quaternion.identity);
			CodeBlockThumb code = (CodeBlockThumb) gameObj.GetComponent(typeof(CodeBlockThumb));
			
			Rect oldInset;
			if (displayed > 0) {
				oldInset = code.guiTexture.pixelInset;
				code.guiTexture.pixelInset = new Rect(oldInset.x, code.guiTexture.pixelInset.y - yOffset - spacing, code.guiTexture.pixelInset.width, code.guiTexture.pixelInset.height);
			} else {
				oldInset = code.guiTexture.pixelInset;
				code.guiTexture.pixelInset = new Rect(oldInset.x, code.guiTexture.pixelInset.y - spacing, code.guiTexture.pixelInset.width, code.guiTexture.pixelInset.height);
			}
			// The thumb keeps the directory path it stands for.
			code.codeType = dllList[i];
			code.yPos = 80 + 66 * displayed;
			
			++displayed;
		}
	}

	/// <summary>
	/// Removes every object tagged CodeBlock, which is how each rebuild clears the previous thumbs.
	/// </summary>
	void deleteCodeBlockThumbs() {
		GameObject[] blocks = GameObject.FindGameObjectsWithTag("CodeBlock");
		if (blocks.Length == 0) {
			return;
		}

		for (int i = 0; i < blocks.Length; ++i) {
			Destroy(blocks[i]);
		}
	}

	/// <summary>
	/// Acts only on paths containing "Simbots", so sample blocks are never deleted. It removes the
	/// directory recursively, then rebuilds the thumbs from the Simbots folder. An exception after
	/// the thumbs are deleted is logged and leaves no thumbs shown.
	/// </summary>
	public void deleteSelectedBlock(string dir) {
		if (dir.IndexOf("Simbots") == -1) {
			return;
		}
		try {
			if (Directory.Exists(dir)) {
				Directory.Delete(dir, true);
			}
			deleteCodeBlockThumbs();
			dllList = Directory.GetDirectories(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/selnovia/Simbots");
			createCodeBlockThumbs();
		} catch (Exception ex) {
			Debug.Log("Error: " + ex);
		}
	}

	void fileWatcherHandler(System.Object source, FileSystemEventArgs e) {
		// Rebuilds the thumbs for the current tab when the watched folder changes.
		updateCodeBlocks();
	}

	void updateCodeBlocks() {
		deleteCodeBlockThumbs();
		// Each rebuild scrolls back to the top of the list.
		codeBlockStartPos = 0;
		if (codeToolbarIndex == 0) {
			dllList = Directory.GetDirectories("applicationdata/dlls");
			trashIcon.active = false;
			trashCollider.active = false;
		} else {
			try {
				// When the Simbots folder does not exist, the thumbs stay cleared and dllList
				// keeps the old tab's paths; currentTab is still updated, so this path is not
				// retried every frame.
				if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/selnovia/Simbots")) {
					currentTab = codeToolbarIndex;
					return;
				}
			} catch (Exception ex) {
				Debug.Log("Error: " + ex);
			}
			dllList = Directory.GetDirectories(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/selnovia/Simbots");
			// The trash is shown only on the Simbots tab, matching deleteSelectedBlock, which only
			// removes Simbots paths.
			trashIcon.active = true;
			trashCollider.active = true;
		}

		createCodeBlockThumbs();
		currentTab = codeToolbarIndex;
	}

	void Update () {
		// Alt together with Backspace or Delete removes the current robot.
		if (Input.GetKey("left alt") || Input.GetKey("right alt")) {
			if (Input.GetKeyDown("backspace") || Input.GetKeyDown ("delete")) {
				mainCode.deleteCurrentRobot();
			}
		}
	}

	private void newProject() {
		// An empty name makes the next Save open the name dialog.
		projectName = "";
		projectConfig.setProjectName("");
		mainCode.deleteAllRobots();
	}

	void OnGUI() {
		// Each show flag opens its window this frame, and the window callbacks clear the flags.
		if (displayError) {
			windowLargeRect = GUI.Window(0, windowLargeRect, errorWindowDisplay, "Error");
		}

		if (showSaveFileDialog) {
			windowRect = GUI.Window(0, windowRect, saveWindowDisplay, "Save Project");
		}

		if (showLoadFileDialog) {
			windowLargeRect = GUI.Window(0, windowLargeRect, loadWindowDisplay, "Load Project");
		}

		if (showNewDialog) {
			windowRect = GUI.Window(0, windowRect, newWindowDisplay, "New Project");
		}
		
		if (showOptionsDialog) {
			windowLargeRect = GUI.Window(0, windowLargeRect, optionsWindowDisplay, "Options");
		}
		
		if (showActivateDialog) {
			windowLargeRect = GUI.Window(0, windowLargeRect, activateWindowDisplay, "Options");
		}
		
		if (showActivateResultsDialog) {
			windowLargeRect = GUI.Window(0, windowLargeRect, activateResultsWindowDisplay, "Options");
		}
		
		if (showTryDialog) {		
			windowLargeRect = GUI.Window(0, windowLargeRect, tryWindowDisplay, "Product Evaluation");
		}
				
		codeToolbarIndex = GUI.Toolbar(codeToolbarRect, codeToolbarIndex, codeToolbarLabels);
		// Because updateCodeBlocks sets currentTab, the rebuild runs once per tab change.
		if (codeToolbarIndex != currentTab) {
			updateCodeBlocks();
		}

		if (GUI.Button(startButtonRect, "Start")) {
			if (validateRobots()) {
				// The robots and the room are written to applicationdata/temp.xml before the scene
				// changes; OnLevelWasLoaded later checks for that file.
				projectConfig.saveProject("temp", "applicationdata/temp.xml", mainCode.robots, currentRoom);
				Vector3 normalGrav = new Vector3(0, -0.1f, 0);
				// Gravity stays low here until FrontWheel restores -9.81 on its first collision.
				Physics.gravity = normalGrav;
				long status = mainCode.collisionObject.getCollisionStatus();
				// For the listed status values only rooms 0 and 1 may start; any other room shows
				// the message and returns before loading.
				if (status == 1
					|| status == 2
					|| status == 3
					|| status == 4
					|| status == 6
					|| status == 7
					|| status == 8
					|| status == 10
					|| status == 13)
				{
					if (currentRoom > 1) {
						showError("This environment is not available in the demo version of the software. The empty room and hexagon platform have been provided for evaluation. Activate this copy for full featured robots and environments.");
						return;
					}
				}
				// Room scenes begin at build index 2, so room 0 loads level 2 and room 6 loads
				// level 8.
				Application.LoadLevel(currentRoom + 2);
			} else {
				// validateRobots has already set errorMessage.
				displayError = true;
			}
			
		}

		if (GUI.Button(newButtonRect, "New")) {
			// With no robots there is nothing to lose, so New does nothing.
			if (mainCode.robots.Count > 0) {				
				showNewDialog = true;
			}
		}

		if (GUI.Button(saveButtonRect, "Save")) {
			if (!validateRobots()) {
				displayError = true;
				return;
			}
			// An empty name, or "temp", the name used for the Start snapshot, goes through the
			// Save dialog instead of writing directly.
			if (projectName == "" || projectName == "temp") {
				showSaveFileDialog = true;
				return;
			} else {
				string path;
				path = "userdata/Projects/" + projectName + ".xml";

				projectConfig.saveProject(projectName, path, mainCode.robots, currentRoom);
				// Keeps the Open list in step with the new file.
				refreshProjects();
			}
		}

		if (GUI.Button(loadButtonRect, "Open")) {
			showLoadFileDialog = true;
			return;
		}

		if (GUI.Button(optionsButtonRect, "Options")) {
			showOptionsDialog = true;
		}

		if (GUI.Button (quitButtonRect, "Quit")) {
			Application.Quit();
		}
		// The thumbnail and the up arrow step forward, wrapping from 6 to 0; the down arrow wraps
		// from 0 to 6.
		if (GUI.Button (roomButtonRect, roomTextures[currentRoom])) {
			currentRoom += 1;
			if (currentRoom > roomTextures.Length - 1) {
				currentRoom = 0;
			}
			updateRoomDisplay();
		}
		if (GUI.Button (roomUpButtonRect, upArrowTexture)) {
			currentRoom += 1;
			if (currentRoom > roomTextures.Length - 1) {
				currentRoom = 0;
			}
			updateRoomDisplay();
		}
		if (GUI.Button (roomDownButtonRect, downArrowTexture)) {
			currentRoom -= 1;
			if (currentRoom < 0) {
				currentRoom = roomTextures.Length - 1;
			}
			updateRoomDisplay();
		}

		if (showCodeArrows) {
			if (GUI.Button (codeUpButtonRect, upArrowTexture)) {
				deleteCodeBlockThumbs();
				codeBlockStartPos -= 1;
				if (codeBlockStartPos < 0) {
					codeBlockStartPos = 0;	
				}
				createCodeBlockThumbs();
			}
			if (GUI.Button (codeDownButtonRect, downArrowTexture)) {
				deleteCodeBlockThumbs();
				codeBlockStartPos += 1;
				// Clamped so the last page stays full: with 9 directories the start ranges from 0
				// to 3. This runs only when showCodeArrows is set, so the limit is positive.
				if (codeBlockStartPos > (dllList.Length - numDisplayedCodeBlocks)) {
					codeBlockStartPos = dllList.Length - numDisplayedCodeBlocks;
				}
				createCodeBlockThumbs();
			}
		}
	}

	/// <summary>
	/// Shows the hexagon only in room 0, the furniture only in room 2, BFRoom in every room except
	/// 0, 5 and 6, and StartPoint only in room 5.
	/// </summary>
	void updateRoomDisplay() {
		if (currentRoom == 0) {
			hexagon.active = true;
		} else {
			hexagon.active = false;
		}
		
		if (currentRoom == 2) {
			furniture.SetActiveRecursively(true);
		} else {
			furniture.SetActiveRecursively(false);
		}
		
		if (currentRoom == 0 || currentRoom == 5 || currentRoom == 6) {
			bfRoom.SetActiveRecursively(false);
		} else {
			bfRoom.SetActiveRecursively(true);
		}

		if (currentRoom == 5) {
			startPoint.SetActiveRecursively(true);
		} else {
			startPoint.SetActiveRecursively(false);
		}
	}

	void errorWindowDisplay(int windowID) {
		GUI.Label (windowLabelRect, errorMessage);
		if (GUI.Button (windowButtonLargeRect, "Close")) {
			displayError = false;
		}
	}

	void newWindowDisplay(int windowID) {
		if (mainCode.robots.Count == 0) {
			// If the robots are gone by the time the window draws, the project is cleared without
			// asking.
			newProject();
		} else {
			GUI.Label (windowLabelRect, "Current configuration will be deleted, do you want to continue?");
			if (GUI.Button (windowOkButtonRect, "Yes")) {
				newProject();
				showNewDialog = false;
			}
			if (GUI.Button (windowCancelButtonRect, "Cancel")) {
				showNewDialog = false;
			}
		}
	}

	void saveWindowDisplay(int windowID) {
		Rect nameLabelRect = new Rect(20, 30, 80, 20);
		GUI.Label (nameLabelRect, "Project Name:");
		Rect nameTextFieldRect = new Rect(105, 30, 160, 20);
		textFieldString = GUI.TextField (nameTextFieldRect, textFieldString);
		if (GUI.Button (windowOkButtonRect, "Save")) {
			// The typed text becomes the project name, so later Saves write straight to
			// userdata/Projects/<name>.xml.
			projectName = textFieldString;
			string path = "userdata/Projects/" + projectName + ".xml";
			
			projectConfig.saveProject(projectName, path, mainCode.robots, currentRoom);
			refreshProjects();
			showSaveFileDialog = false;
		}
		if (GUI.Button (windowCancelButtonRect, "Cancel")) {
			showSaveFileDialog = false;
		}
	}

	/// <summary>
	/// Lists the cached projectList, which is refreshed in Awake and after each save.
	/// </summary>
	void loadWindowDisplay(int windowID) {
		string[] files = getProjects();

		Rect scrollViewRect = new Rect(10, 20, 286, 340);
		Rect contentViewRect = new Rect(0, 0, 260, files.Length * 30);
		scrollViewVector = GUI.BeginScrollView(scrollViewRect, scrollViewVector, contentViewRect);
		for (int i = 0; i < files.Length; ++i) {
			Rect projectRect = new Rect(10, 26 * i + 4, 260, 26);
			int index;
			// Strips the folder part using the separator that refreshProjects used on this
			// platform.
			if (mainCode.platformID == PlatformID.Unix) {
				index = files[i].LastIndexOf("/") + 1;
			} else {
				index = files[i].LastIndexOf("\\") + 1;
			}
			// Drops the last four characters, ".xml"; "userdata/Projects/demo.xml" gives "demo".
			string fileName = files[i].Substring(index, files[i].Length - index - 4);
			if (GUI.Button(projectRect, fileName)) {
				// The current robots are removed first, so the loaded ones replace them.
				newProject();
				string projectPath;
				if (mainCode.platformID == PlatformID.Unix) {
					projectPath = "userdata/Projects/" + fileName + ".xml";
				} else {
					projectPath = "userdata\\Projects\\" + fileName + ".xml";
				}
				List<RobotData> robots = projectConfig.loadProject(projectPath);
				projectName = projectConfig.getProjectName();
				currentRoom = projectConfig.getEnvironment();
				updateRoomDisplay();
				mainCode.loadRobots (robots);
				showLoadFileDialog = false;
				// EndScrollView must pair with BeginScrollView even on this early return.
				GUI.EndScrollView();
				return;
			}
		}
		GUI.EndScrollView();
		files = null;

		if (GUI.Button (windowButtonLargeRect, "Cancel")) {
			showLoadFileDialog = false;
		}
		GC.Collect();
	}

	string[] getProjects() {
		return projectList;
	}

	void optionsWindowDisplay(int windowID) {
		long status = mainCode.collisionObject.getCollisionStatus();
		// For the listed status values the window offers activation and purchase; otherwise it
		// offers Deactivate.
		if (status == 1
			|| status == 2
			|| status == 3
			|| status == 4
			|| status == 6
			|| status == 7
			|| status == 8
			|| status == 10
			|| status == 13)
		{
			if (GUI.Button (windowActivateButtonRect, "Enter Serial Number and Activate")) {
				showOptionsDialog = false;
				showActivateDialog = true;
			}
			if (GUI.Button (windowPurchaseButtonRect, "Purchase")) {
				// Opens the address that messageResponse(13) returns.
				string response = mainCode.collisionObject.messageResponse(13);
				Application.OpenURL(response);
			}
			if (GUI.Button (windowButtonLargeRect, "Cancel")) {
				showOptionsDialog = false;
			}
		} else {
			if (GUI.Button (windowSerialButtonRect, "Deactivate")) {
				// colID changes to 2 only when getDistanceToWall returns zero or more. The options
				// flag stays set, and Close in the results window clears both flags.
				if (mainCode.collisionObject.getDistanceToWall() >= 0) {
					colID = 2;
				}
				showActivateDialog = false;
				showActivateResultsDialog = true;
			}
			if (GUI.Button (windowButtonLargeRect, "Cancel")) {
				showOptionsDialog = false;
			}
		}
	}

	void activateWindowDisplay(int windowID) {
		GUI.Label (windowLabelRect, "Enter serial number to activate this product");
		serialNumber = GUI.TextField (serialFieldRect, serialNumber);
		if (GUI.Button (windowSerialButtonRect, "Activate")) {
			// colID becomes 0 only when both calls return zero or more; the results window opens
			// either way.
			if (mainCode.collisionObject.getLastWallCollision(serialNumber) >= 0 ) {
				Console.WriteLine("activating software ...");
				if (mainCode.collisionObject.getCollisionArea() >= 0 ) {
					colID = 0;
				}
			}
			showActivateDialog = false;
			showActivateResultsDialog = true;
		}
		if (GUI.Button (windowButtonLargeRect, "Cancel")) {
			showActivateDialog = false;
		}
	}

	void activateResultsWindowDisplay(int windowID) {
		// The response is fetched again on every frame the window is drawn.
		string response = mainCode.collisionObject.messageResponse(colID);
		GUI.Label (windowLabelRect, response);
		if (GUI.Button (windowButtonLargeRect, "Close")) {
			showActivateResultsDialog = false;
			showOptionsDialog = false;
		}
	}

	void tryWindowDisplay(int windowID) {
		if (GUI.Button (windowActivateButtonRect, "Activate")) {
			showTryDialog = false;
			showActivateDialog = true;
		}
		if (GUI.Button (windowPurchaseButtonRect, "Purchase")) {
			string response = mainCode.collisionObject.messageResponse(13);
			Application.OpenURL(response);
		}
		if (GUI.Button (windowTryButtonRect, "Try")) {
			// Try only closes the window.
			showTryDialog = false;
		}
	}
	
	/// <summary>
	/// Checks three rules in order: at least one robot, code assigned to each robot, and unique
	/// names. It stops at the first failure and leaves that rule's message in errorMessage for the
	/// caller to show.
	/// </summary>
	bool validateRobots() {
		bool proceed = false;

		if (mainCode.robots.Count == 0) {
			errorMessage = "At least one robot needs to be added before continuing.";
			return proceed;
		}

		proceed = mainCode.validateDataCode();
		if (!proceed) {
			errorMessage = "All robots must have code blocks assigned to them before proceeding.";
			return proceed;
		}

		proceed = mainCode.checkNames();
		if (!proceed) {
			errorMessage = "All robots must be named and names must be unique.";
			return proceed;
		}
		return proceed;
	}

	void OnLevelWasLoaded(int level) {
		string tempXmlPath = "applicationdata/temp.xml";
		// The flag is set when the Start snapshot file exists.
		if (File.Exists(tempXmlPath)) {
			returnFromSim = true;
		}
	}

	public void showError(string msg) {
		errorMessage = msg;
		displayError = true;
	}
	private void refreshProjects() {
		// Uses the platform's separator so the paths match what loadWindowDisplay splits on.
		if (mainCode.platformID == PlatformID.Unix) {
			projectList = Directory.GetFiles("userdata/Projects", "*.xml");
		} else {
			projectList = Directory.GetFiles("userdata\\Projects", "*.xml");
		}
	}
} //End ConfigScript
