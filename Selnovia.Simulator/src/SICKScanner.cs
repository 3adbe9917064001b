using UnityEngine;
using System.Collections;
using Selnovia;

public class SICKScanner : MonoBehaviour {

    public float arcAngle = 180.0f;    // from -(arcAngle/2) to (arcAngle/2) relative showFOV
    public int numLines = 181;         // number of Raycast deltaTheta lines to show
    public float maxDist = 0.01f;      // the width of each individual line - was 0.1
    public int scansPerSec = 4;        // not scalable below 4 because the LRF scans at 4 Hz	
	public float maxRange = 3.0f;		//was 2.2
	public bool displayLaser;

	private float[] ranges;
	private float timer = 0.0f;

	private LineRenderer[] lr;
	
	private float lineThicknessStart = 0.02f; 
	private float lineThicknessEnd = 0.06f;
	
	void Start () {
		// Rays go from 0 to numLines inclusive, so 181 lines need 182 entries.
		int arrLen = numLines + 1;
		
		//extra lines to display
		lr = new LineRenderer[arrLen];
		
		//from the SICK LRF script
        timer = 0.0f;
		// Entry 0 uses this object's own LineRenderer. The rest are copies of SecondVisualLaser.
		lr[0] = (LineRenderer) this.GetComponent("LineRenderer");
		lr[0].SetWidth(lineThicknessStart, lineThicknessEnd);
		
		//copy the prefab and create new copies.  these are children of the LRF
		//so any transforms that apply to its parent apply here
		GameObject tempLaserObject = GameObject.Find("SecondVisualLaser");
		for (int i = 1; i < arrLen; i ++) {
			GameObject tempObject = (GameObject) Instantiate(tempLaserObject, tempLaserObject.transform.position, tempLaserObject.transform.rotation);
			
			lr[i] = (LineRenderer) tempObject.GetComponent("LineRenderer");
			lr[i].SetWidth(lineThicknessStart, lineThicknessEnd);
		}
	}
	
	void OnLevelWasLoaded(int level) {
    }
	
	void Update () {
		
		timer += Time.deltaTime;
		
		//use update instead of fixed update; the visual lags a bit if we need to
		//update the Xbot in fixedUpdate.
			StartCoroutine("DoScan");
	}
	
	
	void LateUpdate() {
	}
	
	public float[] getData() {
		return ranges;
	}
	
	
	/// <summary>
	/// Does the scan. Started in Update.
	/// </summary>
	IEnumerator DoScan() {

        // Reallocated only when numLines has grown. Otherwise the same array is reused, so getData
        // returns a reference that is overwritten by each scan.
        if (ranges == null || ranges.Length < numLines + 1) {
            ranges = new float[numLines + 1];
        }

        // With 180 and 181 the step is 0.01736.
        float angleStep = Mathf.Deg2Rad * arcAngle / numLines;

        Vector3 p0;
        RaycastHit hit;
        Ray rayD;

        for (int i = 0; i <= numLines; i++) {

			hit = new RaycastHit();
            
			//transform.rotation determines the direction.  this is a quaternion
			//this aligns the six rays based on the current sensor's angle.  test by rotating
			//the sensor with i = 0 ... should point to the right
            Quaternion rayRotate =  transform.rotation * 
                                    Quaternion.Euler(0f, (180.0f*Mathf.Deg2Rad - angleStep*i) * Mathf.Rad2Deg, 0f);
			
            Vector3 rayDir = rayRotate * Vector3.forward;
			
			//the new ray
            rayD = new Ray(transform.position, rayDir);

            //cast an actual ray
			if(Physics.Raycast(rayD, out hit, maxRange)){
					ranges[i] = hit.distance;
			}
			else {
				// -1 marks no hit within maxRange, as distinct from a real distance.
				ranges[i] = -1;
			}
		}

        if (displayLaser) {
		
            for (int i = 0; i <= numLines; i++) {

                Quaternion rayRotate =  transform.rotation * 
                                    Quaternion.Euler(0f, (180.0f*Mathf.Deg2Rad - angleStep*i) * Mathf.Rad2Deg, 0f);
                Vector3 rayDir = rayRotate * Vector3.forward;
                rayD = new Ray(transform.position, rayDir);
                //cast an actual ray
                    if(Physics.Raycast(rayD, out hit, maxRange)){
                    p0 = this.transform.position;
                    
                        lr[i].SetPosition(0, p0);
                        lr[i].SetPosition(1, hit.point);
                    }
                    else {
                        p0 = this.transform.position;
                        
                        Vector3 noHitDir = rayDir;
                        
                        // Only x and z are stretched, so a missed ray is drawn 10 times longer on
                        // the ground plane.
                        noHitDir.x *= 10;
                        noHitDir.z *= 10;
                        
                        Vector3 noHitPos = this.transform.position + noHitDir;
                        
                        lr[i].SetPosition(0, this.transform.position);
                        lr[i].SetPosition(1, noHitPos);
                    }
                }
        } 

    yield return null;
	}
}
