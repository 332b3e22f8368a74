using UnityEngine;
using System.Collections;

/// <summary>
/// The stage door board of the main menu ("Stages"): doors "T{tt}S{ll}", story doors "TB{tt}S{ll}"
/// (21-24); layer 1 holds stages 1-10, 21, 22, layer 2 the rest. The parts "*_lock", "*_light",
/// "*_clear", "Puzzle1-3" and "Highlight" show the save and the focus; a click or A/Start on an
/// unlocked door starts its stage.
/// </summary>
public class StageSelectNew : MonoBehaviour
{
	private GameObject[,]	m_objDoor		= new GameObject[5, 25];	// [theme 1..4, level 1..24]
	private Vector3[,]		m_vDoorScale	= new Vector3[5, 25];
	private int				m_nTheme		= 0;		// theme on view, 0 for none
	private int				m_nLayer		= 0;		// layer on view, 0 for none
	private int				m_nFocusLevel	= 0;
	private bool			m_bJustShown	= false;	// skips the input of the frame the board appears
	private bool			m_bStarting		= false;
	private ControlUIPanel	cUIPanel;

	void Awake()
	{
		CollectDoors(transform);
		RefreshLayer(true);
	}

	private void CollectDoors(Transform transParent)
	{
		foreach (Transform child in transParent) {
			int nTheme, nLevel;
			if (ParseDoorName(child.name, out nTheme, out nLevel) && nTheme >= 1 && nTheme <= 4 && nLevel >= 1 && nLevel <= 24) {
				m_objDoor[nTheme, nLevel] = child.gameObject;
				m_vDoorScale[nTheme, nLevel] = child.localScale;
			} else {
				CollectDoors(child);
			}
		}
	}

	// "T02S05" is theme 2 stage 5, "TB02S21" theme 2 story stage 21.
	private static bool ParseDoorName(string strName, out int nTheme, out int nLevel)
	{
		nTheme = 0;
		nLevel = 0;
		int nStart = strName.StartsWith("TB") ? 2 : 1;
		return strName.StartsWith("T") && strName.Length == nStart + 5 && strName[nStart + 2] == 'S'
			&& int.TryParse(strName.Substring(nStart, 2), out nTheme) && int.TryParse(strName.Substring(nStart + 3, 2), out nLevel);
	}

	private static int LayerOf(int nLevel)
	{
		return (nLevel <= 10 || nLevel == 21 || nLevel == 22) ? 1 : 2;
	}

	/// <summary>
	/// Shows the doors of theme/layer, read from the save, popping them up to their size.
	/// </summary>
	public void PopuiSelectStage(int nTheme, int nLayer)
	{
		m_nTheme = nTheme;
		m_nLayer = nLayer;
		m_bJustShown = true;
		GameContext gc = GameContext.GetInstance;
		m_nFocusLevel = (gc.ThemeLevel == nTheme && LayerOf(gc.stageLevel) == nLayer) ? gc.stageLevel : (nLayer == 1 ? 1 : 11);
		RefreshLayer();
		for (int nLevel = 1; nLevel <= 24; nLevel++) {
			GameObject objDoor = GetDoor(nTheme, nLevel);
			if (objDoor != null && LayerOf(nLevel) == nLayer) {
				objDoor.transform.localScale = Vector3.zero;
				iTween.ScaleTo(objDoor, iTween.Hash("scale", m_vDoorScale[nTheme, nLevel], "time", 0.3f, "easetype", iTween.EaseType.easeOutBounce));
			}
		}
	}

	/// <summary>
	/// Hides the doors of that layer; the board is off when it was the layer on view.
	/// </summary>
	public void DropDownSelectStage(int nLayer)
	{
		for (int nTheme = 1; nTheme <= 4; nTheme++) {
			for (int nLevel = 1; nLevel <= 24; nLevel++) {
				if (m_objDoor[nTheme, nLevel] != null && LayerOf(nLevel) == nLayer) {
					m_objDoor[nTheme, nLevel].SetActive(false);
				}
			}
		}
		if (nLayer == m_nLayer) {
			m_nLayer = 0;
		}
	}

	/// <summary>
	/// Only the doors of the layer on view stay active, each with its state read from the save.
	/// bHideAll takes the board off first (Back leaves stage select).
	/// </summary>
	public void RefreshLayer(bool bHideAll = false)
	{
		if (bHideAll) {
			m_nLayer = 0;
		}
		for (int nTheme = 1; nTheme <= 4; nTheme++) {
			for (int nLevel = 1; nLevel <= 24; nLevel++) {
				GameObject objDoor = m_objDoor[nTheme, nLevel];
				if (objDoor == null) {
					continue;
				}
				bool bShow = nTheme == m_nTheme && LayerOf(nLevel) == m_nLayer;
				objDoor.SetActive(bShow);
				if (bShow) {
					UpdateDoor(nTheme, nLevel);
				}
			}
		}
	}

	/// <summary>
	/// Called once GameContext.LayerLevel holds the new layer; the focus goes to its first door.
	/// </summary>
	public void OnLayerChanged()
	{
		m_nLayer = GameContext.GetInstance.LayerLevel;
		m_nFocusLevel = m_nLayer == 1 ? 1 : 11;
		RefreshLayer();
	}

	/// <summary>
	/// After the save is reset: the board is cleared, and the doors read the reset save when shown.
	/// </summary>
	public void ResetSelectStagePanel()
	{
		m_nTheme = 0;
		m_nFocusLevel = 0;
		m_bStarting = false;
		RefreshLayer(true);
	}

	private GameObject GetDoor(int nTheme, int nLevel)
	{
		if (nTheme < 1 || nTheme > 4 || nLevel < 1 || nLevel > 24) {
			return null;
		}
		return m_objDoor[nTheme, nLevel];
	}

	private void UpdateDoor(int nTheme, int nLevel)
	{
		SaveDataManager sdm = SaveDataManager.GetInstance;
		bool bLocked = sdm.GetLockedStage(nTheme, nLevel);
		int nPuzzle = sdm.GetGoldenPuzzle(nTheme, nLevel);
		bool bCleared = !bLocked && nPuzzle > 0;

		Transform transDoor = m_objDoor[nTheme, nLevel].transform;
		ShowParts(transDoor, "_lock", !bCleared);
		ShowParts(transDoor, "_light", !bLocked);
		ShowParts(transDoor, "_clear", bCleared);
		for (int i = 1; i <= 3; i++) {
			ShowParts(transDoor, "Puzzle" + i, i <= nPuzzle);
		}
		ShowParts(transDoor, "Highlight", nLevel == m_nFocusLevel);
	}

	private static void ShowParts(Transform transParent, string strNameEnd, bool bShow)
	{
		foreach (Transform child in transParent) {
			if (child.name.EndsWith(strNameEnd) && child.renderer != null) {
				child.renderer.enabled = bShow;
			}
			ShowParts(child, strNameEnd, bShow);
		}
	}

	private void SetFocus(int nLevel)
	{
		if (nLevel == m_nFocusLevel) {
			return;
		}
		GameContext.GetInstance.Audio.PlaySound("snd_UI_btnHover");
		GameObject objOld = GetDoor(m_nTheme, m_nFocusLevel);
		if (objOld != null) {
			ShowParts(objOld.transform, "Highlight", false);
		}
		m_nFocusLevel = nLevel;
		ShowParts(m_objDoor[m_nTheme, nLevel].transform, "Highlight", true);
	}

	// The next door of the layer on view in level order (1..10, 21, 22 / 11..20, 23, 24).
	private int StepFocus(int nDir)
	{
		for (int nLevel = m_nFocusLevel + nDir; nLevel >= 1 && nLevel <= 24; nLevel += nDir) {
			if (LayerOf(nLevel) == m_nLayer && m_objDoor[m_nTheme, nLevel] != null) {
				return nLevel;
			}
		}
		return m_nFocusLevel;
	}

	void Update()
	{
		bool bSkip = m_bJustShown;
		m_bJustShown = false;
		GameContext gc = GameContext.GetInstance;
		if (bSkip || m_nLayer == 0 || m_nTheme == 0 || m_bStarting || gc.IsUnderWorld || !gc.UIButtonController.ButtonEnabled) {
			return;
		}
		if (cUIPanel == null) {
			cUIPanel = GameObject.Find("ControlUIPanels").GetComponent<ControlUIPanel>();
		}
		if (cUIPanel.GetSceneState() != ControlUIPanel.SceneState.STAGES) {
			return;
		}

		// mouse: hover focuses a door of the board, a click picks it.
		int nTheme = 0, nLevel = 0;
		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000f, 1 << LayerMask.NameToLayer("touchObject"))
			&& ParseDoorName(hit.transform.name, out nTheme, out nLevel) && GetDoor(nTheme, nLevel) == hit.transform.gameObject && nTheme == m_nTheme) {
			SetFocus(nLevel);
			if (Input.GetMouseButtonUp(0)) {
				SelectStage(nLevel);
				return;
			}
		}

		XBoxController pad = XBoxController.GetInstance;
		if (pad.IsKeyUp_DPadLeft() || pad.IsLeftStickTilted("L")) {
			SetFocus(StepFocus(-1));
		}
		if (pad.IsKeyUp_DPadRight() || pad.IsLeftStickTilted("R")) {
			SetFocus(StepFocus(1));
		}
		if ((pad.IsKeyUp_A() || pad.IsKeyUp_Start()) && GetDoor(m_nTheme, m_nFocusLevel) != null) {
			SelectStage(m_nFocusLevel);
		}
	}

	private void SelectStage(int nLevel)
	{
		GameContext gc = GameContext.GetInstance;
		if (SaveDataManager.GetInstance.GetLockedStage(m_nTheme, nLevel)) {
			gc.Audio.PlaySound("snd_Anne_bumpWall");
			return;
		}
		m_bStarting = true;
		gc.ThemeLevel = m_nTheme;
		gc.stageLevel = nLevel;
		gc.UIButtonController.SetButtonEnabled(false, false);

		GameObject objHero = GameObject.Find("hero_dark");
		if (objHero != null) {
			objHero.GetComponent<HeroInMainMenu>().SetAnnePosition(m_nTheme, nLevel);
		}
		StartCoroutine(SelectLevelProcess());
	}

	// Door sound, the screen and the music fade out together, then "themeNN" and "GamePlay" on top.
	IEnumerator SelectLevelProcess()
	{
		GameContext gc = GameContext.GetInstance;
		gc.Audio.PlaySound("snd_Door_open");
		gc.IsBackFromInGame = true;

		yield return new WaitForSeconds(0.5f);
		gc.Audio.OffBGM(1f);
		FullScreenFadeAnimation fadeAnimator = GameObject.Find("TitlePanel").GetComponent<FullScreenFadeAnimation>();
		fadeAnimator.SetScreenOverlayColor(new Color(0f, 0f, 0f, 0f));
		fadeAnimator.StartFade(new Color(0f, 0f, 0f, 1f), 1f);
		while (!fadeAnimator.IsFadeComplete) {
			yield return 0;
		}

		Application.LoadLevelAsync("theme" + gc.ThemeLevel.ToString("00"));
		Application.LoadLevelAdditiveAsync("GamePlay");
	}
}
