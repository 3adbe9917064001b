/*
 * Each frame, turns this camera rig about its vertical axis from the CameraHorizontal input, then
 * moves both the rig and the FollowCamera object over the current robot in x and z while each
 * keeps its own height.
 */
using UnityEngine;

public class MainCameraControl : MonoBehaviour
{
	
	double speed;
	double tiltAngle;
	public GameObject modelObject;
	
	GameObject followCamera;
	
	
	// Use this for initialization
	void Start()
	{
		speed = 5.0;
		tiltAngle = 5.0;
		
		
		followCamera = GameObject.Find("FollowCamera");
	}
	
	// Update is called once per frame
	void Update()
	{
		
		// Read again every frame, so choosing another robot moves both cameras on the next frame.
		modelObject = MainUnity.gCurrentRobot;
		
		//get the strength from the user for left and right
		float horizontal = -Input.GetAxis ("CameraHorizontal") 
			* (float)(tiltAngle * Time.deltaTime * speed);
		
		// At full axis this turns the rig 5 × 5 = 25 degrees per second, in the direction opposite
		// to the input's sign.
		transform.Rotate(0, horizontal, 0);
		
		Vector3 cameraPosition = this.transform.position;
		
		{
			
		
		cameraPosition = new Vector3(
				modelObject.transform.position.x,
				this.transform.position.y,
				modelObject.transform.position.z);
		 
		
		transform.position = 
			cameraPosition;
		
		}
		
		
		{
			
			cameraPosition = new Vector3 (modelObject.transform.position.x,
			                              followCamera.transform.position.y,
			                              modelObject.transform.position.z);
			
			followCamera.transform.position =
				cameraPosition;
			
		}
		
		
		
		
		
	}
}
