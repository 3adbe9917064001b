/*
 * Cycles this object's texture through the maps array each time the on-screen button is pressed,
 * while the global GUI flag is on.
 */
using UnityEngine;

public class LineTracking : MonoBehaviour
{
	
	private Rect mapButtonRect;
	private int currentMap;
	
	private Texture2D[] maps;
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	void OnGUI()
	{
		if (MainUnity.displayGui) {
			if (GUI.Button(mapButtonRect, "Change Line Map")) {
			currentMap += 1;
			if (currentMap >= maps.Length) {
				currentMap = 0;
			}
			renderer.material.mainTexture = maps[currentMap];
		
			}
		}
		
	}
}
