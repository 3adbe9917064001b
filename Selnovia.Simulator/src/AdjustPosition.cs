using UnityEngine;

public class AdjustPosition : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
		// Layout targets a 600-pixel height; at 768 the inset rises by 168, keeping its distance
		// from the top.
		float offsetY = Screen.height - 600;
		
		Rect newInset = guiTexture.pixelInset;
		
		newInset.y += offsetY; // remove this line for bottom alignment
		
		guiTexture.pixelInset = newInset;
	}
}
