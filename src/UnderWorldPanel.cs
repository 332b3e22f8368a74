/*
 * Runs a second level-select screen. OnShow adds 4 to GameContext.ThemeLevel, builds the mansion
 * backdrop, twelve doors and the character, then pans the camera 600 units down. OnHide pans back,
 * subtracts the 4 and hands control back to ThemePanel. While IsUnderWorld is set, Update sends
 * mouse hover, mouse click and gamepad input to door highlighting and selection. A door's name
 * encodes its theme and level as "T" plus two digits, "S" plus two digits; that name is parsed
 * back and checked against SaveDataManager's lock state. Choosing a door fades to black, lowers
 * the music, and loads the theme scene plus GamePlay additively.
 */
using UnityEngine;
using System;
using System.Collections;

public class UnderWorldPanel : MonoBehaviour
{
	/* members */
	private GameObject m_objPanel;

	private UnderWorldThemeMansion m_UnderWorldTheme;

	/// <summary>
	/// Indexed by stage level: MakeDoors fills slots 1 to 12, and slot 0 and slots 13 to 24 stay
	/// null. Loops over this array therefore skip nulls.
	/// </summary>
	private UnderWorldDoor[] m_Doors = new UnderWorldDoor[25];
	
	private UnderWorldAnn m_Ann;

	private Vector3 m_vCameraPosOrigin = Vector3.zero;
	
	private Vector3 m_vCameraPosMoveIn = Vector3.zero;

	private GameObject m_objXBoxPanel;

	private CostumeInfoPanel m_CostumeInfoPanel;

	private GameContext gc;
	
	private ControlUIPanel cUIPanel;
	
	/// <summary>
	/// Door that has gamepad focus, kept between 1 and 12 by the focus methods. It starts at 1 and
	/// is not reset when the panel is shown again.
	/// </summary>
	private int m_nFocusLevel = 1;

	void Awake()
	{
		Initialize();
	}
	
	void Update()
	{
		GameContext gc = GameContext.GetInstance;
		if (gc.IsUnderWorld == false) {
			return;
		}
		
		if (gc.IsGamePadConnected == true) {
			m_objXBoxPanel.SetActive(true);
		} else {
			m_objXBoxPanel.SetActive(false);
		}
		// While the warning notice is up, all door input is ignored. The gamepad help panel is
		// still updated, and once the buttons are enabled a click, A or B closes the notice.
		if (cUIPanel.UnderworldWarningNotice.activeSelf == true) {
			// The notice only closes once the button controller is enabled, so a click during a
			// transition does not dismiss it early.
			if (gc.UIButtonController.ButtonEnabled && (Input.GetMouseButtonUp(0) || XBoxController.GetInstance.IsKeyUp_A() || XBoxController.GetInstance.IsKeyUp_B()))
				cUIPanel.DePopUnderworldWarningNotice();
			return;
		}
		
		// Hover runs before click, so the door under the cursor is already highlighted on the
		// frame it is clicked.
		UpdateInput_MouseMove();
		
		UpdateInput_MouseClick();
		
		UpdateInput_XBoxController();
	}
	
	void Initialize()
	{
		/* properties */		
		// panel
		m_objPanel = GameObject.Find("LevelSelectUnderWorldPanel");

		// camera 
		m_vCameraPosOrigin = Camera.main.transform.position;
		// Only y changes: the move-in target is 600 units below where the camera started when this
		// panel woke up.
		m_vCameraPosMoveIn = new Vector3(m_vCameraPosOrigin.x, m_vCameraPosOrigin.y-600f, m_vCameraPosOrigin.z);

		GameObject objCostumeInfoPanel = GameObject.Find("CostumeInfoPanel");
		if (objCostumeInfoPanel != null) {
			m_CostumeInfoPanel = objCostumeInfoPanel.GetComponent<CostumeInfoPanel>();
		}
		// This lookup depends on the panel found above, so the LevelSelectUnderWorldPanel object
		// must exist when Awake runs.
		m_objXBoxPanel = m_objPanel.transform.FindChild("XBox_HelpPanel").gameObject;
		m_objXBoxPanel.SetActive(false);

		gc = GameContext.GetInstance;
		cUIPanel = GameObject.Find("ControlUIPanels").GetComponent<ControlUIPanel>();
	}

	/* methods */
	public void OnShow()
	{
		MoveInUnderWorldPanel();
	}
	
	public void OnHide()
	{
		if (m_CostumeInfoPanel != null) {
			m_CostumeInfoPanel.OnHide();
		}
		MoveOutUnderWorldPanel();
	}

	private void MoveInUnderWorldPanel()
	{
		StartCoroutine(UnderWorldPanelMoveInProcess());
	}

	private void MoveAnn(int nLevel )
	{
		// There is no bounds check, so nLevel must lie between 0 and 24. An empty slot such as 0
		// leaves the character as it is.
		UnderWorldDoor targetDoor = m_Doors[nLevel];
		if (targetDoor == null) {
			return;
		}
		
		// The first call creates the character. Later calls destroy and respawn it, so its costume
		// follows the current ThemeLevel.
		if (m_Ann == null) {
			m_Ann = new UnderWorldAnn();
			m_Ann.OnInitialize (new Vector3(-200f,  0f), new Vector3(4.0f, 4.0f, 4.0f));
		} else {
			m_Ann.OnReset ();
		}
		m_Ann.OnMove(targetDoor.GetTransform);
	}	

	
	private void InitUnderWorldTheme()
	{
		GameContext gc = GameContext.GetInstance;
		if (m_UnderWorldTheme == null) {
			m_UnderWorldTheme = new UnderWorldThemeMansion();
			if (m_UnderWorldTheme == null) {
				return;
			}
		} else {
			m_UnderWorldTheme.OnReset();
		}
		
		// ThemeLevel has already been raised by 4 when this runs, so this yields the base theme;
		// for example, 6 gives 2.
		int nTheme = gc.ThemeLevel - 4;
		Vector3 vMansionPos = new Vector3(0f,  -550f, 350f);
		m_UnderWorldTheme.OnInitialize( nTheme, vMansionPos);
	}

	/// <summary>
	/// nTheme is the raised level. For example, 6 loads "Theme02_door" and names level 3 "T06S03".
	/// If the prefab is missing, the method returns and the doors from the previous show stay as
	/// they were.
	/// </summary>
	private void MakeDoors(int nTheme)
	{
		int nBaseTheme = nTheme - 4;
		string strPath = "Theme"+nBaseTheme.ToString("00")+"_door";
		GameObject objDoor = Resources.Load(strPath) as GameObject;
		if (objDoor == null) {
			return;
		}

		for (int i = 1; i <= 12; i ++) {
			if (m_Doors[i] != null) {
				m_Doors[i].OnReset();
			} else {
				m_Doors[i] = new UnderWorldDoor();
			}
			// Doors are parented to the mansion transform, so InitUnderWorldTheme must run before
			// this.
			m_Doors[i].OnInitialize( objDoor, nTheme, i, "T"+nTheme.ToString("00")+"S"+i.ToString("00"), m_UnderWorldTheme.GetTransform(), GetDoorPosition(nTheme, i), new Vector3(0.1f, 0.1f, 1f));       
		}
	}

	private void UpdateDoors()
	{
		SaveDataManager saveDataMgr = SaveDataManager.GetInstance;
		
		foreach (UnderWorldDoor door in m_Doors) {
			if (door != null) {
				// Each door is given its golden-puzzle count and lock flag for its own theme and
				// level.
				int nGolenPuzzle = saveDataMgr.GetGoldenPuzzle(door.Theme, door.Level);
				bool bIsLockedStage = saveDataMgr.GetLockedStage(door.Theme, door.Level);
				door.Update( nGolenPuzzle, bIsLockedStage );
			}
		}
	}

	IEnumerator UnderWorldPanelMoveInProcess()
	{
		GameContext gc = GameContext.GetInstance;
		// The +4 must happen before the theme, door and character setup below, because each of
		// them reads ThemeLevel. Two OnShow calls without an OnHide between them would add 8.
		gc.IsUnderWorld = true;
		gc.ThemeLevel = gc.ThemeLevel + 4;
		gc.stageLevel = 1;
		
		InitUnderWorldTheme();
		MakeDoors(gc.ThemeLevel);
		UpdateDoors();
		MoveAnn(1);

		// sound		
		gc.Audio.PlaySound("snd_MainUI_transform");
		
		// move
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(Camera.main.transform.position.x, m_vCameraPosMoveIn.y, Camera.main.transform.position.z), "time", 0.9f));
		// The wait matches the 0.9-second tween, so the shake and input re-enable happen after the
		// camera arrives.
		yield return new WaitForSeconds(0.9f);
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("amount",new Vector3(0f, 5f, 0f),"time", 0.3f));
		m_objXBoxPanel.SetActive(gc.IsGamePadConnected);
		
		gc.UIButtonController.SetButtonEnabled(true, false, 0.5f);
		gc.UIButtonController.enabled = true;

		// show costume panel
		// theme level
		switch (gc.ThemeLevel) {
		case 5: m_CostumeInfoPanel.OnInitialize(HeroCostume.HIGHSCHOOLGIRL); break;
		case 6: m_CostumeInfoPanel.OnInitialize(HeroCostume.MILITARYGIRL); break;
		case 7: m_CostumeInfoPanel.OnInitialize(HeroCostume.ENGINEER); break;
		case 8: m_CostumeInfoPanel.OnInitialize(HeroCostume.SCIENTIST); break;
		}
		m_CostumeInfoPanel.OnShow ();
	}

	void EnableUnderWorldSoundEffect(bool bIsEnable)
	{
		GameContext gc = GameContext.GetInstance;
		gc.Audio.SetEnableLowPass (bIsEnable);
		gc.Audio.SetEnableReverb (bIsEnable);
	}
	
	private void MoveOutUnderWorldPanel()
	{
		StartCoroutine(UnderWorldPanelMoveOutProcess());
	}
	
	IEnumerator UnderWorldPanelMoveOutProcess()
	{
		GameContext gc = GameContext.GetInstance;
		// Cleared first, so Update stops handling door input for the whole slide back.
		gc.IsUnderWorld = false;
		m_objXBoxPanel.SetActive(false);
		
		gc.Audio.PlaySound("snd_MainUI_transform");
		
		
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(Camera.main.transform.position.x, m_vCameraPosOrigin.y, Camera.main.transform.position.z), "time", 0.9f));
		yield return new WaitForSeconds(0.9f);
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("amount",new Vector3(0f, 5f, 0f),"time", 0.3f));
		
		GameObject objThemePanel = GameObject.Find("ThemePanel");
		if (objThemePanel != null) {
			ThemePanel scriptThemePanel = objThemePanel.GetComponent<ThemePanel>();
			// The level is only lowered by 4 when ThemePanel is found; otherwise it stays raised.
			gc.ThemeLevel = gc.ThemeLevel - 4;
			gc.stageLevel = 1;
			
			scriptThemePanel.MoveIn();
			scriptThemePanel.OnUpdateThemePanel();
			yield return new WaitForSeconds(0.1f);
			scriptThemePanel.UpdateGoUnderWorldButton();
		}
		
		gc.UIButtonController.SetButtonEnabled(true, false, 0.5f);
	}
	
	
	
	
	private void UpdateInput_MouseMove()
	{
		Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
	    RaycastHit hitObject;
		// The last hover highlight is cleared every frame and is set again only if the ray still
		// hits an unlocked door.
		if (prevDoor != null) {
			prevDoor.UpdateImageRenderHighLight(false);
		}
		
		if (Physics.Raycast(mouseRay, out hitObject, 1000f, 1 << LayerMask.NameToLayer("touchObject")) ) {
			// Every object on the touchObject layer whose name starts with "T" must follow the
			// door naming pattern, because IsEnableSelectLevel parses it as numbers.
			if (hitObject.transform.name.StartsWith("T") ) {
				if (IsEnableSelectLevel(hitObject.transform.name) == true) {
					foreach (UnderWorldDoor door in m_Doors ) {
						if (door != null && door.Name == hitObject.transform.name) {
							door.UpdateImageRenderHighLight(true);
							prevDoor = door;
						}
					}
				}
			}
		}
	}
	
	private void UpdateInput_MouseClick()
	{
		GameContext gc = GameContext.GetInstance;
		if (gc.UIButtonController.enabled == false) {
			return ;
		}
		
		if( Input.GetMouseButtonUp(0) )
		{
			var mouseRay = Camera.main.ScreenPointToRay( Input.mousePosition );
			RaycastHit hitObject;
			if( Physics.Raycast( mouseRay, out hitObject, 1000f,  1 << LayerMask.NameToLayer("touchObject")) ) {
				
				if (hitObject.transform.name.StartsWith("TB") == true || hitObject.transform.name.StartsWith("T") == true) {
					if (IsEnableSelectLevel(hitObject.transform.name) == true) {
						// For the name "T06S03", characters 1 and 2 give theme 6, and characters 4
						// and 5 give level 3.
						int nSelectTheme = Int32.Parse(hitObject.transform.name.Substring(1, 2));
						int nSelectLevel = Int32.Parse(hitObject.transform.name.Substring(4,2));
						if(nSelectLevel > 0) {
							OnSelectLevel(nSelectTheme, nSelectLevel);
						}
					}
				}
			}
		}		
	}
	
	private void OnSelectLevel(int nSelectTheme, int nSelectLevel)
	{
		GameContext gc = GameContext.GetInstance;
		if (gc.UIButtonController.enabled == false) {
			return ;
		}
		
		// The theme and stage are stored before the coroutine starts, because the scene loading
		// later reads ThemeLevel.
		gc.ThemeLevel = nSelectTheme;
		gc.stageLevel = nSelectLevel;
		
		StartCoroutine(SelectLevelProcess(nSelectTheme, nSelectLevel));
	}
	
	IEnumerator SelectLevelProcess(int nSelectTheme, int nSelectLevel)
	{	
		MoveAnn(nSelectLevel);
		
		GameContext gc = GameContext.GetInstance;
		// Disabling the controller stops UpdateInput_MouseClick and OnSelectLevel from starting a
		// second selection while this one runs.
		gc.UIButtonController.enabled	= false;
		
		// sound
		gc.Audio.PlaySound("snd_UI_levelSelect_AnneTeleport");
		gc.Audio.PlaySound("snd_Door_open");
		
		gc.IsBackFromInGame = true;
		
		yield return new WaitForSeconds(0.5f);
		FullScreenFadeAnimation fadeAnimator = GameObject.Find("TitlePanel").GetComponent<FullScreenFadeAnimation>();
		if (fadeAnimator != null) {
			
			fadeAnimator.SetScreenOverlayColor(new Color(0f, 0f, 0f, 0f));
			
			fadeAnimator.StartFade(new Color(0f, 0f, 0f, 1f), 1f);
			// Volume starts from the stored step times 0.33 (step 3 gives 0.99) and drops by 0.02
			// each frame, first during the fade and then until it reaches zero. From 0.99 that
			// takes about 50 frames.
			float fVolume = GameContext.m_nCurrBGMVolumeStep * 0.33f;
			while (fadeAnimator.IsFadeComplete == false) {
				fVolume -= 0.02f;
				gc.Audio.SetBGMVolume ( fVolume);
				yield return 0;
			}
			// 점진적 음량 감소
			while ( fVolume > 0f ) {
				fVolume -= 0.02f;
				gc.Audio.SetBGMVolume ( fVolume);
				yield return 0;
			}
			// bgm off
			gc.Audio.OffBGM (0f);
			
			// load theme scene
			int nLoadThemeScene = gc.ThemeLevel - 4;
			// For example, ThemeLevel 6 loads "theme02". It replaces the current scene, and
			// GamePlay is then added on top of it.
			AsyncOperation themeLoad = Application.LoadLevelAsync("theme"+nLoadThemeScene.ToString("00"));
			
			// load stage scene
			AsyncOperation gamePlayLoad = Application.LoadLevelAdditiveAsync("GamePlay");
			// wait for scenes to load
			while (!themeLoad.isDone) {
				// Yielding the progress value simply waits one frame per check.
				yield return themeLoad.progress;
			}
			while (!gamePlayLoad.isDone) {
				yield return gamePlayLoad.progress;
			}
			yield return new WaitForSeconds(0.1f);	
		}
		yield return new WaitForSeconds(0.5f);
		
	}

	/* XBox controller */
	private void UpdateInput_XBoxController()
	{
		GameContext gc = GameContext.GetInstance;
		if (gc.IsUnderWorld == false) {
			return;
		}
		
		// The four directions are checked separately, so more than one focus move can apply in the
		// same frame.
		if (XBoxController.GetInstance.IsKeyUp_DPadLeft() == true || XBoxController.GetInstance.IsLeftStickTilted("L") == true) {
			_SetDoorFocusLeft ();
		} 
		if (XBoxController.GetInstance.IsKeyUp_DPadRight() == true || XBoxController.GetInstance.IsLeftStickTilted("R") == true) {
			_SetDoorFocusRight ();
		} 
		if (XBoxController.GetInstance.IsKeyUp_DPadUp() == true || XBoxController.GetInstance.IsLeftStickTilted("U") == true) {
			_SetDoorFocusUp ();
		} 
		if (XBoxController.GetInstance.IsKeyUp_DPadDown() == true || XBoxController.GetInstance.IsLeftStickTilted("D") == true) {
			_SetDoorFocusDown ();
		} 
		
		if (XBoxController.GetInstance.IsKeyUp_A() == true || XBoxController.GetInstance.IsKeyUp_Start() == true) {
			_SelectFocusDoor();
		} 
	}

	private void _ChangeFocusDoor(int nNewFocusDoor)
	{
		// Returning here when focus is unchanged means that pressing against an edge plays no
		// hover sound.
		if (m_nFocusLevel == nNewFocusDoor) {
			return;
		}
		
		gc.Audio.PlaySound("snd_UI_btnHover");
		// The old door is unhighlighted before the index changes, so only one door stays lit.
		_SetFocusDoor(m_nFocusLevel, false);
		m_nFocusLevel = nNewFocusDoor;
		_SetFocusDoor(m_nFocusLevel, true);
	}
	
	private Transform _GetDoorTransform(int nDoor)
	{
		if (nDoor < 0 || nDoor >= m_Doors.Length) {
			return null;
		}
		
		UnderWorldDoor scriptDoor = m_Doors[nDoor];
		if (scriptDoor == null) {
			return null;
		}
		
		return scriptDoor.GetTransform;
	}
	
	private void _SetFocusDoor(int nDoor, bool bIsFocused)
	{
		if (nDoor < 0 || nDoor >= m_Doors.Length ) {
			return;
		}
		
		UnderWorldDoor scriptDoor = m_Doors[nDoor];
		if (scriptDoor == null) {
			return;
		}
		scriptDoor.UpdateImageRenderHighLight( bIsFocused );
	}
	
	private void _SetDoorFocusLeft()
	{
		GameContext gc = GameContext.GetInstance;
		
		int nNewFocusLevel = m_nFocusLevel - 1;
		// Focus is clamped at door 1. Doors run 1 to 12, in four rows of three that rise with the
		// level number.
		if (nNewFocusLevel < 1) {
			nNewFocusLevel = 1;
		}
		
		_ChangeFocusDoor(nNewFocusLevel);
	}
	
	private void _SetDoorFocusRight()
	{
		GameContext gc = GameContext.GetInstance;
		
		int nNewFocusLevel = m_nFocusLevel + 1;
		if (nNewFocusLevel > 12) {
			nNewFocusLevel = 12;
		}
		
		_ChangeFocusDoor(nNewFocusLevel);
	}
	
	private void _SetDoorFocusUp()
	{
		GameContext gc = GameContext.GetInstance;
		
		int nNewFocusLevel = m_nFocusLevel;
		if (nNewFocusLevel < 10) {
			// Moves up one row. From the top row (10 to 12) focus stays put; for example, 8 goes
			// to 11 and 11 stays at 11.
			nNewFocusLevel += 3;
		}
		
		_ChangeFocusDoor(nNewFocusLevel);
	}
	
	private void _SetDoorFocusDown()
	{
		GameContext gc = GameContext.GetInstance;
		
		int nNewFocusLevel = m_nFocusLevel;
		// Moves down one row. From the bottom row (1 to 3) focus stays put; for example, 5 goes to
		// 2.
		if (nNewFocusLevel > 3) {
			nNewFocusLevel -= 3;
		}
		
		_ChangeFocusDoor(nNewFocusLevel);
	}

	private void _SelectFocusDoor()
	{
		if (m_nFocusLevel < 0 || m_nFocusLevel >= m_Doors.Length ) {
			return;
		}
		
		UnderWorldDoor scriptDoor = m_Doors[m_nFocusLevel];
		// Locked doors, and doors never built, are ignored.
		if (scriptDoor == null || IsEnableSelectLevel(scriptDoor.GetTransform.name) == false) {
			return;
		}
		
		GameContext gc = GameContext.GetInstance;
		if (gc.UIButtonController.ButtonEnabled == false || gc.UIButtonController.enabled == false) {
			return;
		}
		
		// Buttons are blocked while this selection starts, then reopened after a longer delay at
		// the end of the method.
		gc.UIButtonController.SetButtonEnabled(false, false, 0.5f);
		
		
		int nSelectTheme = Int32.Parse(scriptDoor.GetTransform.name.Substring(1, 2));
		int nSelectLevel = Int32.Parse(scriptDoor.GetTransform.name.Substring(4,2));
		
		if(nSelectLevel > 0) {
			gc.ThemeLevel = nSelectTheme;
			gc.stageLevel = nSelectLevel;
			
			StartCoroutine(SelectLevelProcess(nSelectTheme, nSelectLevel));
		}
		
		gc.UIButtonController.SetButtonEnabled(true, false, 2.5f);
	}


	
	/// <summary>
	/// Returns true only when SaveDataManager reports the stage as not locked. A name shorter than
	/// 6 characters, or one with non-digits in those positions, makes Int32.Parse or Substring
	/// throw.
	/// </summary>
	private bool IsEnableSelectLevel(string strLevelName)
	{
		int nSelectTheme = Int32.Parse(strLevelName.Substring(1, 2));
		int nSelectLevel = Int32.Parse(strLevelName.Substring(4,2));
		
		SaveDataManager saveDataMgr = SaveDataManager.GetInstance;
		
		if (saveDataMgr.GetLockedStage(nSelectTheme, nSelectLevel) == false) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Door last highlighted by mouse hover, so that the next frame can clear it.
	/// </summary>
	UnderWorldDoor prevDoor;

	/// <summary>
	/// Positions are local to the mansion transform and depend on the raised theme (5 to 8) and the
	/// level. Twelve levels form four rows of three, with y rising row by row. Any other theme or
	/// level returns Vector3.zero.
	/// </summary>
	private Vector3 GetDoorPosition(int nTheme, int nLevel)
	{
		Vector3 vPos = Vector3.zero;
		switch (nTheme) {
		case 5:
			switch (nLevel) {
			case 1: vPos = new Vector3(-0.26f, -0.3243446f, -10f); break;
			case 2: vPos = new Vector3(-0.03f, -0.3243446f, -10f); break;
			case 3: vPos = new Vector3(0.18f, -0.3243446f, -10f); break;
			case 4: vPos = new Vector3(-0.2f, -0.1543446f, -10f); break;
			case 5: vPos = new Vector3(0.04f, -0.1543446f, -10f); break;
			case 6: vPos = new Vector3(0.26f, -0.1543446f, -10f); break;
			case 7: vPos = new Vector3(-0.26f, 0.0186554f, -10f); break;
			case 8: vPos = new Vector3(-0.03f, 0.0186554f, -10f); break;
			case 9: vPos = new Vector3(0.18f, 0.0186554f, -10f); break;
			case 10: vPos = new Vector3(-0.19f, 0.1896554f, -10f); break;
			case 11: vPos = new Vector3(0.04f, 0.1896554f, -10f); break;
			case 12: vPos = new Vector3(0.25f, 0.1896554f, -10f); break;
			}
			break;
		case 6:
			switch (nLevel) {
			case 1: vPos = new Vector3(-0.26f, -0.31f, -10f); break;
			case 2: vPos = new Vector3(-0.03f, -0.31f, -10f); break;
			case 3: vPos = new Vector3(0.18f, -0.31f, -10f); break;
			case 4: vPos = new Vector3(-0.2f, -0.13434461f, -10f); break;
			case 5: vPos = new Vector3(0.05f, -0.13434461f, -10f); break;
			case 6: vPos = new Vector3(0.275f, -0.13434461f, -10f); break;
			case 7: vPos = new Vector3(-0.28f, 0.035655398f, -10f); break;
			case 8: vPos = new Vector3(-0.03f, 0.035655398f, -10f); break;
			case 9: vPos = new Vector3(0.18f, 0.035655398f, -10f); break;
			case 10: vPos = new Vector3(-0.18f, 0.2056554f, -10f); break;
			case 11: vPos = new Vector3(0.05f, 0.2056554f, -10f); break;
			case 12: vPos = new Vector3(0.28f, 0.2056554f, -10f); break;
			}
			break;
		case 7:
			switch (nLevel) {
			case 1: vPos = new Vector3(-0.2613096f, -0.31434458f, -10f); break;
			case 2: vPos = new Vector3(-0.055f, -0.31434458f, -10f); break;
			case 3: vPos = new Vector3(0.1521403f, -0.31434458f, -10f); break;
			case 4: vPos = new Vector3(-0.2f, -0.1393446f, -10f); break;
			case 5: vPos = new Vector3(0.02585843f, -0.1393446f, -10f); break;
			case 6: vPos = new Vector3(0.2332552f, -0.1393446f, -10f); break;
			case 7: vPos = new Vector3(-0.2613096f, 0.0326554f, -10f); break;
			case 8: vPos = new Vector3(-0.055f, 0.0326554f, -10f); break;
			case 9: vPos = new Vector3(0.1521403f, 0.0326554f, -10f); break;
			case 10: vPos = new Vector3(-0.2f, 0.2056554f, -10f); break;
			case 11: vPos = new Vector3(0.02585843f, 0.2056554f, -10f); break;
			case 12: vPos = new Vector3(0.2332552f, 0.2056554f, -10f); break;
			}
			break;
		case 8:
			switch (nLevel) {
			case 1: vPos = new Vector3(-0.22f, -0.33f, -10f); break;
			case 2: vPos = new Vector3(-0.03f, -0.33f, -10f); break;
			case 3: vPos = new Vector3(0.18f, -0.33f, -10f); break;
			case 4: vPos = new Vector3(-0.16f, -0.18f, -10f); break;
			case 5: vPos = new Vector3(0.05f, -0.18f, -10f); break;
			case 6: vPos = new Vector3(0.25f, -0.18f, -10f); break;
			case 7: vPos = new Vector3(-0.25f, -0.03f, -10f); break;
			case 8: vPos = new Vector3(-0.05f, -0.03f, -10f); break;
			case 9: vPos = new Vector3(0.15f, -0.03f, -10f); break;
			case 10: vPos = new Vector3(-0.16f, 0.125f, -10f); break;
			case 11: vPos = new Vector3(0.05f, 0.125f, -10f); break;
			case 12: vPos = new Vector3(0.23f, 0.125f, -10f); break;
			}
			break;
		}
		return vPos;
	}
}
