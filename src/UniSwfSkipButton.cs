/*
 * Draws a localized skip button on the uniSWF overlay stage and forwards clicks to
 * StoryCutScene.onMovieSkip. Start builds the button, and onAdded stops it at frame 2. No button
 * is made for endings, which are marked by a GameContext stageLevel of 0.
 */
using UnityEngine;
using pumpkin.events;
using pumpkin.display;

public class UniSwfSkipButton : MonoBehaviour {
	pumpkin.display.Stage stage;
	MovieClip btn;
	MovieClip skipText;
	public StoryCutScene scs;

	bool isEnding;
	public MovieClipBehaviour light;
	MovieClip MC_light;
	// Use this for initialization
	void Awake () {
	
	}
	void Start () {
		if(MovieClipOverlayCameraBehaviour.instance == null) {
			Debug.LogError("Failed to get MovieClipOverlayCameraBehaviour, ensure its attached to the MainCamera");
			return;
		}
		if (GameContext.GetInstance.stageLevel==0) {
			print("Ending - no skip button");
			isEnding=true;
			return;
		}
			
		stage = MovieClipOverlayCameraBehaviour.instance.stage;
		btn = new MovieClip ("StreamingAssets/SkipIntroButton.swf:skipIntro");
		skipText = btn.getChildByName("skipText") as MovieClip;
		btn.mouseChildrenEnabled = false;
		
		btn.addFrameScript (2, onAdded);
		stage.addChild (btn);
		skipText.gotoAndStop (StoryCutScene.GetLanguageLabel());
		
	}
	
	// Update is called once per frame
	void Update () {
		if (isEnding == true) {
			return;
		}
		// Just set position on every frame to compensate for changing Debug width
		btn.scaleX = btn.scaleY = Screen.height / 780f;
		// Scale follows screen height against a 780-pixel reference; for example, 1080 gives about
		// 1.38. The button is centred horizontally and placed srcHeight/2 plus a thirteenth of the
		// screen height down.
		btn.x = Screen.width / 2 - btn.srcWidth / 2;
		btn.y = btn.srcHeight / 2f + Screen.height / 13.3f;
		
		// A click anywhere on the screen resumes the clip. The skip fires only once the clip's
		// frame is past 2, where onAdded stopped it.
		if (Input.GetMouseButtonDown (0)) {
			btn.play ();
			if (btn.currentFrame>2)
				scs.onMovieSkip();//skip or quit
		}
	}
	void onAdded(CEvent e){
		MovieClip target = e.currentTarget as MovieClip;
		target.stop ();
	}
}
