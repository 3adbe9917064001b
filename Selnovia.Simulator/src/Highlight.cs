using UnityEngine;

public class Highlight : MonoBehaviour {
	void Start(){
		// Starts hidden along with all its children. Update only runs after something enables it
		// again.
		gameObject.SetActiveRecursively(false);
	}
	// Rotate the object around it's y-axis every frame
	void Update () {
		// Scaled by frame time: 140 degrees per second at any frame rate.
		float rotatePerFrame= 140f * Time.deltaTime;
		transform.Rotate(0,rotatePerFrame,0);
	}
}
