/*
 * Shows a track robot's IR, cliff and navigation readings on HUD elements assigned in the
 * inspector. Other code writes the public bool arrays. While MainUnity.displayGui is on, Update
 * copies each value onto the matching element, and otherwise it hides the whole HUD.
 */
using UnityEngine;

public class VisualDisplay_trackBot : MonoBehaviour 
{	
	public GameObject[] irHud;
	public GameObject[] cliffHud;
	public GameObject[] navHud;
	
	public bool[] cliffDisplayValues = new bool[4];
	public bool[] navDisplayValues = new bool[4];
	public bool[] irDisplayValues = new bool[8];

	private GameObject hud;
	private GameObject blackBG;

	void Start() {
		hud = GameObject.Find("TrackBotHUD");
		blackBG = GameObject.Find("TrackBotHUD/Black");

		setSensorsInvisible();
	}


	// Update is called once per frame
	void Update() {
		updateHUD();
	}


	private void setSensorsInvisible() {
		for (int i=0; i<irDisplayValues.Length; i++)
			irDisplayValues[i] = false;
		
		for (int c=0; c<cliffDisplayValues.Length; c++)
			cliffDisplayValues[c] = false;
		
		for (int n=0; n<navDisplayValues.Length; n++)
			navDisplayValues[n] = false;
	}

	private void updateHUD(){
		if (MainUnity.displayGui) {
			hud.active = true;
			blackBG.active = true;
			
			// The loops run over the value arrays' lengths, so each HUD array needs at least as
			// many elements (8, 4 and 4 by default) or indexing throws.
			for (int i=0; i<irDisplayValues.Length; i++) {
				if (irDisplayValues[i])
					irHud[i].active = true;
				else
					irHud[i].active = false;
			}
			
			for (int c=0; c<cliffDisplayValues.Length; c++) {
				if (cliffDisplayValues[c])
					cliffHud[c].active = true;
				else
					cliffHud[c].active = false;
			}
			
			for (int n=0; n<navDisplayValues.Length; n++) {
				if (navDisplayValues[n])
					navHud[n].active = true;
				else
					navHud[n].active = false;
			}
		} else {
			// Children are switched off only on the frame the HUD goes from shown to hidden. Later
			// frames skip the loops because hud.active is already false.
			if (hud.active) {
				for (int i=0; i<irDisplayValues.Length; i++)
					irHud[i].active = false;
				for (int c=0; c<cliffDisplayValues.Length; c++)
					cliffHud[c].active = false;
				for (int n=0; n<navDisplayValues.Length; n++)
					navHud[n].active = false;
			}
			hud.active = false;
			blackBG.active = false;
		}
	}
}
