using UnityEngine;

[ExecuteInEditMode]
public class UpdateCubeMap : MonoBehaviour {
	public Cubemap cubemap;
	public Camera cam;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {	
		// Mask 63 sets all six face bits, so every face is re-rendered each frame, in the editor
		// too.
		cam.RenderToCubemap (cubemap, 63);
	}
}
