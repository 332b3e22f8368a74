/*
 * Slides the main menu's title, settings and quit buttons on and off screen, pairing UIAnimation
 * moves with iTween moves of the mainUI_setting and mainUI_quit objects. Each transition sets
 * onAnimaiton, and a coroutine polling IsMove clears it once the listed animations stop;
 * OnAnimaiton exposes the flag. Enabling the object runs MoveInScreen, and MoveOutScreen also
 * deactivates the object once the slides end. The option-state pair moves only the settings button
 * and leaves the flag alone.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour {

    /// <summary>
    /// True from the start of a transition until its coroutine sees every listed animation stopped.
    /// </summary>
    private bool onAnimaiton;
    public bool OnAnimaiton
    {
        get
        {
            return onAnimaiton;
        }
    }

    private UIAnimation ani_backButton;
    private UIAnimation ani_settingButton;
    private UIAnimation ani_quitButton;
    private UIAnimation ani_mansionName;

    private GameObject settingObject;
    private GameObject quitObject;

    /// <summary>
    /// Targets the buttons move to when shown; hiding them calls BackToOrinalPostion instead.
    /// </summary>
    readonly Vector3 backButtonPositon = new Vector3(-453f, 288f, 0);
    readonly Vector3 mantionNamePositon = new Vector3(0f, -49f, 0);
    readonly Vector3 settingButtonPositon = new Vector3(536f, -64f, 0);
    readonly Vector3 quitButtonPosition = new Vector3(-349.46f, -148.09f, 0);

    private Transform myTrans;

    public void MoveInScreen()
    {
        onAnimaiton = true;
        ani_mansionName.MoveUI(mantionNamePositon, 1.3f, iTween.EaseType.easeOutCubic, 0.7f);
		ani_settingButton.MoveUI(settingButtonPositon, 1.0f, iTween.EaseType.easeOutExpo);
		ani_quitButton.MoveUI(quitButtonPosition, 1.0f, iTween.EaseType.easeOutExpo);

		// The settings object goes to x 75.7 when shown and to 130 when hidden; the quit object
		// gets the same target in both directions.
		iTween.MoveTo(settingObject, iTween.Hash("position", new Vector3(75.7f, -20, -158), "time", 1f, "easeType", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(quitObject, iTween.Hash("position", new Vector3(-80.45f, -9, -158), "time", 1f, "easeType", iTween.EaseType.easeOutExpo));

        // The back button is not moved here but is still polled, so any motion of its own also
        // delays clearing the flag.
        StartCoroutine(CheckCompletedAnimaition(ani_backButton, ani_mansionName, ani_settingButton, ani_quitButton));
    }

    public void MoveOutScreen()
    {
        onAnimaiton = true;
		ani_mansionName.BackToOrinalPostion(1.0f, iTween.EaseType.easeOutQuint);
		ani_settingButton.BackToOrinalPostion(1.0f, iTween.EaseType.easeOutExpo);
		ani_quitButton.BackToOrinalPostion(1.0f, iTween.EaseType.easeOutExpo);

		iTween.MoveTo(settingObject, iTween.Hash("position", new Vector3(130, -20, -158), "time", 1f, "easeType", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(quitObject, iTween.Hash("position", new Vector3(-80.45f, -9, -158), "time", 1f, "easeType", iTween.EaseType.easeOutExpo));

        // Waits in DeactivatePanel rather than CheckCompletedAnimaition, so the object is
        // deactivated once the slides end.
        StartCoroutine(DeactivatePanel());
    }

    public void SetSelectStageState()
    {
        onAnimaiton = true;
		ani_mansionName.BackToOrinalPostion(1.0f, iTween.EaseType.easeOutQuint);
		ani_settingButton.BackToOrinalPostion(1.0f, iTween.EaseType.easeOutQuint);
		ani_quitButton.BackToOrinalPostion(1.0f, iTween.EaseType.easeOutQuint);

		iTween.MoveTo(settingObject, iTween.Hash("position", new Vector3(130, -20, -158), "time", 1f, "easeType", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(quitObject, iTween.Hash("position", new Vector3(-80.45f, -9, -158), "time", 1f, "easeType", iTween.EaseType.easeOutExpo));

        StartCoroutine(CheckCompletedAnimaition(ani_mansionName, ani_settingButton, ani_quitButton));
    }

    public void BackSelectStageState()
    {
        onAnimaiton = true;
        // Same targets as MoveInScreen, except that the title's last argument is 0f rather than
        // 0.7f and the back button is not polled.
        ani_mansionName.MoveUI(mantionNamePositon, 1.3f, iTween.EaseType.easeOutCubic, 0f);
		ani_settingButton.MoveUI(settingButtonPositon, 1.0f, iTween.EaseType.easeOutExpo);
		ani_quitButton.MoveUI(quitButtonPosition, 1.0f, iTween.EaseType.easeOutExpo);

		iTween.MoveTo(settingObject, iTween.Hash("position", new Vector3(75.7f, -20, -158), "time", 1f, "easeType", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(quitObject, iTween.Hash("position", new Vector3(-80.45f, -9, -158), "time", 1f, "easeType", iTween.EaseType.easeOutExpo));

        StartCoroutine(CheckCompletedAnimaition(ani_mansionName, ani_settingButton, ani_quitButton));
    }

    /// <summary>
    /// Moves only the settings button and object and never sets onAnimaiton, so OnAnimaiton does
    /// not reflect this slide.
    /// </summary>
    public void SetGameOptionState()
    {
        ani_settingButton.BackToOrinalPostion(1.0f, iTween.EaseType.easeOutQuint);
        iTween.MoveTo(settingObject, iTween.Hash("position", new Vector3(130, -20, -158), "time", 1f, "easeType", iTween.EaseType.easeOutExpo));
    }

    public void BackGameOptionState()
    {
        ani_settingButton.MoveUI(settingButtonPositon, 1.0f, iTween.EaseType.easeOutExpo);
        iTween.MoveTo(settingObject, iTween.Hash("position", new Vector3(75.7f, -20, -158), "time", 1f, "easeType", iTween.EaseType.easeOutExpo));
    }

    IEnumerator DeactivatePanel()
    {
        // Loops while any of the four is still moving, so the panel goes only once every slide has
        // finished.
        while (ani_backButton.IsMove || ani_mansionName.IsMove || ani_settingButton.IsMove || ani_quitButton.IsMove)
        {
            yield return 0;
        }
        gameObject.SetActive(false);
        onAnimaiton = false;
        yield break;
    }

    IEnumerator CheckCompletedAnimaition(params UIAnimation[] args)
    {
        if (args == null)
        {
            Debug.LogError(" 1 more param ");
        }
        // The loop always yields at least once: when nothing is moving, the first pass clears
        // isAnimation and yields, so onAnimaiton clears on the next frame at the earliest.
        bool isAnimation = true;
        while (isAnimation)
        {
            isAnimation = false;
            foreach (UIAnimation ui in args)
            {
                if (ui.IsMove == true)
                {
                    isAnimation = true;
                    break;
                }
            }
            yield return 0;
        }
        onAnimaiton = false;
        yield break;
    }

	/// <summary>
	/// Looks up the four UIAnimation children by name under this object and finds the two iTween
	/// targets anywhere in the scene; MoveInScreen, run from OnEnable, relies on them.
	/// </summary>
	void Awake()
	{
        myTrans = transform;
        ani_backButton = myTrans.Find("BackButton").GetComponent<UIAnimation>();
        ani_mansionName = myTrans.Find("MansionTitle").GetComponent<UIAnimation>();
        ani_settingButton = myTrans.Find("SettingButton").GetComponent<UIAnimation>();
        ani_quitButton = myTrans.Find("QuitButton").GetComponent<UIAnimation>();
        settingObject = GameObject.Find("mainUI_setting");
        quitObject = GameObject.Find("mainUI_quit");
    }

    void OnEnable()
    {
        MoveInScreen();
    }

    void OnDisable()
    {
    }
}
