/*
 * Shows how many puzzles of a theme and its paired theme (four apart) are collected out of 108,
 * with rewards at 36 (costume), 72 (next theme unlock) and 108 (perfect clear).
 * UpdatePuzzleDatas(int) loads counts from SaveDataManager. The parameterless overload then sets
 * the reward flags from the current stage in GameContext, may open themes and jump to theme
 * selection, and redraws the bar, the icons and the remaining-count label. UpdateToNextPuzzleDatas
 * animates a later count with a timed coroutine that lights the first reward newly reached. Scene
 * objects are found by name with GameObject.Find, so those names must match the scene.
 */
using UnityEngine;
using System.Collections;

public class InGamePuzzleProgressPanel : MonoBehaviour {

	private int nPuzzleCount_Current 		= 0;
	private int nPuzzleCount_Next 			= 0;
	private int nPuzzleCount_Total 			= 0;
	
	private int nPuzzleCount_EnableCostume 	= 0;
	private int nPuzzleCount_UnLockNextTheme= 0;
	
	private int nCurrentThemeLevel 			= 0;
	private bool bIsEnableCostume			= false;
	private bool bIsUnLockNextTheme			= false;
	private bool bIsClearPerfect			= false;
	
	//from 0.0f to 1.0f;
	private float fProgressRate 			= 0.1f;
	
	private UIAnimation ani_MovePanelToShow;
	
	private GameObject m_objIconPuzzle;	
	private GameObject m_objTextPuzzle;
	private GameObject m_objIconArrow;	
	private GameObject m_objIconNextPresent;
	
	private GameObject m_objTextPerfect;
	
	private Vector3 pos_PuzzleProgressPanel = new Vector3(-48.33f, -82.45f, 0.0f);


	public bool IsEnableCostume
	{
		get { return bIsEnableCostume; }
	}

	public bool IsUnLockNextTheme
	{
		get { return bIsUnLockNextTheme; }
	}

	public bool IsClearPerfect
	{
		get { return bIsClearPerfect; }
	}

	/// <summary>
	/// Stores the new count and, if it differs from the current one, starts the animation. The
	/// current count only catches up at the end of the coroutine, roughly 2.1 seconds later.
	/// </summary>
	public void UpdateToNextPuzzleDatas(int nNextPuzzleCount)
	{
		nPuzzleCount_Next = nNextPuzzleCount;
		if(nPuzzleCount_Next == nPuzzleCount_Current)
		{
			return;
		}
		StartCoroutine(PlayPanelUpdateToNext());
	}
	
	/// <summary>
	/// Runs in this order: wait 1 s, tween the bar over 1 s, wait 1 s, update icons, wait 0.1 s,
	/// then commit the count. Only the first reward whose flag is false and whose threshold is
	/// reached is handled in one run.
	/// </summary>
	IEnumerator PlayPanelUpdateToNext()
	{		
		yield return new WaitForSeconds(1.0f);
		
		//대각선 프로그래스 바 스케일 갱신
		GameObject objProgressBar = GameObject.Find("Image_PuzzleProgressBar");
		if(objProgressBar != null)
		{
			// For example, a next count of 54 out of 108 gives a scale of 0.5. Counts above the
			// total are clamped to a full bar.
			float fNextProgressRate = (float)nPuzzleCount_Next / (float)nPuzzleCount_Total;
			
			if(fNextProgressRate > 1.0f)
			{
				fNextProgressRate = 1.0f;
			}
			
			Vector3 vTargetScale = new Vector3(fNextProgressRate, 1.0f, 1.0f);
			
			iTween.ScaleTo(objProgressBar,
					iTween.Hash("scale", vTargetScale,
					"time", 1.0f,
					"easeType", iTween.EaseType.easeInQuart));			
		}
		
		yield return new WaitForSeconds(1.0f);
		
		if(bIsEnableCostume == false && nPuzzleCount_Next >= nPuzzleCount_EnableCostume)
		{
			//기능 완료
			SetPanelObjectSprite("PuzzleIconCostumeSprite", "ProgressBar_IconCostume_on");
			ShowEffectGetPresent(nPuzzleCount_Next);
			
			//퍼즐 카운트 세팅
			UpdateCurrentPuzzleCount(nPuzzleCount_Next);

			//다음 기능으로 이동
			int nNextThemeLevel = nCurrentThemeLevel + 1;
			// Folds the next theme into 1 to 4. Theme 4 gives 5, which becomes 1. Theme 8 gives 9,
			// then 5, then 1.
			while(nNextThemeLevel >= 5)
			{
				nNextThemeLevel -= 4;
			}
			string strSpriteName = "ProgressBar_IconT" + nNextThemeLevel.ToString();
			SetPanelObjectSprite("Image_IconNextPresentSprite", strSpriteName);
		}
		else if(bIsUnLockNextTheme == false && nPuzzleCount_Next >= nPuzzleCount_UnLockNextTheme)
		{
			//다음 테마 해금 완료
			int nNextThemeLevel = nCurrentThemeLevel + 1;
			// Themes 5 and up share icons with themes four lower, as in RefreshIconUnLockNextTheme.
			if(nCurrentThemeLevel >= 5)
			{
				// Theme 6 gives 7 - 4 = 3 here, while themes below 5 keep current + 1.
				nNextThemeLevel -= 4;
			}
			string strSpriteName = "ProgressBar_IconT" + nNextThemeLevel.ToString() + "_on";
			SetPanelObjectSprite("PuzzleIconUnlockNextThemeSprite", strSpriteName);
			ShowEffectGetPresent(nPuzzleCount_Next);
			
			//퍼즐 카운트 세팅
			UpdateCurrentPuzzleCount(nPuzzleCount_Next);
			
			SetPanelObjectSprite("Image_IconNextPresentSprite", "ProgressBar_Mystery");
		}
		else if(bIsClearPerfect == false && nPuzzleCount_Next >= nPuzzleCount_Total)
		{
			//완벽 클리어 완료
			SetPanelObjectSprite("PuzzleIconMysterySprite", "ProgressBar_Mystery_on");
			ShowEffectGetPresent(nPuzzleCount_Next);
			
			RefreshProgressPanel(true);
			
			SetPanelObjectSprite("Image_IconNextPresentSprite", "None");
		}
		
		yield return new WaitForSeconds(0.1f);
		
		nPuzzleCount_Current = nPuzzleCount_Next;

	}

	/// <summary>
	/// Checks the same conditions in the same order as the coroutine, so the effect's x position
	/// (-165, -140 or -110) lines up with the reward icon being lit. MainMenuUIEffects needs at
	/// least three entries.
	/// </summary>
	private void ShowEffectGetPresent(int nNextPuzzleCount)
	{
		GameObject objFXFactory = GameObject.Find("FXFactory");
		
		if(objFXFactory == null)
		{
			return;
		}
		
		FXFactory fxFactory = objFXFactory.GetComponent<FXFactory>();
		
		if(fxFactory == null)
		{
			return;
		}
		
		if(bIsEnableCostume == false && nNextPuzzleCount >= nPuzzleCount_EnableCostume)
		{
			Vector3 vPos = new Vector3(-165.0f, -40.0f, 40.0f);
			GameObject objEffect = Instantiate(fxFactory.MainMenuUIEffects[2], vPos, Quaternion.identity) as GameObject;
			if(objEffect != null)
			{
				objEffect.transform.localScale*=8.0f;
			}

		}
		else if(bIsUnLockNextTheme == false && nNextPuzzleCount >= nPuzzleCount_UnLockNextTheme)
		{
			Vector3 vPos = new Vector3(-140.0f, -40.0f, 40.0f);
			GameObject objEffect = Instantiate(fxFactory.MainMenuUIEffects[2], vPos, Quaternion.identity) as GameObject;
			if(objEffect != null)
			{
				objEffect.transform.localScale*=8.0f;
			}
		}
		else if(bIsClearPerfect == false && nNextPuzzleCount >= nPuzzleCount_Total)
		{
			Vector3 vPos = new Vector3(-110.0f, -40.0f, 40.0f);
			GameObject objEffect = Instantiate(fxFactory.MainMenuUIEffects[2], vPos, Quaternion.identity) as GameObject;
			if(objEffect != null)
			{
				objEffect.transform.localScale*=8.0f;
			}
		}
	}

	/// <summary>
	/// Returns Vector3.zero when no direct child has the given name.
	/// </summary>
	private Vector3 GetPanelObjectPosition(string strPanelObjectName)
	{		
		Vector3 vPanelObjectPosition = Vector3.zero;
		
		Transform tr = transform.FindChild(strPanelObjectName);
		if(tr == null)
		{
			return vPanelObjectPosition;
		}
		return tr.position;
	}


	/// <summary>
	/// Reloads the counts from save data for the given theme before recalculating flags and
	/// redrawing.
	/// </summary>
	public void UpdatePuzzleDatas(int nTheme)
	{
		InitializePuzzleDatas(nTheme);				
		UpdatePuzzleDatas();
	}


	public void UpdatePuzzleDatas()
	{
		print("UpdatePuzzleDatas called");

		// The rate stays at 0.001 when the total is zero or nothing is collected, so the bar keeps
		// a non-zero scale.
		fProgressRate = 0.001f;
		if(nPuzzleCount_Total > 0)
		{
			fProgressRate = (float)nPuzzleCount_Current / (float)nPuzzleCount_Total;
			if(fProgressRate <= 0.0f)
			{
				fProgressRate = 0.001f;
			}
		}
		SaveDataManager sm = SaveDataManager.GetInstance;

		bIsUnLockNextTheme = false;
		bIsEnableCostume = false;

		GameContext gc = GameContext.GetInstance;
		print("gc.ThemeLevel : " + gc.ThemeLevel);
		print("gc.PlayedThemeLevel : " + gc.PlayedThemeLevel);

		// Only themes 1 to 3 act here. Stage 23 opens the next played theme, and stage 24 opens
		// the theme four above the played one.
		switch(gc.ThemeLevel)
		{
		case 1:
		case 2: 
		case 3:
			if(gc.stageLevel == 23)
			{
				bIsUnLockNextTheme = true;

				//테마 오픈
				int nNextTheme = sm.GetThemeOpen(gc.PlayedThemeLevel + 1);
				sm.SetThemeOpen((gc.PlayedThemeLevel + 1));
			}
			else if(gc.stageLevel == 24)
			{
				bIsEnableCostume = true;
				
				//테마 오픈
				int nNextTheme = sm.GetThemeOpen(gc.PlayedThemeLevel + 4);
				sm.SetThemeOpen(gc.PlayedThemeLevel + 4);
				
				//활성화된 테마 선택으로 자동 이동.
				gc.AutoSelectingMansion = gc.ThemeLevel;
				
				print("gc.AutoSelectingMansion : " + gc.AutoSelectingMansion);
				
				// The value read before SetThemeOpen is compared with the value after it, so the
				// scene change only happens when this call actually changed that theme's open
				// state. Buttons are disabled first, and GotoMain runs 2 seconds later.
				if( nNextTheme != sm.GetThemeOpen(gc.PlayedThemeLevel + 4) )
				{					
					//현재 씬 메인으로 이동.
					gc.UIButtonController.SetButtonEnabled(false, true, 0.0f);			
					gc.ShowUnderworldBtnEffect = true;
					Invoke("GotoMain", 2.0f);	
				}
			}
			break;
		}

		print("bIsUnLockNextTheme : " + bIsUnLockNextTheme + ", bIsEnableCostume : " + bIsEnableCostume);

		RefreshPanelUI();
	}


	/// <summary>
	/// Public and called by name through Invoke, so renaming it breaks the delayed jump.
	/// </summary>
	public void GotoMain()
	{
		InGameUIPanelManager.GetInstance.PauseMenuSelectTheme();
	}

	/// <summary>
	/// Places the panel 100 units below its target and then slides it up over 1 second.
	/// </summary>
	public void MoveIn()
	{
		this.gameObject.transform.localPosition 
			= new Vector3(pos_PuzzleProgressPanel.x,
			              pos_PuzzleProgressPanel.y - 100.0f,
			              pos_PuzzleProgressPanel.z);

		if(ani_MovePanelToShow != null)
		{
			ani_MovePanelToShow.MoveUI(pos_PuzzleProgressPanel, 
		                1.0f, 
		                iTween.EaseType.easeOutExpo);
		}
	}
	
	public void MoveOut()
	{
		if(ani_MovePanelToShow != null)
		{
			ani_MovePanelToShow.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
		}		
	}

	/// <summary>
	/// Positions and scales the panel by name, then caches the icons. RefreshProgressPanel uses
	/// these cached objects without null checks, so each one must exist when Awake runs.
	/// </summary>
	void Awake()
	{
		GameObject objPuzzleProgressPanel = GameObject.Find("PuzzleProgressPanel");
		if(objPuzzleProgressPanel != null)
		{
			objPuzzleProgressPanel.transform.position = new Vector3(-130.0f, -150.0f, 0.0f);
			objPuzzleProgressPanel.transform.localScale = new Vector3(0.17f, 0.17f, 1.0f);
			
			ani_MovePanelToShow = objPuzzleProgressPanel.GetComponent<UIAnimation>();
		}
		
		m_objIconPuzzle 	= GameObject.Find("Image_IconPuzzle");		
		m_objTextPuzzle 	= GameObject.Find("PuzzleIconPuzzleDialog");
		m_objIconArrow 		= GameObject.Find("Image_IconArrow");
		m_objIconNextPresent= GameObject.Find("Image_IconNextPresent");
		
		m_objTextPerfect	= GameObject.Find("Image_TextPerfect");
	}


	private void InitializePuzzleDatas(int nTheme)
	{
		SaveDataManager sm = SaveDataManager.GetInstance;

		nCurrentThemeLevel = nTheme;		

		// Sums the theme and its pair four apart. Theme 2 adds themes 2 and 6, and theme 6 adds
		// themes 6 and 2.
		nPuzzleCount_Current = sm.GetPuzzlesInTheme(nCurrentThemeLevel);
		if(nCurrentThemeLevel < 5)
		{
			nPuzzleCount_Current += sm.GetPuzzlesInTheme(nCurrentThemeLevel+4);
		}
		else
		{
			nPuzzleCount_Current += sm.GetPuzzlesInTheme(nCurrentThemeLevel-4);
		}

		// A fixed total of 108 with thresholds at one third (36) and two thirds (72).
		nPuzzleCount_Total = 108; 

		if(nPuzzleCount_Current > nPuzzleCount_Total)
		{
			nPuzzleCount_Current = nPuzzleCount_Total;
		}

		nPuzzleCount_EnableCostume = 1 * 36;
		nPuzzleCount_UnLockNextTheme = 2 * 36;

		// Next starts equal to Current, so an UpdateToNextPuzzleDatas call with the same count
		// does nothing.
		nPuzzleCount_Next = nPuzzleCount_Current;
	}         

	private void RefreshPanelUI()
	{				
		RefreshProgressPanel(bIsClearPerfect);
		RefreshProgressBar();
		RefreshIconEnableCostume();
		RefreshIconUnLockNextTheme();
		RefreshIconMystery();
	}
	
	/// <summary>
	/// A perfect clear swaps the count, arrow and next-present icons for the perfect text. Every
	/// object also has its local position reset to zero.
	/// </summary>
	private void RefreshProgressPanel(bool bIsPerfect)
	{
		//완벽 클리어 했으면 아이콘 숨김.
		if(bIsPerfect == true)
		{
			m_objIconPuzzle.SetActive(false);
				m_objIconPuzzle.transform.localPosition = new Vector3(0,0,0);
			m_objTextPuzzle.SetActive(false);
				m_objTextPuzzle.transform.localPosition = new Vector3(0,0,0);
			m_objIconArrow.SetActive(false);
				m_objIconArrow.transform.localPosition = new Vector3(0,0,0);
			m_objIconNextPresent.SetActive(false);
				m_objIconNextPresent.transform.localPosition = new Vector3(0,0,0);
			
			m_objTextPerfect.SetActive(true);
				m_objTextPerfect.transform.localPosition = new Vector3(0,0,0);
			
		}
		else
		{
			m_objTextPerfect.SetActive(false);
				m_objTextPerfect.transform.localPosition = new Vector3(0,0,0);
			
			m_objIconPuzzle.SetActive(true);
				m_objIconPuzzle.transform.localPosition = new Vector3(0,0,0);
			m_objTextPuzzle.SetActive(true);
				m_objTextPuzzle.transform.localPosition = new Vector3(0,0,0);
			m_objIconArrow.SetActive(true);
				m_objIconArrow.transform.localPosition = new Vector3(0,0,0);
			m_objIconNextPresent.SetActive(true);
				m_objIconNextPresent.transform.localPosition = new Vector3(0,0,0);
			
			UpdateCurrentPuzzleCount(nPuzzleCount_Current);
			UpdateNextPresentIcon();
		}
	}

	/// <summary>
	/// GameObject.Find searches the whole scene by name, not just this panel. MakePixelPerfect
	/// resizes the sprite to the new image.
	/// </summary>
	private void SetPanelObjectSprite(string strObjectName, string strSpriteName, bool bIsShow = true)
	{
		GameObject objTargetObject = GameObject.Find(strObjectName);
		if(objTargetObject != null)
		{
			UISprite uiSprite = objTargetObject.GetComponent("UISprite") as UISprite;
			if(uiSprite != null)
			{
				uiSprite.spriteName = strSpriteName;
				uiSprite.MakePixelPerfect();
			}
		}
	}
	
	/// <summary>
	/// A near-zero scale is used to hide an object while leaving it active.
	/// </summary>
	private void SetPanelObjectScale(string strObjectName, float fScale)
	{
		GameObject objTargetObject = GameObject.Find(strObjectName);
		if(objTargetObject != null)
		{
			objTargetObject.transform.localScale = new Vector3(fScale, fScale, fScale);
		}		
	}

	
	/// <summary>
	/// The label shows puzzles left until the next unearned reward. For example, with the costume
	/// not yet earned and 20 collected, it shows 36 - 20 = 16.
	/// </summary>
	private void UpdateCurrentPuzzleCount(int nCurrentPuzzleCount)
	{
		GameObject objPuzzleIconDialog = GameObject.Find("PuzzleIconPuzzleDialog");
		
		if(objPuzzleIconDialog == null)
		{
			return;
		}
		
		int nPuzzleCount = 0;
		
		if(bIsEnableCostume == false)
		{
			nPuzzleCount = nPuzzleCount_EnableCostume - nCurrentPuzzleCount;	
		}
		else if(bIsUnLockNextTheme == false)
		{
			nPuzzleCount = nPuzzleCount_UnLockNextTheme - nCurrentPuzzleCount;	
		}
		else
		{
			nPuzzleCount = nPuzzleCount_Total - nCurrentPuzzleCount;			
		}
		
		UILabel lbIconDialog = objPuzzleIconDialog.GetComponent("UILabel") as UILabel;
		
		if(lbIconDialog != null)
		{
			lbIconDialog.text = nPuzzleCount.ToString();
			lbIconDialog.MakePixelPerfect();
		}				
	}
	
	/// <summary>
	/// The next reward is chosen in the same order as the label: costume, then next theme, then
	/// mystery.
	/// </summary>
	private void UpdateNextPresentIcon()
	{
		string strSpriteName = "None";
		
		if(bIsEnableCostume == false)
		{
			strSpriteName = "ProgressBar_IconCostume";
		}
		else if(bIsUnLockNextTheme == false)
		{
			int nNextThemeLevel = nCurrentThemeLevel + 1;
			
			while(nNextThemeLevel >= 5)
			{
				nNextThemeLevel -= 4;
			}
			
			strSpriteName = "ProgressBar_IconT" + nNextThemeLevel.ToString();
		}
		else
		{
			strSpriteName = "ProgressBar_Mystery";
		}
		
		SetPanelObjectSprite("Image_IconNextPresentSprite", strSpriteName);

	}

	private void RefreshProgressBar()
	{
		GameObject objPuzzleProgressBar = GameObject.Find("Image_PuzzleProgressBar");
		if(objPuzzleProgressBar == null)
		{
			return;
		}

		if(fProgressRate > 1.0f)
		{
			fProgressRate = 1.0f;
		}

		Vector3 vScale = new Vector3(fProgressRate, 1.0f, 1.0f);

		objPuzzleProgressBar.transform.localScale = vScale;
	}
	
	private void RefreshIconEnableCostume()
	{
		if(bIsEnableCostume == true)
		{
			SetPanelObjectSprite("PuzzleIconCostumeSprite", "ProgressBar_IconCostume_on");
		}
		else
		{
			SetPanelObjectSprite("PuzzleIconCostumeSprite", "ProgressBar_IconCostume");			
		}
	}
	
	/// <summary>
	/// Folds themes 5 to 8 onto 1 to 4. A folded value of 4 hides the unlock icon. Otherwise the
	/// icon is for folded + 1, so theme 7 gives 3 and shows "ProgressBar_IconT4", with "_on" added
	/// once unlocked.
	/// </summary>
	private void RefreshIconUnLockNextTheme()
	{
		int nTheme = nCurrentThemeLevel;		
		if(nTheme >= 5)
		{
			nTheme -= 4;
		}

		//unlock next theme icon을 각 테마에 맞게 바꿔줌.
		if(nTheme > 3)
		{
			SetPanelObjectScale("ImageButton_IconUnlockNextThemeAnchor", 0.0001f);
		}
		else
		{
			SetPanelObjectScale("ImageButton_IconUnlockNextThemeAnchor", 1.0f);
		}

		int nNextTheme = nTheme + 1;
		string strName = "ProgressBar_IconT" + nNextTheme.ToString();
		if(bIsUnLockNextTheme == true)
		{
			strName += "_on";
		}

		SetPanelObjectSprite("PuzzleIconUnlockNextThemeSprite", strName);
	}
	
	private void RefreshIconMystery()
	{
		if(bIsClearPerfect == true)
		{
			SetPanelObjectSprite("PuzzleIconMysterySprite", "ProgressBar_Mystery_on");
		}
		else
		{		
			SetPanelObjectSprite("PuzzleIconMysterySprite", "ProgressBar_Mystery");
		}
	}
}
