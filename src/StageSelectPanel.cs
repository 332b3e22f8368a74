/*
 * Drives the stage-select screen's switching between two stage layers and the buttons around it.
 * StageSelectPanel finds its arrows, bottom markers and gamepad hints by name on first enable,
 * then animates them in and out. While ControlUIPanel reports STAGES, it maps LB and RB to layer
 * changes. Each layer change updates GameContext.LayerLevel, makes StageSelectNew load that
 * layer's stages and notifies ControlUIPanel. SelectThemeButton and GoUnderWorldButton are plain
 * helper classes that each wrap one scene button found by name, slide it between a shown and a
 * stored original position, and toggle its gamepad hint icon.
 */
using UnityEngine;

public class StageSelectPanel : MonoBehaviour
{
	private UIAnimation ani_NextLayer;
	private UIAnimation ani_PrevLayer;
	private UIAnimation ani_BotNextLayer;
	private UIAnimation ani_BotPrevLayer;

	private StageSelectNew stageSelectNew;
	private ControlUIPanel cUIPanel;

	private UISprite spr_BotNextLayer;
	private UISprite spr_BotPrevLayer;
	private UIImageButton imgBtn_BotNextLayer;
	private UIImageButton imgBtn_BotPrevLayer;
	/// <summary>
	/// Shown local positions: the two arrows mirror each other on x (-70 and 70), and the bottom
	/// markers sit at ±20 just above centre.
	/// </summary>
	private Vector3 pos_NextLayer = new Vector3(-70f, 0, 50f);
	private Vector3 pos_PrevLayer = new Vector3(70, 0, 50f);
	private Vector3 pos_BotNextLayer = new Vector3(20, 21f, 50f);
	private Vector3 pos_BotPrevLayer = new Vector3(-20, 21f, 50f);

    private GameObject m_objXBoxHelpPanel;
    private GameObject m_objXBoxLB;
    private GameObject m_objXBoxRB;

	readonly int firstThemeLevel = 1;
	readonly int lastThemeLevel = 4;

	/// <summary>
	/// Runs on every enable, but the null check inside Initialization means the scene lookups
	/// happen only once.
	/// </summary>
	private void OnEnable()
	{
		Initialization();
	}

    void Update()
    {
		// Input and hint visibility are handled only in the STAGES state. Hints are re-evaluated
		// every frame, so plugging in or removing a pad takes effect while the screen is open.
		if(cUIPanel.GetSceneState() == ControlUIPanel.SceneState.STAGES)
		{
			if(XBoxController.GetInstance.IsKeyUp_LB())
				ClickPrevLayer();
			if(XBoxController.GetInstance.IsKeyUp_RB())
				ClickNextLayer();

			ShowXBoxHelpObject(m_objXBoxHelpPanel);
			ShowXBoxHelpObject(m_objXBoxLB);
			ShowXBoxHelpObject(m_objXBoxRB);
		}
    }

	/// <summary>
	/// Shows the object exactly when GameContext reports a connected gamepad and ignores a null
	/// object; the other methods call SetActive on these objects directly.
	/// </summary>
	private void ShowXBoxHelpObject(GameObject objHelp)
	{
        if (objHelp != null)
        {
            objHelp.SetActive(GameContext.GetInstance.IsGamePadConnected);
        }
	}
	#region UI_Animation
	/// <summary>
	/// Only the arrow leading away from the current layer slides in: the next arrow on layer 1 and
	/// the previous arrow on layer 2. Any other LayerLevel shows neither arrow. Both bottom markers
	/// always slide in over 0.5 s.
	/// </summary>
	public void MoveIn()
	{
		GameContext context = GameContext.GetInstance;
		if (context.LayerLevel == 1)
		{
			ani_NextLayer.MoveUI(pos_NextLayer, 0.5f, iTween.EaseType.easeOutExpo, 0, string.Empty);
		}
		else if (context.LayerLevel == 2)
		{
			ani_PrevLayer.MoveUI(pos_PrevLayer, 0.5f, iTween.EaseType.easeOutExpo, 0, string.Empty);
		}
		ani_BotNextLayer.MoveUI(pos_BotNextLayer, 0.5f, iTween.EaseType.easeOutExpo, 0, string.Empty);
		ani_BotPrevLayer.MoveUI(pos_BotPrevLayer, 0.5f, iTween.EaseType.easeOutExpo, 0, string.Empty);

        ShowXBoxHelpObject(m_objXBoxHelpPanel);
        ShowXBoxHelpObject(m_objXBoxLB);
        ShowXBoxHelpObject(m_objXBoxRB);
	}

	/// <summary>
	/// Returns all four elements to their UIAnimation original positions and hides every hint
	/// regardless of pad state. The hint objects are used without a null check, so Initialization
	/// must have found them.
	/// </summary>
	public void MoveOut()
	{
		ani_NextLayer.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
		ani_PrevLayer.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
		ani_BotNextLayer.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
		ani_BotPrevLayer.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);

        m_objXBoxHelpPanel.SetActive(false);
        m_objXBoxLB.SetActive(false);
        m_objXBoxRB.SetActive(false);
	}

	/// <summary>
	/// The keys are fixed names: the arrows use their scene object names, but the markers use
	/// "BotNextLayer"/"BotPrevLayer". Arrows also bounce 5 units over 0.1 s in the direction they
	/// point. Unknown names do nothing.
	/// </summary>
	public void MoveInByName(string name)
	{
		switch (name)
		{
			case "NextLayer":
			ani_NextLayer.MoveUI(pos_NextLayer, 0.5f, iTween.EaseType.easeOutExpo, 0, string.Empty);
			ani_NextLayer.BounceUI(UIAnimation.Direction.RIGHT, 5f, 0.1f);
			break;

			case "PrevLayer":
			ani_PrevLayer.MoveUI(pos_PrevLayer, 0.5f, iTween.EaseType.easeOutExpo, 0, string.Empty);
			ani_PrevLayer.BounceUI(UIAnimation.Direction.LEFT, 5f, 0.1f);
			break;

			case "BotNextLayer":
			ani_BotNextLayer.MoveUI(pos_BotNextLayer, 0.5f, iTween.EaseType.easeOutExpo, 0, string.Empty);
			break;

			case "BotPrevLayer":
			ani_BotPrevLayer.MoveUI(pos_BotPrevLayer, 0.5f, iTween.EaseType.easeOutExpo, 0, string.Empty);
			break;
		}
	}

	/// <summary>
	/// Reaches the same end state as MoveOut, but hides the hints first and moves the elements
	/// through MoveOutByName.
	/// </summary>
	public void HidePanel()
	{
        m_objXBoxHelpPanel.SetActive(false);
        m_objXBoxLB.SetActive(false);
        m_objXBoxRB.SetActive(false);

		MoveOutByName("NextLayer");
		MoveOutByName("PrevLayer");
		MoveOutByName("BotNextLayer");
		MoveOutByName("BotPrevLayer");
	}

	public void MoveOutByName(string name)
	{
		switch (name)
		{
			case "NextLayer":
			ani_NextLayer.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
			break;

			case "PrevLayer":
			ani_PrevLayer.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
			break;

			case "BotNextLayer":
			ani_BotNextLayer.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
			break;

			case "BotPrevLayer":
			ani_BotPrevLayer.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
			break;
		}
	}

	#endregion

	#region State_Change
	/// <summary>
	/// With the default, the layer-1 marker is shown as selected.
	/// </summary>
	public void InitSelectedLayerImage(int layerNum = 1)
	{
		SelectedImageChange(layerNum);
	}

	/// <summary>
	/// Ignored while a notice is up, while buttons are disabled, when already on layer 2, or when
	/// ThemeLevel is 5 or more. Otherwise buttons are disabled, the current theme's layer-2 stages
	/// are loaded, and the arrows swap so only the previous arrow shows.
	/// </summary>
	private void ClickNextLayer()
	{
		GameContext context = GameContext.GetInstance;
		if (cUIPanel.GetSceneState() == ControlUIPanel.SceneState.NOTICE || !context.UIButtonController.ButtonEnabled)
		{
			return;
		}

		if (context.LayerLevel == 2)
		{
			return;
		}

		if (context.ThemeLevel >= 5)
		{
			return;
		}

		context.UIButtonController.SetButtonEnabled(false, false, 0.5f);

		stageSelectNew.PopuiSelectStage (context.ThemeLevel, 2);
		stageSelectNew.DropDownSelectStage (1);
		// Must be set before SetLayerChange, which is passed context.LayerLevel, and before
		// StageSelectNew.OnLayerChanged runs at the end.
		context.LayerLevel = 2;
		MoveInByName("PrevLayer");
		MoveOutByName("NextLayer");
		cUIPanel.SetLayerChange(context.ThemeLevel, context.LayerLevel);
		SelectedImageChange(2);
		context.Audio.PlaySound("snd_UI_levelSelect_AnneWalk");
		context.UIButtonController.SetButtonEnabled(true, false, 0.5f);
		stageSelectNew.OnLayerChanged();
	}

	/// <summary>
	/// Mirror of ClickNextLayer: moves from layer 2 back to layer 1, with the same guards and order
	/// of steps.
	/// </summary>
	private void ClickPrevLayer()
	{
		GameContext context = GameContext.GetInstance;
		if (cUIPanel.GetSceneState() == ControlUIPanel.SceneState.NOTICE || !context.UIButtonController.ButtonEnabled)
		{
			return;
		}

		if (context.LayerLevel == 1)
		{
			return;
		}

		if (context.ThemeLevel >= 5)
		{
			return;
		}

		context.UIButtonController.SetButtonEnabled(false, false, 0.5f);

		stageSelectNew.PopuiSelectStage (context.ThemeLevel, 1);
		stageSelectNew.DropDownSelectStage (2);
		context.LayerLevel = 1;
		MoveInByName("NextLayer");
		MoveOutByName("PrevLayer");
		cUIPanel.SetLayerChange(context.ThemeLevel, context.LayerLevel);
		SelectedImageChange(1);
		context.Audio.PlaySound("snd_UI_levelSelect_AnneWalk");
		context.UIButtonController.SetButtonEnabled(true, false, 0.5f);
		stageSelectNew.OnLayerChanged();
	}

	/// <summary>
	/// Layer 1 gives the previous-layer marker "marker_touch" and the next-layer marker "marker",
	/// and layer 2 swaps them. Both the sprite and the button's normalSprite are set so the
	/// button's idle image matches. Other values leave both unchanged.
	/// </summary>
	private void SelectedImageChange(int layer)
	{
		if (layer == 1)
		{
			spr_BotNextLayer.spriteName = "marker";
			spr_BotPrevLayer.spriteName = "marker_touch";
			imgBtn_BotNextLayer.normalSprite = "marker";
			imgBtn_BotPrevLayer.normalSprite = "marker_touch";
		}
		else if (layer == 2)
		{
			spr_BotNextLayer.spriteName = "marker_touch";
			spr_BotPrevLayer.spriteName = "marker";
			imgBtn_BotNextLayer.normalSprite = "marker_touch";
			imgBtn_BotPrevLayer.normalSprite = "marker";
		}
	}

	/// <summary>
	/// ani_NextLayer stands in for the whole batch: once it is set, no lookup runs again.
	/// GameObject.Find sees only active objects, so every named object must be active at the first
	/// enable.
	/// </summary>
	private void Initialization()
	{
		if (ani_NextLayer == null)
		{
			ani_NextLayer = GameObject.Find("NextLayer").GetComponent<UIAnimation>();
			ani_PrevLayer = GameObject.Find("PrevLayer").GetComponent<UIAnimation>();
			ani_BotNextLayer = GameObject.Find("BottomNextLayer").GetComponent<UIAnimation>();
			spr_BotNextLayer = ani_BotNextLayer.transform.GetComponentInChildren<UISprite>();
			imgBtn_BotNextLayer = ani_BotNextLayer.transform.GetComponent<UIImageButton>();
			ani_BotPrevLayer = GameObject.Find("BottomPrevLayer").GetComponent<UIAnimation>();
			spr_BotPrevLayer = ani_BotPrevLayer.transform.GetComponentInChildren<UISprite>();
			imgBtn_BotPrevLayer = ani_BotPrevLayer.transform.GetComponent<UIImageButton>();
			stageSelectNew = GameObject.Find("Stages").GetComponent<StageSelectNew>();

			// The panel must be a direct child of the object that carries ControlUIPanel.
			cUIPanel = transform.parent.GetComponent<ControlUIPanel>();

            m_objXBoxHelpPanel = transform.FindChild("XBox_HelpPanel").gameObject;
            m_objXBoxHelpPanel.SetActive(false);
            // The LB hint lives under the previous arrow and the RB hint under the next arrow,
            // matching the key mapping in Update.
            m_objXBoxLB = GameObject.Find("PrevLayer").transform.FindChild("XBox_LB").gameObject;
            m_objXBoxLB.SetActive(false);
            m_objXBoxRB = GameObject.Find("NextLayer").transform.FindChild("XBox_RB").gameObject;
            m_objXBoxRB.SetActive(false);
		}
	}
	#endregion
}

/// <summary>
/// Holds one named button, its shown position and its hint icon. It is set up through Initialize
/// rather than the constructor.
/// </summary>
public class SelectThemeButton
{
	private Vector3 m_vPosition = new Vector3(0, 0, 0);
	private GameObject m_objButton;
    private GameObject m_objXBoxIcon;
    private UIAnimation m_aniButtonAnimation;
	private UIAnimation.Direction m_eBounceDir;

	public SelectThemeButton()
	{
		
	}

	/// <summary>
	/// Places the button at vInitPos at once. If no object has that name, every field stays null
	/// and OnShow, OnHide and ResetPosition do nothing. The icon child must exist when the button
	/// is found.
	/// </summary>
	public void Initialize(string strObjectName, string strXBoxIconName, Vector3 vPos, Vector3 vInitPos, UIAnimation.Direction eBounceDir)
	{
		m_objButton = GameObject.Find(strObjectName);
		if(m_objButton != null)
		{
			m_aniButtonAnimation = m_objButton.GetComponent<UIAnimation>();
			m_vPosition = vPos;
			m_objButton.transform.localPosition = vInitPos;
			m_eBounceDir = eBounceDir;

            m_objXBoxIcon = m_objButton.transform.FindChild(strXBoxIconName).gameObject;
		}
	}

	/// <summary>
	/// Slides the button to its shown position over 0.5 s with easeInExpo and re-enables its
	/// BoxCollider so it can be clicked again.
	/// </summary>
	public void OnShow()
	{
		if(m_aniButtonAnimation != null)
		{
			m_aniButtonAnimation.MoveUI(m_vPosition, 0.5f, iTween.EaseType.easeInExpo, 0f, string.Empty);
			BoxCollider boxCollider = m_objButton.GetComponent<BoxCollider>();
			if(boxCollider != null)
			{
				boxCollider.enabled = true;
			}
		}
	}

	/// <summary>
	/// The collider is disabled before the slide back, so the button cannot be clicked while it
	/// leaves.
	/// </summary>
	public void OnHide()
	{
		if(m_aniButtonAnimation != null)
		{
			BoxCollider boxCollider = m_objButton.GetComponent<BoxCollider>();
			if(boxCollider != null)
			{
				boxCollider.enabled = false;
			}
			m_aniButtonAnimation.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
		}
	}

	/// <summary>
	/// Snaps to the shown position without animation.
	/// </summary>
	public void ResetPosition()
	{
		if(m_objButton != null)
		{
			m_objButton.transform.localPosition = m_vPosition;
		}
	}

    /// <summary>
    /// The icon is forced hidden while the button object itself is inactive, whatever bIsShow says.
    /// </summary>
    public void ShowXBoxIcon(bool bIsShow)
    {
        if (m_objXBoxIcon != null)
        {
            if (m_objButton.activeSelf == false)
            {
                m_objXBoxIcon.SetActive(false);
                return;
            }

            m_objXBoxIcon.SetActive(bIsShow);
        }
    }
}
public class GoUnderWorldButton
{
    public GameObject m_objButton;
    private GameObject m_objXBox_RT;
    private UIAnimation m_aniButtonAnimation;
    /// <summary>
    /// Shown positions indexed by GameContext.m_nCurrScreenRatioStep, which must therefore be 0 to
    /// 2. The hidden position is 100 units lower.
    /// </summary>
    private Vector3[] m_vShowPos = { new Vector3(244, -125, 0), new Vector3(220, -125, 0), new Vector3(205, -125, 0) };

    public GoUnderWorldButton()
    {
    }

    public void OnInitialize(string strButtonName)
    {
        m_objButton = GameObject.Find(strButtonName);
        if (m_objButton != null)
        {
            m_aniButtonAnimation = m_objButton.GetComponent<UIAnimation>();
            // For example, step 1 gives a hidden position of (220, -225) and a shown position of
            // (220, -125). A button named "TrophyButton" negates x, giving (-220, -225) and (-220,
            // -125).
            m_aniButtonAnimation.originalPos = new Vector3(m_vShowPos[GameContext.m_nCurrScreenRatioStep].x, m_vShowPos[GameContext.m_nCurrScreenRatioStep].y - 100f, 0);
            if (m_objButton.name == "TrophyButton")
                m_aniButtonAnimation.originalPos = new Vector3(m_vShowPos[GameContext.m_nCurrScreenRatioStep].x*-1, m_vShowPos[GameContext.m_nCurrScreenRatioStep].y - 100f, 0);
            m_objButton.transform.localPosition = m_aniButtonAnimation.originalPos;

            m_objXBox_RT = m_objButton.transform.FindChild("XBox_RT").gameObject;

            // If the button has a child named "New", that label gets entry 25 of the COMMON text
            // list.
            string newText = GameContext.GetInstance.UIText.GetText(UITextData.LIST.COMMON, 25);
            Debug.Log("NewText : " + newText);

            if (m_objButton.transform.FindChild("New") != null)
                m_objButton.transform.FindChild("New").GetComponent<UILabel>().text = newText;
        }
    }

    public void OnShow()
    {
        SaveDataManager manager = SaveDataManager.GetInstance;
        // A nonzero saved lock for the current theme shows every child whose name starts with
        // "New". Zero hides them.
        int saveWarn = manager.GetUnderworldWarningLock(GameContext.GetInstance.ThemeLevel);

        for (int i = 0; i < m_objButton.transform.childCount; ++i)
        {
            if (m_objButton.transform.GetChild(i).name.StartsWith("New"))
            {
                m_objButton.transform.GetChild(i).gameObject.SetActive(System.Convert.ToBoolean(saveWarn));
            }
        }

        // Compares the world-space y, not the local position set below. Above -130 the button is
        // treated as already shown and is not moved again.
        if (m_aniButtonAnimation.transform.position.y > -130)
        {
            Debug.Log("already shown, return");
            return;
        }

        // Recomputes the hidden position from the current ratio step and snaps the button there
        // before the one-second slide to its shown position.
        m_aniButtonAnimation.originalPos = new Vector3(m_vShowPos[GameContext.m_nCurrScreenRatioStep].x, m_vShowPos[GameContext.m_nCurrScreenRatioStep].y - 100f, 0);
        if (m_objButton.name == "TrophyButton")
            m_aniButtonAnimation.originalPos = new Vector3(m_vShowPos[GameContext.m_nCurrScreenRatioStep].x * -1, m_vShowPos[GameContext.m_nCurrScreenRatioStep].y - 100f, 0);
        m_objButton.transform.localPosition = m_aniButtonAnimation.originalPos;


        if (m_objButton != null)
        {
            if (m_objButton.name == "TrophyButton")
                m_aniButtonAnimation.MoveUI(new Vector3(m_vShowPos[GameContext.m_nCurrScreenRatioStep].x*-1, m_vShowPos[GameContext.m_nCurrScreenRatioStep].y, m_vShowPos[GameContext.m_nCurrScreenRatioStep].z), 1f, iTween.EaseType.easeOutExpo, 0f, string.Empty);
            else
                m_aniButtonAnimation.MoveUI(m_vShowPos[GameContext.m_nCurrScreenRatioStep], 1f, iTween.EaseType.easeOutExpo, 0f, string.Empty);
        }
    }

    /// <summary>
    /// Slides back over 1 s to the hidden position set last by OnInitialize or OnShow and hides the
    /// RT hint.
    /// </summary>
    public void OnHide()
    {
        if (m_objButton != null)
        {
            m_aniButtonAnimation.BackToOrinalPostion(1f, iTween.EaseType.easeOutExpo);
            m_objXBox_RT.SetActive(false);
        }
    }

    /// <summary>
    /// As in SelectThemeButton, the hint is forced hidden while the button object is inactive.
    /// </summary>
    public void ShowXBoxIcon(bool bIsShow)
    {
        if (m_objXBox_RT != null)
        {
            if (m_objButton.activeSelf == false)
            {
                m_objXBox_RT.SetActive(false);
                return;
            }

            m_objXBox_RT.SetActive(bIsShow);
        }
    }
}
