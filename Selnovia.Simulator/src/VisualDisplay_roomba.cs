/*
 * Mirrors a Roomba's bump, cliff, LED, wheel-drop, wall and brush states onto a HUD. Start looks
 * up the HUD objects under RoombaHUD and clears every flag. Each frame, updateHUD shows an element
 * only when its flag is true and MainUnity.displayGui is on, and other code sets the flags between
 * frames.
 */
using UnityEngine;

public class VisualDisplay_roomba : VisualDisplay 
{
	/// <summary>
	/// Drives the brush element. Start clears it, so a value set before Start is lost.
	/// </summary>
	public bool cleanSystem;
	
	private GameObject hud;
	private GameObject blackBG;

	private GameObject bumpLeft;
	private GameObject bumpRight;
	
	private GameObject cliffLeft;
	private GameObject cliffFrLeft;
	private GameObject cliffFrRight;
	private GameObject cliffRight;
	
	private GameObject lightSpot;
	private GameObject lightClean;
	private GameObject lightMax;
	private GameObject lightDirt;

	private GameObject wheelLeft;
	private GameObject wheelCaster;
	private GameObject wheelRight;

	private GameObject wall;
	private GameObject brush;


	void Start() {
		// updateHUD dereferences every one of these fields each frame. GameObject.Find returns
		// null for a missing or inactive object, so all of them must exist and be active when
		// Start runs.
		hud = GameObject.Find("RoombaHUD");
		blackBG = GameObject.Find("RoombaHUD/Black");
		
		bumpLeft = GameObject.Find("RoombaHUD/HUD_bumpLeft");
		bumpRight = GameObject.Find("RoombaHUD/HUD_bumpRight");
		
		cliffLeft = GameObject.Find("RoombaHUD/HUD_cliffLeft");
		cliffFrLeft = GameObject.Find("RoombaHUD/HUD_cliffFrLeft");
		cliffFrRight = GameObject.Find("RoombaHUD/HUD_cliffFrRight");
		cliffRight = GameObject.Find("RoombaHUD/HUD_cliffRight");
		
		lightSpot = GameObject.Find("RoombaHUD/HUD_lightSpot");
		lightClean = GameObject.Find("RoombaHUD/HUD_lightClean");
		lightMax = GameObject.Find("RoombaHUD/HUD_lightMax");
		lightDirt = GameObject.Find("RoombaHUD/HUD_lightDirt");

		wheelLeft = GameObject.Find("RoombaHUD/HUD_wheelLeft");
		wheelCaster = GameObject.Find("RoombaHUD/HUD_wheelCaster");
		wheelRight = GameObject.Find("RoombaHUD/HUD_wheelRight");
		
		wall = GameObject.Find("RoombaHUD/HUD_wall");
		brush = GameObject.Find("RoombaHUD/HUD_brush");

		// This only clears the flags. The elements themselves get hidden on the first updateHUD
		// call.
		setSensorsInvisible();
	}

	// Update is called once per frame
	void Update() {
		updateHUD();
	}
	
	private void setSensorsInvisible() {
		for (int b=0; b<bumpSensor.Length; b++)
			bumpSensor[b] = false;
		for (int c=0; c<cliffSensor.Length; c++)
			cliffSensor[c] = false;
		for (int l=0; l<LED.Length; l++)
			LED[l] = false;
		for (int w=0; w<wheelDrop.Length; w++)
			wheelDrop[w] = false;
		wallSensor = false;
		cleanSystem = false;
	}

	/// <summary>
	/// Each element is recomputed every frame as its flag AND displayGui. Turning displayGui off
	/// hides everything in that frame, and turning it back on restores exactly the current flags.
	/// </summary>
	private void updateHUD(){
		if (MainUnity.displayGui) {
			hud.active = true;
			blackBG.active = true;
		} else {
			hud.active = false;
			blackBG.active = false;
		}
		
		// bumpSensor needs at least 2 elements, cliffSensor and LED at least 4, and wheelDrop at
		// least 3, or these reads throw.
		if (bumpSensor[0] && MainUnity.displayGui) {
			bumpLeft.active = true;
		} else {
			bumpLeft.active = false;
		}
		
		if (bumpSensor[1] && MainUnity.displayGui) {
			bumpRight.active = true;
		} else {
			bumpRight.active = false;
		}
		
		// Cliff indices run left to right: 0 is left, 1 front left, 2 front right and 3 right.
		if (cliffSensor[0] && MainUnity.displayGui) {
			cliffLeft.active = true;
		} else {
			cliffLeft.active = false;
		}
		
		if (cliffSensor[1] && MainUnity.displayGui) {
			cliffFrLeft.active = true;
		} else {
			cliffFrLeft.active = false;
		}
		
		if (cliffSensor[2] && MainUnity.displayGui) {
			cliffFrRight.active = true;
		} else {
			cliffFrRight.active = false;
		}
		
		if (cliffSensor[3] && MainUnity.displayGui) {
			cliffRight.active = true;
		} else {
			cliffRight.active = false;
		}
		
		if (LED[0] && MainUnity.displayGui) {
			lightSpot.active = true;
		} else {
			lightSpot.active = false;
		}
		
		if (LED[1] && MainUnity.displayGui) {
			lightClean.active = true;
		} else {
			lightClean.active = false;
		}
		
		if (LED[2] && MainUnity.displayGui) {
			lightMax.active = true;
		} else {
			lightMax.active = false;
		}
		
		if (LED[3] && MainUnity.displayGui) {
			lightDirt.active = true;
		} else {
			lightDirt.active = false;
		}
		
		// This order differs from the field order: 0 is the caster, 1 the left wheel and 2 the
		// right wheel.
		if (wheelDrop[0] && MainUnity.displayGui) {
			wheelCaster.active = true;
		} else {
			wheelCaster.active = false;
		}
		
		if (wheelDrop[1] && MainUnity.displayGui) {
			wheelLeft.active = true;
		} else {
			wheelLeft.active = false;
		}
		
		if (wheelDrop[2] && MainUnity.displayGui) {
			wheelRight.active = true;
		} else {
			wheelRight.active = false;
		}
		
		if (wallSensor && MainUnity.displayGui) {
			wall.active = true;
		} else {
			wall.active = false;
		}
		
		if (cleanSystem && MainUnity.displayGui) {
			brush.active = true;
		} else {
			brush.active = false;
		}
	}
}
