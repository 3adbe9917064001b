using UnityEngine;

public class Cameras : MonoBehaviour 
{	
	// cameras: 0 = 3d, 1 = ortho overview, 2 = fp camera, 3 = ship camera
	// Private
	private GameObject[] cameras;
	private string[] cameraLabels;
	private int currentCamera;
	private int numCameras = 4;
	private Rect labelRect;
	private GameObject cursor;
	private Texture2D inText;
	private Texture2D outText;
	
	// The scene's cameras by name (the first-person one is the current robot's, looked up when it is
	// chosen), the zoom cursor and its textures; the 3d camera shows first.
	void Start ()
	{
		cameras = new GameObject[numCameras];
		cameras[0] = GameObject.Find ("Main Camera");
		cameras[1] = GameObject.Find ("TopOrtho");
		cameras[3] = GameObject.Find ("FollowCamera");
		cameraLabels = new string[] { "3D", "Overview", "First Person", "Ship" };
		labelRect = new Rect (10, Screen.height - 60, 300, 50);
		cursor = GameObject.Find ("ZoomCursor");
		inText = (Texture2D)Resources.Load ("GUI/zoomCursor");
		outText = (Texture2D)Resources.Load ("GUI/zoomOutCursor");
		currentCamera = 0;
		cameras[0].camera.enabled = true;
		cameras[1].camera.enabled = false;
		cameras[3].camera.enabled = false;
	}
	
	// Called when the level has loaded
	void OnLevelWasLoaded (int level) 
	{
	}

	// Gui
	void OnGUI()
	{
		// While the GUI shows, gCurrentRobot must be set and currentCamera must index into
		// cameraLabels.
		if(MainUnity.displayGui)
		{
			string viewName = "Robot: " + MainUnity.gCurrentRobot.name + "\nView: " + cameraLabels[currentCamera];
			GUI.Label (labelRect, viewName);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Ortho zoom in
		if(Input.GetKey ("left ctrl") && currentCamera == 1)
		{
			// Transform cursor
			cursor.transform.position = new Vector3(Input.mousePosition.x/Screen.width, Input.mousePosition.y/Screen.height, 0.0f);
			// The cursor position above is in viewport units, 0 to 1 across the screen. Ctrl is
			// tested before Alt, so holding both zooms in.
			cursor.guiTexture.texture = inText;
			cursor.active = true;
			Screen.showCursor = false;
			
			// Center to selection
			if(Input.GetMouseButtonDown(0))
			{				
				zoomIn(cursor.transform.position);
			}
		}
		// Ortho zoom out
		else if(Input.GetKey ("left alt") && currentCamera == 1)
		{
			// Transform cursor
			cursor.transform.position = new Vector3(Input.mousePosition.x/Screen.width, Input.mousePosition.y/Screen.height, 0.0f);
			cursor.guiTexture.texture = outText;
			cursor.active = true;
			Screen.showCursor = false;
			
			// Center to selection
			if(Input.GetMouseButtonDown(0))
			{				
				// The ortho view still recenters on the mouse, because zoomOut reads the mouse
				// itself.
				zoomOut();
			}
		}
		// Mouse zoom in
		else if(Input.GetKey ("left ctrl") && (currentCamera == 0 || currentCamera == 3))
		{
			// Transform cursor
			cursor.transform.position = new Vector3(Input.mousePosition.x/Screen.width, Input.mousePosition.y/Screen.height, 0.0f);
			cursor.guiTexture.texture = inText;
			cursor.active = true;
			Screen.showCursor = false;
			
			// Center to selection
			if(Input.GetMouseButtonDown(0))
			{				
				zoomIn(cursor.transform.position);
			}
		}
		// Mouse zoom out
		else if(Input.GetKey ("left alt") && (currentCamera == 0 || currentCamera == 3))
		{
			// Transform cursor
			cursor.transform.position = new Vector3(Input.mousePosition.x/Screen.width, Input.mousePosition.y/Screen.height, 0.0f);
			cursor.guiTexture.texture = outText;
			cursor.active = true;
			Screen.showCursor = false;
			
			// Center to selection
			if(Input.GetMouseButtonDown(0))
			{				
				zoomOut();
			}
			
		}
		// Ctrl/Alt not pressed
		else
		{
			// Camera 2, or no modifier key, restores the system cursor.
			cursor.active = false;
			Screen.showCursor = true;
		}
		
		// Setting different camera
		if(Input.GetKeyDown ("1"))
		{
			enableCamera (0);	
		}
		else if(Input.GetKeyDown ("2"))
		{
			enableCamera (1);	
		}
		else if(Input.GetKeyDown ("3"))
		{
			// Looked up on every press because the current robot can change between presses.
			string cameraPath = MainUnity.gCurrentRobot.name + "/ModelCamera";
			cameras[2] = GameObject.Find(cameraPath);
			
			// Get FP camera for the 3 wheel robot
			if(cameras[2] == null)
			{
				cameraPath = MainUnity.gCurrentRobot.name + "/RoboticArmCam/ArmSegmentMiddle/ArmSegment_Camera/ModelCamera";	
				cameras[2] = GameObject.Find(cameraPath);
			}
			// If neither path exists for this robot, cameras[2] is null here and enabling it
			// throws.
			enableCamera (2);
		}
		else if(Input.GetKeyDown ("4"))
		{
			enableCamera (3);	
		}
	}
	
	/**
	 * Sets the model fpcamera
	 * Used by 3wheel reset
	 */
	public void updateFPCam()
	{
		// Disable the current model camera
		cameras[currentCamera].camera.enabled = false;
		
		// Set new fp camera
		string cameraPath = MainUnity.gCurrentRobot.name + "/ModelCamera";
		// The current camera is disabled before cameras[2] is replaced; otherwise, with the
		// first-person view active, the old camera would stay enabled beside the new one.
		cameras[2] = GameObject.Find(cameraPath);
		
		// Get FP camera for the 3 wheel robot
		if(cameras[2] == null)
		{
			cameraPath = MainUnity.gCurrentRobot.name + "/RoboticArmCam/ArmSegmentMiddle/ArmSegment_Camera/ModelCamera";	
			cameras[2] = GameObject.Find(cameraPath);
		}
		
		// When index 2 is current, this enables the newly found first-person camera.
		cameras[currentCamera].camera.enabled = true;
	}
	
	/**
	 * Enables the camera given the preset index
	 * @param cameraID
	 * 		The index of the camera in vector to enable
	 */
	private void enableCamera(int cameraID)
	{
		// Already active
		if(cameraID == currentCamera)
			return;
			
		// Enable specified camera
		cameras[cameraID].camera.enabled = true;
		// The early return above keeps a same-index call from disabling the camera it just
		// enabled.
		cameras[currentCamera].camera.enabled = false;
		currentCamera = cameraID;
	}
	
	/** Zooms in on the ortho camera
	 */
	private void zoomIn( Vector3 cursorPos )
	{
		// Ortho Zoom in
		if(currentCamera == 1)
		{
			// Only sizes above 0.5 shrink, so the size never reaches zero or below; zooming out
			// has no upper limit.
			if(cameras[1].camera.orthographicSize > 0.5f)
			{
				cameras[1].camera.orthographicSize -= 0.5f;
			}
			
			// Center camera to text selection
			centerOrtho();
		}
		// Zoom in for fps and model
		else
		{
			// Moves 0.2 units along the camera's own forward axis.
			cameras[currentCamera].transform.Translate(Vector3.forward*0.2f);
		}
	}
	
	/** Zooms out of the ortho camera
	 */
	private void zoomOut()
	{
		if(currentCamera == 1)
		{
			cameras[1].camera.orthographicSize += 0.5f;
			centerOrtho();
		}
		// Zoom out for fps and model
		else
		{
			cameras[currentCamera].transform.Translate(Vector3.forward*-0.2f);
		}
	}
	
	private void centerOrtho()
	{
		// Center on text
		Ray cameraRay = cameras[1].camera.ScreenPointToRay(Input.mousePosition);
		// For an orthographic camera this origin lies under the mouse on the near plane; taking
		// its x and z at the current height centres the view on that point.
		Vector3 cameraOrigin = cameraRay.GetPoint(0);
		Vector3 newCameraPos = new Vector3(cameraOrigin.x, cameras[1].transform.position.y, cameraOrigin.z);
		cameras[1].transform.position = newCameraPos;
	}
}
