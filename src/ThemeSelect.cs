/*
 * Drives the main-menu mansion (theme) selector. It slides this object sideways to one of four
 * fixed x positions, lights the selected mansion, and opens the stage-select screen when the
 * selected mansion is clicked. Each frame, input from a mouse raycast and from XBoxController
 * buttons is routed through ChangeThemeByClick, ClickPrevTheme/ClickNextTheme or
 * ChangeToUnderWorld. The current theme is kept in currentTheme and copied into
 * GameContext.ThemeLevel. GameContext.UIButtonController's enabled flag acts as a shared lock that
 * several actions check or toggle. Initialization runs in Awake, before Start, because the other
 * methods use the panels it caches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;
using Random = System.Random;

public class ThemeSelect : MonoBehaviour {
	
	Vector3 touchOldPosition = Vector3.zero;	// 기존 터치 위치
	Vector3 touchDeltaPosition = Vector3.zero;	// 터치 위치 차이

	float totalMoveDistance;					// 선택된 월드의 플레이어 또는 테마(맨션)로 이동한 총 거리
	float themeMoveSpeed = -500f;				// 첫번째 월드 테마(맨션)의 이동 속도
	
	/// <summary>
	/// Set in Initialization; MoveToTheme reads its y and z so that a theme move only changes x.
	/// </summary>
	Transform myTransform;						// Theme(맨션)의 기본 좌표를 저장할 변수

	UIAnimation myAnimation;					// UI애니메이션 해주는 Clas

	/// <summary>
	/// X targets for themes 1 to 4, spaced 350 apart: theme N sits at -(N-1)*350, so theme 3 is at
	/// -700.
	/// </summary>
	float theme1PosValue = 0.0f;				// 각 테마 선택시 이동할 위치
	float theme2PosValue = -350;				//
	float theme3PosValue = -700;				// 
	float theme4PosValue = -1050;				//
	float themeUnderWorldPosValue = 350f;
	/// <summary>
	/// Used both as the tween duration in MoveToTheme and as the delay in SetThemeCollider before a
	/// mansion's collider is turned back on, which keeps the two in step.
	/// </summary>
	float moveAniTime = 0.7f;
	
	ControlUIPanel cUIPanel;					// ControlUIPanel의 인스턴스 변수
	StageSelectNew selectStage;					// StageSelectNew의 인스턴스 변수
	ThemePanel themePanel;						// ThemePanel의 인스턴스 변수
	StageSelectPanel stageSelectPanel;			// StageSelectPanel의 인스턴스 변수
	GeneralPanel generalPanel;					// GeneralPanel의 인스턴스 변수
	AdditionalArt additionalArt;				// AdditionalArt의 인스턴스 변수
	UnderWorldPanel m_scriptUnderWorldPanel;
	
	HeroInMainMenu	hero;						// HeroInMainMenu의 인스턴스 변수

	float midValue = 175f;						// 이동시 뽁뽁이 

	/// <summary>
	/// Kept within 1 to 4 by the bounds checks in ClickNextTheme, ClickPrevTheme and MoveToTheme.
	/// </summary>
	private int			currentTheme = 1;				// 현재 테마
	private readonly int	firstThemeLevel = 1;				// 첫번째 테마
	private readonly int	lastThemeLevel = 4;				// 마지막 테마

	/// <summary>
	/// Finds hero_dark on first access and caches it in hero for later calls.
	/// </summary>
	private HeroInMainMenu annMoveInMainMenu
	{
		get
		{
			if(hero == null)
				hero = GameObject.Find("hero_dark").GetComponent<HeroInMainMenu>();
		
			return hero;
		}
	}
	
	void Awake ()
	{
		Initialization();
	}

	void Start()
	{
		CheckSelectedTheme(currentTheme);
	}
	
	void Update ()
	{
		// Mouse and shoulder-button input is handled before the scene checks below; Input_PC makes
		// its own THEME check.
		Input_PC();
		// ControlUIPanels is looked up every frame. If it or its component is missing, or the
		// scene is not THEME, the trigger and the A/Start buttons are ignored.
		GameObject objControlUI = GameObject.Find("ControlUIPanels");
		if(objControlUI == null) {
			return;
		}

		ControlUIPanel scriptControlUI = objControlUI.GetComponent<ControlUIPanel>();
		if((scriptControlUI == null) || ( scriptControlUI.CurrSceneState != ControlUIPanel.SceneState.THEME)) {
			return ;
		}

		if(XBoxController.GetInstance.IsKeyUp_RightTrigger()) {
			ChangeToUnderWorld();
		}

		if(XBoxController.GetInstance.IsKeyUp_A() || XBoxController.GetInstance.IsKeyUp_Start()) {
			// With currentTheme 2 this builds "Theme02_exterior", so A/Start acts like a click on
			// the selected mansion.
			string strName = "Theme" + currentTheme.ToString("00") + "_exterior";
			ChangeThemeByClick(strName);
		}
	}

	// 다음 스북처리
	public void NextStageProcess()
	{
		// Chooses the theme to show after a stage. A pending AutoSelectingMansion takes priority
		// and is consumed by resetting it to 0. Otherwise, finishing stage 24 advances to the next
		// theme and restarts at stage 1.
		GameContext objGameContext = GameContext.GetInstance;
		SaveDataManager objSaveData = SaveDataManager.GetInstance;
		bool bRenewTheme = false; // 뉴 스테이지인가
		
		// 자동으로 게임으로 선택할 테마가 설정됨.
		if(objGameContext.AutoSelectingMansion != 0) {
			objGameContext.PlayedThemeLevel = objGameContext.AutoSelectingMansion;
			objGameContext.AutoSelectingMansion = 0;
			bRenewTheme = true;
		} else {
			if(objGameContext.PlayedStageLevel == 24) {
				objGameContext.PlayedThemeLevel = objGameContext.PlayedThemeLevel + 1;
				if(objGameContext.PlayedThemeLevel <= lastThemeLevel) {
					objGameContext.PlayedStageLevel = 1;
				}
			
				bRenewTheme = true;
			}
		}

		// For example, theme 4 stage 24 gives PlayedThemeLevel 5 and leaves the stage at 24
		// because 5 > 4; the theme is then clamped back to 4.
		if(objGameContext.PlayedThemeLevel > lastThemeLevel) {
			objGameContext.PlayedThemeLevel = lastThemeLevel;
		}
	
		// Snaps the position at once, unlike the tween in MoveToTheme, using y and z from
		// UIAnimation's original position. A level of 0 or below leaves the position unchanged.
		switch(objGameContext.PlayedThemeLevel)
		{
		case 1: myAnimation.transform.position = new Vector3(theme1PosValue, myAnimation.GetOrigianlPosition().y, myAnimation.GetOrigianlPosition().z); break;
		case 2: myAnimation.transform.position =  new Vector3(theme2PosValue, myAnimation.GetOrigianlPosition().y, myAnimation.GetOrigianlPosition().z); break;
		case 3: myAnimation.transform.position =  new Vector3(theme3PosValue, myAnimation.GetOrigianlPosition().y, myAnimation.GetOrigianlPosition().z); break;
		case 4: myAnimation.transform.position =  new Vector3(theme4PosValue, myAnimation.GetOrigianlPosition().y, myAnimation.GetOrigianlPosition().z); break;
		}
		
		cUIPanel.SetThemeLight(objGameContext.PlayedThemeLevel, false);
		CheckSelectedTheme(objGameContext.PlayedThemeLevel);
		
		// currentTheme is updated only after CheckSelectedTheme. The layer is reset to 1 before
		// SetNextTheme switches the panel through GoToTheme.
		currentTheme = objGameContext.PlayedThemeLevel;
		objGameContext.ThemeLevel = currentTheme;
		objGameContext.LayerLevel = 1;
		SetNextTheme(currentTheme);
		
		themePanel.OnUpdateThemePanel();
	}
	
	public void DarkenMansions(bool bDarken) 
	{
		print ("DarkenMansions");
		// Tints each mansion in GO_mansions half grey, or back to white, through its
		// MeshRenderer's _Color.
		foreach (GameObject go in GO_mansions)
		{
			if (bDarken)
				go.GetComponent<MeshRenderer>().material.SetColor("_Color", new Color (0.5f, 0.5f, 0.5f));
			else 
				go.GetComponent<MeshRenderer>().material.SetColor("_Color", new Color (1.0f, 1.0f, 1.0f));
		}
	}
	
	public GameObject[] GO_mansions;
	
	public void ThemeGlows()
	{
		CheckSelectedTheme(currentTheme);
	}

	// 다음 테마로 이동
	void ClickNextTheme()
	{
		GameContext objGameContext = GameContext.GetInstance;
		// Refuses in the underworld, and also unless the underworld button's local y is exactly
		// -125.
		if(objGameContext.IsUnderWorld) {
			return;
		}

		Vector3 vPos = themePanel.m_btnGoUnderWorld.m_objButton.transform.localPosition;
		if(vPos.y != -125.0f) {
			return;
		}

		// From theme 4 the next value is 5, which is out of range, so RB does nothing. A locked
		// next theme is refused as well.
		int nNextTheme = currentTheme + 1;
		if(nNextTheme <= 0 || nNextTheme > lastThemeLevel) {
			return;
		}

		SaveDataManager objSaveManager = SaveDataManager.GetInstance;
		bool bIsUnLockNextTheme = objSaveManager.IsUnLockTheme(nNextTheme);
		if(bIsUnLockNextTheme == false) {
			return;
		}

		MoveToTheme(++currentTheme);
	}
	
	// 이전 테마로 이동
	void ClickPrevTheme()
	{
		GameContext objGameContext = GameContext.GetInstance;
		if(objGameContext.IsUnderWorld) {
			return;
		}

		Vector3 vPos = themePanel.m_btnGoUnderWorld.m_objButton.transform.localPosition;
		if(vPos.y != -125.0f) {
			return;
		}

		// From theme 1 the previous value is 0, which the <= 0 check refuses.
		int nPrevTheme = currentTheme - 1;
		if(nPrevTheme <= 0 || nPrevTheme > lastThemeLevel) {
			return;
		}
		
		SaveDataManager objSaveManager = SaveDataManager.GetInstance;
		bool bIsUnLockPrevTheme = objSaveManager.IsUnLockTheme(nPrevTheme);
		if(bIsUnLockPrevTheme == false) {
			return;
		}

		MoveToTheme(--currentTheme);
	}

	// 지하세상으로 이동.
	public void ChangeToUnderWorld()
	{
		// Same gate as the theme buttons: not already in the underworld, and the underworld
		// button's local y is exactly -125.
		GameContext objGameContext = GameContext.GetInstance;
		if(objGameContext.IsUnderWorld) {
			return;
		}
		
		Vector3 vPos = themePanel.m_btnGoUnderWorld.m_objButton.transform.localPosition;
		if(vPos.y != -125.0f) {
			return;
		}
		
		SaveDataManager objSaveData = SaveDataManager.GetInstance;
		// Opens the warning notice when the save data's warning lock for the current theme is 1,
		// then continues the switch anyway.
		if(objSaveData.GetUnderworldWarningLock(objGameContext.ThemeLevel) == 1) {
			cUIPanel.OpenUnderworldWarningNotice();
		}

		// Buttons are disabled both before and after the panel swap, and this method leaves them
		// disabled.
		objGameContext.UIButtonController.SetButtonEnabled(false, false);
		
		themePanel.MoveOut();
		if(m_scriptUnderWorldPanel != null) {
			m_scriptUnderWorldPanel.OnShow();
		}

		objGameContext.Audio.PlaySound("snd_UI_btnRelease");
		objGameContext.IsUnderWorld = true;
		
		objGameContext.UIButtonController.SetButtonEnabled(false, false);
	}

	// 일반세상으로 이동.
	public void ChangeToNormalWorld()
	{
		GameContext objGameContext = GameContext.GetInstance;
		if(!objGameContext.IsUnderWorld) {
			return;
		}

		// Only hides the underworld panel and clears IsUnderWorld; buttons stay disabled here.
		objGameContext.UIButtonController.SetButtonEnabled(false, false);

		if(m_scriptUnderWorldPanel != null) {
			m_scriptUnderWorldPanel.OnHide();
		}

		objGameContext.IsUnderWorld = false;
	}

	// 테마를 변경 가능하게 한다.
	private bool IsEnableChangeTheme(int nTheme)
	{
		// A change is allowed only when the theme is unlocked, no notice is open and the shared
		// button lock is enabled.
		SaveDataManager objSaveManager = SaveDataManager.GetInstance;
		bool bIsUnLockTheme = objSaveManager.IsUnLockTheme(nTheme);
		if(bIsUnLockTheme == false) {
			return false;
		}
			
		GameContext objGameContext = GameContext.GetInstance;
		if(cUIPanel.GetSceneState() == ControlUIPanel.SceneState.NOTICE) {
			return false;
		}

		if(objGameContext.UIButtonController.ButtonEnabled == false) {
			return false;
		}

		return true;
	}

	void ChangeToTheme1Init()
	{
		// Moves to theme 1 without refreshing the theme panel, and without the notice and button
		// checks that ChangeToTheme1 makes.
		MoveToTheme(1, true);
	}

	// 첫번째 테마로 이동
	void ChangeToTheme1 ()
	{
		if(IsEnableChangeTheme(1) == false) {
			return;
		}

		MoveToTheme(1);
	}
	
	// 두번째 테마로 이동
	void ChangeToTheme2 ()
	{
		if(IsEnableChangeTheme(2) == false) {
			return;
		}

		MoveToTheme(2);
	}

	// 세번째 테마로 이동
	void ChangeToTheme3 ()
	{
		if(IsEnableChangeTheme(3) == false) {
			return;
		}

		MoveToTheme(3);
	}

	// 네번째 테마로 이동
	void ChangeToTheme4 ()
	{
		if(IsEnableChangeTheme(4) == false) {
			return;
		}

		MoveToTheme(4);
	}
	
	void Initialization()
	{
		// The panel lookups run only while cUIPanel is still null, and they expect each named
		// object to exist. The underworld panel is optional.
		myTransform = transform;
		myAnimation = gameObject.GetComponent<UIAnimation>();
		
		if(cUIPanel == null)
		{
			cUIPanel = GameObject.Find("ControlUIPanels").GetComponent<ControlUIPanel>();
			selectStage = GameObject.Find("Stages").GetComponent<StageSelectNew>();
			// ThemePanel is taken from this object's parent rather than found by name.
			themePanel = myTransform.parent.GetComponent<ThemePanel>();
			stageSelectPanel = GameObject.Find("StageSelectPanel").GetComponent<StageSelectPanel>();
			generalPanel = GameObject.Find ("GeneralPanel").GetComponent<GeneralPanel>();
			additionalArt = GameObject.Find ("Additional_Art").GetComponent<AdditionalArt>();
		}

		if(m_scriptUnderWorldPanel == null) {
			GameObject objUnderWorldPanel = GameObject.Find("LevelSelectUnderWorldPanel");
			if(objUnderWorldPanel != null) {
				m_scriptUnderWorldPanel = objUnderWorldPanel.GetComponent<UnderWorldPanel>();
			}
		}
	}
	
	// 콘솔용 입력제어
	void Input_PC()
	{
		// A left-button release casts a ray from the main camera. The hit collider's name goes to
		// ChangeThemeByClick, which ignores any name other than the four mansion exteriors.
		if(Input.GetMouseButtonUp(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			Physics.Raycast(ray, out hit);
			if(hit.collider != null)
			{
				string colliderName = hit.collider.name;
				ChangeThemeByClick(colliderName);
			}
		}
			
		
		if(cUIPanel.GetSceneState() == ControlUIPanel.SceneState.THEME)
		{
			// The button sound plays even when ClickPrevTheme or ClickNextTheme then refuses the
			// move.
			if(XBoxController.GetInstance.IsKeyUp_LB())
			{
				GameContext.GetInstance.Audio.PlaySound("snd_UI_btnRelease");
				ClickPrevTheme();
			}
				
			if(XBoxController.GetInstance.IsKeyUp_RB())
			{
				GameContext.GetInstance.Audio.PlaySound("snd_UI_btnRelease");
				ClickNextTheme();
			}
		}
	}

	// 화면을 클릭했을때 월드에 포함된 테마들을 클릭했다면 해당 테마로 이동해주는 처리를 한다.
	void ChangeThemeByClick(string colliderName)
	{
		GameContext objGameContext = GameContext.GetInstance;
		// Three gates: the scene is THEME, the current mansion's collider is enabled (it is off
		// during a move, see CheckSelectedTheme), and the shared button lock is enabled.
		if(cUIPanel.GetSceneState() != ControlUIPanel.SceneState.THEME) {
			return;
		}

		if(cUIPanel.GetTheme(currentTheme).GetComponent<Collider>().enabled == false) {
			return;
		}

		if(objGameContext.UIButtonController.ButtonEnabled == false) {
			return;
		}

		// Locks the buttons around the switch and unlocks them afterwards. A click on a mansion
		// other than the selected one matches its case but does nothing.
		objGameContext.UIButtonController.SetButtonEnabled(false, false);
		switch(colliderName)
		{
		case "Theme01_exterior": if(currentTheme == 1) { CallStageSelect(1);} break;
		case "Theme02_exterior": if(currentTheme == 2) { CallStageSelect(2);} break;
		case "Theme03_exterior": if(currentTheme == 3) { CallStageSelect(3);} break;
		case "Theme04_exterior": if(currentTheme == 4) { CallStageSelect(4);} break;
		}
		
		objGameContext.UIButtonController.SetButtonEnabled(true, false);
	}

	// 해당 테마로 이동
	public void MoveToTheme (int themeNum, bool dontShowUI = false)
	{
		// Range and unlock are checked before anything changes, so a refused call leaves
		// currentTheme and GameContext untouched.
		if(themeNum <= 0 || themeNum > lastThemeLevel) {
			return;
		}

		SaveDataManager objSaveManager = SaveDataManager.GetInstance;
		bool bIsUnLockTheme = objSaveManager.IsUnLockTheme(themeNum);
		if(bIsUnLockTheme == false) {
			return;
		}

		GameContext objGameContext = GameContext.GetInstance;
		objGameContext.UIButtonController.SetButtonEnabled(false, false);
		
		currentTheme = themeNum;
		objGameContext.ThemeLevel = themeNum;
		objGameContext.LayerLevel = 1;
		// Tweens only x to the theme's position over moveAniTime with easeInExpo, keeping the
		// current y and z; theme 3 targets x = -700.
		switch(themeNum)
		{
			case 1: myAnimation.MoveUI(new Vector3(theme1PosValue, myTransform.position.y, myTransform.position.z), moveAniTime, iTween.EaseType.easeInExpo, 0, "snd_MainUI_transform"); break;
			case 2:	myAnimation.MoveUI(new Vector3(theme2PosValue, myTransform.position.y, myTransform.position.z), moveAniTime, iTween.EaseType.easeInExpo, 0, "snd_MainUI_transform"); break;
			case 3:	myAnimation.MoveUI(new Vector3(theme3PosValue, myTransform.position.y, myTransform.position.z), moveAniTime, iTween.EaseType.easeInExpo, 0, "snd_MainUI_transform"); break;
			case 4:	myAnimation.MoveUI(new Vector3(theme4PosValue, myTransform.position.y, myTransform.position.z), moveAniTime, iTween.EaseType.easeInExpo, 0, "snd_MainUI_transform"); break;
		}
		
		if(dontShowUI == false) {
			themePanel.OnUpdateThemePanel();
		}
		
		cUIPanel.SetThemeLight(themeNum, false);
		CheckSelectedTheme(themeNum);
		
		// Buttons are re-enabled in this same call while the tween is still running. It is the
		// mansion collider that holds clicks off until the move ends.
		objGameContext.UIButtonController.SetButtonEnabled(true, false);
	}

	private void SetNextTheme(int theme)
	{
		cUIPanel.GoToTheme();
	}
	
	// 선택된 테마의 전면을 보여준다.
	void CheckSelectedTheme(int themeNum)
	{
		GameContext.GetInstance.ThemeLevel = themeNum;

		// For each theme 1 to 4, the child named plane_back is shown for unselected or unopened
		// themes. It is hidden for the selected theme when that theme is open, and that theme's
		// light and plane_glow are switched on.
		for(int i = firstThemeLevel; i <= lastThemeLevel; i++)
		{
			Transform[] themeComponent = cUIPanel.GetTheme(i).GetComponentsInChildren<Transform>();
			
			foreach(Transform transThemeComponent in themeComponent)
			{
				if(transThemeComponent.name.Equals("plane_back"))
				{
					if(i == themeNum)
					{
						if(SaveDataManager.GetInstance.GetThemeOpen(themeNum) == 0)
						{
							// SetThemeCollider(x, false) runs synchronously up to its first yield
							// and disables every collider except x's. When every mansion has a
							// plane_back, the loop's calls together disable all four colliders.
							// Only an opened selected theme gets its collider back, moveAniTime
							// later.
							StartCoroutine(SetThemeCollider(i, false));
							transThemeComponent.renderer.enabled = true;
							
							cUIPanel.SetThemeLight(themeNum, false);
							cUIPanel.GetTheme(i).transform.Find("plane_glow").renderer.enabled = false;
						}
						else
						{
							StartCoroutine(SetThemeCollider(themeNum, true));
							transThemeComponent.renderer.enabled = false;
						
							cUIPanel.SetThemeLight(themeNum, true);
							cUIPanel.GetTheme(i).transform.Find("plane_glow").renderer.enabled = true;
						}
					}
					else
					{
						StartCoroutine(SetThemeCollider(i, false));
						cUIPanel.SetThemeLight(i, false);
						transThemeComponent.renderer.enabled = true;
						
						cUIPanel.GetTheme(i).transform.Find("plane_glow").renderer.enabled = false;
					}
				}
			}
		}
	}
	
	IEnumerator SetThemeCollider(int themeNum, bool onoff)
	{
		// With true, waits moveAniTime (0.7 s) and then enables that theme's collider. With false,
		// it immediately disables every other theme's collider and leaves themeNum's own
		// untouched.
		if(onoff == true)
		{	
			yield return new WaitForSeconds(moveAniTime);
			cUIPanel.GetTheme(themeNum).collider.enabled = true;
		}
		else
		{
			for(int i = firstThemeLevel; i <= lastThemeLevel; i++)
			{
				if(i != themeNum) {
					cUIPanel.GetTheme(i).collider.enabled = false;
				}
			}
		}
		
		yield return null;
	}

	// 선택된 테마로 이동
	void CallStageSelect(int themeNum)
	{
		GameContext objGameContext = GameContext.GetInstance;
		// Does nothing while a notice is open. Otherwise it hides the theme panel and shows the
		// layer arrows for the current layer.
		if(cUIPanel.GetSceneState() == ControlUIPanel.SceneState.NOTICE) {
			return;
		}

		themePanel.MoveOut();
		
		// A LayerLevel of 0 or below is forced to 1. Level 1 shows NextLayer and hides PrevLayer,
		// level 2 does the reverse, and any other value changes neither.
		if(objGameContext.LayerLevel <= 1)
		{
			objGameContext.LayerLevel = 1;
			stageSelectPanel.MoveInByName("NextLayer");
			stageSelectPanel.MoveOutByName("PrevLayer");
		}
		else if(objGameContext.LayerLevel == 2)
		{
			stageSelectPanel.MoveInByName("PrevLayer");
			stageSelectPanel.MoveOutByName("NextLayer");
		}
		
		stageSelectPanel.MoveInByName("BotNextLayer");
		stageSelectPanel.MoveInByName("BotPrevLayer");
		stageSelectPanel.InitSelectedLayerImage(objGameContext.LayerLevel);

		// A stageLevel of 0 becomes 1 before the hero is placed, so SetInitAnnePosition never
		// receives 0.
		if (objGameContext.stageLevel == 0) {
			objGameContext.stageLevel = 1;
		}

		annMoveInMainMenu.SetInitAnnePosition( themeNum, objGameContext.stageLevel );
		additionalArt.CatFade(themeNum,true);
		// Switches to STAGES, then zooms the camera and fades the chosen mansion. The stage
		// buttons are built last, from the theme and the layer.
		cUIPanel.SetSceneState(ControlUIPanel.SceneState.STAGES, true);

		cUIPanel.GetTheme(themeNum).transform.Find("plane_glow").renderer.enabled = false;
		
		cUIPanel.CameraZoom(true);
		cUIPanel.SetThemeFade(themeNum, true);
		
		objGameContext.Audio.PlaySound("snd_MainUI_enter");
		
		objGameContext.ThemeLevel = themeNum;
		if(objGameContext.LayerLevel == 0) {
			objGameContext.LayerLevel = 1;
		}

		selectStage.PopuiSelectStage(themeNum, objGameContext.LayerLevel);
		selectStage.RefreshLayer();
	}
	
	IEnumerator SetNewStageLight()
	{
		// Blinks the light of the door that follows PlayedStageLevel, holding the button lock the
		// whole time.
		GameContext objGameContext = GameContext.GetInstance;
		string objectName = string.Empty;
		int nextStageLevel = 0;
		bool moveToNextTheme = false;

		objGameContext.UIButtonController.SetButtonEnabled(false, false);
		// Stages 5, 10, 15 and 20 lead to doors 21 to 24, and 21 to 23 return to 6, 11 and 16.
		// Stage 24 leaves the value at 0, and any other stage adds 1.
		switch(objGameContext.PlayedStageLevel)
		{
			case 5:	nextStageLevel = 21; break;
			case 10: nextStageLevel = 22; break;
			case 15: nextStageLevel = 23; break;
			case 20: nextStageLevel = 24; break;
			case 21: nextStageLevel = 6; break;
			case 22: nextStageLevel = 11; break;
			case 23: nextStageLevel = 16; break;
			case 24: break;
			default : nextStageLevel = objGameContext.PlayedStageLevel + 1; break;
		}
		
		// Names use T for 0 to 20 and TB for 21 to 24. For theme 2, stage 5 gives TB02S21 and
		// stage 7 gives T02S08.
		if(nextStageLevel <= 20)
			objectName = "T";
		else if(nextStageLevel <= 24)
			objectName = "TB";
		
		objectName += objGameContext.PlayedThemeLevel.ToString("00") + "S" +  nextStageLevel.ToString("00");
		
		GameObject nextDoorObject = GameObject.Find(objectName);
		if(nextDoorObject != null) // 다음 씬이 자동으로 선택되어서 게임으로 넘어가는 경우
		{
			Transform nextDoor = GameObject.Find(objectName).transform;
			
			Transform[] doorElements = nextDoor.GetComponentsInChildren<Transform>();
			Transform nextDoorLight = null;
			
			// The last descendant whose name ends in _light is the one that blinks.
			foreach(Transform element in doorElements)
			{
				if(element.name.EndsWith("_light"))
				{
					nextDoorLight = element;
				}
			}
			
			// Six toggles 0.2 s apart, starting off (off, on, off, on, off, on), then 0.1 s,
			// forced on, and 0.1 s more before the buttons unlock: 1.4 s in all.
			int blinkCount = 6;
			bool blink = false;

			for(int i = 0; i < blinkCount; i++)
			{
				nextDoorLight.gameObject.SetActive(blink);
				
				blink = !blink;
				yield return new WaitForSeconds(0.2f);
			}
			
			yield return new WaitForSeconds(0.1f);
			nextDoorLight.gameObject.SetActive(true);
			
			yield return new WaitForSeconds(0.1f);
			objGameContext.UIButtonController.SetEnabledTrue();
		}
		else
		{
			// Without a matching door the button lock is released at once.
			objGameContext.UIButtonController.SetEnabledTrue();
		}
	}	
}
