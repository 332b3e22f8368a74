using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoomsTitle : MonoBehaviour
{
    /// <summary>
    /// Created once by Initialization and reused on later calls. MoveIn shows it and MoveOut hides
    /// it.
    /// </summary>
    private SNSButton m_btnSNS;

    // Pointer To the title button
    private Transform m_transBtnTitle;
    private UISprite m_spriteTitle;
    private UIImageButton m_btnTitle;

    // Options Button
    private UIAnimation m_aniOption;

    // Quit Button
    private UIAnimation m_aniBtnQuit;

    // Copyright
    private GameObject m_objCopyRight;

    // BoxCollider for pressing start.
    private BoxCollider m_touchboxPressStart;

    // Original position of buttons in certain ratio.
    // Ratio 16:10, 16:9, 4:3
    private Vector3[] m_vPosBtnQuit = {Vector3.zero, Vector3.zero, Vector3.zero};
    /// <summary>
    /// Both tables hold one slot per ratio step, index 0 to 2, in the order listed above. Awake
    /// writes the real values, and any other step index throws.
    /// </summary>
    private Vector3[] m_vPosBtnOption = { Vector3.zero, Vector3.zero, Vector3.zero };

    private GameObject m_XBoxIcon_LT;   // QuitButton에 표시될 XBox One 아이콘.
    private GameObject m_XBoxIcon_RT;   // SettingButton에 표시될 XBox One 아이콘.

    private GameContext gc;

    /// <summary>
    /// Stays true until OnShow finds new trophies. OnEnable then skips OnShow and calls OnShowNow
    /// directly.
    /// </summary>
    private bool m_bIsFirstRun = true;  // 최초 실행 여부.

    public void OnClick_QuitGame()
    {
        ControlUIPanel cUIPanel =
            (ControlUIPanel)FindObjectOfType(typeof(ControlUIPanel));
        cUIPanel.PopupQuitNotice();
    }

    public void OnShow()
    {
        Screen.showCursor = true;
        Initialization();

        print("OnShow called");

        GameContext gameContext = GameContext.GetInstance;

        // Returning from a game clears both flags and lets ControlUIPanel restore its own state.
        // The trophy check and the title display are skipped.
        if (gameContext.IsBackFromInGame)
        {
            GameObject objUIPanels;
            objUIPanels = GameObject.Find("ControlUIPanels");

            if (objUIPanels != null)
            {
                gameContext.IsBackFromInGame = false;
                gameContext.IsUnderWorld = false;

                ControlUIPanel cUIPanel =
                    objUIPanels.GetComponent<ControlUIPanel>();
                cUIPanel.OnBackFromInGame();

                return;
            }
        }

        // Every new trophy is passed to the alarm. When at least one exists, the screen is not
        // shown here, and m_bIsFirstRun is cleared so the next OnEnable uses OnShowNow instead.
        List<int> newTrophies = gameContext.trophyData.RefreshTrophyGetState();
        Debug.Log("newTrophyCount : " + newTrophies.Count);

        foreach (int i in newTrophies)
            Debug.Log("i : " + i);

        TrophyAlarm trophyAlarm =
            FindObjectOfType<TrophyAlarm>();
        trophyAlarm.InvokeTrophyAlarm(newTrophies);

        if (newTrophies.Count != 0)
            m_bIsFirstRun = false;
        else
            OnShowNow();
    }

    void OnShowNow()
    {
        print("OnShowNow called");

        GameContext gameContext = GameContext.GetInstance;
        // UI buttons are disabled while the layout changes and enabled again at the end, all
        // within one call. The title image is set for English, and unlike ShowTitleProcess there
        // are no waits between steps.
        gameContext.UIButtonController.SetButtonEnabled(false, false, 0.5f);

        MoveIn();

        // Title button fade in
        SetTitleImage(LanguageState.English);

        ShowTitleButtonNow();
        ShowStartButton(true);

        gameContext.UIButtonController.SetButtonEnabled(true, false, 0.5f);
    }

    private void ShowTitleButtonNow()
    {
        // Instead of fading, the sprite is set straight to full white and the title's collider is
        // enabled so it can be pressed.
        UIAnimation buttonAni = m_transBtnTitle.GetComponent<UIAnimation>();
        UISprite spriteTitleBtn = buttonAni.transform.GetComponentInChildren<UISprite>();
        spriteTitleBtn.color = new Color(1, 1, 1);

        buttonAni.collider.enabled = true;
    } // end ShowTitleButtonNow()

    // 터치박스 온오프
    private void ShowStartButton(bool bIsShow)
    {
        // The touch box is the title's own BoxCollider, cached by Initialization.
        m_touchboxPressStart.enabled = bIsShow;
    } // end ShowStartButton()

    // step 1
    private IEnumerator ShowTitleProcess()
    {
        GameContext gameContext = GameContext.GetInstance;
        gameContext.UIButtonController.SetButtonEnabled(false, false, 0.5f);

        // Sliding animation of 2 buttons.
        MoveIn();
        // Short waits between steps stagger the slide, the fade and the start touch box.
        // TitleFadeIn runs as its own coroutine and is not waited for.
        yield return new WaitForSeconds(0.1f);

        // Title button fade in
        SetTitleImage(LanguageState.English);
        StartCoroutine(TitleFadeIn());

        yield return new WaitForSeconds(0.1f);
        ShowStartButton(true);

        gameContext.UIButtonController.SetButtonEnabled(true, false, 0.5f);
    }

    // step 2. 타이틀 페이드 인
    private IEnumerator TitleFadeIn()
    {
        UIAnimation buttonAni = m_transBtnTitle.GetComponent<UIAnimation>();
        buttonAni.FadeUI(UIAnimation.Fade.IN);

        // Polls once per frame until the fade-in reports finished, then waits one more frame.
        while (!buttonAni.IsFinishFade(UIAnimation.Fade.IN))
            yield return 0;

        yield return 0;
    } // end TitleFadeIn()

    // step 3. 타이틀 슬라이딩
    private void MoveIn()
    {
        // 버튼 초기화
        transform.Find("QuitButton").localPosition =
            new Vector3(m_vPosBtnQuit[GameContext.m_nCurrScreenRatioStep].x,
                m_vPosBtnQuit[GameContext.m_nCurrScreenRatioStep].y - 100.0f);

        transform.Find("SettingButton").localPosition =
            new Vector3(m_vPosBtnOption[GameContext.m_nCurrScreenRatioStep].x,
                m_vPosBtnOption[GameContext.m_nCurrScreenRatioStep].y - 100.0f);

        // At ratio step 1, the quit button has just been placed at (-220, -225), 100 units below
        // its target (-220, -125), and originalPos is set to that lowered point. MoveUI then
        // slides the button up over 0.5 after a 0.2 delay, and MoveOut's BackToOrinalPostion later
        // returns it to the lowered point.
        m_aniBtnQuit.originalPos =
            new Vector3(m_vPosBtnQuit[GameContext.m_nCurrScreenRatioStep].x,
                m_vPosBtnQuit[GameContext.m_nCurrScreenRatioStep].y - 100.0f);
        m_aniOption.originalPos =
            new Vector3(m_vPosBtnOption[GameContext.m_nCurrScreenRatioStep].x,
                m_vPosBtnOption[GameContext.m_nCurrScreenRatioStep].y - 100.0f);

        MoveInBtnQuit();
        MoveInBtnOption();

        m_objCopyRight.SetActive(true);

        if (m_btnSNS != null)
            m_btnSNS.OnShow();
    } // end MoveIn()

    private void MoveInBtnQuit()
    {
        m_aniBtnQuit.MoveUI(m_vPosBtnQuit[GameContext.m_nCurrScreenRatioStep],
            0.5f, iTween.EaseType.easeOutExpo, 0.2f);
    }

    private void MoveInBtnOption()
    {
        m_aniOption.MoveUI(m_vPosBtnOption[GameContext.m_nCurrScreenRatioStep],
            0.5f, iTween.EaseType.easeOutExpo, 0.2f);
    }

    public void OnHide()
    {
        StartCoroutine(HideTitleProcess());
    }

    // step 1
    private IEnumerator HideTitleProcess()
    {
        GameContext gameContext = GameContext.GetInstance;
        gameContext.UIButtonController.SetButtonEnabled(false, false, 0.5f);

        // Sliding animation of 2 buttons.
        MoveOut();
        // Mirrors ShowTitleProcess: it slides the buttons out, starts the fade-out without waiting
        // for it, then turns off the start touch box and re-enables the UI buttons.
        yield return new WaitForSeconds(0.1f);

        StartCoroutine(TitleFadeOut());

        yield return new WaitForSeconds(0.1f);
        ShowStartButton(false);

        gameContext.UIButtonController.SetButtonEnabled(true, false, 0.5f);
    }

    // step 2. 타이틀 페이드 아웃.
    private IEnumerator TitleFadeOut()
    {
        UIAnimation buttonAni = m_transBtnTitle.GetComponent<UIAnimation>();
        buttonAni.FadeUI(UIAnimation.Fade.OUT);

        while (!buttonAni.IsFinishFade(UIAnimation.Fade.OUT))
            yield return 0;

        yield return 0;
    } // end TitleFadeOut()

    private void MoveOut()
    {
        if (m_btnSNS != null)
            m_btnSNS.OnHide();

        // originalPos is rewritten before moving back, so the buttons return below their targets
        // for the current ratio step even if that step changed since MoveIn.
        m_aniBtnQuit.originalPos =
        new Vector3(m_vPosBtnQuit[GameContext.m_nCurrScreenRatioStep].x,
            m_vPosBtnQuit[GameContext.m_nCurrScreenRatioStep].y - 100.0f);
        m_aniOption.originalPos =
            new Vector3(m_vPosBtnOption[GameContext.m_nCurrScreenRatioStep].x,
                m_vPosBtnOption[GameContext.m_nCurrScreenRatioStep].y - 100.0f);

        m_aniBtnQuit.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
        m_aniOption.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);

        m_objCopyRight.SetActive(false);
    } // end MoveOut()

    void Awake()
    {
        // X-Box 패드 아이콘 초기화.
        Transform transQuitButton = transform.Find("QuitButton");

        // When a button is missing, its icon field stays null and _UpdateXBoxIcons skips it. If
        // the button exists, its icon child must exist too.
        if (transQuitButton != null)
            m_XBoxIcon_LT = transQuitButton.FindChild("XBox_LT").gameObject;

        Transform transSettingButton = transform.Find("SettingButton");

        if (transSettingButton != null)
            m_XBoxIcon_RT = transSettingButton.FindChild("XBox_RT").gameObject;

        // Set up original positions.
        m_vPosBtnQuit[0] = new Vector3(-244.0f, -125.0f);
        // Quit sits on the left and the setting button on the right, mirrored about x = 0. Both
        // move closer to the centre from step 0 to step 2.
        m_vPosBtnQuit[1] = new Vector3(-220.0f, -125.0f);
        m_vPosBtnQuit[2] = new Vector3(-205.0f, -125.0f);

        m_vPosBtnOption[0] = new Vector3(244.0f, -125.0f);
        m_vPosBtnOption[1] = new Vector3(220.0f, -125.0f);
        m_vPosBtnOption[2] = new Vector3(205.0f, -125.0f);

        gc = GameContext.GetInstance;
    }

    void Update()
    {
        GameObject objUIPanels;
        // The panel is looked up by name every frame, and all input is ignored unless it reports
        // the MAIN state.
        objUIPanels = GameObject.Find("ControlUIPanels");

        if (objUIPanels == null)
            return;

        // 현재 자신이 유지중일 때만 입력을 받도록 한다
        ControlUIPanel controlUIPanel =
            objUIPanels.GetComponent<ControlUIPanel>();

        if (controlUIPanel == null ||
            controlUIPanel.CurrSceneState !=
            ControlUIPanel.SceneState.MAIN)
            return;

        // After the icons refresh, the three input checks below are independent, so more than one
        // action can fire in the same frame.
        _UpdateXBoxIcons();

        // LT 버튼으로 게임 종료.
        if (XBoxController.GetInstance.IsKeyUp_LeftTrigger())
        {
            gc.Audio.PlaySound("snd_UI_btnRelease");
            OnClick_QuitGame();
        }

        // RT 버튼으로 환경 설정.
        if (XBoxController.GetInstance.IsKeyUp_RightTrigger())
        {
            gc.Audio.PlaySound("snd_UI_btnRelease");
            controlUIPanel.MainToSetting();
        }

        // Start 버튼 또는 A 버튼으로 게임 시작.
        if (XBoxController.GetInstance.IsKeyUp_Start() ||
            XBoxController.GetInstance.IsKeyUp_A())
        {
            controlUIPanel.MainToThemeSelect();
        }
    }

    // XBox One 아이콘 업데이트.
    private void _UpdateXBoxIcons()
    {
        // The icons follow the pad connection state every frame, appearing while a pad is
        // connected and hiding otherwise.
        if (m_XBoxIcon_LT != null)
            m_XBoxIcon_LT.SetActive(GameContext.GetInstance.IsGamePadConnected);
        if (m_XBoxIcon_RT != null)
            m_XBoxIcon_RT.SetActive(GameContext.GetInstance.IsGamePadConnected);
    }

    // 보이기
    void OnEnable()
    {
        if (m_bIsFirstRun)
            OnShow();
        else
            OnShowNow();
    }

    // 현재 스프라이트를 언어 상태에 맞도록 변경.
    private void SetTitleImage(LanguageState state)
    {
        // Each case writes one sprite name to the title sprite and to all three image button
        // states. Korean, English and any unlisted state share the plain title.
        switch (state)
        {
            case LanguageState.Korean:
            case LanguageState.English:
                {
                    m_spriteTitle.spriteName = "rooms2_title";

                    m_btnTitle.normalSprite = "rooms2_title";
                    m_btnTitle.hoverSprite = "rooms2_title";
                    m_btnTitle.pressedSprite = "rooms2_title";
                }
                break;
            case LanguageState.Japanese:
                {
                    m_spriteTitle.spriteName = "rooms2_title_jpn";

                    m_btnTitle.normalSprite = "rooms2_title_jpn";
                    m_btnTitle.hoverSprite = "rooms2_title_jpn";
                    m_btnTitle.pressedSprite = "rooms2_title_jpn";
                }
                break;
            case LanguageState.French:
                {
                    m_spriteTitle.spriteName = "rooms2_title_fra";

                    m_btnTitle.normalSprite = "rooms2_title_fra";
                    m_btnTitle.hoverSprite = "rooms2_title_fra";
                    m_btnTitle.pressedSprite = "rooms2_title_fra";
                }
                break;
            case LanguageState.German:
                {
                    m_spriteTitle.spriteName = "rooms2_title_ger";

                    m_btnTitle.normalSprite = "rooms2_title_ger";
                    m_btnTitle.hoverSprite = "rooms2_title_ger";
                    m_btnTitle.pressedSprite = "rooms2_title_ger";
                }
                break;
            case LanguageState.Chinese_Sim:
                {
                    m_spriteTitle.spriteName = "rooms2_title_chS"; // 간체

                    m_btnTitle.normalSprite = "rooms2_title_chS"; // 간체
                    m_btnTitle.hoverSprite = "rooms2_title_chS"; // 간체
                    m_btnTitle.pressedSprite = "rooms2_title_chS"; // 간체
                }
                break;
            case LanguageState.Russian:
                {
                    m_spriteTitle.spriteName = "rooms2_title_chT";

                    m_btnTitle.normalSprite = "rooms2_title_chT";
                    m_btnTitle.hoverSprite = "rooms2_title_chT";
                    m_btnTitle.pressedSprite = "rooms2_title_chT";
                }
                break;
            default:
                {
                    m_spriteTitle.spriteName = "rooms2_title";

                    m_btnTitle.normalSprite = "rooms2_title";
                    m_btnTitle.hoverSprite = "rooms2_title";
                    m_btnTitle.pressedSprite = "rooms2_title";
                }
                break;
        }
    }

    /// <summary>
    /// Must run before MoveIn, MoveOut or ShowTitleButtonNow, which use the fields it caches.
    /// OnShow calls it, but OnShowNow does not.
    /// </summary>
    private void Initialization()
    {
        m_transBtnTitle = transform.Find("Title");
        m_spriteTitle = m_transBtnTitle.Find("TitleSprite").GetComponent<UISprite>();
        m_btnTitle = m_transBtnTitle.GetComponent<UIImageButton>();

        // These two are found anywhere in the scene by name, not under this transform.
        m_aniOption = GameObject.Find("SettingButton").GetComponent<UIAnimation>();
        m_aniBtnQuit = GameObject.Find("QuitButton").GetComponent<UIAnimation>();
        m_touchboxPressStart = m_transBtnTitle.GetComponent<BoxCollider>();
        m_objCopyRight = transform.Find("Copyright").gameObject;

        // The Route to Hub 버튼 초기화.
        if (m_btnSNS == null)
        {
            m_btnSNS = new SNSButton();
            m_btnSNS.OnInitialize("HubButton", "facebook", "facebook_touch", "facebook_touch");
        }
    } // end Initialization()

    private void InitButtonPosition()
    {
        // 버튼 초기화
        Transform btnQuitTranform = transform.Find("QuitButton");
        // Applies the same lowered starting position and originalPos as MoveIn, without starting
        // the slide.
        btnQuitTranform.localPosition =
            new Vector3(m_vPosBtnQuit[GameContext.m_nCurrScreenRatioStep].x,
                m_vPosBtnQuit[GameContext.m_nCurrScreenRatioStep].y - 100.0f);

        m_aniBtnQuit.originalPos =
            new Vector3(m_vPosBtnQuit[GameContext.m_nCurrScreenRatioStep].x,
                m_vPosBtnQuit[GameContext.m_nCurrScreenRatioStep].y - 100.0f);

        Transform btnSettingTranform = transform.Find("SettingButton");
        btnSettingTranform.localPosition =
            new Vector3(m_vPosBtnOption[GameContext.m_nCurrScreenRatioStep].x,
                m_vPosBtnOption[GameContext.m_nCurrScreenRatioStep].y - 100.0f);
        m_aniOption.originalPos =
            new Vector3(m_vPosBtnOption[GameContext.m_nCurrScreenRatioStep].x,
                m_vPosBtnOption[GameContext.m_nCurrScreenRatioStep].y - 100.0f);
    } // end InitButtonPosition()
}
