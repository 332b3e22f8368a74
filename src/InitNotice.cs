/*
 * Runs the yes/no notice that resets all saved progress from the settings screen. OnEnable fills
 * the labels from UIText and, with a gamepad connected, turns off the touch buttons and preselects
 * Cancel; Update then lets the d-pad or left stick move between Confirm and Cancel and the A
 * button press the selected one, but only while ControlUIPanel is in its NOTICE state. Both
 * buttons end in ClickButton, which after an optional reset returns the panel to SETTING,
 * deactivates this object and tells SettingPanel the notice closed.
 */
using UnityEngine;

public class InitNotice : MonoBehaviour {
	private UILabel confirmBox;
	private UILabel cancelBox;
	private UILabel dialogBox;
	private UILabel titleBox;
	private SettingPanel sPanel;
	private ControlUIPanel cUIPanel;
	
    public enum eDialogButtonType
    {
        DialogButton_OK = 0,
        DialogButton_Cancel,
    }

    /// <summary>
    /// Cancel is the starting choice, so an A press without any stick input cancels.
    /// </summary>
    private eDialogButtonType m_eCurrButtonType = eDialogButtonType.DialogButton_Cancel;
    UIImageButton btnCancel;
    UIImageButton btnOK;
    Transform transBtnCancel;
    Transform transBtnOK;
    UISprite spriteBtnOK;
    UISprite spriteBtnCancel;
	// DialogBox 버튼 선택 동작 처리
	void Update()
	{
		if(cUIPanel == null || cUIPanel.CurrSceneState != ControlUIPanel.SceneState.NOTICE)
		{
			return;
		}
		
        if (XBoxController.GetInstance.IsKeyUp_DPadLeft() || XBoxController.GetInstance.IsLeftStickTilted("L"))
        {
            // Left moves to OK and right to Cancel; with only two buttons there is no wrap-around.
            _SelectDialogButton(-1);
        }
        else if (XBoxController.GetInstance.IsKeyUp_DPadRight() || XBoxController.GetInstance.IsLeftStickTilted("R"))
        {
            _SelectDialogButton(1);            
        }
		if(XBoxController.GetInstance.IsKeyUp_A())
		{		
			switch(m_eCurrButtonType)
			{
			case eDialogButtonType.DialogButton_OK:
				// ClickButton deactivates this object before the theme message is sent, so that
				// message runs after the notice is already closed.
				ClickButton(transBtnOK.gameObject);
				cUIPanel.themeSelect.SendMessage("ChangeToTheme1Init",SendMessageOptions.DontRequireReceiver);	
				break;
			case eDialogButtonType.DialogButton_Cancel:
				ClickButton(transBtnCancel.gameObject);
				break;
			}
		}
	}

    void Awake()
    {
        transBtnCancel = gameObject.transform.FindChild("Cancel");
        transBtnOK = gameObject.transform.FindChild("Confirm");

        btnCancel = transBtnCancel.gameObject.GetComponent<UIImageButton>();
        btnOK = transBtnOK.gameObject.GetComponent<UIImageButton>();

        // Both buttons start with the plain sprite; "popup_btn_touch" marks the selected one.
        if(transBtnCancel != null && btnCancel != null)
        {
            spriteBtnCancel = btnCancel.GetComponentInChildren<UISprite>();
            spriteBtnCancel.spriteName = "popup_btn";
        }

        if(transBtnOK != null && btnOK != null)
        {
            spriteBtnOK = btnOK.GetComponentInChildren<UISprite>();
            spriteBtnOK.spriteName = "popup_btn";
        }
    }

    void _SelectDialogButton(int _input)
    {
        if(_input == -1)
        {
            // The hover sound plays only when the choice actually changes, so pressing left while
            // OK is selected stays silent.
            if(m_eCurrButtonType != eDialogButtonType.DialogButton_OK)
            {
                GameContext context = GameContext.GetInstance;
                context.Audio.PlaySound("snd_UI_btnHover");
            }

            m_eCurrButtonType = eDialogButtonType.DialogButton_OK;
            if(btnOK != null)
            {
                spriteBtnOK.spriteName = "popup_btn_touch";
                spriteBtnCancel.spriteName = "popup_btn";   
            }
        }
        else if(_input == 1)
        {
            if(m_eCurrButtonType != eDialogButtonType.DialogButton_Cancel)
            {
                GameContext context = GameContext.GetInstance;
                context.Audio.PlaySound("snd_UI_btnHover");
            }

            m_eCurrButtonType = eDialogButtonType.DialogButton_Cancel;
            if(btnCancel != null)
            {
                spriteBtnCancel.spriteName = "popup_btn_touch";
                spriteBtnOK.spriteName = "popup_btn";   
            }
        }        
    }

	void OnEnable()
	{		
		// References are looked up on the first enable only, with dialogBox as the marker; the
		// texts below are refreshed on every enable.
		if(dialogBox == null)
		{
			dialogBox = transform.Find("DialogBox").GetComponent<UILabel>();
			confirmBox = transform.Find("Confirm/DialogBox").GetComponent<UILabel>();
			cancelBox = transform.Find("Cancel/DialogBox").GetComponent<UILabel>();
			titleBox = transform.Find("Title").GetComponent<UILabel>();
			sPanel = GameObject.Find("SettingPanel").GetComponent<SettingPanel>();
			cUIPanel = GameObject.Find("ControlUIPanels").GetComponent<ControlUIPanel>();
				
		}
		GameContext context = GameContext.GetInstance;
		confirmBox.text = context.UIText.GetText(confirmBox.gameObject, UITextData.LIST.COMMON, 1); // "Yes";
		cancelBox.text = context.UIText.GetText(cancelBox.gameObject, UITextData.LIST.COMMON, 2); //"No";
		dialogBox.text = context.UIText.GetText(dialogBox.gameObject, UITextData.LIST.POPUP, 45);
		// The title is cleared on each enable, so text set by Logout stays only until the notice
		// is shown again.
		titleBox.text = string.Empty;
        
        if(context.IsGamePadConnected) 
        {
            // With a gamepad the image buttons are switched off and the selection is shown only by
            // _SelectDialogButton's sprite swaps.
            btnOK.enabled = false;
            btnCancel.enabled = false;
            _SelectDialogButton(1);	// 자동으로 취소버튼 선택
        }
        else
        {
            btnOK.enabled = true;
            btnCancel.enabled = true;
        }
	}
	
	void ClickButton(GameObject btn)
	{
        print("ClickButton : " + btn.name);

		switch(btn.name)
		{
            case "Confirm":
            {
                SaveDataManager saveDataManager = SaveDataManager.GetInstance;
                // Confirm wipes saved data and played-stage info, then resets the stage select
                // panel and activates bottom theme button 1; both objects are found by type, so
                // they must exist in the scene.
                saveDataManager.ResetAllData();
                    
                GameContext context = GameContext.GetInstance;
                context.ResetPlayedStageInfo();

                StageSelectNew stageSelect = FindObjectOfType(typeof(StageSelectNew)) as StageSelectNew;
                stageSelect.ResetSelectStagePanel();
					
                ThemePanel themePanel = FindObjectOfType(typeof(ThemePanel)) as ThemePanel;
                themePanel.ActiveateBottomThemeButton(1);
            }break;
            case "Cancel": break;
		}

		// Confirm and Cancel both continue into this closing path.
		cUIPanel.SetSceneState(ControlUIPanel.SceneState.SETTING, true);
		cUIPanel.MoveInBackBtn();	
		gameObject.SetActive(false);
		
		GameObject settingPanel = GameObject.Find("SettingPanel");
		if (settingPanel != null){
			SettingPanel sPanel = settingPanel.GetComponent<SettingPanel>();
			sPanel.OnCloseInitNotice();
		}	
	}
	
	bool extraNotice = false;
	
	public void Logout()	// 로그아웃
	{
		extraNotice = true;
		GameContext context = GameContext.GetInstance;
		titleBox.text = context.UIText.GetText(UITextData.LIST.POPUP, 46);
		dialogBox.text = context.UIText.GetText(UITextData.LIST.POPUP, 47);
	}
}
