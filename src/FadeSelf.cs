/*
 * Fades this object's own material alpha: Fade(true) lowers it to 0 and then disables the
 * renderer, while Fade(false) enables the renderer and raises it to 1.
 */
using UnityEngine;
using System.Collections;

public class FadeSelf : MonoBehaviour
{
	private Material myMaterial;
	private Renderer myRenderer;

	private void Awake()
	{
		this.myRenderer = this.renderer;
		this.myMaterial = this.renderer.material;
	}
	
	public void Fade(bool onoff)
	{
		StartCoroutine(FadeStep(onoff));
	}

	private IEnumerator FadeStep(bool onoff)
	{
		if(onoff)
        {
            // Alpha steps by 0.1 per frame, so from 1 it takes about ten frames. The value is then
            // snapped to exactly 0 or 1 to remove any rounding left by the steps.
            while (this.myMaterial.GetColor("_Color").a >0)
			{
				Color temp = this.myMaterial.GetColor("_Color");
				temp.a -= 0.1f;
				this.myMaterial.SetColor("_Color", temp);

				yield return 0;
			}
			yield return 0;
			Color endColor = this.myMaterial.GetColor("_Color");
			endColor.a = 0;
			this.myMaterial.SetColor("_Color", endColor);
			myRenderer.enabled = false;
		}
        else
        {
            myRenderer.enabled = true;
			while (this.myMaterial.GetColor("_Color").a <1)
			{
				Color temp = this.myMaterial.GetColor("_Color");
				temp.a += 0.1f;
				this.myMaterial.SetColor("_Color", temp);

				yield return 0;
			}
			yield return 0;
			Color endColor = this.myMaterial.GetColor("_Color");
			endColor.a = 1;
			this.myMaterial.SetColor("_Color", endColor);
		}
		yield return 0;
	}
}
