/*
 * Runs the pause menu's four buttons (resume, restart, level select, theme select) from a gamepad.
 * Awake caches each button's label, fills in localized text and sizes the bottom bar by screen
 * aspect ratio. Each frame, up or down on the D-pad or left stick moves the selection held in
 * m_objSelectMenu and swaps the old and new buttons' sprites. The A button runs the selected
 * action through the parent panel manager or the return-to-main-menu routine. Enabling the menu
 * shows the backdrop, resets the selection to Resume and hides the stage's talk bubble.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public InGameUI UI_GearScript;
    public GameObject backdrop;

    InGameUIPanelManager uiPM;

    // Use this for initialization

    void Awake()
    {
		// The menu must be a direct child of the object holding InGameUIPanelManager, and the four
		// child names below must exist, or the chained calls here throw.
		uiPM = transform.parent.GetComponent<InGameUIPanelManager>();
		Transform bottomBarTransform = transform.Find("BottomBar");
        resumeBox = transform.Find("Resume_button").GetComponentInChildren<UILabel>();
        restartBox = transform.Find("Restart_button").GetComponentInChildren<UILabel>();
        levelselectBox = transform.Find("Levels_button").GetComponentInChildren<UILabel>();
        themeselectBox = transform.Find("SelectThemeButton").GetComponentInChildren<UILabel>();
        // The labels must be cached before this call, because SetButtonLanguages writes into them.
        SetButtonLanguages();
        
        // Height is passed first, matching GetRes4_3's parameters; 4:3 screens get the 256-wide
        // bar and all others get 410.
        if(GetRes4_3(Screen.height, Screen.width))
        {
       		bottomBarTransform.localScale = new Vector3(256, 64, 1.0f);
        }
        else
        {
        	bottomBarTransform.localScale = new Vector3(410, 64, 1.0f);
        }
        
        // Resume starts selected but is not drawn highlighted until the first up or down move.
        m_objSelectMenu = resumeBox.gameObject;

    }

    void Update()
    {
        // The hover sound plays even at the top entry, where _SelectUpperMenu leaves the selection
        // unchanged.
        if (XBoxController.GetInstance.IsKeyUp_DPadUp() || XBoxController.GetInstance.IsLeftStickTilted("U") == true)
        {
            GameContext.GetInstance.Audio.PlaySound("snd_UI_btnHover");
            _SelectUpperMenu();
        }
        if (XBoxController.GetInstance.IsKeyUp_DPadDown() || XBoxController.GetInstance.IsLeftStickTilted("D") == true)
        {
            GameContext.GetInstance.Audio.PlaySound("snd_UI_btnHover");
            _SelectLowerMenu();
        }
        if (XBoxController.GetInstance.IsKeyUp_A() == true)
        {
            GameContext.GetInstance.Audio.PlaySound("snd_UI_btnRelease");
            _SelectMenuByPad();
        }
    }

    /// <summary>
    /// Moves one entry up in the order Resume, Restart, Level select, Theme select, and Resume
    /// stays put. The old entry is un-highlighted before the move and the new one highlighted after
    /// it, so the entry left selected shows the touch sprite.
    /// </summary>
    void _SelectUpperMenu()
    {
        _HighLightSelectMenu(false);
        if (m_objSelectMenu == null)
        {
            m_objSelectMenu = resumeBox.gameObject;
        }
        else if (m_objSelectMenu == restartBox.gameObject)
        {
            m_objSelectMenu = resumeBox.gameObject;
        }
        else if (m_objSelectMenu == levelselectBox.gameObject)
        {
            m_objSelectMenu = restartBox.gameObject;
        }
        else if (m_objSelectMenu == themeselectBox.gameObject)
        {
            m_objSelectMenu = levelselectBox.gameObject;
        }

        _HighLightSelectMenu(true);
    }

    /// <summary>
    /// Moves one entry down in the same order; Theme select is the last entry and stays put.
    /// </summary>
    void _SelectLowerMenu()
    {
        _HighLightSelectMenu(false);
        if (m_objSelectMenu == null)
        {
            m_objSelectMenu = resumeBox.gameObject;
        }
        else if (m_objSelectMenu == resumeBox.gameObject)
        {
            m_objSelectMenu = restartBox.gameObject;
        }
        else if (m_objSelectMenu == restartBox.gameObject)
        {
            m_objSelectMenu = levelselectBox.gameObject;
        }
        else if(m_objSelectMenu == levelselectBox.gameObject)
        {
            m_objSelectMenu = themeselectBox.gameObject;
        }
        _HighLightSelectMenu(true);
    }

    /// <summary>
    /// Resume, restart and level select are handed to InGameUIPanelManager; theme select goes
    /// through ReturnToMainMenu, which refuses while a popup is open.
    /// </summary>
    void _SelectMenuByPad()
    {
        if (m_objSelectMenu != null)
        {
            if (m_objSelectMenu == resumeBox.gameObject)
            {
                print("escape called");
                uiPM.Escape();
            }
            if (m_objSelectMenu == restartBox.gameObject)
            {
                uiPM.RestartStage();
            }
            if (m_objSelectMenu == levelselectBox.gameObject)
            {
                uiPM.PaseMenuLevelSelect();
            }
            if (m_objSelectMenu == themeselectBox.gameObject)
            {
                ReturnToMainMenu();
            }
        }
    }

    /// <summary>
    /// The label's gameObject only identifies the selected button; the sprite is found by child
    /// name on every call. Nothing happens when no entry is selected.
    /// </summary>
    void _HighLightSelectMenu(bool bIsHighLight)
    {
        if (m_objSelectMenu != null)
        {
            if (m_objSelectMenu == resumeBox.gameObject)
            {

                UISprite uiSprite = transform.Find("Resume_button").GetComponentInChildren<UISprite>();
                if (bIsHighLight == true)
                {
                    uiSprite.spriteName = "pmenu_Resume_touch";
                }
                else
                {
                    uiSprite.spriteName = "pmenu_Resume";
                }
            }
            if (m_objSelectMenu == restartBox.gameObject)
            {

                UISprite uiSprite = transform.Find("Restart_button").GetComponentInChildren<UISprite>();
                if (bIsHighLight == true)
                {
                    uiSprite.spriteName = "endStage_replay_touch";
                }
                else
                {
                    uiSprite.spriteName = "endStage_replay";
                }
            }
            if (m_objSelectMenu == levelselectBox.gameObject)
            {

                UISprite uiSprite = transform.Find("Levels_button").GetComponentInChildren<UISprite>();
                if (bIsHighLight == true)
                {
                    uiSprite.spriteName = "Pmenu_LevelSelect_touch";
                }
                else
                {
                    uiSprite.spriteName = "Pmenu_LevelSelect";
                }
            }

            if (m_objSelectMenu == themeselectBox.gameObject)
            {

                UISprite uiSprite = transform.Find("SelectThemeButton").GetComponentInChildren<UISprite>();
                if (bIsHighLight == true)
                {
                    uiSprite.spriteName = "Pmenu_LevelSelect_touch";
                }
                else
                {
                    uiSprite.spriteName = "Pmenu_LevelSelect";
                }
            }
        }
    }

    /// <summary>
    /// Runs each time the menu is shown, so the selection restarts at Resume instead of the entry
    /// chosen last time.
    /// </summary>
    void OnEnable()
    {
        backdrop.SetActive(true);

        // The entry left highlighted at the last close is cleared; the Resume sprite is not set to
        // its highlighted state here.
        _HighLightSelectMenu(false);
        m_objSelectMenu = resumeBox.gameObject;
        // GameContext.stage is dereferenced here, so a stage must exist whenever the menu opens.
        GameContext.GetInstance.stage.SetTalkBubbleActive(false);
    }

    // set the button labels in the current language
    #region language_set_when_activated
    void SetButtonLanguages()
    {
        // Each label's own object is passed to GetText along with the in-game list and the entry
        // index.
        GameContext gc = GameContext.GetInstance;
        resumeBox.text = gc.UIText.GetText(resumeBox.gameObject, UITextData.LIST.INGAME, (int)UITextData.INGAME.RESUME);
        restartBox.text = gc.UIText.GetText(restartBox.gameObject, UITextData.LIST.INGAME, (int)UITextData.INGAME.REPLAY);
        levelselectBox.text = gc.UIText.GetText(levelselectBox.gameObject, UITextData.LIST.INGAME, (int)UITextData.INGAME.LEVEL_SELECT);
        themeselectBox.text = gc.UIText.GetText(themeselectBox.gameObject, UITextData.LIST.INGAME, (int)UITextData.INGAME.THEME_SELECT);
    }

    #endregion

    void ReturnToMainMenu()
    {
        // PopUp이 발동되있는동안 MainMenu에 진입할 수 없다.(강제 종료를 방지하기 위함)
        if (uiPM.state == InGameUIPanelManager.UIState.POPUP)
            return;

        GameContext gc = GameContext.GetInstance;
        // The stage must be a GameField; for any other stage the as-cast yields null and the next
        // call throws.
        GameField gf = (gc.stage) as GameField;
        gf.GoToMainMenu();
        this.gameObject.SetActive(false);
        UI_GearScript.enabled = false;

        // V_1.3
        gf.SetTalkBubbleActive(true);
    }

    /// <summary>
    /// Takes the same steps as ReturnToMainMenu, including the call to GoToMainMenu.
    /// </summary>
    void ReturnToLevelSelect()
    {
        // PopUp이 발동되있는동안 MainMenu에 진입할 수 없다.(강제 종료를 방지하기 위함)
        if (uiPM.state == InGameUIPanelManager.UIState.POPUP)
            return;

        GameContext gc = GameContext.GetInstance;
        GameField gf = (gc.stage) as GameField;
        gf.GoToMainMenu();
        this.gameObject.SetActive(false);
        UI_GearScript.enabled = false;

        // V_1.3
        gf.SetTalkBubbleActive(true);
    }

    /// <summary>
    /// Undoes the pause: it clears IsPause, resumes the camera's tweens, moves the InGameUI back
    /// in, sets the panel state to PLAY, re-enables the character and hides the menu and backdrop.
    /// </summary>
    void ResumeCurrentGame()
    {
        // PopUp이 발동되있는동안 Resume하지 못한다.
        if (uiPM.state == InGameUIPanelManager.UIState.POPUP)
            return;

        GameContext gc = GameContext.GetInstance;

        gc.IsPause = false;
        iTween.Resume(Camera.main.gameObject);

        UI_GearScript.InsideMove();

        uiPM.state = InGameUIPanelManager.UIState.PLAY;

        // show the item use panel again on resume
        uiPM.OnShowItemUsePanel(true);

        CharacterInputInLevelSelect(true);
        this.gameObject.SetActive(false);
        backdrop.SetActive(false);

        // V_1.3
        gc.stage.SetTalkBubbleActive(true);
    }

    /// <summary>
    /// Enabling or disabling the Character component switches its per-frame behaviour on or off;
    /// with no stage or character nothing happens.
    /// </summary>
    void CharacterInputInLevelSelect(bool onoff)
    {
        GameContext gc = GameContext.GetInstance;

        if (gc.stage != null)
        {
            if (gc.stage.mainCharacter != null)
            {
                Character charObj = gc.stage.mainCharacter;
                charObj.enabled = onoff;
            }
        }
    }

    // labels of the menu buttons
    UILabel resumeBox;
    UILabel restartBox;
    UILabel levelselectBox;
    UILabel themeselectBox;

    // checks for a 4:3 resolution
    bool GetRes4_3(int height, int width)
    {
        // Compared without division, so e.g. 1024x768 (3072 = 3072) counts as 4:3, while 1280x1024
        // and 16:10 screens such as 1280x800 do not.
        if(width * 3 == height * 4)
        {
        	return true;
        }
       
        return false;
    }
    
	
	/// <summary>
	/// Label object of the selected button, compared by reference with the four labels'
	/// gameObjects; null means nothing is selected.
	/// </summary>
	GameObject m_objSelectMenu = null;
}
