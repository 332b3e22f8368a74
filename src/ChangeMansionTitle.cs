/*
 * Shows exactly one of four mansion title sprites, chosen by GameContext's ThemeLevel. Update
 * checks the level every frame and redraws only when it differs from the last level applied.
 * OnEnable resets the cached level to -1, so the sprites are reapplied on the first frame after
 * the object is enabled again.
 */
using UnityEngine;

public class ChangeMansionTitle : MonoBehaviour {

	public UISprite mansion1, mansion2, mansion3, mansion4;
	public int oldThemeLevel = -1;
	bool init = true;

	// Use this for initialization
	void Start () {
		ChangeTitle();
	}

	void OnEnable () {
		oldThemeLevel = -1;	
	}
	
	// Update is called once per frame
	void Update () {
		if(oldThemeLevel != GameContext.GetInstance.ThemeLevel) {
			ChangeTitle();	
		}
	}

	void ChangeTitle() {
		GameContext gc = GameContext.GetInstance;
		if(init) {
			init = false;	
		}
		switch(gc.ThemeLevel) {
		case 1:
			mansion1.enabled = true;
			mansion2.enabled = false;
			mansion3.enabled = false;
			mansion4.enabled = false;
			break;
		case 2:
			mansion1.enabled = false;
			mansion2.enabled = true;
			mansion3.enabled = false;
			mansion4.enabled = false;
			break;
		case 3:
			mansion1.enabled = false;
			mansion2.enabled = false;
			mansion3.enabled = true;
			mansion4.enabled = false;
			break;
		case 4:
			mansion1.enabled = false;
			mansion2.enabled = false;
			mansion3.enabled = false;
			mansion4.enabled = true;
			break;
		// Any ThemeLevel other than 1 to 4, for example 0 or 7, shows the first mansion sprite.
		default:
			mansion1.enabled = true;
			mansion2.enabled = false;
			mansion3.enabled = false;
			mansion4.enabled = false;
			break;
		}
		oldThemeLevel = gc.ThemeLevel;
	}
}
