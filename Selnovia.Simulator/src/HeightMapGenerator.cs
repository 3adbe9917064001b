using UnityEngine;

public class HeightMapGenerator : MonoBehaviour {
	
	// Private variables
	private Texture2D heightMap;
	private Material material;
	private Vector3 size;
	private MeshFilter meshFilter;
	private float meshSize = 400;
	private int maxPixels = 255;
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/**
	 * Removes the current terrain mesh
	 * @param mapName
	 * 		Name of the png heightmap file
	 */
	void changeMap(string mapName)
	{	
		// Destroy is deferred to the end of the frame, so the mesh filter still exists for the
		// rest of this frame.
		Destroy (meshFilter);
	}
	
	/**
	 * Changes the texture on the terrain
	 * @param textureName
	 * 		Name of the png texture file
	 */
	void changeTexture(string textureName)
	{
		// material must already be assigned; a missing resource gives a null texture rather than
		// an exception.
		material.mainTexture = (Texture2D)Resources.Load(textureName);
		renderer.material = material;
	}
}
