using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps this object's direct children by GameObject name, so every panel method takes a child's
/// name.
/// </summary>
public class UIPanelManager : MonoBehaviour, IQuitAction
{
    protected Transform myTrans;

    protected Dictionary<string, Transform> uiPanels = new Dictionary<string, Transform>();

    /// <summary>
    /// I_QuitAction.Escape과 같은 메소드
    /// </summary>
    virtual public void Escape() { }

    #region Helper
    public void ActivateUiPanel(string panelName)
    {
        this.ActivateUiPanel(panelName, true);
    }

    public void ActivateUiPanel(string panelName, bool setRecursive)
    {
        this.ActivateUiPanel(panelName, setRecursive, false);
    }

    /// <summary>
    /// Panel 활성화
    /// </summary>
    /// <param name="panelName">활성화할 Panel의 GameObject 이름</param>
    /// <param name="setRecursive">자식 Panel 활성 여부</param>
    public void ActivateUiPanel(string panelName, bool setRecursive, bool isOnlyAcitve)
    {
        Transform setTrans = null;

        // 다수의 홀로그램 잔상 이펙트를 위해 isOnlyAcitve를 제작하여 사용함. 최적화를 위한 조치
        if (isOnlyAcitve == true)
        {
            // Every other registered panel is switched off. Here setRecursive only decides whether
            // the 4:3 position fix below may apply; children are not activated recursively.
            foreach (Transform uiPanel in uiPanels.Values)
            {
                if (uiPanel.name == panelName)
                {
                    if (setRecursive)
                    {
                        uiPanel.gameObject.SetActive(true);
                        if (panelName.Equals("FailedPanel") || panelName.Equals("PauseMenuPanel"))
                            setTrans = uiPanel;
                    }
                    else
                    {
                        uiPanel.gameObject.SetActive(true);
                    }
                }
                else
                    uiPanel.gameObject.SetActive(false);
            }
        }
        else
        {
            // The panel is activated before GameObject.Find runs, because Find only returns active
            // objects.
            this.SetActiveUiPanel(panelName, true, setRecursive);
            if (panelName.Equals("FailedPanel"))
                setTrans = GameObject.Find("FailedPanel").transform;
            else if (panelName.Equals("PauseMenuPanel"))
                setTrans = GameObject.Find("PauseMenuPanel").transform;
        }

        // 아이패드 포지션 조정
        float setValue = (float)Screen.width / (float)Screen.height;
        // Rounds the aspect ratio to one decimal. For example, 1024x768 and 2048x1536 both give
        // 1.333, which becomes "1.3", so any 4:3 screen matches.
        setValue = float.Parse(setValue.ToString(".#"));
        float checkValue = 1024f / 768f;
        checkValue = float.Parse(checkValue.ToString(".#"));
        if (setTrans != null && setValue == checkValue)
        {
            if (setTrans.name.StartsWith("Failed")) setTrans.localScale = Vector3.one;
            else if (setTrans.name.StartsWith("Pause")) setTrans.localPosition = new Vector3(-20f, 0f, 0f);
        }
    }

    /// <summary>
    /// Panel 비 활성화
    /// </summary>
    /// <param name="panelName">비 활성화할 Panel의 GameObject 이름</param>
    public void DeactivateUiPanel(string panelName)
    {
        SetActiveUiPanel(panelName, false, true);
    }

    /// <summary>
    /// Panel 활성화 상태 설정
    /// </summary>
    /// <param name="panelName">활성화 상태를 설정할 Panel의 GameObject 이름</param>
    /// <param name="state">활성화 여부</param>
    public void SetActiveUiPanel(string panelName, bool state)
    {
        this.SetActiveUiPanel(panelName, state, false);
    }

    /// <summary>
    ///  Panel 활성화 상태 설정
    /// </summary>
    /// <param name="panelName">활성화 상태를 설정할 Panel의 GameObject 이름</param>
    /// <param name="state">활성화 여부</param>
    /// <param name="setRecursive">자식 Panel 활성 여부</param>
    public void SetActiveUiPanel(string panelName, bool state, bool setRecursive)
    {
        Transform activeTransform = null;

        // An unknown name only logs an error; nothing throws.
        if (uiPanels.TryGetValue(panelName, out activeTransform))
        {
            if (setRecursive)
            {
                // SetActiveRecursively also sets the state of every child.
                activeTransform.gameObject.SetActiveRecursively(state);
            }
            else
            {
                activeTransform.gameObject.SetActive(state);
            }
        }
        else
        {
            Debug.LogError(panelName + "is not exist Panel");
        }
    }
    #endregion

    protected virtual void Awake()
    {
        myTrans = transform;
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform activeTransform = myTrans.GetChild(i);
            // Add throws if two children share a name. Children added after Awake are never
            // registered.
            uiPanels.Add(activeTransform.name, activeTransform);
        }
    }
}
