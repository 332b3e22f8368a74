/*
 * Drives the in-game UI state machine for pause, resume, stage clear, stage select and replay,
 * switching named panels through the base class and tracking the current screen in state. Button
 * handlers first check the shared UIButtonController, disable it, act, then re-enable it, so a
 * click that arrives while it is disabled is dropped. Stage results come in through EndStage,
 * which picks the clear, level-select or replay path. Game state lives in the GameContext
 * singleton, not here. Each frame it also swaps the mouse cursor, polls the Xbox controller and
 * shows or hides the gamepad guide objects.
 */
using UnityEngine;

public class InGameUIPanelManager : UIPanelManager
{
	private ItemUsePanel m_ItemUsePanel;

	/// <summary>
	/// Set in Awake, so it refers to the most recently awoken instance; other scripts reach the
	/// manager through it.
	/// </summary>
	public static InGameUIPanelManager GetInstance;
	public InGameUI gearUI;
	private InGameUIControl uiControl;
	private int firstReview;
	private UILabel backBox;

	//	CURSOR ----------
	private Texture2D	m_MouseCursorNormal;
	private Texture2D	m_MouseCursorDown;

	//	PAUSE BUTTON ----
	private InGamePauseButton		m_PauseButton;

	// LEVEL SELECT PANEL ----
	private bool m_bIsShowLevelSelectPanel;

	public GameObject	m_objXBoxGuideSelectTarget	= null;
	public GameObject	m_objXBoxGuideSelectRoom	= null;

	/// <summary>
	/// PAUSE, STAGESELECT and CLEARSTAGESELECT decide where ClickBackMenu returns to, and POPUP
	/// blocks both ClickBackMenu and PauseMenuResume.
	/// </summary>
	public enum UIState
	{
		PLAY = 0,
		PAUSE,
		STAGESELECT,
		CLEARMENU,
		CLEARSTAGESELECT,
		FAILED,
		POPUP,
		SHOP
	}

	private GameClear ClearMenuUI;
	private GameObject PauseMenuUI;
	public UIState state;
	public UIState savedState;

	private Vector2 hideAnchorOffset_Origin = new Vector2(0.067f, -0.195f);
	private Vector2 hideAnchorOffset_Outside = new Vector2(2.0f, -0.195f);

	/// <summary>
	/// From PLAY the pause button is disabled and the gear UI pauses; from PAUSE it resumes through
	/// PauseMenuResume, which re-enables the button; in every other state the key does nothing.
	/// </summary>
	public override void Escape()
	{
		switch (state)
		{
			case UIState.PLAY:
				m_PauseButton.SetEnable( false );
				gearUI.Pause();
				break;

			case UIState.PAUSE:
				PauseMenuResume();
				break;
		}
	}

	public void OnShowItemUsePanel(bool bIsShow)
	{
		if( m_ItemUsePanel != null )
		{
			if(bIsShow == true){
				m_ItemUsePanel.ShowPanel();
			}else{
				m_ItemUsePanel.HidePanel();
			}
		}
	}

	public void CallMessageFromaGearScript()
	{
		GameContext context = GameContext.GetInstance;

		// Pauses only while a main character exists and is neither exiting nor cleared, so a pause
		// request after the stage has ended is ignored.
		if (context.stage.mainCharacter != null && context.stage.mainCharacter.State != CharacterState.Exit && context.stage.mainCharacter.State != CharacterState.Clear)
		{
			context.Audio.PlaySound("snd_UI_btnRelease");
			// Stops the camera's tweens so the camera holds still while the pause menu is up.
			iTween.Pause(Camera.main.gameObject);
			context.IsPause = true;

			OnShowItemUsePanel(false);
			ActivateUiPanel("PauseMenuPanel");
			state = UIState.PAUSE;
			context.stage.mainCharacter.enabled = false;                                                                            //	Edith position sync

			gearUI.OutsideMove();
		}
	}

	/// <summary>
	/// A stage that is not cleared replays, unless PaseMenuLevelSelect set the level-select flag
	/// first. In that case the flag is cleared and the clear panel opens with isClear false, so the
	/// flag affects only one call.
	/// </summary>
	public void EndStage(bool isClear)
	{
		if (isClear)
		{
			ClearStage(isClear);
		}
		else if (m_bIsShowLevelSelectPanel == true)
		{
			m_bIsShowLevelSelectPanel = false;
			ClearStage(isClear);
		}      
		else
		{
			FailedStage();
		}
	}

	public void ClearStage(bool isClear)
	{
		GameContext context = GameContext.GetInstance;
		// Copies the current stage and theme into the Played fields; NextStage and StartStage
		// later overwrite stageLevel but leave these copies alone.
		context.PlayedStageLevel = context.stageLevel;
		context.PlayedThemeLevel = context.ThemeLevel;
		state = UIState.CLEARMENU;
		OnShowItemUsePanel(false);
		ActivateUiPanel("ClearPanel");

		GameObject clearPanel = GameObject.Find("ClearPanel");
		if(clearPanel != null)
		{
			// ClearMenuUI is assigned only here, and ClickBackMenu uses it in CLEARSTAGESELECT, so
			// a ClearStage call must come before that path.
			ClearMenuUI = clearPanel.GetComponent<GameClear>();
			ClearMenuUI.ClearStage(isClear);
		}
	}

	public void FailedStage()
	{
		// FAILED lasts only until ReplayStage, which sets PLAY straight away.
		state = UIState.FAILED;

		ReplayStage();
	}

	public void ClickBackMenu()
	{
		GameContext context = GameContext.GetInstance;

		// Ignored while a popup is open or the buttons are locked.
		if (state == UIState.POPUP || !context.UIButtonController.ButtonEnabled)
		{
			return;
		}
		context.UIButtonController.SetButtonEnabled(false, false, 0.5f);

		OnShowItemUsePanel(false);

		// From level select inside the pause menu it goes back to the pause panel. From the stage
		// select after a clear it shows the clear panel again with ClearStage(false). In any other
		// state it only hides the item panel.
		if(state == UIState.STAGESELECT){
			ActivateUiPanel("PauseMenuPanel");
			state = UIState.PAUSE;
		}else if(state == UIState.CLEARSTAGESELECT){
			ClearMenuUI.ClearStage(false);
			state = UIState.CLEARMENU;
		}

		context.UIButtonController.SetButtonEnabled(true, true, 0.5f);
	}

	private void ReplayStage()
	{
		GameContext context = GameContext.GetInstance;
		GameField field = context.stage as GameField;

		context.InterBubbleOnOff = true;
		context.isGameStart = false;
		field.ResetGame();

		state		= UIState.PLAY;
		savedState	= UIState.PLAY;
	}

	private void NextStage()
	{
		GameContext context = GameContext.GetInstance;
		if (!context.UIButtonController.ButtonEnabled)
		{
			return;
		}
		context.UIButtonController.SetButtonEnabled(false, false, 0.5f);

		SaveDataManager save = SaveDataManager.GetInstance;

		//end room
		if(context.stageLevel == 5) 
		{
			// Levels 5, 10, 15 and 20 detour through 21 to 24 before going on: 5 goes to 21 then
			// 6, 10 to 22 then 11, 15 to 23 then 16, and 20 to 24 then 25. Any other level adds
			// one, so 7 goes to 8.
			context.stageLevel = 21;
		}
		else if(context.stageLevel == 21) 
		{
			context.stageLevel = 6;
		}
		else if(context.stageLevel == 10) 
		{
			context.stageLevel = 22;
		}
		else if(context.stageLevel == 22) 
		{
			context.stageLevel = 11;
		}
		else if(context.stageLevel == 15) 
		{
			context.stageLevel = 23;
		}
		else if(context.stageLevel == 23) 
		{
			context.stageLevel = 16;
		}
		else if(context.stageLevel == 20) 
		{
			context.stageLevel = 24;
		}
		else if(context.stageLevel == 24) 
		{
			context.stageLevel = 25;
		}
		else
		{
			context.stageLevel++;
		}

		GameField field = context.stage as GameField;

		context.isGameStart = false;

		// SelectStage replaces PLAY with CLEARSTAGESELECT at once, so NextStage ends on the clear
		// panel's stage select with the new stageLevel already set.
		state		= UIState.PLAY;
		savedState	= UIState.PLAY;

		SelectStage();

		context.UIButtonController.SetButtonEnabled(true, true, 0.5f);
	}

	public void StartStage(int nTheme, int nLevel)
	{
		GameContext context = GameContext.GetInstance;
		if (!context.UIButtonController.ButtonEnabled)
		{
			return;
		}
		context.UIButtonController.SetButtonEnabled(false, false, 0.5f);

		context.ThemeLevel = nTheme;
		context.stageLevel = nLevel;

		context.RestartStage();

		context.UIButtonController.SetButtonEnabled(true, true, 0.5f);
	}

	private void RestartPopup()
	{
	}

	public void RestartStage ()
	{
		GameContext context = GameContext.GetInstance;
		gearUI.uiShow = true;
		uiControl.HideCounter();
		DeactivateUiPanel("PauseMenuPanel");

		// Unlike ReplayStage, this path leaves state at FAILED rather than returning it to PLAY.
		state = UIState.FAILED;

		// Only the engineer and scientist maps have their direction arrows hidden before the
		// restart.
		if (context.stage.GetMapCostume() == HeroCostume.ENGINEER)
		{
			context.stage.ShowEngineerArrow(false);
		}
		if (context.stage.GetMapCostume() == HeroCostume.SCIENTIST)
		{
			context.stage.ShowScientistArrow(false);
		}

		// GameObject.Find finds only active objects, so Backdrop must still be active when this
		// runs.
		GameObject.Find("Backdrop").SetActive(false);

		GameField field = context.stage as GameField;

		context.InterBubbleOnOff = true;
		context.isGameStart = false;
		context.IsPause = false;

		field.RestartStage();
	}

	public void SelectStage ()
	{
		state = UIState.CLEARSTAGESELECT;
		ActivateUiPanel("ClearPanel");
	}

	public void PauseMenuSelectTheme()
	{
		GameContext context = GameContext.GetInstance;
		PauseMenuUI.SetActive(true);
		// With RequireReceiver, Unity logs an error if nothing on PauseMenuUI handles
		// ReturnToMainMenu.
		PauseMenuUI.SendMessage("ReturnToMainMenu", SendMessageOptions.RequireReceiver);

		state = UIState.CLEARSTAGESELECT;

		context.NotFirstPlayed = false;
		context.InterBubbleOnOff = true;
	}

	public void PauseMenuResume()
	{
		GameContext context = GameContext.GetInstance;

		if (state == UIState.POPUP || !context.UIButtonController.ButtonEnabled)
		{
			return;
		}
		context.UIButtonController.SetButtonEnabled(false, false, 0.5f);

		// Removes only the iTween components on this object before resuming. The camera tweens
		// paused in CallMessageFromaGearScript sit on another object and are not removed here.
		RemoveAllItweens();

		PauseMenuUI.SendMessage("ResumeCurrentGame", SendMessageOptions.RequireReceiver);
		uiControl.HideUI( false );

		state = UIState.PLAY;

		context.UIButtonController.SetButtonEnabled(true, true, 0.5f);

		// Re-enables the pause button that Escape disabled when pausing.
		m_PauseButton.SetEnable( true );
	}

	private void RemoveAllItweens()
	{
		iTween[] itweens = this.gameObject.GetComponents<iTween>();

		foreach (iTween itween in itweens)
		{
			Destroy(itween);
		}
	}

	public void PaseMenuLevelSelect ()
	{
		// EndStage reads this flag: the next stage end without a clear opens the stage select
		// instead of replaying.
		m_bIsShowLevelSelectPanel = true;

		gearUI.uiShow = true;
		uiControl.HideCounter();
		DeactivateUiPanel("PauseMenuPanel");
		GameObject.Find("Backdrop").SetActive(false);

		GameContext context = GameContext.GetInstance;
		GameField field = context.stage as GameField;

		field.EndGame (false, false);
	}

	public void PopupReplay ()
	{
		RestartStage();
	}

	protected override void Awake()
	{
		// base.Awake runs first, and only then is uiPanels read for PauseMenuPanel.
		base.Awake();

		InGameUIPanelManager.GetInstance = this;

		Transform trans = null;
		uiPanels.TryGetValue("PauseMenuPanel", out trans);
		PauseMenuUI = trans.gameObject;
		uiControl = GameObject.Find("gears_hide_button").GetComponent<InGameUIControl>();

		SaveDataManager save = SaveDataManager.GetInstance;

		// A review offer value of 1 is reset to 0 each time this object awakes.
		if (save.GetReviewOffer() == 1)
		{
			save.SetReviewOffer(0);
		}

		firstReview = 0;

		m_ItemUsePanel = GameObject.Find("ItemUsePanel").GetComponent<ItemUsePanel>();

		// Custom cursors are skipped while art assets are being recorded, so the system cursor
		// stays visible.
		if( GameContextWorker.isRecordingArtAsset == false )
		{
			_InitMouseCursor();
		}

		// Both gamepad guides start hidden; _UpdateXBoxGuide shows them each frame when their
		// conditions hold.
		if( this.m_objXBoxGuideSelectTarget != null )
		{
			m_objXBoxGuideSelectTarget.SetActive(false);
		}
		
		if( this.m_objXBoxGuideSelectRoom != null )
		{
			m_objXBoxGuideSelectRoom.SetActive(false);
		}

		//	PAUSE BUTTON -----
		m_PauseButton = GameObject.Find("pause").GetComponent<InGamePauseButton>();
	}

	private void _InitMouseCursor()
	{
		if( m_MouseCursorNormal == null )
		{
			// The cursor images are read from a Data folder beside the game's data folder, not
			// from imported assets. A missing file is only logged and leaves the texture null.
			string strFilePath = Application.dataPath + "/../Data/Rooms2_Cursor_normal.png";
			if( System.IO.File.Exists( strFilePath ) == true )
			{
				Debug.Log("---- Find Cursor Image ----");

				byte[] bytes = System.IO.File.ReadAllBytes( strFilePath );

				// 50 by 62 is only the starting size; LoadImage resizes the texture to the PNG's
				// own dimensions.
				m_MouseCursorNormal = new Texture2D( 50, 62 );
				m_MouseCursorNormal.LoadImage( bytes );

				// Only the normal cursor is applied here; the pressed one is just loaded so Update
				// can swap it in.
				Cursor.SetCursor( m_MouseCursorNormal, Vector2.zero, CursorMode.Auto );
			}
			else
			{
				Debug.Log("---- Cannot Find Cursor Image = " + strFilePath );
			}
		}

		if( m_MouseCursorDown == null )
		{
			string strFilePath = Application.dataPath + "/../Data/Rooms2_Cursor_down.png";

			if( System.IO.File.Exists( strFilePath ) == true )
			{
				byte[] bytes = System.IO.File.ReadAllBytes( strFilePath );

				m_MouseCursorDown = new Texture2D( 50, 62 );
				m_MouseCursorDown.LoadImage( bytes );
			}
		}
	}

	//	CHECK STATUS --------
	private void Update()
	{
		//	CURSOR -------------
		if( GameContextWorker.isRecordingArtAsset == true )
		{
			//	이미지 캡쳐 중인 경우에는 마우스가 보여야 한다
		}
		else
		{
			// Swaps cursors every frame while the left button is held. A null texture passed to
			// SetCursor falls back to the default cursor.
			if( Input.GetMouseButton( 0 ) == true )
			{
				Cursor.SetCursor( m_MouseCursorDown, Vector2.zero, CursorMode.Auto );
			}
			else
			{
				Cursor.SetCursor( m_MouseCursorNormal, Vector2.zero, CursorMode.Auto );
			}
		}

		//	XBox Controller 입력 처리 ----------------
		XBoxController.GetInstance.Update();

		// The stage's gamepad handling runs after the controller state has been refreshed for this
		// frame.
		if( GameContext.GetInstance.stage != null)
		{
			GameContext.GetInstance.stage.Update_XBoxController();
		}

		this._UpdateXBoxGuide();
	}

	private void _UpdateXBoxGuide()
	{
		// The target guide shows only in a started, unpaused game with a gamepad connected and the
		// stage's costume effect active.
		if( this.m_objXBoxGuideSelectTarget != null && GameContext.GetInstance.stage != null)
		{
			if(GameContext.GetInstance.isGameStart == true && GameContext.GetInstance.IsPause == false)
			{
				bool bCostume = GameContext.GetInstance.stage.IsActiveCostumeEffect;
				this.m_objXBoxGuideSelectTarget.SetActive(GameContext.GetInstance.IsGamePadConnected && bCostume == true);
			}
			else
			{
				m_objXBoxGuideSelectTarget.SetActive(false);
			}
		}

		if(m_objXBoxGuideSelectRoom != null && GameContext.GetInstance.stage != null)
		{
			if (GameContext.GetInstance.isGameStart == true && GameContext.GetInstance.IsPause == false)
			{
				bool bTurning = false;
				// The room guide needs the same conditions, but it depends on the map costume
				// being ENGINEER instead of on the costume effect.
				HeroCostume costume = GameContext.GetInstance.stage.GetMapCostume();
				if(costume == HeroCostume.ENGINEER)
				{
					bTurning = true;
				}

				this.m_objXBoxGuideSelectRoom.SetActive(GameContext.GetInstance.IsGamePadConnected && bTurning == true);
			}
			else
			{
				m_objXBoxGuideSelectRoom.SetActive(false);
			}
		}
	}
}
