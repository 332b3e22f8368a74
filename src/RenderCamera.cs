/*
 * Exposes a texture: the camera's render target at shader LOD 300, otherwise the child
 * "themeBackground" texture, with the camera disabled.
 */
using UnityEngine;

public class RenderCamera : MonoBehaviour {

	public Texture image;

	void Awake()
	{
		var camera = GetComponent<Camera>();

		if( Shader.globalMaximumLOD != 300)
		{
			camera.enabled = false;
			image = transform.Find("themeBackground").renderer.material.mainTexture;
		}
		else
			image = camera.targetTexture;


	}

}
