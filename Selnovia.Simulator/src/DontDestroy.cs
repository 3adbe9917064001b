/*
 * Keeps this component's object alive across scene loads.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

	void Awake () 
	{
		GameObject.DontDestroyOnLoad( this );
	}
}
