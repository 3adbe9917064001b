/*
 * Holds a robot collider reference; Start and Update do nothing.
 */
using UnityEngine;

public class PackBotWheel : MonoBehaviour 
{
	public GameObject robotColliderObj;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
