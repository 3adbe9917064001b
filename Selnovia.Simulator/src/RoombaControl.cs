using UnityEngine;

//roomba script for the GUI robot
public class RoombaControl : iRobotConsumerRobot {
	
	private GameObject brush;
	
	private int numSimCleanSystem;
	
	new void Awake () {
		GameObject hud = GameObject.Find("RoombaHUD");
		visualDisplay = (VisualDisplay) hud.GetComponent(typeof(VisualDisplay_roomba));
		//start up the base class
		base.Awake();
		
		// Set after base.Awake so the base class value is overridden.
		numLEDs = 4;
    }
	
    new void Start() {
		 brush = GameObject.Find(this.name + "/Brush");
		
		base.Start();
    }
	
	public override void StartRobot() {
		base.StartRobot();
		
		// The count is read once at start, and Update only indexes system 0 when it is above zero.
		numSimCleanSystem = simBot.CleanSystemCount();
	}
	
    new void Update() {

		if (robotStarted) {
			
			//this flag will block the update from copying data in when we are sending it out before it is ready to display
			if (doUpdate && numSimCleanSystem > 0) {
				// dataInProgress is held while the brush state is copied, so the display doesn't
				// read half-updated data.
				dataInProgress = true;
				activateBrush(simBot.GetCleanSystem(0));
				
				dataInProgress = false;
			}
			
		}
		
		base.Update();
	}
	
	private void activateBrush(bool state) {
		
		if (brush == null) {
			return;
		}
		
		brush.active = state;
		
		// Only the robot the HUD is showing updates its clean-system indicator.
		if (isCurrent) {
			((VisualDisplay_roomba)visualDisplay).cleanSystem = state;
		}
	}
}
