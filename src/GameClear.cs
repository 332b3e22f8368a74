/*
 * Runs the stage-clear screen. ClearStage and MoveInScreen show a backdrop and slide in the
 * level-select panel and back button. When effects are requested, they also refresh puzzle
 * progress and play the puzzle-get effect, the lamp speech bubble and the milestone highlights.
 * Progress flags found by UpdatePuzzleProgressData stay in fields only until ShowPanel hands them
 * to the lamp coroutine and clears them. OnSelectNextLevel sends the chosen level down one of
 * three coroutine paths: a plain stage start through the panel manager, a fade into a story cut
 * scene, or a fade into the ending. Scene references are looked up by object name in InitPanel, on
 * Awake and again on every enable.
 */
using UnityEngine;
using System.Collections;

public class GameClear : MonoBehaviour 
{
	public GameObject backdrop;
	/// <summary>
	/// Taken from the parent transform in InitPanel; SelectNextLevelProcess uses it to start the
	/// chosen stage.
	/// </summary>
	private InGameUIPanelManager uiPM;
	
	private FXFactory _fxFactory;
	/// <summary>
	/// 丕秆 措殴侩 FX Factoryapper
	/// </summary>
	private FXFactory fxFactory
	{
		// Finds the FXFactory object by name on first access and caches its component; if no such
		// object exists the getter returns null and searches again on the next access.
		get {
				if(_fxFactory == null) {
					GameObject gobj = GameObject.Find("FXFactory");
					if(gobj != null) {
						_fxFactory = gobj.GetComponent<FXFactory>();
					}
				}
				return _fxFactory;
			}
	}
	
	/// <summary>
	/// Total puzzles for the played theme plus its paired theme, set by UpdatePuzzleProgressData
	/// and handed to the progress panel.
	/// </summary>
	private int m_nPuzzleCount = 0;
	/// <summary>
	/// Puzzles collected in the cleared stage, copied from GameContext.PuzzleCount; it also picks
	/// the lamp bubble text, which only appears for 1 to 3.
	/// </summary>
	private int m_nGetPuzzleCount = 0;
	
	private UIAnimation m_aniLampUI;
	
	private InterBubble	m_scriptInterBubble	= null;	
	/// <summary>
	/// These three flags are set only on a false-to-true change found by UpdatePuzzleProgressData;
	/// ShowPanel passes them to the lamp bubble and then resets them.
	/// </summary>
	private bool m_bIsShowTextEnableCostume = false;
	private bool m_bIsShowTextUnLockTheme = false;
	private bool m_bIsShowTextClearPerfect = false;
	/// <summary>
	/// Position the lamp UI tweens to while its bubble is shown.
	/// </summary>
	private Vector3 m_vPosLampUI = new Vector3(9.04f, -31.23f, -19.67f);

	private EffectGetPuzzle	m_scriptEffectGetPuzzle = null;
	private InGamePuzzleProgressPanel m_scriptPuzzleProgressPanel = null;
	private InGameLevelSelectPanel m_scriptInGameLevelSelect = null;

	private InGameMenuButtonBack m_btnBack = new InGameMenuButtonBack();

	private void Awake()
	{
		// 己厘等 函荐, Classf 檬扁拳
		InitPanel();
		// The panel starts inactive; when it is reactivated, OnEnable repeats InitPanel so every
		// name lookup is done again.
		gameObject.SetActive(false);
	}
	
	private void Update()
	{
		
		if(m_btnBack != null)
		{
			// Refreshes the back button's gamepad icon every frame so it follows a controller
			// being connected or removed.
			m_btnBack.ShowXBoxIcon(GameContext.GetInstance.IsGamePadConnected);
		}
	}
	
	private void OnEnable()
	{
		InitPanel();
	}
	
	private void OnDisable()
	{

	}
	
	public void OnBtn_GoMainMenu()
	{
		GameContext gc = GameContext.GetInstance;
		// Button input is switched off before the panel hides and the main menu loads, so no
		// further presses are handled during the move.
		gc.UIButtonController.enabled = false;
		
		HidePanel();

		GameField gf = gc.stage as GameField;
		gf.GoToMainMenu();
	}
	
	public void ClearStage(bool bIsShowEffect = true)
	{
		// Tells the level-select panel whether the current level counts as cleared; the value is
		// the same flag that turns the effects on.
		m_scriptInGameLevelSelect.IsClearCurrentLevel = bIsShowEffect;
		
		InGameUI_Lamp lamp = FindObjectOfType(typeof(InGameUI_Lamp)) as InGameUI_Lamp;
		// Stops the in-game lamp's glow emission before the clear screen comes in.
		lamp.glowFX.enableEmission = false;

		MoveInScreen(bIsShowEffect);
	}
	
	public void DisablePanel()
	{
		MoveOutScreen();
	}
	
	public void MoveInScreen(bool bIsShowEffect)
	{
		GameContext gc = GameContext.GetInstance;
		gc.Audio.PlaySound("snd_MainUI_transform");
		
		backdrop.SetActive(true);
		ShowPanel(bIsShowEffect);
	}
	
	public void MoveOutScreen()
	{
		HidePanel();
		
		backdrop.SetActive(false);
	}
	
	private void InitPanel()
	{
		// The lookups below go by scene object name; when an object is not found, its field keeps
		// whatever it held before.
		uiPM = transform.parent.GetComponent<InGameUIPanelManager>();

		GameObject objLampUI = GameObject.Find("Clear_Lamp");
		if(objLampUI != null)
		{
			m_aniLampUI = objLampUI.GetComponent<UIAnimation>();
			m_scriptInterBubble	= objLampUI.GetComponentInChildren<InterBubble> ();
		}

		GameObject objPuzzleEffect = GameObject.Find("InterUI_Puzzle");
		if(objPuzzleEffect != null)
		{
			objPuzzleEffect.SetActive(true);
			m_scriptEffectGetPuzzle = objPuzzleEffect.GetComponent<EffectGetPuzzle>();
		}

		GameObject objPuzzleProgressPanel = GameObject.Find("PuzzleProgressPanel");
		if(objPuzzleProgressPanel != null)
		{
			m_scriptPuzzleProgressPanel = objPuzzleProgressPanel.GetComponent<InGamePuzzleProgressPanel>();
		}

		GameObject objInGameLevelSelectPanel = GameObject.Find("InGameLevelSelectPanel");
		if(objInGameLevelSelectPanel != null)
		{
			m_scriptInGameLevelSelect = objInGameLevelSelectPanel.GetComponent<InGameLevelSelectPanel>();
		}

		// 概阿 滚嘎扁 滚瓢..
		m_btnBack.OnInitialize("GoMainMenuButton", new Vector3(-130, 80, 0), new Vector3(-130, 130, 0), 17);
		// The gamepad icon starts hidden, and Update turns it on once a controller is connected.
		m_btnBack.ShowXBoxIcon(false);
	}
	
	private void ShowPanel(bool bIsShowEffect)
	{
		GameContext gc = GameContext.GetInstance;
		// Input stays off while the panel comes in. On the effect path ShowPuzzleLamp turns it
		// back on; on the other path the else branch below does.
		gc.UIButtonController.enabled = false;
		
		ShowLevelSelectUI(true, gc.PlayedThemeLevel, gc.PlayedStageLevel);
		
		if(bIsShowEffect)
		{
			// UpdatePuzzleProgressData must run first, because it fills the counts and flags that
			// the next three calls read.
			UpdatePuzzleProgressData(gc.PlayedThemeLevel);
			ShowPuzzleProgressPanel(true, m_nPuzzleCount);
			ShowEffectGetPuzzle(m_nGetPuzzleCount, gc.PlayedThemeLevel, gc.PlayedStageLevel);
			ShowLampUI(m_nGetPuzzleCount, m_bIsShowTextEnableCostume, m_bIsShowTextUnLockTheme, m_bIsShowTextClearPerfect);

			// A milestone icon is switched on and highlighted when its linked door name, minus its
			// five-character prefix, equals the current stage level; for example, Door_12 matches
			// stage level 12.
			MilestoneIcon[] milestones = GameObject.FindObjectsOfType(typeof(MilestoneIcon)) as MilestoneIcon[];
			foreach(MilestoneIcon icon in milestones)
			{
				// 付蛮府 咯何甫 扁霖栏肺, 格钎.扁鸥..
				string strLastLevel = icon.linkedLevelDoorName.Substring(5); // Door_12, Door_28, ...
				if(strLastLevel == gc.stageLevel.ToString() )
				{
					if(strLastLevel == GameContext.GetInstance.stageLevel.ToString() )
					{
						StartCoroutine(icon.ShowHighlightEffect());
					}
					
					icon.SetState(MilestoneIcon.IconState.ON);
				}
			}

			//2012.05.24 : 区切 胶抛捞栋 厩盔阑 싹滚瓢 啊快窍胶 杭 馆康 器窃 哎锭 窍捞扼捞飘 筐菩牢瘤 犬牢...
			//			俊沥捞具
			//2012.09.08 HighLight..
			if ( gc.ThemeLevel == 4 && m_scriptInGameLevelSelect.m_nCurrentLayer == 1 )
			{

				// The level-select puzzle highlight plays only in theme 4, on layer 1, and only
				// when GetGoldenPuzzle(4, 24) returns non-zero.
				var sdm	= SaveDataManager.GetInstance;

				if ( sdm.GetGoldenPuzzle( 4, 24 ) != 0 )
				{
					print ( "Show puzzle effect" );

					StartCoroutine(m_scriptInGameLevelSelect.ShowPuzzleHighlightEffect());
				}
			}
		}
		else
		{
			if (m_scriptEffectGetPuzzle != null)
			{			
				// Without effects, the puzzle effect is hidden and input comes back at once, since
				// no lamp coroutine runs on this path.
				m_scriptEffectGetPuzzle.OnHide();
			}

			if (m_scriptInGameLevelSelect != null)
			{
			}

			gc.UIButtonController.enabled = true;
		}
		
		// Cleared after use so that a later call without a fresh progress update does not replay
		// old messages.
		m_bIsShowTextEnableCostume = false;
		m_bIsShowTextUnLockTheme = false;
		m_bIsShowTextClearPerfect = false;
	}
	
	private void UpdatePuzzleProgressData(int nTheme)
	{
		SaveDataManager  udm 	= SaveDataManager.GetInstance;
		GameContext 	gc		= GameContext.GetInstance;
		
		m_nGetPuzzleCount = gc.PuzzleCount;
		// The count adds the paired theme four away: theme 6 adds theme 2's puzzles, and theme 3
		// adds theme 7's.
		m_nPuzzleCount = udm.GetPuzzlesInTheme(nTheme);
		
		// 敲贰胶 己厘档 眉农窍扁
		if ( nTheme >= 5 )
			m_nPuzzleCount += udm.GetPuzzlesInTheme( nTheme - 4 );
		else
			m_nPuzzleCount += udm.GetPuzzlesInTheme( nTheme + 4 );
		
		// The panel's three states are read before UpdatePuzzleDatas and compared afterwards, so
		// each field flag is set only when that state turns from false to true in this update.
		bool bIsEnableCostume = m_scriptPuzzleProgressPanel.IsEnableCostume;
		bool bIsUnLockNextTheme = m_scriptPuzzleProgressPanel.IsUnLockNextTheme;
		bool bIsClearPerfect = m_scriptPuzzleProgressPanel.IsClearPerfect;
		m_scriptPuzzleProgressPanel.UpdatePuzzleDatas(nTheme);
		
		if(bIsEnableCostume == false && m_scriptPuzzleProgressPanel.IsEnableCostume == true)
		{
			// 牢凯 快府销 蝶ామ 炼扒 免仿
			m_bIsShowTextEnableCostume = true;
		}
		
		if(bIsUnLockNextTheme == false && m_scriptPuzzleProgressPanel.IsUnLockNextTheme == true) 
		{
			// 寇甸老 橇风靛 棱漂 炼扒 免仿
			m_bIsShowTextUnLockTheme = true;
		}
		
		if(bIsClearPerfect == false && m_scriptPuzzleProgressPanel.IsClearPerfect == true)
		{
			// 涝 馆康 霸烙 棱辟 炼扒 免仿
			m_bIsShowTextClearPerfect = true;
		}
	}
	
	public void OnSelectNextLevel(int nTheme, int nLevel)
	{
		// In themes 1 to 4, levels 1, 21 and 22 go to a cut scene and level 25 goes to the ending.
		// Every other level, and every theme above 4, falls through to a normal stage start.
		switch(nTheme)
		{
		case 1:
		case 2:
		case 3:
		case 4:
			switch(nLevel)
			{
			// 厚钙飘 饭骇捞 铰农档 甸绢啊绰 饭骇..
			case 21:
			case 22:
			case 1:
				StartCoroutine( SelectCutSceneLevelProcess(nTheme, nLevel) );
				return;
			// 辨霸 咯何 ... 搬惫 秦具凳. 酒流 拌魂 救凳.
			case 25:
				StartCoroutine( LoadEndingProcess() );
				return;
			}
			break;
		}

		StartCoroutine( SelectNextLevelProcess(nTheme, nLevel) );
	}
	
	private IEnumerator SelectNextLevelProcess(int nTheme, int nLevel)
	{
		// After a short delay the panel hides, and a further second passes before buttons are
		// enabled again and the stage is started.
		yield return new WaitForSeconds(0.1f);

		HidePanel();

		yield return new WaitForSeconds(1.0f);
		GameContext.GetInstance.UIButtonController.SetButtonEnabled(true, true, 0.5f);
		print("RemoveTempAnn calling");
		uiPM.StartStage(nTheme, nLevel);
		yield return new WaitForSeconds(1.0f);
	}
	
	private IEnumerator LoadEndingProcess()
	{
		print("Load Ending from InGame");
		GameContext gc = GameContext.GetInstance;
		gc.IsBackFromInGame = true;
		
		// Fades the screen to black over one second while cutting BGM volume by 0.02 each frame;
		// the second loop keeps lowering it until it reaches zero. For example, a volume step of 3
		// starts at 0.99 and needs about 50 frames. If MainHandler has no fade component, the
		// whole fade is skipped.
		FullScreenFadeAnimation fadeAnimator =  GameObject.Find("MainHandler").GetComponent<FullScreenFadeAnimation>();
		if(fadeAnimator != null)
		{
			fadeAnimator.SetScreenOverlayColor(new Color(0.0f, 0.0f, 0.0f, 0.0f));
			fadeAnimator.StartFade(new Color(0.0f, 0.0f, 0.0f, 1.0f), 1.0f);
			float fVolume = GameContext.m_nCurrBGMVolumeStep * 0.33f;
			while(fadeAnimator.IsFadeComplete == false)
			{
				fVolume -= 0.02f;
				gc.Audio.SetBGMVolume(fVolume);
				yield return 0.0f;
			}
			while(fVolume > 0.0f)
			{
				fVolume -= 0.02f;
				gc.Audio.SetBGMVolume(fVolume);
				yield return 0.0f;
			}
			gc.Audio.OffBGM(0);		
		}
		
		yield return new WaitForSeconds(0.1f);

		SaveDataManager  udm 	= SaveDataManager.GetInstance;
		
		print("udm.GetTotalStageClearCount() : " + udm.GetTotalStageClearCount());
		// At 144 or more total stage clears, stageLevel is set to 99 with CLEAR_ALL; below that it
		// is set to 98 with ONLY_KILL_RABBIT. Both branches reset IsBackFromInGame before
		// StoryCutScene loads.
		if(udm.GetTotalStageClearCount() >= 144)
		{		
			gc.stageLevel = 99;
			udm.SetEndingCondition(EndingConditionType.CLEAR_ALL);
			gc.IsBackFromInGame	= false;		
		}
		else
		{
			gc.stageLevel = 98;
			udm.SetEndingCondition(EndingConditionType.ONLY_KILL_RABBIT);
			gc.IsBackFromInGame	= false;
		}
		Application.LoadLevel("StoryCutScene");
	}
	
	private IEnumerator SelectCutSceneLevelProcess(int nTheme, int nLevel)
	{
		GameContext gc = GameContext.GetInstance;
		gc.IsBackFromInGame = true;
		
		// Uses the same screen fade and BGM ramp as LoadEndingProcess.
		FullScreenFadeAnimation fadeAnimator =  GameObject.Find("MainHandler").GetComponent<FullScreenFadeAnimation>();
		if(fadeAnimator != null)
		{
			fadeAnimator.SetScreenOverlayColor(new Color(0.0f, 0.0f, 0.0f, 0.0f));
			fadeAnimator.StartFade(new Color(0.0f, 0.0f, 0.0f, 1.0f), 1.0f);
			float fVolume = GameContext.m_nCurrBGMVolumeStep * 0.33f;
			while(fadeAnimator.IsFadeComplete == false)
			{
				fVolume -= 0.02f;
				gc.Audio.SetBGMVolume(fVolume);
				yield return 0.0f;
			}
			while(fVolume > 0.0f)
			{
				fVolume -= 0.02f;
				gc.Audio.SetBGMVolume(fVolume);
				yield return 0.0f;
			}
			gc.Audio.OffBGM(0);				
		}
		
		yield return new WaitForSeconds(0.1f);

		// The loading target and the chosen theme and level are written to LoadingSceneAni and
		// GameContext before StoryCutScene loads.
		LoadingSceneAni.nextLoadScene = LoadingSceneAni.LoadScene.INGAME;
		gc.ThemeLevel = nTheme;
		gc.stageLevel = nLevel;
        Application.LoadLevel("StoryCutScene"); 
	}
	
	private void HidePanel()
	{
		// Hiding runs as a coroutine so the move-out animations start without holding up the
		// caller.
		StartCoroutine(HidePanelProcess());
	}

	private IEnumerator HidePanelProcess()
	{	
		ShowLevelSelectUI(false);

		GameContext gc = GameContext.GetInstance;
		gc.Audio.PlaySound("snd_MainUI_transform");
		
		backdrop.SetActive(false);
		
		ShowPuzzleProgressPanel(false);		
		
		yield return null;
	}

	/// <summary>
	/// nCurrTheme and nCurrLevel are read only when showing; hiding starts MoveOutLevelSelectPanel
	/// instead.
	/// </summary>
	private void ShowLevelSelectUI(bool bIsShow, int nCurrTheme = 0, int nCurrLevel = 0)
	{
		if(bIsShow == true)
		{
			m_btnBack.MoveIn();
			m_scriptInGameLevelSelect.MoveIn(nCurrTheme, nCurrLevel);
		}
		else
		{
			StartCoroutine(MoveOutLevelSelectPanel());
		}
	}
	
	private void ShowPuzzleProgressPanel(bool bIsShow, int nPuzzleCount = 0)
	{
		if(bIsShow == true)
		{
			StartCoroutine(UpdatePuzzleProgressPanel(nPuzzleCount));
		}
		else
		{
			StartCoroutine(MoveOutPuzzleProgressPanel());
		}
	}
	
	/// <summary>
	/// Starts both move-out animations, then waits half a second; the wait holds up only this
	/// coroutine.
	/// </summary>
	private IEnumerator MoveOutLevelSelectPanel()
	{
		m_btnBack.MoveOut();
		m_scriptInGameLevelSelect.MoveOut();	
		yield return new WaitForSeconds(0.5f);
	}
	
	private IEnumerator MoveOutPuzzleProgressPanel()
	{
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Waits 0.1 s before passing the new total to the progress panel.
	/// </summary>
	private IEnumerator UpdatePuzzleProgressPanel(int nNextPuzzleCount)
	{
		yield return new WaitForSeconds(0.1f);
		
		m_scriptPuzzleProgressPanel.UpdateToNextPuzzleDatas(nNextPuzzleCount);
	}
	
	private void ShowLampUI(int nPuzzleCount, bool bIsEnableCostume = false, bool bIsUnLockNextTheme = false, bool bIsClearPerfect = false)
	{
		StartCoroutine(ShowPuzzleLamp(nPuzzleCount, bIsEnableCostume, bIsUnLockNextTheme, bIsClearPerfect));
	}
	
	private IEnumerator ShowPuzzleLamp(int nBubbleTextIndex, bool bIsEnableCostume = false, bool bIsUnLockNextTheme = false, bool bIsClearPerfect = false)
	{
		// Only bubble indices 1 to 3 bring in the lamp, and only on that path does this coroutine
		// turn UI buttons back on.
		if(nBubbleTextIndex > 0 && nBubbleTextIndex <= 3)
		{
			// InterBubble On.
			GameContext gameContext = GameContext.GetInstance;
			gameContext.InterBubbleOnOff = true;
			
			// Lamp - 甸绢哦扁
			m_aniLampUI.MoveUI(m_vPosLampUI, 2.0f, iTween.EaseType.easeOutExpo);
			m_scriptInterBubble.ShowInterText(nBubbleTextIndex, bIsEnableCostume, bIsUnLockNextTheme, bIsClearPerfect);
			
			// Delay
			if(bIsUnLockNextTheme == true)
			{
				// A theme unlock keeps the bubble up for 5 s instead of 3 s.
				yield return new WaitForSeconds(5.0f);
			}
			else
			{
				yield return new WaitForSeconds(3.0f);
			}
			
			// Lamp - 唱加扁
			m_aniLampUI.BackToOrinalPostion(2.0f, iTween.EaseType.easeOutExpo);

			// InterBubble OFF.
			gameContext.InterBubbleOnOff = false;
			// UI buttons are turned back on half a second after the lamp starts moving back.
			yield return new WaitForSeconds(0.5f);
			
			// UI 滚滚 券备
			gameContext.UIButtonController.enabled = true;
		}
	}	
	
	private void ShowEffectGetPuzzle(int nPuzzleCount, int nCurrTheme, int nCurrLevel)
	{
		// Without the effect component, neither the effect nor the save-data clear record runs.
		if(m_scriptEffectGetPuzzle == null) return;

		m_scriptEffectGetPuzzle.OnStart(nPuzzleCount, nCurrTheme, nCurrLevel);

		SaveDataManager udm = SaveDataManager.GetInstance;						
		// Records the stage clear, with its collected puzzle count, in the play data.
		udm.PlayData.OnClearStage(nPuzzleCount);
	}
}
