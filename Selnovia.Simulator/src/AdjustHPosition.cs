using UnityEngine;

public class AdjustHPosition : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
		// Layout targets an 800-pixel width; on a 1024-wide screen the inset moves right by 224,
		// once at start.
		float offsetX = Screen.width - 800;
		
		Rect newInset = guiTexture.pixelInset;
		
		newInset.x += offsetX;
		
		guiTexture.pixelInset = newInset;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
