using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene controller for the simulation: cycles the current robot, drives start/pause/resume/stop
/// for one or all robots, shows preferences and errors, and returns to the configuration scene.
/// </summary>
public class MainUnity : MonoBehaviour
{
	public static bool displayGui;
	public GameObject[] templates;
	public static GameObject gCurrentRobot;

	private Robot2D currentRobotCode;
	private List<GameObject> robots;
	private int currentIndex;

	private Texture playTexture, stopTexture;

	private Cameras cameraScript;
	private GameObject mainPlaceholder;

	private MainAssembly mainCode;

	//Start/stop button rects
	private Rect buttonRect,
	stopButtonRect,
	playAllButtonRect,
	stopAllButtonRect;

	//For preference window:
	private Rect windowRect,
	windowButtonRect,
	//Toggle box rects:
	soundToggleRect,
	laserToggleRect,
	sonarToggleRect,
	irToggleRect,
	haloToggleRect,
	localToggleRect;

	private bool soundToggle,
	laserToggle,
	sonarToggle,
	irToggle,
	haloToggle,
	localToggle;

	private string errorMessage;

	private bool displayError;

	//********************* Config Menu Buttons****************
	private Rect windowLabelRect,
		//Return to config button
		returnButtonRect,
		//Preference window button
		prefsButtonRect;

	private bool showPreferences;

	//*********************************************************

	//GameObjects that store a robot's visual display in the state created (not simualted) field
	private VisualDisplay visualDisplay;
	private GameObject roombaHUD;
	private GameObject createHUD;
	private GameObject packBotHUD;
	private GameObject trackBotHUD;

	private void Awake()
	{
		mainPlaceholder = null;
		robots = new List<GameObject> ();
		displayGui = true;
	}

	// Puts MainAssembly's robots into the room, one per record and in its order (so robots[i] is
	// mainCode.robots[i]), from the template of their type, and makes the first one current.
	void Start ()
	{
		mainPlaceholder = GameObject.Find ("MainAssemblyScriptPlaceholder");
		mainCode = (MainAssembly)mainPlaceholder.GetComponent (typeof(MainAssembly));
		cameraScript = (Cameras)GetComponent (typeof(Cameras));
		roombaHUD = GameObject.Find ("RoombaHUD");
		createHUD = GameObject.Find ("CreateHUD");
		packBotHUD = GameObject.Find ("PackBotHUD");
		trackBotHUD = GameObject.Find ("TrackBotHUD");
		playTexture = Resources.Load ("GUI/play") as Texture;
		stopTexture = Resources.Load ("GUI/stop") as Texture;

		buttonRect = new Rect (10, 10, 40, 40);
		stopButtonRect = new Rect (55, 10, 40, 40);
		playAllButtonRect = new Rect (10, 55, 40, 40);
		stopAllButtonRect = new Rect (55, 55, 40, 40);
		returnButtonRect = new Rect (Screen.width - 130, 10, 120, 30);
		prefsButtonRect = new Rect (Screen.width - 130, 45, 120, 30);
		windowRect = new Rect (Screen.width / 2 - 200, Screen.height / 2 - 150, 400, 300);
		windowLabelRect = new Rect (10, 25, 380, 220);
		windowButtonRect = new Rect (150, 260, 100, 30);
		soundToggleRect = new Rect (20, 30, 360, 25);
		laserToggleRect = new Rect (20, 60, 360, 25);
		sonarToggleRect = new Rect (20, 90, 360, 25);
		irToggleRect = new Rect (20, 120, 360, 25);
		haloToggleRect = new Rect (20, 150, 360, 25);
		localToggleRect = new Rect (20, 180, 360, 25);

		foreach (RobotData data in mainCode.robots) {
			// templates holds one robot per type, in RobotType's order from Roomba.
			GameObject robot = (GameObject)Instantiate (templates [(int)data.Type - 1], new Vector3 (data.x, data.y, data.z), data.rotation);
			robot.name = data.Name;
			Robot2D code = (Robot2D)robot.GetComponent (typeof(Robot2D));
			code.programCode = data.Code;
			code.type = data.Type;
			Texture2D colour = mainCode.colorTextures [data.colour];
			if (code is PackBotControl) {
				((PackBotControl)code).changeColour (colour);
			} else if (code is TrackBotControl) {
				((TrackBotControl)code).changeColour (colour);
			} else {
				robot.renderer.material.mainTexture = colour;
			}
			robots.Add (robot);
		}
		if (robots.Count > 0) {
			gCurrentRobot = robots [0];
			currentRobotCode = (Robot2D)gCurrentRobot.GetComponent (typeof(Robot2D));
			currentRobotCode.setCurrent (true);
			setHUD ();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		//allows for user to switch between robots using 0 reverse 9
		if (Input.GetKeyDown ("0")) {
			// Clears the current flag on the old robot before the index moves, so only one robot
			// is marked current at a time.
			currentRobotCode.setCurrent (false);
			currentIndex++;
			// Wraps past the last robot back to index 0; with an empty robot list,
			// currentRobotCode is never set and this handler has nothing to select.
			if (currentIndex > robots.Count - 1) {
				currentIndex = 0;
			}
			gCurrentRobot = robots [currentIndex];
			currentRobotCode = (Robot2D)robots [currentIndex].GetComponent (typeof(Robot2D));
			currentRobotCode.setCurrent (true);
			setHUD ();
			// The first-person camera is refreshed after gCurrentRobot is reassigned, so it
			// follows the newly selected robot.
			cameraScript.updateFPCam ();
		} else if (Input.GetKeyDown ("9")) {
			currentRobotCode.setCurrent (false);
			currentIndex--;
			// Wraps below 0 to the last robot, so key 9 walks the list in reverse.
			if (currentIndex < 0) {
				currentIndex = robots.Count - 1;
			}
			gCurrentRobot = robots [currentIndex];
			currentRobotCode = (Robot2D)robots [currentIndex].GetComponent (typeof(Robot2D));
			currentRobotCode.setCurrent (true);
			setHUD ();
			cameraScript.updateFPCam ();
		} else if (Input.GetKeyDown ("tab")) {
			if (displayGui) {
				displayGui = false;
			} else {
				displayGui = true;
				// The HUD is only reapplied when the GUI is shown again, since the selection may
				// have changed while it was hidden.
				setHUD ();
			}
		}
		

	}
	
	//displays play, pause, stop button
	//on play changes image to pause
	void OnGUI ()
	{
		if (displayGui) {
			//***** Start/Stop & preferences buttons *****
			if (GUI.Button (buttonRect, playTexture)) {
				//start the robot in question
				if (!currentRobotCode.robotStarted) {
					// Starting runs user-supplied robot code; any exception is shown in the error
					// window instead of leaving the button in the pause state.
					try {
						currentRobotCode.StartRobot ();
						// The shared button texture mirrors the last action: pause while running,
						// play while stopped or paused.
						playTexture = Resources.Load ("GUI/pause") as Texture;
					} catch (System.Exception e) {
						displayError = true;
						errorMessage = "An error occurred trying to execute the code block on this robot. Please ensure that the code is appropriate for this type of robot and that it is code for a simulated rather than physical robot. \r\n\n Exception: " + e;
						Debug.Log ("EXCEPTION:::::::::::::::" + e);
					}

				//if the robot has started
				} else if (!currentRobotCode.robotPaused) {
					currentRobotCode.PauseRobot ();
					playTexture = Resources.Load ("GUI/play") as Texture;
				//if it has started and is paused, resume
				} else {
					currentRobotCode.ResumeRobot ();
					playTexture = Resources.Load ("GUI/pause") as Texture;
				}
			}
			
			if (GUI.Button (stopButtonRect, stopTexture)) {
				if (currentRobotCode.robotStarted) {
					// Busy-waits for an in-flight sensor or motor exchange to finish; after 100000
					// spins the click is dropped and the robot keeps running.
					int timeout = 0;
					while (currentRobotCode.dataInProgress) {
						timeout++;
						if (timeout > 100000) {
							return;
						}
					}
					try {
						currentRobotCode.StopRobot ();
					} catch (System.Exception e) {
						Debug.Log ("Exception occurred:" + e.ToString ());
					}
					
					// Speeds are reset even if StopRobot threw, so the robot does not keep moving
					// after a failed stop.
					currentRobotCode.resetSpeeds ();
					//reset the button's image
					playTexture = Resources.Load ("GUI/play") as Texture;
				}
			}
			
			// Each robot is toggled on its own state, so a mix of running and paused robots ends
			// up inverted rather than all in one state; the texture reflects only the last robot
			// handled.
			if (GUI.Button (playAllButtonRect, playTexture)) {
				//foreach robot added to the engine
				for (int i = 0; i < robots.Count; i++) {
					Robot2D scriptTemp = (Robot2D)robots [i].GetComponent (typeof(Robot2D));
					
					//don't restart robots that have already started
					if (!scriptTemp.robotStarted) {
						try {
							scriptTemp.StartRobot ();
							
							//change the play button so the user knows the robot is running
							playTexture = Resources.Load ("GUI/pause") as Texture;
						} catch (System.Exception e) {
							displayError = true;
							errorMessage = "An error occurred trying to execute the code block on the robot: " + scriptTemp.name + ". Please ensure that the code is appropriate for this type of robot and that it is code for a simulated rather than physical robot. \r\n\n Exception: " + e;
							Debug.Log ("EXCEPTION:::::::::::::::" + e);
						}
					
					//if the robot has started
					} else if (!scriptTemp.robotPaused) {
						scriptTemp.PauseRobot ();
						playTexture = Resources.Load ("GUI/play") as Texture;
					//if it has started and is paused, resume
					} else {
						scriptTemp.ResumeRobot ();
						playTexture = Resources.Load ("GUI/pause") as Texture;
					}
				}
			}

			if (GUI.Button (stopAllButtonRect, stopTexture)) {
				
				//foreach robot added to the engine
				for (int i = 0; i < robots.Count; i++) {
					Robot2D scriptTemp = (Robot2D)robots [i].GetComponent (typeof(Robot2D));
					
					//if the given robot has started, stop it
					if (scriptTemp.robotStarted) {
						int timeout = 0;
						// A timeout here returns from OnGUI, leaving the remaining robots in the
						// list unstopped.
						while (scriptTemp.dataInProgress) {
							timeout++;
							if (timeout > 100000) {
								return;
							}
						}
						try {
							scriptTemp.StopRobot ();
						} catch (System.Exception e) {
							Debug.Log ("Exception occurred:" + e.ToString ());
						}

						//reset the button's image
						playTexture = Resources.Load ("GUI/play") as Texture;
					}
				}
			}

			//********************* Config Menu Buttons**************************** 
			if (GUI.Button (returnButtonRect, "Configuration")) {
				//Try to stop all robots (*if* they exist...)
				for (int i = 0; i < robots.Count; i++) {
					Robot2D scriptTemp = (Robot2D)robots [i].GetComponent (typeof(Robot2D));
					//Wait for the sensors & motors to clear before removing robot...
					int timeout = 0;
					// On timeout the scene still switches to the configuration screen, skipping
					// the stop and unload of this and later robots.
					while (scriptTemp.dataInProgress) {
						timeout++;
						if (timeout > 100000) {
							Destroy (mainPlaceholder);
							Application.LoadLevel (1); //config screen
							return;
						}
					}
					// Stop and unload sit in separate try blocks so a failing stop does not
					// prevent the unload.
					try {
						if (scriptTemp.robotStarted) {
							scriptTemp.StopRobot ();
						}
					} catch (System.Exception e) {
						Debug.Log ("Exception occurred:" + e.ToString ());
					}
					try {
						scriptTemp.UnloadRobot ();
					} catch (System.Exception e) {
						Debug.Log ("Exception occurred:" + e.ToString ());
					}
				}
				// The placeholder is destroyed before loading scene 1.
				Destroy (mainPlaceholder);
				Application.LoadLevel (1); //config screen

			}
			if (GUI.Button (prefsButtonRect, "Preferences")) {
				showPreferences = true;
			}

		}

		//if we display the preferences window
		if (showPreferences) {
			// Preferences and error windows share window ID 0 and windowRect, so only one should
			// be open at a time.
			windowRect = GUI.Window (0, windowRect, prefWindowDisplay, "Preferences");
		}
		//if we display the error window
		if (displayError) {
			windowRect = GUI.Window (0, windowRect, errorWindowDisplay, "Error");
		}
	}

	//decides which HUD GameObject to activate * we set it ahead of time in unity.*
	//depending on the type of current robot
	private void setHUD ()
	{
		// Exactly one HUD is activated per robot type; inactive HUDs are null-checked, but the one
		// being activated must be assigned or this throws.
		if (currentRobotCode.type == RobotType.Roomba) {
			if (createHUD != null) {
				createHUD.SetActiveRecursively (false);
			}
			
			if (packBotHUD != null) {
				packBotHUD.SetActiveRecursively (false);
			}
			
			if (trackBotHUD != null) {
				trackBotHUD.SetActiveRecursively (false);
			}
			roombaHUD.SetActiveRecursively (true);
			
		} else if (currentRobotCode.type == RobotType.Create) {
			if (roombaHUD != null) {
				roombaHUD.SetActiveRecursively (false);
			}
			
			if (packBotHUD != null) {
				packBotHUD.SetActiveRecursively (false);
			}
			
			if (trackBotHUD != null) {
				trackBotHUD.SetActiveRecursively (false);
			}
			createHUD.SetActiveRecursively (true);
		} else if (currentRobotCode.type == RobotType.PackBot) {
			if (roombaHUD != null) {
				roombaHUD.SetActiveRecursively (false);
			}
			
			if (createHUD != null) {
				createHUD.SetActiveRecursively (false);
			}
			
			if (trackBotHUD != null) {
				trackBotHUD.SetActiveRecursively (false);
			}
			packBotHUD.SetActiveRecursively (true);
		} else {
			if (roombaHUD != null) {
				roombaHUD.SetActiveRecursively (false);
			}
			
			if (createHUD != null) {
				createHUD.SetActiveRecursively (false);
			}
			
			if (packBotHUD != null) {
				packBotHUD.SetActiveRecursively (false);
			}
			trackBotHUD.SetActiveRecursively (true);
		}
	}
	
	//window display for the preferences window
	private void prefWindowDisplay (int windowID)
	{
		// The label text follows the current value, so the toggle reads On or Off for its own
		// state.
		if (soundToggle) {
			soundToggle = GUI.Toggle (soundToggleRect, soundToggle, "Sound On");
		} else {
			soundToggle = GUI.Toggle (soundToggleRect, soundToggle, "Sound Off");
		}
		
		if (laserToggle) {
			laserToggle = GUI.Toggle (laserToggleRect, laserToggle, "Display Laser On");
		} else {
			laserToggle = GUI.Toggle (laserToggleRect, laserToggle, "Display Laser Off");
		}
		
		if (sonarToggle) {
			sonarToggle = GUI.Toggle (sonarToggleRect, sonarToggle, "Display Sonar On");
		} else {
			sonarToggle = GUI.Toggle (sonarToggleRect, sonarToggle, "Display Sonar Off");
		}
		
		if (irToggle) {
			irToggle = GUI.Toggle (irToggleRect, irToggle, "Display IR On");
		} else {
			irToggle = GUI.Toggle (irToggleRect, irToggle, "Display IR Off");
		}
		
		
		if (haloToggle) {
			haloToggle = GUI.Toggle (haloToggleRect, haloToggle, "Highlight selected robot on");
		} else {
			haloToggle = GUI.Toggle (haloToggleRect, haloToggle, "Highlight selected robot off");
		}
		
		
		if (localToggle) {
			localToggle = GUI.Toggle (localToggleRect, localToggle, "Control: User");
		} else {
			localToggle = GUI.Toggle (localToggleRect, localToggle, "Control: Autonomous/Sim");
		}

		//update each robot in our simulation environment with new values for the preferences
		for (int i = 0; i < robots.Count; i++) {
			if (mainCode.robots [i].Type == RobotType.Roomba || mainCode.robots [i].Type == RobotType.Create) {
				iRobotConsumerRobot script = (iRobotConsumerRobot)robots [i].GetComponent (typeof(iRobotConsumerRobot));
				script.updateSettings (soundToggle, laserToggle, sonarToggle, irToggle, haloToggle, localToggle);
			} else if (mainCode.robots [i].Type == RobotType.PackBot) {
				PackBotControl script = (PackBotControl)robots [i].GetComponent (typeof(PackBotControl));
				// PackBot takes no sound or sonar setting, and TrackBot below also takes no laser
				// setting.
				script.updateSettings (localToggle, laserToggle, irToggle, haloToggle);
			} else {
				TrackBotControl script = (TrackBotControl)robots [i].GetComponent (typeof(TrackBotControl));
				script.updateSettings (localToggle, irToggle, haloToggle);
			}
		}

		//when we click close, close the window
		if (GUI.Button (windowButtonRect, "Close")) {
			showPreferences = false;
		}
	}
	
	//Displays on Updated GUI when there is a problem with the code executing on one or more robots
	private void errorWindowDisplay (int windowID)
	{
		GUI.Label (windowLabelRect, errorMessage);
		if (GUI.Button (windowButtonRect, "Close")) {
			displayError = false;
		}
	}
	
	//find our robot's visual display
	private void setVisualDisplay ()
	{
		//store our robot's type as string temporarily
		string temp = currentRobotCode.type + "HUD";
		//upper-case the first letter of the type
		temp = temp.Substring (0, 1).ToUpper () + temp.Substring (1, temp.Length - 1);
		//find the game object in the scene hierarchy
		GameObject obj = GameObject.Find (temp);
		//find the attached script component
		visualDisplay = (VisualDisplay)obj.GetComponent (typeof(VisualDisplay));
	}
}
