using UnityEngine;

/// <summary>
/// Light flicker: switches the light between two intensity levels at random.
/// </summary>
public class LightFlicker : MonoBehaviour
{
	
	bool lightState;
	
	// Use this for initialization
	void Start()
	{
		lightState = true;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (lightState) {
			light.intensity = 1.4f;
		} else {
			light.intensity = 1.2f;
		}
		
		// There is a 15% chance each frame that the light changes state, so the rate of flicker
		// depends on the frame rate.
		if (Random.Range(0, 100) < 15) {
			toggleLight();
		}
		
	}
	
	void toggleLight()
	{
		if (lightState) {
			lightState = false;
		} else {
			lightState = true;
		}
	}
}
