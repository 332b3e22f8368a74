/*
 * Map icon with three child visuals: off, on and a light glow. Update reapplies their visibility
 * from the stored state every frame, so SetState only needs to change the field. SetIcon renames
 * the object and assigns textures by icon name. ShowHighlightEffect plays a one-off flash on an
 * icon already in the ON state: the light shrinks in while fading in, the camera shakes, particles
 * burst, and the light fades out again.
 */
using UnityEngine;
using System.Collections;

public class MilestoneIcon : MonoBehaviour {
	public GameObject on;
	public GameObject light;
	public GameObject off;
	
	/// <summary>
	/// Needs at least 15 entries: SetIcon reads indices 0 to 9 for the off and on images and 10 to
	/// 14 for the light.
	/// </summary>
	public Texture2D[] IconTextures;
	
	public string linkedLevelDoorName = "";
	public IconState state = IconState.OFF;
	
	public enum IconState
	{
		ON,
		ACTIVE,
		OFF
	}
	
	void Start () {
		
	}
	
	public void SetIcon(string iconName)
	{
		gameObject.name = iconName;
		// Each name picks an off/on pair at 2k and 2k+1 and a light texture at 10+k, with k
		// running from 0 for the story icons to 4 for IconTheme3. Any other name only renames the
		// object and leaves the textures unchanged.
		switch(iconName)
		{
			case "IconStory1":
			case "IconStory2":
				off.renderer.material.SetTexture("_MainTex", IconTextures[0]);
				on.renderer.material.SetTexture("_MainTex", IconTextures[1]);
				light.renderer.material.SetTexture("_MainTex", IconTextures[10]);
				break;
			case "IconBasement":
				off.renderer.material.SetTexture("_MainTex", IconTextures[2]);
				on.renderer.material.SetTexture("_MainTex", IconTextures[3]);
				light.renderer.material.SetTexture("_MainTex", IconTextures[11]);
				break;
			case "IconTheme1":
				off.renderer.material.SetTexture("_MainTex", IconTextures[4]);
				on.renderer.material.SetTexture("_MainTex", IconTextures[5]);
				light.renderer.material.SetTexture("_MainTex", IconTextures[12]);
				break;
			case "IconTheme2":
				off.renderer.material.SetTexture("_MainTex", IconTextures[6]);
				on.renderer.material.SetTexture("_MainTex", IconTextures[7]);
				light.renderer.material.SetTexture("_MainTex", IconTextures[13]);
				break;
			case "IconTheme3":
				off.renderer.material.SetTexture("_MainTex", IconTextures[8]);
				on.renderer.material.SetTexture("_MainTex", IconTextures[9]);
				light.renderer.material.SetTexture("_MainTex", IconTextures[14]);
				break;
		}
	}
	
	public void SetState(IconState _state)
	{
		state = _state;
	}
	
	void Update () {
		switch(state)
		{
		case IconState.ON:
			on.SetActive(true); 
			light.SetActive(true);
			off.SetActive(false);
			break;
		case IconState.ACTIVE:
			on.SetActive(false);
			light.SetActive(true);
			off.SetActive(true);
			break;
		case IconState.OFF:
			on.SetActive(false);
			light.SetActive(false);
			off.SetActive(true);
			break;
		}
	}

	
	#region 현재 스테이지 클리어로 열린 출입구 원형건물 이미지 반짝임 효과
	public IEnumerator ShowHighlightEffect()
	{
		// Only an icon in the ON state flashes; any other state stops here before the first wait.
		if (state != IconState.ON) {
			print ("#############IconState is not on - return");
			yield break;
		}

		yield return new WaitForSeconds (0.5f);

		light.transform.localScale = new Vector3(40.0f,40.0f,40.0f);
		print ("ShowHighlightEffect");
		light.renderer.enabled = true;

		GameContext.GetInstance.Audio.PlaySound ("snd_UI_Woosh");

		// The fade-in runs for 0.5 seconds while the shrink finishes at 0.4 seconds. The wait
		// below lines up the shake and burst with the end of the shrink.
		iTween.ValueTo (light, iTween.Hash("from", 0, "to", 1.0f, 
		                                   "time", 0.5f,
		                                   "onupdate", "SetHighlightAlpha",
		                                   "onupdatetarget", gameObject,
		                                   "easetype", iTween.EaseType.easeInQuad));
		iTween.ScaleTo (light, iTween.Hash("scale", new Vector3(1.643329f,1.643329f,1.643329f),
		                                   "time", 0.4f,
		                                   "easetype", iTween.EaseType.easeInQuad, 
		                                   "oncomplete", "ClearEffect"));

		yield return new WaitForSeconds (0.4f);

		iTween.ShakePosition (Camera.main.transform.gameObject,
		                      iTween.Hash("x", 1.5f, 
		            				      "y", 1.5f, 
		            				      "time", 0.5f, 
		            				      "easetype", iTween.EaseType.easeOutBounce));

		ParticleSystem ps = light.GetComponentInChildren<ParticleSystem> ();
		if (ps != null) {
			ps.Emit (50);
		}

		// At this point the fade-in has 0.1 seconds left, so the 0.3 second delay lets it finish
		// before the fade-out starts.
		iTween.ValueTo (light, iTween.Hash("from", 1.0f, "to", 0.0f, 
		                                   "delay", 0.3f,
		                                   "time", 0.5f,
		                                   "onupdate", "SetHighlightAlpha",
		                                   "onupdatetarget", gameObject));

		GameContext.GetInstance.Audio.PlaySound ("snd_UI_Puzzle_fit3");

		yield return null;
	}
	
	public void SetHighlightAlpha(object value)
	{
		// iTween passes the tweened value boxed as an object, so it is unboxed to a float and used
		// only as alpha over a fixed grey.
		light.renderer.material.SetColor("_TintColor", new Color(0.5f,0.5f,0.5f,(float)value));
	}
	#endregion
}
