using UnityEngine;

public class CodeBlockThumb : MonoBehaviour 
{
	public string codeType = "default";
	private string codeLabel = "";
	public float yPos;
	private GameObject orthoCam;
	private GameObject dragOrthoCam;	

	private GameObject dragObject; // The object being transported
	private GameObject dragLight; // The highlighting light
	public GameObject template; // The model code block
	
	// Drag and drop mouse control
	private bool ghostOver = false;
	bool shellSelected = false;
	bool trashSelected = false;
	private GameObject recipient;
	private MainAssembly mainCode;
	private ConfigScript config;
	
	// Create module text 
	Rect nameLabelRect;

	// After ConfigScript has set codeType and yPos: the cameras, the setup screen, and the label (the folder's name)
	void Start()
	{
		orthoCam = GameObject.Find("TopOrtho");
		dragOrthoCam = orthoCam;
		config = (ConfigScript) GameObject.Find("ConfigScriptPlaceholder").GetComponent(typeof(ConfigScript));
		codeLabel = System.IO.Path.GetFileName(codeType);
		nameLabelRect = new Rect(70, yPos, 140, 20);
	}

	// Highlights the shell or trashcan under the dragged block
	void Update()
	{
		if( ghostOver )
		{
			// trashSelected is cleared every frame, but shellSelected only on a miss, a
			// kinematic hit or the trashcan.
			trashSelected = false;
			// Layer mask 1 limits the ray to the Default layer, within 100 units of the drag
			// camera.
			RaycastHit hit = new RaycastHit();
			
			// Selected shell or trashcan, highlight shell or trashcan
			if( Physics.Raycast( dragOrthoCam.camera.ScreenPointToRay( Input.mousePosition), out hit, 100.0f, 1))
			{
				// Reject collisions with non-colliding objects or static objects (i.e. Scripting Boxes, beginning navy boxes)
				if (hit.rigidbody && !hit.rigidbody.isKinematic)
                {
                    dragLight.light.intensity = 1.0f;
                    recipient = hit.rigidbody.gameObject;
                    // Matched by exact name; any other non-kinematic body counts as a shell and
                    // must carry a RobotShell.
                    if (recipient.name == "TrashCollider")
					{
						trashSelected = true;
						shellSelected = false;
					}
					else
					{
						shellSelected = true;
					}
                }
                else
                {
                    dragLight.light.intensity = 0.3f;
                    shellSelected = false;
                }    
			}
			// Did not select trashcan or shell
			else
			{
				dragLight.light.intensity = 0.3f;
				shellSelected = false;
			}
		}
	}
	
	// Create module text
	void OnGUI()
	{
		GUI.Label( nameLabelRect, codeLabel );
	}

	// Creates a duplicate code block and sends it to the object the mouse is hovering over
	void OnMouseDown()
    {
        // Create clicked object
        Ray mouseRay = orthoCam.camera.ScreenPointToRay( Input.mousePosition );
        Vector3 mouseOrigin = mouseRay.GetPoint( 7.0f );
        // The light lookup below relies on the copy's instance name. Only one copy exists at a
        // time, since mouse-up destroys it.
        dragObject = (GameObject)Instantiate( template, mouseOrigin, template.transform.rotation);
		
		// Establish light reference
		dragLight = GameObject.Find(dragObject.name + "/draglight");
		
		// When dropped, ghostOver will be false
		ghostOver = true;
	}
	
	// Drop it like its hot
	void OnMouseUp()
	{
		// Remove object
		Destroy(dragObject);
		// Destroy is deferred to the end of the frame; clearing ghostOver stops Update from
		// changing the selection flags.
		ghostOver = false;
		
		// Hovered over the shell, add it to the list
		if(shellSelected)
		{
			// The shell flag is tested first, so if both flags are set the block goes to the
			// shell.
			RobotShell shell = (RobotShell)recipient.GetComponent( typeof( RobotShell ) );
			shell.setCode(codeType, codeLabel);
		}
		// Hovered over the trashcan, remove it from the list if it exists
		else if(trashSelected)
		{
			config.deleteSelectedBlock(codeType);
			trashSelected = false;
		}
	}

}
