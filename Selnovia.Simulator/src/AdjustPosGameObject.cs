/*
 * Scales the object's starting x by screen width over 800, so a 1600-pixel screen doubles x.
 */
using UnityEngine;

public class AdjustPosGameObject : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Vector3 _newPos = transform.position;
		_newPos.x = transform.position.x * Screen.width/800;
		_newPos.y = transform.position.y;
		_newPos.z = transform.position.z;
		transform.position = _newPos;
	}
}
