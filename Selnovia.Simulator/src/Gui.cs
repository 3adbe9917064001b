using UnityEngine;

public class Gui : MonoBehaviour {
	
	private GameObject mapGenerator;
	
	// Use this for initialization
	void Start () {
		// Found once by name; if no object has this name, the Load Map button throws on a null
		// reference.
		mapGenerator = GameObject.Find("HeightMapPlaceholder");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI()
	{
		// Loads the terrain model with heightmap
		Rect loadMapButton = new Rect(25, Screen.height - 125, 100, 50);
		if(GUI.Button(loadMapButton, "Load Map"))
		{
			// SendMessage calls generateMap on every component of that object.
			mapGenerator.SendMessage ("generateMap");
		}
		
		// Loads the level with the robot
		Rect loadLevelButton = new Rect(125, Screen.height - 125, 100, 50);
		if(GUI.Button(loadLevelButton, "Load Level"))
		{
			// Loads the scene at build index 1.
			Application.LoadLevel(1);
		}
	}
}
