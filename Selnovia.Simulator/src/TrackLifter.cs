using UnityEngine;

/// <summary>
/// Has no behaviour: every method is empty.
/// </summary>
public class TrackLifter : MonoBehaviour {
	
	public GameObject thisWheel;
	
	void Start () {
	
	}
	
	void Update () {
		
	}
	
	void OnCollisionEnter(Collision col){
		
	}
}
