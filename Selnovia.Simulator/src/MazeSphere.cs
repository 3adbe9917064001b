using UnityEngine;

public class MazeSphere : MonoBehaviour
{
	public float rotSpeed = 140f;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Scaling by deltaTime makes rotSpeed degrees per second about Y, independent of frame
		// rate, e.g. 140 degrees each second.
		var rotY = rotSpeed * Time.deltaTime;
		transform.Rotate (0.0f, rotY, 0.0f);
	}
}
