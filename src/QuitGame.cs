/*
 * Runs the quit confirmation popup. Awake caches the title, message, button labels, sprites and
 * image buttons under the QuitConfirm and QuitCancel children. OnEnable then puts the shared
 * ControlUIPanel into the NOTICE state and fills in the texts. While that state holds, Update lets
 * a gamepad move the selection between the two buttons and press A to act on it. ClickButton
 * dispatches on the child's name, either quitting the application or closing the notice and
 * turning the UI buttons back on.
 */
using System.Collections;
using UnityEngine;

public class QuitGame : MonoBehaviour
{
    private ControlUIPanel cUIPanel;
    private UILabel title;
    private UILabel message;
    private UILabel Label_yesButton;
    private UILabel Label_noButton;
    private UIImageButton btnCancel;
    private UIImageButton btnOK;

    private UISprite spriteBtnOK;
    private UISprite spriteBtnCancel;

    public enum eDialogButtonType
    {
        DialogButton_OK = 0,
        DialogButton_Cancel
    }
    
    /// <summary>
    /// Selection shared by Update and _SelectDialogButton. It starts as Cancel.
    /// </summary>
    private eDialogButtonType m_eCurrButtonType = eDialogButtonType.DialogButton_Cancel;

    private void Awake()
    {
        this.cUIPanel = GameObject.Find("ControlUIPanels")
            .GetComponent<ControlUIPanel>();

        this.title =
            transform.Find("QuitTitle").GetComponent<UILabel>();
        this.message =
            transform.Find("Quit").GetComponent<UILabel>();
        this.Label_yesButton =
            transform.Find("QuitConfirm").GetComponentInChildren<UILabel>();
        this.Label_noButton =
            transform.Find("QuitCancel").GetComponentInChildren<UILabel>();

        this.spriteBtnOK =
            transform.Find("QuitConfirm").GetComponentInChildren<UISprite>();
        this.spriteBtnCancel =
            transform.Find("QuitCancel").GetComponentInChildren<UISprite>();

        print("spriteBtnOK : " + spriteBtnOK);
        print("spriteBtnCancel : " + spriteBtnCancel);

        this.btnOK =
            transform.Find("QuitConfirm").gameObject.GetComponent<UIImageButton>();
        this.btnCancel =
            transform.Find("QuitCancel").gameObject.GetComponent<UIImageButton>();
    }

    private void Update()
    {
        // Input is ignored unless the panel is in the NOTICE state that OnEnable sets.
        if (this.cUIPanel == null ||
            this.cUIPanel.CurrSceneState != ControlUIPanel.SceneState.NOTICE)
            return;

        // 좌우
        if (XBoxController.GetInstance.IsKeyUp_DPadLeft() ||
            XBoxController.GetInstance.IsLeftStickTilted("L"))
        {
            _SelectDialogButton(-1);
        }
        else if (XBoxController.GetInstance.IsKeyUp_DPadRight() ||
            XBoxController.GetInstance.IsLeftStickTilted("R"))
        {
            _SelectDialogButton(+1);
        }

        // 확인
        if (XBoxController.GetInstance.IsKeyUp_A())
        {
            // Finds the selected child by name, so that ClickButton can dispatch on that same
            // name.
            switch (m_eCurrButtonType)
            {
                case eDialogButtonType.DialogButton_OK:
                    {
                        ClickButton(transform.Find("QuitConfirm").gameObject);
                    } break;
                case eDialogButtonType.DialogButton_Cancel:
                    {
                        ClickButton(transform.Find("QuitCancel").gameObject);
                    } break;
            }
        }
    }

    private void _SelectDialogButton(int _input)
    {
        // -1 selects OK and +1 selects Cancel; any other value changes nothing. The hover sound
        // plays only when the selection actually changes. The selected button gets the touch
        // sprite and the other gets the plain one.
        if (_input == -1)
        {
            if (m_eCurrButtonType != eDialogButtonType.DialogButton_OK)
            {
                // 사운드 재생
                GameContext.GetInstance.Audio.PlaySound("snd_UI_btnHover");
            }

            m_eCurrButtonType = eDialogButtonType.DialogButton_OK;

            spriteBtnOK.spriteName = "popup_btn_touch";
            spriteBtnCancel.spriteName = "popup_btn";
        }
        else if (_input == +1)
        {
            if (m_eCurrButtonType != eDialogButtonType.DialogButton_Cancel)
            {
                // 사운드 재생
                GameContext.GetInstance.Audio.PlaySound("snd_UI_btnHover");
            }

            m_eCurrButtonType = eDialogButtonType.DialogButton_Cancel;

            spriteBtnCancel.spriteName = "popup_btn_touch";
            spriteBtnOK.spriteName = "popup_btn";
        }
    }

    private void OnEnable()
    {
        this.cUIPanel.SetSceneState(
            ControlUIPanel.SceneState.NOTICE, true);

        GameContext gameContext = GameContext.GetInstance;

        this.title.text = gameContext.UIText.GetText(this.title.gameObject,
            UITextData.LIST.MAINMENU, 601);
        this.message.text = gameContext.UIText.GetText(this.message.gameObject,
            UITextData.LIST.POPUP, 9);
        this.Label_yesButton.text = gameContext.UIText.GetText(
            this.Label_yesButton.gameObject, UITextData.LIST.COMMON, 1);
        this.Label_noButton.text = gameContext.UIText.GetText(
            this.Label_noButton.gameObject, UITextData.LIST.COMMON, 2);
        
        // With a pad connected, the image buttons are switched off and their sprites are left to
        // _SelectDialogButton. Casting Cancel gives 1, which that method treats as +1, so Cancel
        // becomes the selection.
        if (gameContext.IsGamePadConnected)
        {
            this.btnOK.enabled = false;
            this.btnCancel.enabled = false;

            _SelectDialogButton((int)eDialogButtonType.DialogButton_Cancel);
        }
        else
        {
            this.btnOK.enabled = true;
            this.btnCancel.enabled = true;
        }
    }

    private void ClickButton(GameObject btn)
    {
        switch (btn.name)
        {
            case "QuitConfirm":
                // Quit
                Application.Quit();
                break;

            case "QuitCancel":
                // Cancel
                this.cUIPanel.DePopQuitNotice();
                // Hides the notice through the panel, then turns the UI buttons back on with the
                // same arguments used elsewhere to enable them.
                GameContext.GetInstance.UIButtonController
                    .SetButtonEnabled(true, false, 0.5f);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Turns off the UI buttons and fades the screen to black with a duration argument of 2.0. It
    /// checks IsFadeComplete once per frame and quits only after the fade ends. A
    /// FullScreenFadeAnimation must exist in the scene, since the found object is used without a
    /// null check.
    /// </summary>
    private IEnumerator QuitGameProcess()
    {
        GameContext gameContext = GameContext.GetInstance;
        gameContext.UIButtonController.SetButtonEnabled(false, false, 0.5f);

        FullScreenFadeAnimation scriptFullScreenFade =
            (FullScreenFadeAnimation)FindObjectOfType(
            typeof(FullScreenFadeAnimation));

        Color cFadeColor = new Color(0, 0, 0);
        scriptFullScreenFade.StartFade(cFadeColor, 2.0f);
        
        while (scriptFullScreenFade.IsFadeComplete == false)
            yield return 0;

        Application.Quit();
    }

}
