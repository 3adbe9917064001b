using UnityEngine;
using Selnovia;

/// <summary>
/// Floor brightness sensor: casts short rays downward and keeps the darkest texel hit, as 0 (black)
/// to 255 (white), or -1 when nothing readable was hit.
/// </summary>
public class OpticalSensor : MonoBehaviour
{
	public int id = -1;
	CDouble sensorValue	= null;
	private Vector3 startPos;
	// Use this for initialization
	void Start ()
	{
		startPos = transform.localPosition;
		sensorValue = new CDouble ();
		sensorValue.Data = -1;
	}

	// Update is called once per frame
	void Update ()
	{
		emitRay ();
	}


	/// <summary>
	/// The sensor samples twice per frame, once in Update and once in LateUpdate, so the value
	/// reflects the latest poses.
	/// </summary>
	void LateUpdate ()
	{

		emitRay ();
	}

	void emitRay ()
	{
		try
		{
			// Restores the start position, since the previous sampling pass shifted the sensor
			// along local z.
			transform.localPosition = startPos;
			// -1 means no reading, and is kept if no ray hits a textured mesh.
			sensorValue.Data = -1;
			//do a ray trace with the sensor, 6 times, moving forward, collecting
			//the color and returning the smallest
			Vector3 fwd = transform.TransformDirection (Vector3.up) * -.03f;
			RaycastHit hit = new RaycastHit ();
			float deltadist = 0.001f;
			float tempDist = 0.0f;
			for (int i = 0; i < 6; i++)
			{
				if (Physics.Raycast (transform.position, fwd, out hit, .05f))
				{
					Renderer rend = hit.collider.renderer;
					MeshCollider meshCollider = (MeshCollider)hit.collider.GetComponent ("MeshCollider");
					// hit.textureCoord is only meaningful on a MeshCollider with a texture; any
					// missing piece ends the pass, keeping earlier samples from this pass.
					if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || rend.material.mainTexture == null || meshCollider == null)
					{
						return;
					}
				
					Texture2D tex = (Texture2D)rend.material.mainTexture;
				
					Vector2 pCoord = hit.textureCoord;
					
					// UV in 0..1 is scaled to pixel indices, e.g. u 0.5 on a 256-wide texture
					// reads column 128.
					pCoord.x *= tex.width;
					pCoord.y *= tex.height;
	
					CDouble rColor = (CDouble)(tex.GetPixel ((int)pCoord.x, (int)pCoord.y).grayscale * 255);
					//SENSOR VALUE DESCRIBES THE DARKEST COLOR READ BY THE SENSOR, CURRENTLY
					//THEY ARE COLLECTED AS 0 - 255, WHERE 0 IS BLACK AND 255 IS WHITE........
					if (sensorValue.Data == -1)
					{
						sensorValue.Data = (double)rColor;
					} else
					{
						// Both values are cast to byte for the comparison, so only the darker
						// reading replaces the stored one.
						if ((byte)rColor < (byte)sensorValue)
						{
							sensorValue.Data = (double)rColor;
						}
					}
				}
				// Each step offsets z by a growing amount (0, -0.001, -0.002, ...), so six samples
				// spread out cumulatively along the sensor's local z.
				Vector3 tempTrans = new Vector3 (this.transform.localPosition.x, this.transform.localPosition.y, this.transform.localPosition.z + tempDist);
				transform.localPosition = tempTrans;
				tempDist -= deltadist;
			}
		}
		catch (System.Exception e)
		{
			Debug.Log ("Run Exception: " + e.ToString ());
		}
	}

	public CDouble getStatus () {
		return sensorValue;
	}
}
