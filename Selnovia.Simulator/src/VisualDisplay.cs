/*
 * Holds sensor flags that robot controllers can set and turns them into HUD visibility. The base
 * class only stores bump, cliff, wheel-drop and LED flag arrays plus a wall flag.
 * VisualDisplay_create finds its HUD objects by path under CreateHUD at start and clears every
 * flag. Each frame it shows a HUD element only when that element's flag is set and the global
 * MainUnity.displayGui switch is on. VisualDisplay_packBot applies the switch to only its HUD root
 * and black background.
 */
using UnityEngine;
using Selnovia;

public class VisualDisplay : MonoBehaviour {
	public bool wallSensor;
	/// <summary>
	/// Array sizes fix the indices updateHUD reads: two bumpers, four cliffs and three wheel drops,
	/// while only LED 0 and 1 of the four are drawn.
	/// </summary>
	public bool[] bumpSensor = new bool[2];
	public bool[] cliffSensor = new bool[4];
	public bool[] wheelDrop = new bool[3];
	public bool[] LED = new bool[4];
}

public class VisualDisplay_create : VisualDisplay {
	public bool cleanSystem;

	private GameObject hud, blackBG;
	private GameObject bumpLeft, bumpRight;
	private GameObject cliffLeft, cliffFrLeft, cliffFrRight, cliffRight;
	private GameObject light0, light1;
	private GameObject wheelLeft, wheelCaster, wheelRight;
	private GameObject wall;
	private GameObject brush;

	void Start () {
		// GameObject.Find skips inactive objects, so these must be active when Start runs;
		// updateHUD uses each one without a null check.
		hud        = GameObject.Find ("CreateHUD");
		blackBG    = GameObject.Find ("CreateHUD/Black");
		bumpLeft   = GameObject.Find ("CreateHUD/HUD_bumpLeft");
		bumpRight  = GameObject.Find ("CreateHUD/HUD_bumpRight");
		cliffLeft  = GameObject.Find ("CreateHUD/HUD_cliffLeft");
		cliffFrLeft= GameObject.Find ("CreateHUD/HUD_cliffFrLeft");
		cliffFrRight=GameObject.Find ("CreateHUD/HUD_cliffFrRight");
		cliffRight = GameObject.Find ("CreateHUD/HUD_cliffRight");
		light0     = GameObject.Find ("CreateHUD/HUD_light0");
		light1     = GameObject.Find ("CreateHUD/HUD_light1");
		wheelLeft  = GameObject.Find ("CreateHUD/HUD_wheelLeft");
		wheelCaster= GameObject.Find ("CreateHUD/HUD_wheelCaster");
		wheelRight = GameObject.Find ("CreateHUD/HUD_wheelRight");
		wall       = GameObject.Find ("CreateHUD/HUD_wall");

		//Make the game objects invisible
		setSensorsInvisible();
	}
	
	void Update () {
		updateHUD();
	}
	
	//Set the sensor states on this display
	void setSensorsInvisible() {
		for(int i=0;i<bumpSensor.Length;i++) {
			bumpSensor[i] = false;
		}
		
		for(int i=0;i<cliffSensor.Length;i++) {
			cliffSensor[i] = false;
		}
		
		for(int i=0;i<LED.Length;i++) {
			LED[i] = false;
		}
		
		for(int i=0;i<wheelDrop.Length;i++) {
			wheelDrop[i] = false;
		}
		
		wallSensor = false;
		cleanSystem = false;
	}
	
	//Update game object visibility
	void updateHUD() {
		// The global switch hides the whole HUD and also gates every element below.
		if(MainUnity.displayGui){
			hud.active = true;
			blackBG.active = true;
		}else{
			hud.active = false;
			blackBG.active = false;
		}

		//Bumper sensors
		if(bumpSensor[0] && MainUnity.displayGui){
			bumpLeft.active = true;
		}else{
			bumpLeft.active = false;
		}
		
		if(bumpSensor[1] && MainUnity.displayGui){
			bumpRight.active = true;
		}else{
			bumpRight.active = false;
		}
		
		//Cliff sensors
		if(cliffSensor[0] && MainUnity.displayGui){
			cliffLeft.active = true;
		}else{
			cliffLeft.active = false;
		}
		
		if(cliffSensor[1] && MainUnity.displayGui){
			cliffFrLeft.active = true;
		}else{
			cliffFrLeft.active = false;
		}
		
		if(cliffSensor[2] && MainUnity.displayGui){
			cliffFrRight.active = true;
		}else{
			cliffFrRight.active = false;
		}
		
		if(cliffSensor[3] && MainUnity.displayGui){
			cliffRight.active = true;
		}else{
			cliffRight.active = false;
		}

		//LEDs
		if(LED[0] && MainUnity.displayGui){
			light0.active = true;
		}else{
			light0.active = false;
		}
		
		if(LED[1] && MainUnity.displayGui){
			light1.active = true;
		}else{
			light1.active = false;
		}


		//Wheeldrops
		if(wheelDrop[0] && MainUnity.displayGui){
			wheelCaster.active = true;
		}else{
			wheelCaster.active = false;
		}
		
		if(wheelDrop[1] && MainUnity.displayGui){
			wheelLeft.active = true;
		}else{
			wheelLeft.active = false;
		}
		
		if(wheelDrop[2] && MainUnity.displayGui){
			wheelRight.active = true;
		}else{
			wheelRight.active = false;
		}
		
		//Wall sensor
		if(wallSensor && MainUnity.displayGui){
			wall.active = true;
		}else{
			wall.active = false;
		}
	}
}

public class VisualDisplay_packBot : VisualDisplay {
	public bool cleanSystem;
	
	private GameObject hud;
	private GameObject blackBG;
	
	void Start () {
		hud        = GameObject.Find ("PackBotHUD");
		blackBG    = GameObject.Find ("PackBotHUD/Black");
		//Make the game objects invisible
		setSensorsInvisible();

	}
	
	void Update () {
		updateHUD();
	}

	//Set the sensor states on this display
	void setSensorsInvisible() {

	}
	
	//Update game object visibility
	void updateHUD() {
		// Only the HUD root and background follow the switch; this class draws no per-sensor
		// elements.
		if(MainUnity.displayGui){
			hud.active = true;
			blackBG.active = true;
		}else{
			hud.active = false;
			blackBG.active = false;
		}

}
}
