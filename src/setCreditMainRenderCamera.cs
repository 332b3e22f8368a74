/*
 * Runs the credits camera: it sets a global shader ambient value, starts looping music and shows
 * the credit object for the saved ending. Update follows the main camera clip with a skip clip,
 * then loads the main menu.
 */
using UnityEngine;

public class setCreditMainRenderCamera : MonoBehaviour {
	public GameObject GO_AnneCredit;
	public GameObject GO_MarionetteCredit;
	
	Animation myAnimation;
	
	bool isPlaySkipAni;
	public float ambientMultiply=2f;

	/// <summary>
	/// A second call does not restart the skip clip; it only hides the first child object.
	/// </summary>
	void PlaySkipAnimation(){
		if(isPlaySkipAni){
			transform.GetChild(0).gameObject.SetActive(false);
			return;
		}
		isPlaySkipAni=true;
		myAnimation.CrossFade("creditCameraAnimSkip");
	}
	
	// Use this for initialization
	void Start 	(){
		Shader.SetGlobalFloat("_AmbientMultiply", ambientMultiply);
				
		myAnimation = animation;

		GameContext.GetInstance.Audio.PlayBGM( "Rooms_Cut3", true );

		SaveDataManager udm = SaveDataManager.GetInstance;

		print("udm.GetEndingCondition() : "+udm.GetEndingCondition());
		
		// Any value other than 0, 1 or 2 leaves both credit objects as they are in the scene.
		switch(udm.GetEndingCondition()){				
		case 0:
			GO_AnneCredit.SetActive(true);
			GO_MarionetteCredit.SetActive(false);
			break;
		case 1:
			GO_AnneCredit.SetActive(false);
			GO_MarionetteCredit.SetActive(true);
			break;
		case 2:
			GO_AnneCredit.SetActive(false);
			GO_MarionetteCredit.SetActive(false);
			break;
		}

		GameContext.GetInstance.IsBackFromInGame = false;
	}
	
	// Update is called once per frame
	void Update(){

			if(isPlaySkipAni){
				if(!myAnimation.isPlaying){
					Application.LoadLevel("MainMenu_working");
					GameContext.GetInstance.Audio.OffBGM(0f);
				}
			}else{	
				// When the main clip ends, the skip clip is played, so both paths reach the menu
				// load above.
				if(!myAnimation.isPlaying){
					isPlaySkipAni=true;
					transform.GetChild(0).gameObject.SetActive(false);
					myAnimation.CrossFade("creditCameraAnimSkip");
				}
			}

	}

	void LateUpdate	(){
		// Set every frame, so later changes to ambientMultiply reach the shaders.
		Shader.SetGlobalFloat("_AmbientMultiply", ambientMultiply);
	}
}
