/*
 * Shows the current stage name in a panel that slides in and out. ShowLevelName fills the label
 * from GameContext's theme and stage levels and starts NamePanelMove. That coroutine blocks UI
 * buttons, moves the panel to (135, 30, 10), waits 4 seconds, sends it back and re-enables the
 * buttons. Start must run first, because it caches the label and the animation.
 */
using UnityEngine;
using System.Collections;

public class LevelNamePanel : MonoBehaviour {
    private Transform myTrans;
    private UILabel label;
    private UIAnimation myAni;

    private Vector3 showPosition = new Vector3(135f, 30f, 10f);

	void Start () {
        myTrans = transform;
        label = myTrans.GetComponentInChildren<UILabel>();
        myAni = myTrans.GetComponent<UIAnimation>();
	}

    void SetLevelName(int themeLevel, int stageLevel) {
        GameContext gc = GameContext.GetInstance;
        label.text = gc.stageName.GetName(themeLevel, stageLevel);
    }

    public void ShowLevelName() {
        GameContext gc = GameContext.GetInstance;
        SetLevelName(gc.ThemeLevel, gc.stageLevel);
        StartCoroutine(NamePanelMove());
    }

    public void HideNamePanel() {
        // Returns the panel in 0.1 seconds, far quicker than the 1-second return in NamePanelMove.
        myAni.BackToOrinalPostion(0.1f, iTween.EaseType.easeOutQuint);
    }

    IEnumerator NamePanelMove () {
        GameContext gameCtx = GameContext.GetInstance;
        gameCtx.UIButtonController.SetButtonEnabled(false, false, 0.5f);
        myAni.MoveUI(showPosition, 1f, iTween.EaseType.easeInExpo, 1f, string.Empty);
        yield return new WaitForSeconds(4f);

        myAni.BackToOrinalPostion(1f, iTween.EaseType.easeOutQuint);

        gameCtx.UIButtonController.SetButtonEnabled(true, true, 1.3f);

        yield return 0;
    }
}
