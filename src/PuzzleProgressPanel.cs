/*
 * Runs the main-menu scoreboard that shows puzzle progress for one theme. It adds the saved puzzle
 * counts of the theme and its partner theme four apart, caps the sum at a total, and compares it
 * with three milestones: costume, next-theme unlock and perfect. Awake sets the slide start 100
 * units below the target for the current screen-ratio step, shrinks the panel, caches child
 * objects by name and loads theme 1. MoveIn snaps to that start and tweens to the target; MoveOut
 * tweens back. The refresh helpers find NGUI objects by scene-wide name on each call and do
 * nothing when a name is not found.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
// PuzzleProgressPanel

public class PuzzleProgressPanel : MonoBehaviour
{
	/// <summary>
	/// Puzzles gathered in the theme and its partner theme, capped at nPuzzleCount_Total.
	/// </summary>
	private int nPuzzleCount_Current;
	private int nPuzzleCount_Total;
	private int nPuzzleCount_EnableCostume;
	private int nPuzzleCount_UnLockNextTheme;
	/// <summary>
	/// Theme passed to InitializePuzzleDatas; themes 5 and up are paired with the theme four lower.
	/// </summary>
	private int nCurrentThemeLevel;
	/// <summary>
	/// The three milestone flags are checked in the order costume, next theme, perfect; the first
	/// false one decides the target count and the next-present icon.
	/// </summary>
	private bool bIsEnableCostume;
	private bool bIsUnLockNextTheme;
	private bool bIsClearPerfect;

	private UIAnimation ani_MovePanelToShow;

	/// <summary>
	/// X scale of the progress bar; RefreshProgressBar limits it to 1.
	/// </summary>
	private float fProgressRate = 0.1f;

	// Panel 는 각 해상도 비율에 따른 점수판 Panel 배치 위치를 지정합니다.
	private Vector3[] pos_PuzzleProgressPanel = new Vector3[]{
		new Vector3(-224.25f, -130.7f, 0.0f),		// SetRatio_NXT = 0
		new Vector3(-195f, -130.7f, 0.0f),			// SetRatio_16by10 = 1
		new Vector3(-180f, -130.7f, 0.0f), 			// SetRatio_4by3 = 2
	};

	// 이미지
	private GameObject m_objIconPuzzle;
	/// <summary>
	/// GameObject.Find returns only active objects, so these must be active when Awake runs, or the
	/// SetActive calls in RefreshProgressPanel hit null.
	/// </summary>
	private GameObject m_objTextPuzzle;
	private GameObject m_objIconArrow;
	private GameObject m_objIconNextPresent;
	private GameObject m_objTextPerfect;

	// Use this for initialization //////////////////////////////////////////////
	// Awake is called when the script instance is being loaded.
	void Awake()
	{
		// Found by name across the scene, not taken from this component's own object.
		GameObject objPanel = GameObject.Find("PuzzleProgressPanel");
		if(objPanel != null)
		{
			// 원래자리
			ani_MovePanelToShow = objPanel.GetComponent<UIAnimation>();
			// m_nCurrScreenRatioStep indexes a three-entry table, so it must be 0-2. The start
			// spot is the target moved down 100 units.
			ani_MovePanelToShow.originalPos = new Vector3(
				pos_PuzzleProgressPanel[GameContext.m_nCurrScreenRatioStep].x, 
				pos_PuzzleProgressPanel[GameContext.m_nCurrScreenRatioStep].y - 100f, 
				pos_PuzzleProgressPanel[GameContext.m_nCurrScreenRatioStep].z);

			// 나오기 전 시작 위치
			objPanel.transform.localPosition = ani_MovePanelToShow.originalPos;
			// The panel begins at 0.3 scale in X and Y.
			objPanel.transform.localScale = new Vector3(0.3f, 0.3f, 1.0f);
		}

		m_objIconPuzzle = GameObject.Find("Image_IconPuzzle");
		m_objTextPuzzle = GameObject.Find("PuzzleIconPuzzleDialog");
		m_objIconArrow = GameObject.Find("Image_IconArrow");
		m_objIconNextPresent = GameObject.Find("Image_IconNextPresent");
		m_objTextPerfect = GameObject.Find("Image_TextPerfect");

		// Theme 1 is the default until UpdatePuzzleDatas(int) is called with another theme.
		InitializePuzzleDatas(1);
		UpdatePuzzleDatas();
	}

	// External APIs ////////////////////////////////////////////////////////////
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

	//========================================
	// 퍼즐 획득 연출 : 아이템 날아가는 이펙트 등등 수식어
	//========================================
	private void ShowEffectGetPresent(int nNextPuzzleCount)
	{
		// Spawns effect 2 for the first milestone that is not yet flagged but is reached by
		// nNextPuzzleCount. With no flags set and a count of 60, only the costume effect plays,
		// even though 60 also reaches the unlock milestone.
		GameObject objFXFactory = GameObject.Find("FXFactory");
		if( objFXFactory == null) return;
		FXFactory fxFactory = objFXFactory.GetComponent<FXFactory>();
		if( fxFactory == null) return;

		// 코스튬 획득 연출
		if(bIsEnableCostume == false && nNextPuzzleCount >= nPuzzleCount_EnableCostume)
		{
			// Each milestone has its own fixed world X (-165, -140, -110), and each effect is
			// enlarged eightfold.
			Vector3 vecFXPositon = new Vector3(-165.0f, -40.0f, 40.0f);
			GameObject objEffect = Instantiate(fxFactory.MainMenuUIEffects[2], vecFXPositon, Quaternion.identity) as GameObject;
			if(objEffect != null)
			{
				objEffect.transform.localScale *= 8.0f;
			}
		}
		// 다음 테마 오픈 연출
		else if(bIsUnLockNextTheme == false && nNextPuzzleCount >= nPuzzleCount_UnLockNextTheme)
		{
			Vector3 vecFXPositon = new Vector3(-140.0f, -40.0f, 40.0f);
			GameObject objEffect = Instantiate(fxFactory.MainMenuUIEffects[2], vecFXPositon, Quaternion.identity) as GameObject;
			if(objEffect != null)
			{
				objEffect.transform.localScale *= 8.0f;
			}
		}
		// Perfect 획득 연출
		else if(bIsClearPerfect == false && nNextPuzzleCount >= nPuzzleCount_Total)
		{
			Vector3 vecFXPositon = new Vector3(-110.0f, -40.0f, 40.0f);
			GameObject objEffect = Instantiate(fxFactory.MainMenuUIEffects[2], vecFXPositon, Quaternion.identity) as GameObject;
			if(objEffect != null)
			{
				objEffect.transform.localScale *= 8.0f;
			}
		}
	}

	//========================================
	// 특정 Panel Object 의 좌표를 리턴합니다.
	//========================================
	Vector3 GetPanelObjectPosition(string strPanelObjectName)
	{
		Vector3 vec = Vector3.zero;

		// Only direct children of this transform are searched; when none matches, Vector3.zero is
		// returned.
		Transform tfFindChild = transform.FindChild(strPanelObjectName);
		if(tfFindChild == null) return vec;

		return tfFindChild.position;
	}

	//========================================
	// 점수판 Puzzle 현황 갱신
	//========================================
	public void UpdatePuzzleDatas(int nTheme)
	{
		// Reloads the counts for nTheme, then refreshes.
		InitializePuzzleDatas(nTheme);
		UpdatePuzzleDatas();
	}
	public void UpdatePuzzleDatas()
	{
	}

	public void MoveIn()		// 점수판을 다시 가운데로 가져옵니다.
	{
		// The start spot is computed again, so a ratio step changed since Awake is applied. The
		// tween runs 1 s with easeOutExpo, no delay and no completion callback.
		ani_MovePanelToShow.originalPos = new Vector3(
			pos_PuzzleProgressPanel[GameContext.m_nCurrScreenRatioStep].x, 
			pos_PuzzleProgressPanel[GameContext.m_nCurrScreenRatioStep].y - 100f, 
			pos_PuzzleProgressPanel[GameContext.m_nCurrScreenRatioStep].z);
		this.gameObject.transform.localPosition = ani_MovePanelToShow.originalPos;
		ani_MovePanelToShow.MoveUI(pos_PuzzleProgressPanel[GameContext.m_nCurrScreenRatioStep], 1.0f, iTween.EaseType.easeOutExpo, 0f, string.Empty);
		UpdatePuzzleDatas();
	}

	public void MoveOut()
	{
		// Slides back over 0.5 s to originalPos, the start spot set by MoveIn or Awake.
		ani_MovePanelToShow.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
	}

	// Internal func ////////////////////////////////////////////////////////////
	//========================================
	// 초기 세팅
	//========================================
	private void InitializePuzzleDatas(int nTheme)
	{
		SaveDataManager saveDataManager = SaveDataManager.GetInstance;

		nCurrentThemeLevel = nTheme;
		// Theme 2 adds theme 6; theme 7 adds theme 3.
		nPuzzleCount_Current = saveDataManager.GetPuzzlesInTheme(nCurrentThemeLevel);
		if(nCurrentThemeLevel < 5)
			nPuzzleCount_Current += saveDataManager.GetPuzzlesInTheme(nCurrentThemeLevel + 4);
		else
			nPuzzleCount_Current += saveDataManager.GetPuzzlesInTheme(nCurrentThemeLevel - 4);

		// The cap is applied after summing: 60 + 55 = 115 becomes 108. The milestones are fixed at
		// 24 and 58.
		nPuzzleCount_Total = 108;
		if(nPuzzleCount_Current > nPuzzleCount_Total)
		{
			nPuzzleCount_Current = nPuzzleCount_Total;
		}
		nPuzzleCount_EnableCostume = 24;
		nPuzzleCount_UnLockNextTheme = 58;
	}

	void OnEnable()
	{
		UpdatePuzzleDatas();
	}

	void Update()
	{

	}

	//==============================================================
	//
	// NGUI 패널 갱신 함수
	//
	//==============================================================
	private void RefreshPanelUI()
	{
		RefreshProgressPanel(bIsClearPerfect);
		RefreshProgressBar();
		RefreshIconEnableCostume();
		RefreshIconUnLockNextTheme();
		RefreshIconMystery();

		// 최초 font가 제대로 출력되지 않는 문제를 해결하기 위해서 콜한다.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 1.0f, "time", 0.3f, "onupdate", "SetSpriteAlpha"));
	}

	//========================================
	// 하위 Sprite 의 alpha 값을 지정합니다.
	//========================================
	public void SetSpriteAlpha( object value) {
		// `value` must be a boxed float, or the cast throws. GetComponentsInChildren skips
		// inactive children, so hidden sprites keep their old alpha.
		UISprite[] spriteList = GetComponentsInChildren<UISprite>();
		foreach( UISprite sprite in spriteList) {
			sprite.alpha = (float)value;
		}
	}

	//========================================
	// 점수판 상단 행동력, PERFECT, 퍼즐 획득까지 안내문 보여줄지 결정
	//========================================
	private void RefreshProgressPanel(bool bIsPerfect)
	{
		// Perfect shows only the perfect text; otherwise the four progress objects show and it
		// hides. Each object is also put at its parent's origin.
		if (bIsPerfect == true)
		{
			m_objIconPuzzle.SetActive(false);
			m_objIconPuzzle.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			m_objTextPuzzle.SetActive(false);
			m_objTextPuzzle.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			m_objIconArrow.SetActive(false);
			m_objIconArrow.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			m_objIconNextPresent.SetActive(false);
			m_objIconNextPresent.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			
			m_objTextPerfect.SetActive(true);
			m_objTextPerfect.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		} else {
			m_objTextPerfect.SetActive(false);
			m_objTextPerfect.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			
			m_objIconPuzzle.SetActive(true);
			m_objIconPuzzle.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			m_objTextPuzzle.SetActive(true);
			m_objTextPuzzle.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			m_objIconArrow.SetActive(true);
			m_objIconArrow.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			m_objIconNextPresent.SetActive(true);
			m_objIconNextPresent.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			
			// 퍼즐 개수 표시 Update
			UpdateCurrentPuzzleCount(nPuzzleCount_Current);
			// 다음 선물 아이템 아이콘 Update
			UpdateNextPresentIcon();
		}
	}

	//========================================
	// 패널상의 특정 Object 의 Sprite 를 교체합니다.
	//========================================
	void SetPanelObjectSprite(string strObjectName, string strSpriteName, bool bIsShow = true)
	{
		// Found by scene-wide name; MakePixelPerfect then resizes the sprite to the new image's
		// native size.
		GameObject objPanelObject = GameObject.Find(strObjectName);
		if(objPanelObject != null)
		{
			UISprite uiSprite = objPanelObject.GetComponent<UISprite> ();
			if(uiSprite != null)
			{
				uiSprite.spriteName = strSpriteName;
				uiSprite.MakePixelPerfect();
			}
		}
	}

	//========================================
	// 패널상의 특정 Object 의 Scale 를 조정합니다.
	//========================================
	void SetPanelObjectScale(string strObjectName, float fScale)
	{
		GameObject objPanelObject = GameObject.Find(strObjectName);
		if(objPanelObject != null)
		{
			// Scales all three axes alike.
			objPanelObject.transform.localScale = new Vector3(fScale, fScale, fScale);
		}
	}

	//========================================
	// 퍼즐 개수 표시 Update
	//========================================
	private void UpdateCurrentPuzzleCount(int nCurrentPuzzleCount)
	{
		GameObject objLabel = GameObject.Find("PuzzleIconPuzzleDialog");
		if(objLabel == null) return;
		
		int nTempPuzzleCount = 0;
		// Shows how many puzzles remain to the first unflagged milestone: 20 gathered before the
		// costume gives 24 - 20 = 4, and after the costume 58 - 20 = 38. A count past the
		// milestone while its flag is false gives a negative number, e.g. 30 gives -6.
		if(bIsEnableCostume == false) nTempPuzzleCount = nPuzzleCount_EnableCostume - nCurrentPuzzleCount;
		else if(bIsUnLockNextTheme == false) nTempPuzzleCount = nPuzzleCount_UnLockNextTheme - nCurrentPuzzleCount;
		else nTempPuzzleCount = nPuzzleCount_Total - nCurrentPuzzleCount;
		
		UILabel NGUILabel = objLabel.GetComponent<UILabel>();
		if(NGUILabel != null)
		{
			NGUILabel.text = nTempPuzzleCount.ToString();
			NGUILabel.MakePixelPerfect();
		}
	}

	//========================================
	// 다음 선물 아이템 아이콘 Update
	//========================================
	private void UpdateNextPresentIcon()
	{
		string strIconSprite = "None";
		if(bIsEnableCostume == false)
		{
			strIconSprite = "ProgressBar_IconCostume";
		}
		else if(bIsUnLockNextTheme == false)
		{
			// The next theme wraps into 1-4: theme 4 gives 5, then 1; theme 8 gives 9, then 5,
			// then 1, so the sprite is "ProgressBar_IconT1".
			int nNextThemeLevel = nCurrentThemeLevel+1;
			while(nNextThemeLevel >= 5)
				nNextThemeLevel -= 4;

			strIconSprite = "ProgressBar_IconT"+nNextThemeLevel.ToString();
		}
		else
		{
			strIconSprite = "ProgressBar_Mystery";
		}

		// 아이콘 적용
		SetPanelObjectSprite("Image_IconNextPresentSprite", strIconSprite);
	}

	//========================================
	// 프로그레스바 상황 갱신
	//========================================
	private void RefreshProgressBar()
	{
		GameObject fgProgressBar = GameObject.Find("Image_PuzzleProgressBar");
		if(fgProgressBar == null) return;

		// Only the upper bound is enforced.
		if (fProgressRate > 1.0f) fProgressRate = 1.0f;
		
		Vector3 vec = new Vector3(fProgressRate, 1.0f, 1.0f);
		fgProgressBar.transform.localScale = vec;
	}

	//========================================
	// 쌓인 퍼즐이 코스튬 아이콘 조각이상 되어서, 코스튬을 먹는게 가능한지를 보여줌
	//========================================
	private void RefreshIconEnableCostume()
	{
		//--------------------------------------------------
		// [퍼즐점수판] 코스튬 아이콘 Sprite 지정
		//--------------------------------------------------
		if(bIsEnableCostume == true)
		{
			// The "_on" sprite marks the costume milestone as reached.
			SetPanelObjectSprite("PuzzleIconCostumeSprite", "ProgressBar_IconCostume_on");
		}
		else
		{
			SetPanelObjectSprite("PuzzleIconCostumeSprite", "ProgressBar_IconCostume");
		}
	}

	//========================================
	// 다음 테마가 오픈되었는지 아닌지 보여줌
	//========================================
	private void RefreshIconUnLockNextTheme()
	{
		// A single subtraction maps themes 5-8 to 1-4. Themes 4 and 8 shrink the unlock icon to
		// 0.0001 scale instead of deactivating it.
		int nTempThemeLevel = nCurrentThemeLevel;
		if(nTempThemeLevel >= 5)
			nTempThemeLevel -= 4;

		// 다음 테마가 4테마이면 아이템 다음선물 아이콘 표기 안함
		if(nTempThemeLevel > 3)
			SetPanelObjectScale("ImageButton_IconUnlockNextThemeAnchor", 0.0001f);
		else
			SetPanelObjectScale("ImageButton_IconUnlockNextThemeAnchor", 1.0f);

		//--------------------------------------------------
		// [퍼즐점수판] 현재 테마 아이콘 Sprite 지정
		//--------------------------------------------------
		int nNextThemeLevel = nTempThemeLevel+1;
		// Theme 6 maps to 2, giving "ProgressBar_IconT3", or "ProgressBar_IconT3_on" once
		// unlocked. Theme 4 builds "ProgressBar_IconT5" on the shrunken icon.
		string strIconSprite = "ProgressBar_IconT"+nNextThemeLevel.ToString();
		if(bIsUnLockNextTheme == true)
		{
			strIconSprite += "_on";
		}
		SetPanelObjectSprite("PuzzleIconUnlockNextThemeSprite", strIconSprite);
	}

	//========================================
	// 다 모았는지 보여줌
	//========================================
	private void RefreshIconMystery()
	{
		//--------------------------------------------------
		// [퍼즐점수판] Perfect 아이콘 Sprite 지정
		//--------------------------------------------------
		if(bIsClearPerfect == true)
		{
			// The "_on" sprite marks the perfect milestone as reached.
			SetPanelObjectSprite("PuzzleIconMysterySprite", "ProgressBar_Mystery_on");
		}
		else
		{
			SetPanelObjectSprite("PuzzleIconMysterySprite", "ProgressBar_Mystery");
		}
	}
}
