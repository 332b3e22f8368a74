/*
 * Runs the in-game settings screen: a set of option buttons, a single highlighted button moved by
 * mouse hover or gamepad, and click handlers that change audio, screen and language settings. Each
 * handler updates the shared static fields on GameContext, saves the new value through
 * SaveDataManager, applies it, and then updates the button's sprite. OnShow builds the buttons on
 * first use and must run before anything else touches them. While ControlUIPanel is in its SETTING
 * state, Update keeps the fullscreen flag in line with the real screen and polls the controller.
 * The D-pad walks a fixed grid of focus values, and the A button dispatches to the same click
 * handlers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SettingPanel : MonoBehaviour
{
	/// <summary>
	/// Focus identifiers for gamepad navigation. The four SetFocusButtonX methods map each value to
	/// a neighbour, following the on-screen layout: Music, SE, FullScreen and Language on the top
	/// row, Resolution, Ratio and Reset below, then Credit.
	/// </summary>
	public enum eOptionButtonType
	{
		OptionButton_Music,
		OptionButton_SE,
		OptionButton_ToggleFullScreen,
		OptionButton_Language,
		OptionButton_ToggleResolution,
		OptionButton_ToggleRatio,
		OptionButton_Reset,
		OptionButton_ToggleXBoxGuide,
		OptionButton_Credit,
		OptionButton_FanPage,
	}

	private OptionButton			m_btnMusic 				= null;
	private OptionButton			m_btnCredit 			= null;
	private OptionButton			m_btnSE 				= null;
	private OptionButton			m_btnReset				= null;
	private OptionButton			m_btnLanguage			= null;
	private OptionButton			m_btnToggleRatio		= null;
	private OptionButton			m_btnToggleResolution	= null;
	private OptionButton			m_btnToggleFullScreen	= null;
	/// <summary>
	/// Shared by mouse hover and gamepad focus, so at most one button is tinted at a time. Each
	/// path clears the old button before setting the new one.
	/// </summary>
	private OptionButton			m_btnCurrentFocused		= null;
	private OptionButton			m_btnToggleXBoxGuide	= null;

	/// <summary>
	/// Only the gamepad path writes this; its default is OptionButton_Music. Mouse hover moves the
	/// tint but not this value, so a later A press acts on the last gamepad-focused button.
	/// </summary>
	private eOptionButtonType		m_eCurrFocusButton;
	private GameObject				m_objBlackPanel			= null;
	private GameObject				m_objXBoxPanel			= null;

	private GameContext				gc 						= null;
	private LocalizeStringData		_lsd 					= null;

	// properties..
	private LocalizeStringData LSD
	{
		// Looks up the FontFactory object on first access and caches its LocalizeStringData for
		// later calls.
		get
		{
			if(_lsd == null)
			{
				_lsd = GameObject.Find("FontFactory").GetComponent<LocalizeStringData>();
			}

			return _lsd;
		}
	}
	
	
	// find the proper option button..
	private OptionButton _FindOptionButton(string strName)
	{
		// find the proper option button..
		if(m_btnMusic.GetName() == strName ) {
			// Compares the hovered NGUI object's name with each button's name in turn. Expects
			// CreateButtons to have run: of all the buttons, only the XBox guide button is checked
			// for null.
			return m_btnMusic;
		} else if(m_btnCredit.GetName() == strName ) {
			return m_btnCredit;
		} else if(m_btnSE.GetName() == strName ) {
			return m_btnSE;
		} else if(m_btnReset.GetName() == strName ) {
			return m_btnReset;
		} else if(m_btnLanguage.GetName() == strName ) {
			return m_btnLanguage;
		} else if(m_btnToggleRatio.GetName() == strName ) {
			return m_btnToggleRatio;
		} else if(m_btnToggleResolution.GetName() == strName ) {
			return m_btnToggleResolution;
		} else if(m_btnToggleFullScreen.GetName() == strName ) {
			return m_btnToggleFullScreen;
		} else if(m_btnToggleXBoxGuide != null && m_btnToggleXBoxGuide.GetName() == strName ) {
			return m_btnToggleXBoxGuide;
		}

		return null;
	}

	// event..
	void OnMouseOver()
	{
		// change focused button
		if(UICamera.hoveredObject != null)
		{
			// Hovering over anything that is not an option button, such as the background, leaves
			// the current focus unchanged.
			OptionButton button = _FindOptionButton(UICamera.hoveredObject.name);
			if(button != null)
			{
				// change tinter off
				if(m_btnCurrentFocused != null) m_btnCurrentFocused.SetFocus(false);

				m_btnCurrentFocused = button;
				// change tinter on
				if(m_btnCurrentFocused != null)m_btnCurrentFocused.SetFocus(true);
			}
		}
	}
	void OnMouseLeave()
	{
		if(m_btnCurrentFocused != null) {
			m_btnCurrentFocused.SetFocus(false);
			m_btnCurrentFocused = null;
		}
	}
	
	// click event..
	private void ClickInitialize()
	{
		// The notice is shown by ControlUIPanel. This panel stays dimmed, with its buttons
		// disabled, until OnCloseInitNotice calls OnHideDialog.
		GameObject.Find("ControlUIPanels").GetComponent<ControlUIPanel>().OpenInitNotice();
		// show dialog
		OnShowDialog();
	}
	
	private void ClickToggleFullScreen()
	{
		// Flips the flag, updates the sprite and saves before RefreshScreenSize applies it. Update
		// later compares this flag with Screen.fullScreen and adopts the real value whenever the
		// two differ.
		GameContext.m_bIsFullScreen = !GameContext.m_bIsFullScreen;
		m_btnToggleFullScreen.ToggleOnOff(GameContext.m_bIsFullScreen);

		// save data
		SaveDataManager.GetInstance.SetFullScreenState(GameContext.m_bIsFullScreen);
		
		// set actual
		gc.RefreshScreenSize();
	}

	private void ClickCredit()
	{
		// Switches the whole scene by name, so "Credit" must be a scene included in the build.
		Application.LoadLevel("Credit");
	}

	private void ClickMusic()
	{
		// The step is tested before it is incremented. Leaving the muted step restarts playback
		// that the wrap to 0 stopped.
		if(GameContext.m_nCurrBGMVolumeStep == 0)
		{
			GameContext.GetInstance.Audio.audio.Play();
		}

		GameContext.m_nCurrBGMVolumeStep ++;
		// Four steps map to volumes 0, 0.33, 0.66 and 0.99. Example: from step 3, the increment
		// gives 4, and 4 % 4 wraps it to 0, which gives volume 0.
		GameContext.m_nCurrBGMVolumeStep %= 4;

		GameContext.GetInstance.Audio.SetBGMVolume(GameContext.m_nCurrBGMVolumeStep*0.33f);
		print("Music volume : "+GameContext.m_nCurrBGMVolumeStep*0.33f);
		
		// save data
		SaveDataManager.GetInstance.SetBGMState(GameContext.m_nCurrBGMVolumeStep);

		// The step doubles as the index into the four-entry sprite list set up in InitButtonMusic.
		m_btnMusic.CycleSwitch(GameContext.m_nCurrBGMVolumeStep);

		// stop it
		if(GameContext.m_nCurrBGMVolumeStep == 0)
		{
			// Wrapping back to 0 stops playback as well as muting. The next click restarts it at
			// the top of this method.
			GameContext.GetInstance.Audio.audio.Stop();
		}
	}
	
	private void ClickSE()
	{
		GameContext.m_nCurrSEVolumeStep ++;
		// Same four-step cycle as music, giving volumes 0, 0.33, 0.66 and 0.99. Unlike music, no
		// playback is started or stopped.
		GameContext.m_nCurrSEVolumeStep %= 4;
		GameContext.GetInstance.Audio.SetSEVolume(GameContext.m_nCurrSEVolumeStep*0.33f);
		print("SE volume : "+GameContext.m_nCurrSEVolumeStep*0.33f);

		// Played after the volume change, so the sample sounds at the new level; at step 0 it
		// plays at volume 0.
		GameContext.GetInstance.Audio.PlaySound("snd_Exit_celebrate");

		// save data
		SaveDataManager.GetInstance.SetSEState(GameContext.m_nCurrSEVolumeStep);	

		// change image
		m_btnSE.CycleSwitch(GameContext.m_nCurrSEVolumeStep);
	}

	/// <summary>
	/// The language switch is split in two. This half fades out and blocks input, and
	/// ChangeLanguage does the swap 0.5 seconds later and undoes the blocking.
	/// </summary>
	private void ClickLanguage()
	{
		// fadeout banner
		FindObjectOfType<FullScreenFadeAnimation>().FadeOut();

		// fadeout animation
		gc.UIButtonController.SetButtonEnabled(false, false, 0.5f);
		
		// wait panel is closed..;
		Invoke("ChangeLanguage", 0.5f);

		// disable..
		BoxCollider [] colliders = gameObject.GetComponentsInChildren<BoxCollider>();
		// Disabling the colliders and UIButtonMessage components on this panel's children stops
		// mouse clicks during the delay. ChangeLanguage re-enables the same sets.
		foreach(BoxCollider col in colliders) {
			col.enabled = false;
		}
		UIButtonMessage [] uiButtons = gameObject.GetComponentsInChildren<UIButtonMessage>();
		foreach(UIButtonMessage btn in uiButtons) {
			btn.enabled = false;
		}
	}

	/// <summary>
	/// The next language is chosen from the suffix of the current font's name, tested in the order
	/// Japanese, Chinese, English, Korean. The Korean font leads to Japanese, Japanese to Chinese,
	/// and Chinese to English. If the name matches none of these, the language stays the same, but
	/// the texts below are still reloaded and saved.
	/// </summary>
	private void ChangeLanguage()
	{
		// change language index
		if(LSD.UILabelFont.name.EndsWith("Japanese") )
		{
			gc.currentLanguage = LanguageState.Chinese_Sim;
			LSD.UILabelFont_Special = Resources.Load("Languages/font_Chinese") as GameObject;
			LSD.UILabelFont = Resources.Load("Languages/font_Chinese") as GameObject;
		}
		else if(LSD.UILabelFont.name.EndsWith("Chinese") )
		{
			gc.currentLanguage = LanguageState.English;
			LSD.UILabelFont_Special = Resources.Load("Languages/font_English") as GameObject;
			LSD.UILabelFont = Resources.Load("Languages/font_English") as GameObject;
		}
		else if(LSD.UILabelFont.name.EndsWith("English") )
		{
			// German through Polish share the English font, so this branch only changes
			// currentLanguage: English, German, French, Spanish, Portuguese, Russian, Czech,
			// Polish, then back to English. From here no branch loads another font. Any other
			// currentLanguage value leaves the language unchanged.
			if(gc.currentLanguage == LanguageState.English )
			{
				gc.currentLanguage = LanguageState.German;
			}
			else if(gc.currentLanguage == LanguageState.German )
			{
				gc.currentLanguage = LanguageState.French;
			}
			else if(gc.currentLanguage == LanguageState.French )
			{
				gc.currentLanguage = LanguageState.Spanish;
			}
			else if(gc.currentLanguage == LanguageState.Spanish )
			{
				gc.currentLanguage = LanguageState.Portuguese;
			}
			else if(gc.currentLanguage == LanguageState.Portuguese )
			{
				gc.currentLanguage = LanguageState.Russian;
			}
			else if(gc.currentLanguage == LanguageState.Russian )
			{
				gc.currentLanguage = LanguageState.Czech;
			}
			else if(gc.currentLanguage == LanguageState.Czech )
			{
				gc.currentLanguage = LanguageState.Polish;
			}
			else if(gc.currentLanguage == LanguageState.Polish )
			{
				gc.currentLanguage = LanguageState.English;
			}
		}
		else if(LSD.UILabelFont.name.EndsWith("Korean") )
		{
			gc.currentLanguage = LanguageState.Japanese;
			// Both font slots get the same loaded Japanese object, as in the branches above where
			// each slot loads the same resource path.
			LSD.UILabelFont_Special = LSD.UILabelFont =  Resources.Load("Languages/font_Japanese") as GameObject;
		}
		
		Debug.Log("Change Language : "+gc.currentLanguage);
		// change all caption...
		gc.UIText.ReadFileManual(gc.currentLanguage);
		gc.stageName.ReadFileManual(gc.currentLanguage);
		gc.eventData.ReadFileManual(gc.currentLanguage);
		gc.endData.ContentOptimizeManual(gc.currentLanguage);
		gc.trophyData.ContentOptimizeManual(gc.currentLanguage);
		
		// save data
		SaveDataManager saveMng = SaveDataManager.GetInstance;
		saveMng.SetGameLanguage(gc.currentLanguage);
		
		// refresh current changing language
		if(m_btnLanguage != null) m_btnLanguage.SetButtonText(gc.UIText.GetText(null, UITextData.LIST.COMMON, 19));

		// change theme panel's text
		FindObjectOfType<ThemePanel>().RefreshLanguage();
		
		// fadein banner
		FindObjectOfType<FullScreenFadeAnimation>().FadeIn();


			
		// enable buttons
		gc.UIButtonController.SetButtonEnabled(true, false, 0.5f);

		// enable..
		BoxCollider [] colliders = gameObject.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider col in colliders) {
			col.enabled = true;
		}
		UIButtonMessage [] uiButtons = gameObject.GetComponentsInChildren<UIButtonMessage>();
		foreach(UIButtonMessage btn in uiButtons) {
			btn.enabled = true;
		}
	}
	
	private void ClickToggleResolution()
	{
		// Refreshes the cached context before use. The other handlers rely on the value cached in
		// Awake.
		gc = GameContext.GetInstance;
		
		GameContext.m_nCurrScreenSizeStep ++;
		// Three steps, 0 to 2, index the s, m and l sprites. Example: from step 2, the increment
		// gives 3, and 3 % 3 wraps it to 0, the s sprite.
		GameContext.m_nCurrScreenSizeStep %= 3;
		
		// save data
		SaveDataManager.GetInstance.SetScreenSizeState(GameContext.m_nCurrScreenSizeStep);

		// set actual
		gc.RefreshScreenSize();

		m_btnToggleResolution.CycleSwitch(GameContext.m_nCurrScreenSizeStep);
	}

	private void ClickToggleRatio()
	{
		GameContext.m_nCurrScreenRatioStep ++;
		// Three steps, 0 to 2, index the 16-9, 16-10 and 3-2 sprites set up in
		// InitButtonToggleRatio.
		GameContext.m_nCurrScreenRatioStep %= 3;

		// save data
		SaveDataManager.GetInstance.SetScreenRatioState(GameContext.m_nCurrScreenRatioStep);
		
		// set actual
		gc.RefreshScreenSize();

		// change label
		m_btnToggleRatio.CycleSwitch(GameContext.m_nCurrScreenRatioStep);
	}
	
	private void _UpdateXBoxGuide()
	{
		m_objXBoxPanel.SetActive(GameContext.GetInstance.IsGamePadConnected);
	}
	
	/// <summary>
	/// Covers the eight option buttons created by CreateButtons; the XBox guide button is not
	/// included.
	/// </summary>
	private void SetEnableButtons(bool bIsEnable)
	{
		m_btnMusic.OnEnable(bIsEnable);
		m_btnCredit.OnEnable(bIsEnable);
		m_btnSE.OnEnable(bIsEnable);
		m_btnReset.OnEnable(bIsEnable);
		m_btnLanguage.OnEnable(bIsEnable);
		m_btnToggleRatio.OnEnable(bIsEnable);
		m_btnToggleResolution.OnEnable(bIsEnable);
		m_btnToggleFullScreen.OnEnable(bIsEnable);
	}
	
	private void ShowBlackPanel(bool bIsShow)
	{
		if(m_objBlackPanel != null) m_objBlackPanel.SetActive(bIsShow);
	}
	
	private void OnShowDialog()
	{
		// Only the SE and fullscreen labels are blanked. OnHideDialog restores them from COMMON
		// entries 12 and 24, the same numbers those buttons were initialised with.
		if(m_btnSE != null) m_btnSE.SetButtonText(string.Empty);
		if(m_btnToggleFullScreen != null) m_btnToggleFullScreen.SetButtonText(string.Empty);
		
		SetEnableButtons(false);
		ShowBlackPanel(true);
	}
	
	private void OnHideDialog()
	{
		SetEnableButtons(true);
		ShowBlackPanel(false);
		
		// restore button texts.
		GameContext gc = GameContext.GetInstance;
		if(m_btnSE != null)
		{
			string strButtonText = gc.UIText.GetText(m_btnSE.GetLabelObject(), UITextData.LIST.COMMON, 12);
			m_btnSE.SetButtonText(strButtonText);
		}
		if(m_btnToggleFullScreen != null)
		{
			string strButtonText = gc.UIText.GetText(m_btnToggleFullScreen.GetLabelObject(), UITextData.LIST.COMMON, 24);
			m_btnToggleFullScreen.SetButtonText(strButtonText);
		}
	}

	/// <summary>
	/// CreateButtons must come first, because the calls below dereference every button field. On
	/// later shows it only resets the button positions.
	/// </summary>
	public void OnShow()
	{
		// create buttons..
		CreateButtons();

		GameContext gc = GameContext.GetInstance;
		gc.UIButtonController.SetButtonEnabled(false, false, 0.5f);
		
		m_btnMusic.OnShow();
		m_btnSE.OnShow();
		m_btnToggleFullScreen.OnShow();
		m_btnLanguage.OnShow();
		m_btnToggleResolution.OnShow();
		m_btnToggleRatio.OnShow();
		m_btnReset.OnShow();
		
		m_btnCredit.OnShow();

		// check..
		m_objXBoxPanel.SetActive(GameContext.GetInstance.IsGamePadConnected);

		gc.UIButtonController.SetButtonEnabled(true, false, 0.5f);
	}

	// setting focus state
	public void SetFocusButton(eOptionButtonType eButtonType)
	{
		if(m_btnCurrentFocused != null) m_btnCurrentFocused.SetFocus(false);
		// The hover sound plays even when the move does not change the focus, for example pressing
		// left while Music is focused.
		gc.Audio.PlaySound("snd_UI_btnHover");
		m_eCurrFocusButton = eButtonType;

		// FanPage and XBoxGuide have no case here, so m_btnCurrentFocused keeps the previous
		// button and the last line re-highlights it. m_eCurrFocusButton still records the new value,
		// and _ClickFocusButton has no case for it.
		switch(m_eCurrFocusButton)
		{
		case eOptionButtonType.OptionButton_Music:
			m_btnCurrentFocused = m_btnMusic;
			break;
		case eOptionButtonType.OptionButton_SE:
			m_btnCurrentFocused = m_btnSE;
			break;
		case eOptionButtonType.OptionButton_ToggleFullScreen:
			m_btnCurrentFocused = m_btnToggleFullScreen;
			break;
		case eOptionButtonType.OptionButton_Language:
			m_btnCurrentFocused = m_btnLanguage;
			break;
		case eOptionButtonType.OptionButton_ToggleResolution:
			m_btnCurrentFocused = m_btnToggleResolution;
			break;
		case eOptionButtonType.OptionButton_ToggleRatio:
			m_btnCurrentFocused = m_btnToggleRatio;
			break;
		case eOptionButtonType.OptionButton_Reset:
			m_btnCurrentFocused = m_btnReset;
			break;
		case eOptionButtonType.OptionButton_Credit:
			m_btnCurrentFocused = m_btnCredit;
			break;
		};

		if(m_btnCurrentFocused != null) m_btnCurrentFocused.SetFocus(true);
	}

	public void OnHide()
	{
		// Hiding the guide here only lasts while Update stays inactive. If the scene is still in
		// the SETTING state with a pad connected, the next frame shows it again.
		GameContext gc = GameContext.GetInstance;
		gc.UIButtonController.SetButtonEnabled(false, false, 0.5f);
		
		m_btnMusic.OnHide();
		m_btnSE.OnHide();
		m_btnToggleFullScreen.OnHide();
		m_btnLanguage.OnHide();
		m_btnToggleResolution.OnHide();
		m_btnToggleRatio.OnHide();
		m_btnReset.OnHide();
		m_btnCredit.OnHide();

		// check..
		m_objXBoxPanel.SetActive(false);
		
		gc.UIButtonController.SetButtonEnabled(true, false, 0.5f);
	}

	/// <summary>
	/// Called from outside when the reset notice closes. It ends the dimmed state that
	/// ClickInitialize started.
	/// </summary>
	public void OnCloseInitNotice()
	{
		OnHideDialog();
	}

	void Awake()
	{
		gc = GameContext.GetInstance;
		// The guide panel starts hidden; Update shows it once a gamepad is detected.
		m_objXBoxPanel = gameObject.transform.FindChild("XBox_HelpPanel").gameObject;
		m_objXBoxPanel.SetActive(false);
	}

	void Update()
	{
		// Looks the panel up every frame. All settings logic is skipped unless that panel exists
		// and reports the SETTING state.
		GameObject objUIPanels = GameObject.Find("ControlUIPanels");
		if(objUIPanels == null)
			return;
		
		ControlUIPanel panel = objUIPanels.GetComponent<ControlUIPanel>();
		if(panel == null || panel.CurrSceneState != ControlUIPanel.SceneState.SETTING) return;

		// The real screen state wins over the saved flag, and the corrected value is saved too.
		if(GameContext.m_bIsFullScreen != Screen.fullScreen)
		{
			GameContext.m_bIsFullScreen = Screen.fullScreen;
			m_btnToggleFullScreen.ToggleOnOff(GameContext.m_bIsFullScreen);
			SaveDataManager.GetInstance.SetFullScreenState(GameContext.m_bIsFullScreen);
		}

		_UpdateInput_XBoxController();
	}	
	
	void _UpdateInput_XBoxController()
	{
		if(GameContext.GetInstance.IsGamePadConnected == true)
		{
			// Each direction is checked on its own, so several moves can apply in one frame, in
			// the order left, right, up, down. An A press in the same frame then clicks the button
			// reached by those moves.
			if(XBoxController.GetInstance.IsKeyUp_DPadLeft() == true || XBoxController.GetInstance.IsLeftStickTilted("L") == true)
			{
				SetFocusButtonLeft();
			}
			if(XBoxController.GetInstance.IsKeyUp_DPadRight() == true || XBoxController.GetInstance.IsLeftStickTilted("R") == true)
			{
				SetFocusButtonRight();
			}
			if(XBoxController.GetInstance.IsKeyUp_DPadUp() == true || XBoxController.GetInstance.IsLeftStickTilted("U") == true)
			{
				SetFocusButtonUp();
			}
			if(XBoxController.GetInstance.IsKeyUp_DPadDown() == true || XBoxController.GetInstance.IsLeftStickTilted("D") == true)
			{
				SetFocusButtonDown();
			}
			if(XBoxController.GetInstance.IsKeyUp_A() == true)
			{
				_ClickFocusButton();	
			}

			// check xbox guide visibility
			m_objXBoxPanel.SetActive(true);
		}
		else
		{
			m_objXBoxPanel.SetActive(false);
		}
	}
	
	private void _ClickFocusButton()
	{
		 // Gamepad presses are ignored while the shared button controller reports that it is
		 // disabled. ClickLanguage, OnShow and OnHide each set that state through
		 // SetButtonEnabled.
		 if(gc.UIButtonController.ButtonEnabled == false) return;
		
		gc.Audio.PlaySound("snd_UI_btnRelease");
		
		// FanPage and XBoxGuide have no case here, so pressing A while either is focused only
		// plays the release sound.
		switch(m_eCurrFocusButton)
		{
		case eOptionButtonType.OptionButton_Music:
			ClickMusic();
			break;
		case eOptionButtonType.OptionButton_SE:
			ClickSE();
			break;
		case eOptionButtonType.OptionButton_ToggleFullScreen:
			ClickToggleFullScreen();
			break;
		case eOptionButtonType.OptionButton_Language:
			this.ClickLanguage();
			break;
		case eOptionButtonType.OptionButton_ToggleResolution:
			ClickToggleResolution();
			break;
		case eOptionButtonType.OptionButton_ToggleRatio:
			ClickToggleRatio();
			break;
		case eOptionButtonType.OptionButton_Reset:
			ClickInitialize();
			break;
		case eOptionButtonType.OptionButton_Credit:
			ClickCredit();
			break;
		};
	}

	void SetFocusButtonLeft()
	{
		// Left moves one step back along the chain Music, SE, FullScreen, Language, Resolution,
		// Ratio, Reset, Credit, FanPage. Music is the left end and keeps the focus.
		eOptionButtonType eNextButton = m_eCurrFocusButton;
		switch(m_eCurrFocusButton)
		{
		case eOptionButtonType.OptionButton_Music:
			break;
		case eOptionButtonType.OptionButton_SE:
			eNextButton = eOptionButtonType.OptionButton_Music;
			break;
		case eOptionButtonType.OptionButton_ToggleFullScreen:
			eNextButton = eOptionButtonType.OptionButton_SE;
			break;
		case eOptionButtonType.OptionButton_Language:
			eNextButton = eOptionButtonType.OptionButton_ToggleFullScreen;
			break;

		case eOptionButtonType.OptionButton_ToggleRatio:
			eNextButton = eOptionButtonType.OptionButton_ToggleResolution;
			break;

		case eOptionButtonType.OptionButton_ToggleResolution:
			eNextButton = eOptionButtonType.OptionButton_Language;
			break;

		case eOptionButtonType.OptionButton_Reset:
			eNextButton = eOptionButtonType.OptionButton_ToggleRatio;
			break;

		case eOptionButtonType.OptionButton_Credit:
			eNextButton = eOptionButtonType.OptionButton_Reset;
			break;
		case eOptionButtonType.OptionButton_FanPage:
			eNextButton = eOptionButtonType.OptionButton_Credit;
			break;
		default:
			break;
		};

		SetFocusButton(eNextButton);
	}

	void SetFocusButtonRight()
	{
		// Right walks the same chain forward. FanPage is the right end and keeps the focus.
		eOptionButtonType eNextButton = m_eCurrFocusButton;
		switch(m_eCurrFocusButton)
		{
		case eOptionButtonType.OptionButton_Music:
			eNextButton = eOptionButtonType.OptionButton_SE;
			break;
		case eOptionButtonType.OptionButton_SE:
			eNextButton = eOptionButtonType.OptionButton_ToggleFullScreen;
			break;
		case eOptionButtonType.OptionButton_ToggleFullScreen:
			eNextButton = eOptionButtonType.OptionButton_Language;
			break;

		case eOptionButtonType.OptionButton_Language:
			eNextButton = eOptionButtonType.OptionButton_ToggleResolution;
			break;
		case eOptionButtonType.OptionButton_ToggleRatio:
			eNextButton = eOptionButtonType.OptionButton_Reset;
			break;
		case eOptionButtonType.OptionButton_ToggleResolution:
			eNextButton = eOptionButtonType.OptionButton_ToggleRatio;
			break;
		case eOptionButtonType.OptionButton_Reset:
			eNextButton = eOptionButtonType.OptionButton_Credit;
			break;
		case eOptionButtonType.OptionButton_Credit:
			eNextButton = eOptionButtonType.OptionButton_FanPage;
			break;
		case eOptionButtonType.OptionButton_FanPage:
			break;
		default:
			break;
		};

		SetFocusButton(eNextButton);
	}

	void SetFocusButtonUp()
	{
		// Up from the top row keeps the focus. Lower buttons go to the nearest button above:
		// Resolution to Music, Ratio to SE, Reset to FullScreen, Credit to Ratio, FanPage to
		// Reset.
		eOptionButtonType eNextButton = m_eCurrFocusButton;
		switch(m_eCurrFocusButton)
		{
		case eOptionButtonType.OptionButton_Music:
			break;
		case eOptionButtonType.OptionButton_SE:
			break;
		case eOptionButtonType.OptionButton_ToggleFullScreen:
			break;
		case eOptionButtonType.OptionButton_Language:
			break;
		case eOptionButtonType.OptionButton_ToggleResolution:
			eNextButton = eOptionButtonType.OptionButton_Music;
			break;
		case eOptionButtonType.OptionButton_ToggleRatio:
			eNextButton = eOptionButtonType.OptionButton_SE;
			break;
			
		case eOptionButtonType.OptionButton_Reset:
			eNextButton = eOptionButtonType.OptionButton_ToggleFullScreen;
			break;
		case eOptionButtonType.OptionButton_Credit:
			eNextButton = eOptionButtonType.OptionButton_ToggleRatio;
			break;
		case eOptionButtonType.OptionButton_FanPage:
			eNextButton = eOptionButtonType.OptionButton_Reset;
			break;
		default:
			break;
		};

		SetFocusButton(eNextButton);
	}

	void SetFocusButtonDown()
	{
		// Down is not the exact reverse of up. FullScreen and Language both go to Reset, and
		// Resolution and Ratio both go to Credit. Credit and FanPage fall to the default case and
		// stay put.
		eOptionButtonType eNextButton = m_eCurrFocusButton;
		switch(m_eCurrFocusButton)
		{
		case eOptionButtonType.OptionButton_Music:
			eNextButton = eOptionButtonType.OptionButton_ToggleResolution;
			break;
		case eOptionButtonType.OptionButton_SE:
			eNextButton = eOptionButtonType.OptionButton_ToggleRatio;
			break;
		case eOptionButtonType.OptionButton_ToggleFullScreen:
			eNextButton = eOptionButtonType.OptionButton_Reset;
			break;
		case eOptionButtonType.OptionButton_Language:
			eNextButton = eOptionButtonType.OptionButton_Reset;
			break;
		case eOptionButtonType.OptionButton_ToggleResolution:
			eNextButton = eOptionButtonType.OptionButton_Credit;
			break;
		case eOptionButtonType.OptionButton_ToggleRatio:
			eNextButton = eOptionButtonType.OptionButton_Credit;
			break;
		case eOptionButtonType.OptionButton_Reset:
			eNextButton = eOptionButtonType.OptionButton_FanPage;
			break;
		default:
			break;
		};

		SetFocusButton(eNextButton);
	}
	
	private void CreateButtons()
	{
		// create dialog black panels..
		if(m_objBlackPanel == null)
		{
			// The black panel is looked up only once and starts hidden. OnShowDialog and
			// OnHideDialog toggle it later.
			m_objBlackPanel = GameObject.Find("ScreenBlackPlane");
			ShowBlackPanel(false);
		}
		
		// music..
		InitButtonMusic();
		InitButtonSE();
		InitButtonToggleFullScreen();
		InitButtonLanguage();
		InitButtonToggleResolution();
		InitButtonToggleRatio();
		InitButtonReset();
		InitButtonCredit();
	}
	
	private void InitButtonMusic()
	{
		// Each button is created once, and its sprite is taken from the GameContext value at that
		// moment. Later shows only call ResetPosition, and after that the click handlers keep the
		// sprites in step.
		if(m_btnMusic == null)
		{
			m_btnMusic = new OptionButton();
			m_btnMusic.Initialize("MusicButton", 11, new Vector3(-150f, 50f, 50f), "setting_music_on", "setting_music_off");
			// Four sprites, one per volume step 0 to 3, so CycleSwitch receives a valid index.
			List<string> list = new List<string>{"setting_music_v0", "setting_music_v1", "setting_music_v2","setting_music_v3"};
			m_btnMusic.SetStrSpriteCycle(list);
			m_btnMusic.CycleSwitch(GameContext.m_nCurrBGMVolumeStep);
		}
		else
		{
			m_btnMusic.ResetPosition();
		}
	}
	
	private void InitButtonSE()
	{
		if(m_btnSE == null)
		{
			m_btnSE = new OptionButton();
			m_btnSE.Initialize("SEButton", 12, new Vector3(-50f, 50f, 50f), "setting_SE_on", "setting_SE_off");
			List<string> list = new List<string>{"setting_SE_v0", "setting_SE_v1", "setting_SE_v2","setting_SE_v3"};
			m_btnSE.SetStrSpriteCycle(list);
			m_btnSE.CycleSwitch(GameContext.m_nCurrSEVolumeStep);
		}
		else
		{
			m_btnSE.ResetPosition();
		}
	}
	
	private void InitButtonToggleFullScreen()
	{
		if(m_btnToggleFullScreen == null)
		{
			m_btnToggleFullScreen = new OptionButton();
			m_btnToggleFullScreen.Initialize("FullScreenButton", 24, new Vector3(50f, 50f, 50f), "setting_fullscreen_on", "setting_fullscreen_off");
			// The initial on or off sprite comes from the saved fullscreen flag. Update corrects
			// the flag if the real screen differs.
			m_btnToggleFullScreen.ToggleOnOff(GameContext.m_bIsFullScreen);
		}
		else
		{
			m_btnToggleFullScreen.ResetPosition();
		}
	}
	
	private void InitButtonLanguage()
	{
		if(m_btnLanguage == null)
		{
			m_btnLanguage = new OptionButton();
			m_btnLanguage.Initialize( "LanguageButton", 19, new Vector3(150f, 50f, 50f), "setting_lang", "setting_lang");
		}
		else
		{
			m_btnLanguage.ResetPosition();
		}
	}
	
	private void InitButtonToggleResolution()
	{
		if(m_btnToggleResolution == null)
		{
			m_btnToggleResolution = new OptionButton();
			m_btnToggleResolution.Initialize("ScreenResolutionButton", 22, new Vector3(-100f, -50f, 50f), "setting_lang", "setting_lang");
			// Three sprites, matching the three screen-size steps that ClickToggleResolution
			// cycles through.
			List<string> list = new List<string>{"setting_resolution_s", "setting_resolution_m", "setting_resolution_l"};
			m_btnToggleResolution.SetStrSpriteCycle(list);
			m_btnToggleResolution.CycleSwitch(GameContext.m_nCurrScreenSizeStep);
		}
		else
		{
			m_btnToggleResolution.ResetPosition();
		}
	}
	
	private void InitButtonToggleRatio()
	{
		if(m_btnToggleRatio == null)
		{
			m_btnToggleRatio = new OptionButton();
			m_btnToggleRatio.Initialize("ScreenRatioButton", 21, new Vector3(0f, -50f, 50f), "setting_ratio_16-9", "setting_ratio_16-9");
			// The first entry repeats the sprite name passed to Initialize. The list order matches
			// the three ratio steps.
			List<string> list = new List<string>{"setting_ratio_16-9", "setting_ratio_16-10", "setting_ratio_3-2"};
			m_btnToggleRatio.SetStrSpriteCycle(list);
			m_btnToggleRatio.CycleSwitch(GameContext.m_nCurrScreenRatioStep);
		}
		else
		{
			m_btnToggleRatio.ResetPosition();
		}
	}
	
	private void InitButtonReset()
	{
		if(m_btnReset == null)
		{
			m_btnReset = new OptionButton();
			m_btnReset.Initialize("InitializeButton", 23, new Vector3(100f, -50f, 50f), "setting_Reset_off", "setting_Reset_off");
		}
		else
		{
			m_btnReset.ResetPosition();
		}
	}
	
	private void InitButtonCredit()
	{
		if(m_btnCredit == null)
		{
			m_btnCredit = new OptionButton();
			// Credit sits alone on the bottom row, which is why both Resolution and Ratio move
			// down to it.
			m_btnCredit.Initialize("CreditButton", 13,  new Vector3(0f, -130f, 50f), "terms", "terms");
		}
		else
		{
			m_btnCredit.ResetPosition();
		}
	}
}
