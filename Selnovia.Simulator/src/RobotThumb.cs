using UnityEngine;

public class RobotThumb : MonoBehaviour {
	
	//templates to instantiate
	public GameObject shellTemplate;
	public GameObject dragTemplate;
	
	//orthogonal camera reference
	private GameObject orthoCam;
	
	//dragging object
	private GameObject dragObject;
	
	//tells the asssemblyscript which robot type we are
	public RobotType robotType;
	
	private MainAssembly mainCode;
	
	//config script placeholder - used for errors
	private GameObject configPH;
	private ConfigScript config;
	
	private bool ok;
	
    // Use this for initialization
    void Start () {
		orthoCam = GameObject.Find("TopOrtho");
		
		//this allows us to access the c# variables in this gameobject
		GameObject placeHolder = GameObject.Find("MainAssemblyScriptPlaceholder");
		
		mainCode = (MainAssembly) placeHolder.GetComponent(typeof(MainAssembly));
		
		configPH = GameObject.Find("ConfigScriptPlaceholder");
		config = (ConfigScript) configPH.GetComponent(typeof(ConfigScript));
		ok = false;
    }
	
    // Update is called once per frame
	void Update() {
	}
	
	void OnMouseDown () {
		// A refused press must not leave the last accepted one's flag for the release.
		ok = false;

		//check if this pack is allowed to be placed.  if so, do the click + hitscan
		long collisionStatus = mainCode.collisionObject.getCollisionStatus();
		// Only collision status 1 to 13 can restrict placement. Outside that range every robot is
		// allowed.
		if (collisionStatus >= 1 && collisionStatus <= 13) {
			bool limited;
			switch(collisionStatus) {
				case 1:
				case 2:
				case 3:
				case 4:
				case 6:
				case 7:
				case 8:
				case 10:
				case 13:
					limited = true;
					break;
				default:
					limited = false;
					break;
			}
			
			// In the limited states only a Roomba may be placed, and only while no robot exists
			// yet.
			if (limited && robotType != RobotType.Roomba) {
				//show errors pops a GUI box over the screen until you hit okay
				config.showError("This robot is not available in the demo version of the software. A limited simulated Roomba is available for evaluation. Activate this copy for full featured robots and environments.");
				return;
			}
			if (limited && mainCode.robots.Count > 0) {
				config.showError("The number of simulated robots is limited to one in the demo version of the software.  Activate this copy for multiple robots as well as full featured robots and environments.");
				return;
			}
		}
		
		//the mouse was clicked once is over an icon
		ok = true;
		//put the visual copy in the scene to select it
		Ray topDownRay = orthoCam.camera.ScreenPointToRay(Input.mousePosition);
		// The drag copy is placed 20 units along the top camera ray. The final robot uses 13 (see
		// OnMouseUp).
		Vector3 pos = topDownRay.GetPoint(20);
		dragObject = (GameObject) Instantiate(dragTemplate, pos, dragTemplate.transform.rotation);
		
		//change the transparent object to transparent in GUI code.  we cannot do it at runtime
		//due to some odd behavior
		Shader currentShader = Shader.Find("Transparent/Diffuse");
		dragObject.renderer.material.shader = currentShader;
		
		if (robotType == RobotType.Create) {
			//the create requires a new texture since the originals are solid colored textures
			Texture2D colorTex = (Texture2D) Resources.Load("Create/Textures/CreateMap_Trans");
			dragObject.renderer.material.mainTexture = colorTex;
		}
	}
	
	void OnMouseUp () {
		
		// The drag copy is removed on every release, even a rejected one.
		Destroy(dragObject);
		
		if (!ok) {
			return;
		}
		
		//check bounds - create prefab here
		Ray topDownRay = orthoCam.camera.ScreenPointToRay(Input.mousePosition);
		Vector3 pos = topDownRay.GetPoint(13);
		
		//if within assembly bounds, we are togod
		if (mainCode.withinAssemblyBounds(pos.x, pos.z)) {
			GameObject shell = (GameObject) Instantiate(shellTemplate, pos, Quaternion.identity);
			// New robots are turned 270 degrees about y.
			Vector3 turnAround = new Vector3(0, 270, 0);
			shell.transform.Rotate(turnAround);
			
			RobotShell shellCode = (RobotShell) shell.GetComponent(typeof(RobotShell));
			shellCode.robotType = robotType;
			// The default name is the type plus the current robot count. For example, with 2
			// robots already present a Roomba gets "Roomba2".
			shellCode.robotName = robotType.ToString() + mainCode.robots.Count;
			
			mainCode.addRobot(shell, robotType);
		}
	}
	
}
