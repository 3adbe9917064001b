/*
 * Loads scene index 1 once a second of frame time has passed.
 */
using UnityEngine;
using Selnovia;

public class SplashScreen : MonoBehaviour {

	private float timer;
			
	void Start () {
	}
	
	void Update () {
		timer += Time.deltaTime;


		if(timer >= 1){
			Application.LoadLevel(1);}
	}
}
