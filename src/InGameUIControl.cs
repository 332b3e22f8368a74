/*
 * Toggles the in-game UI between hidden and shown. A left click whose ray through the UI camera
 * hits a collider tagged UI_Control flips hideshow, turns the arrow to 180 or 0 degrees, calls
 * InGameUI.Hide, and moves the room counter in or out. HideUI drives the same switch from code.
 * hideshow is the state that the other public methods read or reset.
 */
using UnityEngine;
using System.Collections;

public class InGameUIControl : MonoBehaviour {
    private Transform arrow;
    private Camera uiCamera;
    private string uiTag;
    private InGameUI inGameUI;
    private bool hideshow;

    private InGameUIPanelManager uiPM;
    private RoomCounter m_RoomCounter;

    public bool userWantHide = false;
    
    void Awake() {
        Initialization();
    }
    
    void Update() {
        CheckInput();
    }
    
    void CheckInput() {
        GameContext gc = GameContext.GetInstance;
        // Clicks are ignored before the game starts and while it is paused.
        if(!gc.isGameStart || gc.IsPause) {
            return;
        }
        
        if(Input.GetMouseButtonDown(0)) {
            Ray ray = uiCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit rayHit;
            // The ray length is the camera's far distance minus its near distance.
            if(Physics.Raycast(ray, out rayHit, uiCamera.far - uiCamera.near)) {
                uiTag = rayHit.collider.tag;
                if(uiTag.Equals("UI_Control")) {
                    _OnClickBackButton();
                }
            }
        }
        else if(XBoxController.GetInstance.IsKeyUp_Back()) {
        }

    }
    
    void Initialization() {
        // The arrow check makes these lookups run only once. The panel manager and counter are
        // found by scene-wide name.
        if(arrow == null) {
            arrow = transform.Find("hide_button_arrow");
            uiCamera = transform.root.GetComponentInChildren<Camera>();
            inGameUI = transform.root.GetComponentInChildren<InGameUI>();
            uiPM = GameObject.Find("ControlPanels").GetComponent<InGameUIPanelManager>();
            m_RoomCounter = GameObject.Find("counter").GetComponent<RoomCounter>();
        }
    }
    
    void _OnClickBackButton() {
        GameContext gc = GameContext.GetInstance;
        // The handler turns the shared button controller off during the toggle and back on at the
        // end. A click that arrives while the controller is off does nothing.
        if (!gc.UIButtonController.ButtonEnabled)
            return;

        gc.UIButtonController.SetButtonEnabled(false, true, 0.5f);
        inGameUI.enabled = true;
        
        hideshow = !hideshow;
        RotateUI(hideshow);
        inGameUI.Hide();
        
        if(hideshow) {
            // Only this click path sets userWantHide. HideUI changes hideshow without touching it.
            userWantHide = true;
            m_RoomCounter.Movein();
        }
        else {
            userWantHide = false;
            m_RoomCounter.MoveOut();
        }

        gc.UIButtonController.SetButtonEnabled(true, true, 0.5f);
    }
    
    void TouchShowObject() {
        
    }

    public void RotateUI(bool hs) {
        StartCoroutine(UIRotation(hs));
    }

    public bool GetHideState() {
        return hideshow;
    }

    public void InitHideState() {						// From InGameUI.cs Hide()
        hideshow = false;
    }

    public void HideUI(bool hs) {						// From InGameUI.cs Hide()
        // Returns at once when the UI is already in the requested state, so repeated calls do not
        // restart the rotation or the counter move.
        if(hideshow == hs) {
            return;
        }
        
        inGameUI.enabled = true;
        hideshow = hs;
        RotateUI(hideshow);
        
        inGameUI.Hide();
        
        if(hideshow) {
            m_RoomCounter.Movein();						// Show counter [1/5] 완성 시
        }
        else {
            m_RoomCounter.MoveOut();					// Hide counter
        }
    }

    public void UnShowCounter() {
        m_RoomCounter.Movein();
    }

    public void ShowCounter() {						// 게임 시작 시
        m_RoomCounter.MoveOut();
    }

    public void HideCounter() {
        hideshow = false;
        m_RoomCounter.MoveOut();
    }
    
    IEnumerator UIRotation(bool hs) {
        float rotateVal = 0;
        
        if(hs) {
            rotateVal = 180f;
        }
        
        // The tag is cleared during the one-second rotation and restored afterwards. Until then, a
        // hit on this object's collider does not match UI_Control in CheckInput.
        tag = "Untagged";
        iTween.RotateTo(arrow.gameObject, iTween.Hash("z", rotateVal, "time", 1f));
        yield return new WaitForSeconds(1f);
        tag = "UI_Control";
    }

}
