using UnityEngine;
using System.Threading;

public class Throttle : MonoBehaviour {
	
	private float goalFPS;
	private float millisecondsToWait;
	
	// Use this for initialization
	void Start () {
		goalFPS = 40;
		millisecondsToWait = 0;
	}

	// Update is called once per frame
	void Update () {
		// A positive value means the frame ran faster than the 40 FPS goal (25 ms per frame).
		float toThrottle = (1/goalFPS) - Time.deltaTime;
		
		// The wait moves by one millisecond per frame rather than jumping, which keeps the frame
		// rate from swinging.
		if(toThrottle > 0)
			millisecondsToWait++;
		else
			millisecondsToWait--;
		// The clamp holds the sleep between 0 and 25 ms. It sleeps on the main thread, so it
		// stalls the whole frame.
		System.Threading.Thread.Sleep((int)Mathf.Clamp(millisecondsToWait,0,(1/goalFPS)*1000));
	}
}
