/*
 * Runs the theme-select UI: four bottom theme buttons, prev and next arrows, and the underworld
 * and trophy buttons. Initialization, run from Awake, builds the arrow and underworld/trophy
 * helpers and finds each button object by scene name, caching its animation, image-button and
 * sprite components. MoveIn slides the theme buttons on screen, then OnUpdateThemePanel reads the
 * scene state and the GameContext ThemeLevel to decide which arrows show, which icons are unlocked
 * or highlighted, and whether the underworld button appears. MoveOut hides all of these, and
 * Update keeps the gamepad icons in step each frame.
 */
using UnityEngine;

public class ThemePanel : MonoBehaviour
{
	private readonly int firstThemeLevel = 1;
	private readonly int lastThemeLevel = 4;
	
	// 지하로 가는 버튼.
	public GoUnderWorldButton m_btnGoUnderWorld = null;
	
	/// <summary>
	/// Created in Initialization from "TrophyButton" and shown or hidden together with the
	/// underworld button.
	/// </summary>
	private GoUnderWorldButton m_btnTrophy = null;
	
	/// <summary>
	/// On-screen targets for the four theme buttons, 45 units apart and centred on x = 0 (-67.5,
	/// -22.5, 22.5, 67.5).
	/// </summary>
	private Vector3 pos_Theme1 = new Vector3(-67.5f, 23.5f, 50.0f);
	private Vector3 pos_Theme2 = new Vector3(-22.5f, 23.5f, 50.0f);
	private Vector3 pos_Theme3 = new Vector3( 22.5f, 23.5f, 50.0f);
	private Vector3 pos_Theme4 = new Vector3( 67.5f, 23.5f, 50.0f);
	
	private SelectThemeButton m_btnSelectThemePrev = null;
	private SelectThemeButton m_btnSelectThemeNext = null;
	
	#region bottom theme button
	/// <summary>
	/// Filled by Initialization from the scene objects Theme1Button to Theme4Button and
	/// GoUnderWorldButton: the animation moves each button, the image button holds its normal,
	/// hover and pressed sprite names, and the sprite shows the current image.
	/// </summary>
	private UIAnimation ani_Theme1;
	private UIAnimation ani_Theme2;
	private UIAnimation ani_Theme3;
	private UIAnimation ani_Theme4;
	private UIAnimation ani_BtnUnder;
	
	private UIImageButton imgBtn_Theme1;
	private UIImageButton imgBtn_Theme2;
	private UIImageButton imgBtn_Theme3;
	private UIImageButton imgBtn_Theme4;
	private UIImageButton imgBtn_BtnUnder;
	
	private UISprite spr_Theme1;
	private UISprite spr_Theme2;
	private UISprite spr_Theme3;
	private UISprite spr_Theme4;
	private UISprite spr_BtnUnder;
	
	/// <summary>
	/// Nothing in this class assigns it, so it must be set from outside before
	/// UnlockAlarmUnderworld runs.
	/// </summary>
	public ParticleSystem ps;
	#endregion
	
	/// <summary>
	/// Cached by Initialization and used only by UnlockAlarmUnderworld; the other methods fetch
	/// GameContext.GetInstance themselves.
	/// </summary>
	private GameContext gc;
	
	private void Awake()
	{
		// Running setup here means the cached components exist before Update, MoveIn or MoveOut
		// touch them.
		Initialization();
	}
	
	// Update is called once per frame
	void Update()
	{
		if(m_btnSelectThemePrev != null)
		{
			m_btnSelectThemePrev.ShowXBoxIcon(GameContext.GetInstance.IsGamePadConnected);
		}
		
		if(m_btnSelectThemeNext != null)
		{
			m_btnSelectThemeNext.ShowXBoxIcon(GameContext.GetInstance.IsGamePadConnected);
		}
		
		if(m_btnGoUnderWorld != null)
		{
			m_btnGoUnderWorld.ShowXBoxIcon(GameContext.GetInstance.IsGamePadConnected);
			// The trophy icon is updated under the underworld button's null check, so the two are
			// handled as a pair.
			m_btnTrophy.ShowXBoxIcon(GameContext.GetInstance.IsGamePadConnected);
		}
	}
	
	public void MoveIn()
	{
		// The 1-second slide starts first; sprites and arrow visibility are then set at once while
		// the buttons are still moving.
		ShowThemeButtons(true);
		OnUpdateThemePanel();
	}
	
	public void MoveOut()
	{
		ShowNextThemeButton(false);
		ShowPrevThemeButton(false);
		
		ShowThemeButtons(false);
		
		// Both are hidden whatever their unlock state; the next MoveIn shows them again through
		// UpdateGoUnderWorldButton.
		m_btnGoUnderWorld.OnHide();
		m_btnTrophy.OnHide();
	}
	
	public void OnUpdateThemePanel()
	{
		var csPanel = GameObject.Find("ControlUIPanels");
		// If ControlUIPanels is not in the scene, nothing is refreshed and the arrows, icons and
		// underworld button keep their earlier state.
		if(csPanel != null)
		{
			var ctrlUI = csPanel.GetComponent<ControlUIPanel>();
			ControlUIPanel.SceneState eState = ctrlUI.GetSceneState();
			UpdatePrevThemeButton(eState);
			UpdateNextThemeButton(eState);
			
			UpdateBottomThemeButtons();
			
			UpdateGoUnderWorldButton();
		}
	}
	
	private void UpdatePuzzleProgressPanel()
	{
		GameObject csProgressPanel = GameObject.Find("PuzzleProgressPanel");
		if(csProgressPanel != null)
		{
			var panel = csProgressPanel.GetComponent<PuzzleProgressPanel>();
			if(panel != null)
			{
				GameContext gc = GameContext.GetInstance;
				panel.UpdatePuzzleDatas(gc.ThemeLevel);
			}
		}
	}
	
	#region theme buttons.
	// 상,하단 테마 버튼을 표시한다.
	private void ShowThemeButtons(bool bIsShow)
	{
		// Entry tweens to fixed positions over 1.0 s; exit returns to the original positions in
		// 0.5 s, twice as fast.
		if(bIsShow == true)
		{
			ani_Theme1.MoveUI(pos_Theme1, 1.0f, iTween.EaseType.easeOutExpo);
			ani_Theme2.MoveUI(pos_Theme2, 1.0f, iTween.EaseType.easeOutExpo);
			ani_Theme3.MoveUI(pos_Theme3, 1.0f, iTween.EaseType.easeOutExpo);
			ani_Theme4.MoveUI(pos_Theme4, 1.0f, iTween.EaseType.easeOutExpo);
		}
		else
		{
			ani_Theme1.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
			ani_Theme2.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
			ani_Theme3.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
			ani_Theme4.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
		}
	}
	#endregion
	
	#region prev, next button.
	// 왼쪽 화살표 이미지를 변경 처리한다.
	private void UpdatePrevThemeButton(ControlUIPanel.SceneState eState)
	{
		// Arrows appear only in the THEME scene state; any other state hides them.
		if(eState != ControlUIPanel.SceneState.THEME)
		{
			ShowPrevThemeButton(false);
			return;
		}
		
		GameContext gc = GameContext.GetInstance;
		bool bIsShow = false;
		
		// Theme 1 has no previous theme, so its arrow stays hidden; a ThemeLevel outside 1 to 4,
		// such as 0, also leaves it hidden.
		switch(gc.ThemeLevel)
		{
			case 1:		bIsShow = false;	break;
			case 2:		
			case 3:		
			case 4:		bIsShow = true;		break;
		}
		
		ShowPrevThemeButton(bIsShow);
	}
	
	private void ShowPrevThemeButton(bool bIsShow)
	{
		if(m_btnSelectThemePrev == null)
		{
			return;
		}
		
		if(bIsShow == true)
		{
			m_btnSelectThemePrev.OnShow();
		}
		else
		{
			m_btnSelectThemePrev.OnHide();
		}
	}
	
	// 오른쪽 화살표 이미지를 변경 처리한다.
	private void UpdateNextThemeButton(ControlUIPanel.SceneState eState)
	{
		if(eState != ControlUIPanel.SceneState.THEME)
		{
			ShowNextThemeButton(false);
			return;
		}
		
		GameContext gc = GameContext.GetInstance;
		SaveDataManager save = SaveDataManager.GetInstance;
		bool bIsShow = false;
		
		switch(gc.ThemeLevel)
		{
			case 1:
			case 2:
			// The arrow shows only if the next theme is unlocked: at level 2 it asks
			// IsUnLockTheme(3). Level 4, or any value outside 1 to 4, hides it.
			case 3:		bIsShow = save.IsUnLockTheme(gc.ThemeLevel + 1); break;
			case 4:		bIsShow = false;					break;
		}
		
		ShowNextThemeButton(bIsShow);
	}
	
	private void ShowNextThemeButton(bool bIsShow)
	{
		if(m_btnSelectThemeNext == null)
		{
			return;
		}
		
		if(bIsShow == true)
		{
			m_btnSelectThemeNext.OnShow();
		}
		else
		{
			m_btnSelectThemeNext.OnHide();
		}
	}
	#endregion
	
	#region under world button
	public void UpdateGoUnderWorldButton()
	{
		if(m_btnGoUnderWorld == null)
		{
			return;
		}
		
		GameContext gc = GameContext.GetInstance;
		// In the underworld only this button is hidden; the early return leaves the trophy button
		// in whatever state it had.
		if(gc.IsUnderWorld == true)
		{
			m_btnGoUnderWorld.OnHide();
			
			return;
		}
		
		UISprite csSpr = spr_BtnUnder;
		UIImageButton imgBtn = imgBtn_BtnUnder;
		
		string strNorId = "none";
		string strOnId = "none";
		
		// A missing sprite or image button returns before either button is shown.
		if(csSpr == null || imgBtn == null)
		{
			return;
		}
		
		m_btnGoUnderWorld.OnShow();
		m_btnTrophy.OnShow();
		
		SaveDataManager save = SaveDataManager.GetInstance;
		
		strNorId = "GoUnderWorld_Button_Normal";
		strOnId = "GoUnderWorld_Button_on";
		
		// Turns the collider back on so the button can take input again.
		ani_BtnUnder.gameObject.collider.enabled = true;
		
		csSpr.spriteName = strNorId;
		
		// The normal state uses the plain image, while hover and pressed both use the "on" image.
		imgBtn.normalSprite = strNorId;
		imgBtn.hoverSprite = strOnId;
		imgBtn.pressedSprite = strOnId;
	}
	#endregion
	
	private void SetEnableBottomThemeButton(int nTheme, bool bIsEnable, bool bIsCurrentTheme)
	{
		UISprite csSpr = null;
		UIImageButton imgBtn = null;
		
		// A theme number outside 1 to 4 leaves both references null, and the check below returns
		// without changes.
		switch(nTheme)
		{
		case 1:		csSpr = spr_Theme1;	imgBtn = imgBtn_Theme1;		break;
		case 2:		csSpr = spr_Theme2;	imgBtn = imgBtn_Theme2;		break;
		case 3:		csSpr = spr_Theme3;	imgBtn = imgBtn_Theme3;		break;
		case 4:		csSpr = spr_Theme4;	imgBtn = imgBtn_Theme4;		break;
		}
		
		if(csSpr == null || imgBtn == null)
		{
			return;
		}
		
		string strNorId = "none";
		string strOnId = "none";
		
		// For example, unlocked theme 3 gets "icon_mansion03" with hover "icon_mansion03_touch".
		// If it is the current theme, the touch image becomes its normal image too, so it stays
		// highlighted. A locked theme 3 uses "unknown_mansion03" for every state.
		if(bIsEnable == true)
		{
			strNorId = "icon_mansion" + nTheme.ToString("00");
			strOnId = strNorId + "_touch";
			if(bIsCurrentTheme == true)
			{
				strNorId = strOnId;
			}
		}
		else
		{
			strNorId = "unknown_mansion" + nTheme.ToString("00");
			strOnId = strNorId;
		}
		
		csSpr.spriteName = strNorId;
		
		imgBtn.normalSprite = strNorId;
		imgBtn.hoverSprite = strOnId;
		imgBtn.pressedSprite = strOnId;
	}
	
	private void UpdateBottomThemeButtons()
	{
		GameContext gc = GameContext.GetInstance;
		ActiveateBottomThemeButton(gc.ThemeLevel);
	}
	
	/// <summary>
	/// Themes before the current one are enabled without checking the save data, the current one is
	/// highlighted, and later ones ask IsUnLockTheme. A value of 0 is treated as 1, and values
	/// outside 0 to 4 change nothing.
	/// </summary>
	public void ActiveateBottomThemeButton(int themeNum)
	{
		print("ActiveateBottomThemeButton : " + themeNum);
		SaveDataManager save = SaveDataManager.GetInstance;
		
		switch(themeNum)
		{
		case 0:
		case 1:
			SetEnableBottomThemeButton(1, true, true);
			SetEnableBottomThemeButton(2, save.IsUnLockTheme(2), false);
			SetEnableBottomThemeButton(3, save.IsUnLockTheme(3), false);
			SetEnableBottomThemeButton(4, save.IsUnLockTheme(4), false);
			break;
		case 2:
			SetEnableBottomThemeButton(1, true, false);
			SetEnableBottomThemeButton(2, true, true);
			SetEnableBottomThemeButton(3, save.IsUnLockTheme(3), false);
			SetEnableBottomThemeButton(4, save.IsUnLockTheme(4), false);
			break;
		case 3:
			SetEnableBottomThemeButton(1, true, false);
			SetEnableBottomThemeButton(2, true, false);
			SetEnableBottomThemeButton(3, true, true);
			SetEnableBottomThemeButton(4, save.IsUnLockTheme(4), false);
			break;
		case 4:
			SetEnableBottomThemeButton(1, true, false);
			SetEnableBottomThemeButton(2, true, false);
			SetEnableBottomThemeButton(3, true, false);
			SetEnableBottomThemeButton(4, true, true);
			break;
		}
	}
	
	public void Initialization()
	{
		gc = GameContext.GetInstance;
		
		print("Initialization");
		
		// Initialization is public and can run again; existing arrows are then only reset to their
		// positions, while the underworld and trophy buttons are built once and left alone.
		if(m_btnSelectThemePrev == null)
		{
			m_btnSelectThemePrev = new SelectThemeButton();
			m_btnSelectThemePrev.Initialize(
				"PrevButton", "XBox_LB", 
				new Vector3(-180.0f, 0.0f, 50.0f),		// 화면 내부 위치
				new Vector3(-360.0f, 0.0f, 50.0f),		// 화면 바깥 위치
				UIAnimation.Direction.LEFT);
		}
		else
		{
			m_btnSelectThemePrev.ResetPosition();
		}
		
		if(m_btnSelectThemeNext == null)
		{
			m_btnSelectThemeNext = new SelectThemeButton();
			m_btnSelectThemeNext.Initialize(
				"NextButton", "XBox_RB", 
				new Vector3( 180.0f, 0.0f, 50.0f),		// 화면 내부 위치
				new Vector3( 360.0f, 0.0f, 50.0f),		// 화면 바깥 위치
				UIAnimation.Direction.RIGHT);
		}
		else
		{
			m_btnSelectThemeNext.ResetPosition();
		}
		
		if(m_btnGoUnderWorld == null)
		{
			m_btnGoUnderWorld = new GoUnderWorldButton();
			m_btnGoUnderWorld.OnInitialize("GoUnderWorldButton");
		}
		
		if(m_btnTrophy == null)
		{
			m_btnTrophy = new GoUnderWorldButton();
			m_btnTrophy.OnInitialize("TrophyButton");
		}
		
		// Find matches active objects by exact name; if one is missing, GetComponent on null
		// throws. GetComponentInChildren also searches the button object itself.
		ani_Theme1 = GameObject.Find("Theme1Button").GetComponent<UIAnimation>();
		imgBtn_Theme1 = ani_Theme1.transform.GetComponent<UIImageButton>();
		spr_Theme1 = ani_Theme1.transform.GetComponentInChildren<UISprite>();
		
		ani_Theme2 = GameObject.Find("Theme2Button").GetComponent<UIAnimation>();
		imgBtn_Theme2 = ani_Theme2.transform.GetComponent<UIImageButton>();
		spr_Theme2 = ani_Theme2.transform.GetComponentInChildren<UISprite>();
		
		ani_Theme3 = GameObject.Find("Theme3Button").GetComponent<UIAnimation>();
		imgBtn_Theme3 = ani_Theme3.transform.GetComponent<UIImageButton>();
		spr_Theme3 = ani_Theme3.transform.GetComponentInChildren<UISprite>();
		
		ani_Theme4 = GameObject.Find("Theme4Button").GetComponent<UIAnimation>();
		imgBtn_Theme4 = ani_Theme4.transform.GetComponent<UIImageButton>();
		spr_Theme4 = ani_Theme4.transform.GetComponentInChildren<UISprite>();
		
		ani_BtnUnder = GameObject.Find("GoUnderWorldButton").GetComponent<UIAnimation>();
		imgBtn_BtnUnder = ani_BtnUnder.transform.GetComponent<UIImageButton>();
		spr_BtnUnder = ani_BtnUnder.transform.GetComponentInChildren<UISprite>();
	}
	
	public void RefreshLanguage()
	{
		// Only the underworld button is re-initialized here; the trophy button keeps its current
		// setup.
		m_btnGoUnderWorld.OnInitialize("GoUnderWorldButton");
	}
	
	public void UnlockAlarmUnderworld()
	{
		//fireworks effect
		ps.Emit(300);
		
		// Both sounds start in the same call, so they overlap.
		gc.Audio.PlaySound("snd_Door_unlock");
		gc.Audio.PlaySound("snd_Exit_celebrate");
		
		// The effect flag is cleared before the refresh, which then shows the button unless the
		// player is already in the underworld.
		gc.ShowUnderworldBtnEffect = false;
		UpdateGoUnderWorldButton();
		// Shakes the main camera up and down by 2 units for 0.75 s; Camera.main must find a camera
		// tagged MainCamera.
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("y", 2.0f, "time", 0.75f));
	}
}
