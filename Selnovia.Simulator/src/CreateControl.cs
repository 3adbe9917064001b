/*
 * Sets up a Create robot by taking its display from the CreateHUD object before base Awake, then
 * sets two LEDs.
 */
using UnityEngine;

using System.Runtime;


using Selnovia.Devices.Robots;

public class CreateControl : iRobotConsumerRobot {

	void Awake() {
		GameObject hud = GameObject.Find("CreateHUD");
		visualDisplay = (VisualDisplay) hud.GetComponent(typeof(VisualDisplay_create));
		base.Awake();
		numLEDs = 2;
	}

}
