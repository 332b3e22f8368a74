/*
 * Sets up the top bar and back button on Awake: it caches their UIAnimation components, fills the
 * back label from COMMON text 17, and widens the bar on screens that are not 4:3. MoveInByName and
 * MoveOutByName slide the bar by name, and Fade drives its _TintColor alpha.
 */
using UnityEngine;
using System.Collections;

public class GeneralPanel : MonoBehaviour
{
	private UIAnimation ani_Back;
	private UIAnimation ani_Bar;
	private UILabel backBox;
	private GameObject shopGlow;
	private Vector3 pos_Back = new Vector3(42.45f, -20f, 50);
	private Vector3 pos_Bar = new Vector3(0f, 29f, 53f);
	private void Awake()
	{
		Initialization();
	}

	public void Fade(bool onoff)
	{
		StartCoroutine(FadeBar(onoff));
	}


	public void MoveIn()
	{
		MoveInByName("Back");
	}

	public void MoveOut()
	{
		MoveOutByName("Back");
	}

	public void MoveInByName(string name)
	{
		switch(name)
		{
			case "Back"	:
			   break;

			case "Bar"	:
			  // Slides the bar to pos_Bar over one second with easeInExpo; MoveOutByName sends it
			  // back with BackToOrinalPostion.
			  ani_Bar.MoveUI(pos_Bar, 1f, iTween.EaseType.easeInExpo, 0f, "");
			   break;
		}
	}

	public void MoveOutByName(string name)
	{
		switch(name)
		{
			case "Back"	:
			   break;

			case "Bar"	:
			   ani_Bar.BackToOrinalPostion(1f, iTween.EaseType.easeOutQuint);
			   break;
		}
	}


	private void Initialization()
	{
		ani_Back = GameObject.Find("BackButton").GetComponent<UIAnimation>();
		ani_Bar = GameObject.Find("MainUI_bar").GetComponent<UIAnimation>();
		backBox = GameObject.Find("BackButton").GetComponentInChildren<UILabel>();
		backBox.text = GameContext.GetInstance.UIText.GetText(backBox.gameObject, UITextData.LIST.COMMON, 17);
		// Height and width are passed in the order GetRes4_3 expects. 4:3 screens get a bar 512
		// wide, and all others get 600.
		if(GetRes4_3(Screen.height,Screen.width))
			ani_Bar.transform.localScale = new Vector3(512,64,0.1f);
		else
			ani_Bar.transform.localScale = new Vector3(600,64,0.1f);
		
	}
	
	private bool GetRes4_3(int height, int width)
	{
		// Compared without division: 1024x768 (3072 = 3072) is true, while 1280x800 and 1136x640
		// are false.
		if(width*3 == height*4)
			return true;
		else
			return false;
		
	}
	
	
	
	
	/// <summary>
	/// Here true shows the bar, the opposite of FadeSelf.Fade. Alpha moves by 0.12 per frame and is
	/// then snapped. Fading in from 0 runs 0.12, 0.24, 0.36, 0.48 and 0.60 over five frames before
	/// the alpha is set to 0.5.
	/// </summary>
	private IEnumerator FadeBar(bool onoff)
	{
		Color color = Color.white;
		if (!onoff)
		{
			while (this.ani_Bar.gameObject.renderer.material.GetColor("_TintColor").a > 0)
			{
				color = this.ani_Bar.gameObject.renderer.material.GetColor("_TintColor");
				color.a -= 0.12f;
				this.ani_Bar.gameObject.renderer.material.SetColor("_TintColor", color);

				yield return 0;
			}
		
			color = this.ani_Bar.gameObject.renderer.material.GetColor("_TintColor");
			color.a = 0;
			this.ani_Bar.gameObject.renderer.material.SetColor("_TintColor", color);
		}
		else
		{
			while (this.ani_Bar.gameObject.renderer.material.GetColor("_TintColor").a < 0.5f)
			{
				color = this.ani_Bar.gameObject.renderer.material.GetColor("_TintColor");
				color.a += 0.12f;
				this.ani_Bar.gameObject.renderer.material.SetColor("_TintColor", color);

				yield return 0;
			}
		
			color = this.ani_Bar.gameObject.renderer.material.GetColor("_TintColor");
			color.a = 0.5f;

			this.ani_Bar.gameObject.renderer.material.SetColor("_TintColor", color);
		}
	}
}
