using UnityEngine;
using Selnovia;

public class SecondLaserCreate : MonoBehaviour {
	
	void Awake(){
		
        // Kept across level loads so it can be reparented in each new level.
        DontDestroyOnLoad(this);
		
	}

	
	void OnLevelWasLoaded(int level) {
		
		//set the parent of the sensor to be 3dobject+"FrontLaser" + position
		GameObject placeHolder = GameObject.Find("LaserPlaceHolder");
		
		// Parenting to the placeholder makes the laser follow that object's transforms.
		this.transform.parent = placeHolder.transform;
	}
}
