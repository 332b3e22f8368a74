/*
 * Plays the uniSWF story cut scene chosen from GameContext's theme and stage, then loads the next
 * scene. Start picks the clip, the background music and the localized text frames, and registers
 * onMovieEnd on the clip's last frame; onMovieSkip jumps to that frame. onMovieEnd starts
 * InGameLoadingProcess, which fades screen and music out. It then loads the credits after an
 * ending, or otherwise the theme scene plus GamePlay. FadeInCutSceneProcess fades both in at the
 * start.
 */
using UnityEngine;
using System.Collections;
using pumpkin.events;

public class StoryCutScene : MonoBehaviour {
	public MovieClipBehaviour MC;
	string UniSwfMovieName;
	public string storyMovieName;

	GameContext gc;

	void Awake(){
		GameObject thisObj = GameObject.Find ("ScaleformCamera");
	}
	// Use this for initialization
	void Start () {
		gc = GameContext.GetInstance;
		StartCoroutine (FadeInCutSceneProcess ());
		
		storyMovieName = "theme" + gc.ThemeLevel.ToString("00");
		string targetThemeRoom = string.Empty;
		print ("ThemeLevel : "+gc.ThemeLevel + " : " + gc.stageLevel);
		// Stages below 20 use the theme's regular clip, but only stage 1 sets a clip path. Stages
		// 20–29 use the marionette clip, which is set for themes 1–4. Stages 98 and 99 pick the
		// bad or happy ending and reset stageLevel to 0. Other stages leave UniSwfMovieName unset
		// unless the scene is Intro. Example: theme 2, stage 21 gives "theme02_Marionette.swf" and
		// "StreamingAssets/theme02_M_UniSwf.swf:T2_M".
		if (gc.stageLevel < 20) {
			storyMovieName +=".swf";
			targetThemeRoom = "Rooms_Cut" + gc.ThemeLevel.ToString();

			if(gc.stageLevel==1)
				UniSwfMovieName = "StreamingAssets/theme0" + gc.ThemeLevel.ToString()+"_UniSwf.swf:Theme" + gc.ThemeLevel.ToString()+"_Intro";

		} else if (20<=gc.stageLevel && gc.stageLevel<30) {
			storyMovieName += "_Marionette.swf";
			switch (gc.ThemeLevel) {
			case 1:
				targetThemeRoom = "Rooms_New_Cut";
				UniSwfMovieName = "StreamingAssets/theme01_M_UniSwf.swf:T1_M";
				break;
			case 2:
				targetThemeRoom = "Rooms_New_Cut";
				UniSwfMovieName = "StreamingAssets/theme02_M_UniSwf.swf:T2_M";
				break;
			case 3:
				targetThemeRoom = "Rooms_New_Cut";
				UniSwfMovieName = "StreamingAssets/theme03_M_UniSwf.swf:T3_M";
				break;
			case 4:
				targetThemeRoom = "Rooms_New_Cut";
				UniSwfMovieName = "StreamingAssets/theme04_M_UniSwf.swf:T4_M";
				break;
			default:
				targetThemeRoom = "Rooms_New_Cut";
				break;
			}
		} else {
				targetThemeRoom = "Rooms_New_Cut";
			if(gc.stageLevel==98){
				storyMovieName = "BadEnding.swf";
				UniSwfMovieName = "StreamingAssets/BadEnding_UniSwf.swf:BadEnding";
				// The stageLevel of 0 is what the particle check below and UniSwfSkipButton test
				// to recognise an ending.
				gc.stageLevel=0;
			}

			if(gc.stageLevel==99){
				storyMovieName = "HappyEnding.swf";
				UniSwfMovieName = "StreamingAssets/HappyEnding_UniSwf.swf:HappyEnding";
				gc.stageLevel=0;
			}
		}
		// In the Intro scene, the opening clip and music override whatever was chosen above.
		if (Application.loadedLevelName=="Intro")
		{
			targetThemeRoom = "Opening";
			UniSwfMovieName = "StreamingAssets/Opening_UniSwf.swf:Opening";
		}

		gc.Audio.PlayBGM (targetThemeRoom, true);
		print ("UniSwf Movie : "+ UniSwfMovieName);
		
		MC.loadMovieClip (UniSwfMovieName);

		//temp varable for scaleform
		string languageLabel = GetLanguageLabel ();
		print ("languageLabel : "+languageLabel);
		// Text clips TF1, TF2 and onward are switched to the language label until the first
		// missing number, up to TF29.
		for(int i=1; i<30; i++){
			pumpkin.display.MovieClip tfClip = MC.movieClip.getChildByName("TF"+i.ToString()) as pumpkin.display.MovieClip;
			if(tfClip!=null){
				tfClip.gotoAndStop(languageLabel);
			}else{
				break;
			}
		}

		// Stage 21 also ends at the theme's middle frame, and stage 22 starts there, so the two
		// stages share one marionette clip. For themes other than 1–4, GetPuppetStoryMiddleFrame
		// returns 0.
		MC.movieClip.addFrameScript (MC.movieClip.getTotalFrames (), onMovieEnd);
		if (gc.stageLevel == 21) {
			MC.movieClip.addFrameScript(GetPuppetStoryMiddleFrame(gc.ThemeLevel), onMovieEnd);
		}
		if (gc.stageLevel == 22) {
			MC.movieClip.gotoAndPlay(GetPuppetStoryMiddleFrame(gc.ThemeLevel));
		}

		//if it is ending, bug fix
		if (GameContext.GetInstance.stageLevel == 0) {
			print("No dustlight effect");
			if (FindObjectOfType<ParticleSystem>()!=null)
				FindObjectOfType<ParticleSystem>().gameObject.SetActive(false);
		}
	} 
	// Update is called once per frame
	void Update () {
	}

	int GetPuppetStoryMiddleFrame(int ThemeLevel){
		int middleFrame = 0;
		switch (ThemeLevel) {
		case 1:
			middleFrame=615;
			break;
		case 2:
			middleFrame=911;
			break;
		case 3:
			middleFrame=794;
			break;
		case 4:
			middleFrame=839;
			break;
		}
		return middleFrame;
	}

	public void onMovieSkip(){
		//by Forced input(Button)
		print ("onMovieSkip called");
		// The last frame is where Start registered onMovieEnd.
		MC.movieClip.gotoAndStop (MC.movieClip.getTotalFrames ());
	}

	void onMovieEnd(CEvent e){
		print ("onMovieEnd called");
		MC.movieClip.stop ();

		//temp code for object factory
		switch (storyMovieName) {
		case "BadEnding.swf":
			StartCoroutine(InGameLoadingProcess(true));			
			break;
		case "HappyEnding.swf":
			StartCoroutine(InGameLoadingProcess(true));
			break;
		default:
			StartCoroutine(InGameLoadingProcess());
			break;
		}

		// StartCoroutine has already run InGameLoadingProcess up to its first yield, which sets
		// IsBackFromInGame to true. This branch sets it back to false before loading "Loading".
		if (Application.loadedLevelName=="Intro"){
			gc.IsBackFromInGame = false;
			Application.LoadLevel("Loading");
		}

	}
	
	IEnumerator FadeInCutSceneProcess()
	{
		GameContext gc = GameContext.GetInstance;
		
		GameObject	objMovie = GameObject.Find( "Movie");
		if(objMovie != null)
		{
			FullScreenFadeAnimation	fadeAnimator = objMovie.GetComponent<FullScreenFadeAnimation>();
			if(fadeAnimator != null)
			{
				fadeAnimator.SetScreenOverlayColor( new Color(0f,0f,0f,1f));
				fadeAnimator.StartFade( new Color(0f,0f,0f,0f), 1.0f);
				
				// Music rises by 0.02 per frame during the screen fade and keeps rising until it
				// reaches m_nCurrBGMVolumeStep × 0.33. For example, a step of 3 gives a target of
				// 0.99, about 50 frames in all.
				float			fVolume = 0.0f;
				
				while(fadeAnimator.IsFadeComplete == false)
				{
					fVolume += 0.02f;
					gc.Audio.SetBGMVolume(fVolume);
					
					yield return 0f;
				}
				while(fVolume < GameContext.m_nCurrBGMVolumeStep * 0.33f)
				{
					fVolume += 0.02f;
					gc.Audio.SetBGMVolume(fVolume);
					
					yield return 0f;
				}
				
			}
		}
	}
	
	IEnumerator InGameLoadingProcess(bool isEnding=false)
	{
		GameContext gc = GameContext.GetInstance;
		gc.IsBackFromInGame = true;
		
		GameObject	objMovie = GameObject.Find( "Movie");
		// Without a "Movie" object and fader, nothing fades and the music is not turned off, but
		// the scene still loads.
		if(objMovie != null)
		{
			FullScreenFadeAnimation	fadeAnimator = objMovie.GetComponent<FullScreenFadeAnimation>();
			if(fadeAnimator != null)
			{
				fadeAnimator.SetScreenOverlayColor( new Color(0f,0f,0f,0f));
				fadeAnimator.StartFade( new Color(0f,0f,0f,1f), 1.0f);
				
				// Starts from the level the fade-in ends at and lowers it by 0.02 per frame until
				// it passes 0, then turns the music off.
				float			fVolume = GameContext.m_nCurrBGMVolumeStep * 0.33f;
				
				while(fadeAnimator.IsFadeComplete == false)
				{
					fVolume -= 0.02f;
					gc.Audio.SetBGMVolume(fVolume);
					
					yield return 0f;
				}
				while(fVolume > 0f)
				{
					fVolume -= 0.02f;
					gc.Audio.SetBGMVolume(fVolume);
					
					yield return 0f;
				}
				
				gc.Audio.OffBGM();
			}
		}
		yield return new WaitForSeconds(0.1f);
		if (isEnding)
		{
			AsyncOperation sceneLoad = Application.LoadLevelAsync("Credit");
			
			while (!sceneLoad.isDone)
			{
				yield return sceneLoad.progress;
			}
			
			yield return new WaitForSeconds(0.1f);
		}
		else
		{
			AsyncOperation sceneLoad = Application.LoadLevelAsync("theme" + gc.ThemeLevel.ToString("00"));
			// The theme scene and GamePlay load side by side. GamePlay is additive, so both
			// remain.
			AsyncOperation gamePlayLoad = Application.LoadLevelAdditiveAsync("GamePlay");
			
			while (!sceneLoad.isDone)
			{
				yield return sceneLoad.progress;
			}
			
			while (!gamePlayLoad.isDone)
			{
				yield return gamePlayLoad.progress;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	public static string GetLanguageLabel(){
		string returnString = string.Empty;
		
		// Languages without a case get an empty label.
		switch( GameContext.GetInstance.currentLanguage )
		{
		case LanguageState.Korean :
			returnString = "kor";
			break;
		case LanguageState.English :
			returnString = "eng";
			break;
		case LanguageState.Russian :
			returnString = "rus";			
			break;
		case LanguageState.Chinese_Sim :
			returnString = "chS";
			break;
		case LanguageState.French :
			returnString = "fra";
			break;
		case LanguageState.German :
			returnString = "ger";
			break;
		case LanguageState.Japanese :
			returnString = "jpn";
			break;
		case LanguageState.Spanish :
			returnString = "spa";
			break;
		case LanguageState.Portuguese :
			returnString = "por";
			break;
		case LanguageState.Czech :
			returnString = "cze";
			break;
		case LanguageState.Polish :
			returnString = "pol";
			break;
		}
		
		return returnString;
	}
}
