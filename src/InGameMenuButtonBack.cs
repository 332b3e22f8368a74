/*
 * Slides a back button between a shown and a hidden position. OnInitialize finds the button by
 * name, parks it hidden, fills its label with common text at the given index and finds its gamepad
 * arrow icon. MoveIn and MoveOut then tween it over one second. ShowXBoxIcon clears the label
 * while the icon shows and restores the text when it hides. OnInitialize must run before the other
 * methods.
 */
using UnityEngine;

public class InGameMenuButtonBack
{
    //창 열고 닫기 애니메이션
    GameObject m_objButton;

    //BackButton 포지션
    Vector3 m_vPosView = Vector3.zero;
    Vector3 m_vPosHide = Vector3.zero;

    private GameObject m_objXBoxIcon;

    //BackButton 텍스트 포지션
    UILabel m_labelButtonText;
    private int _nTextIndex;
    /// <summary>
    /// Holds the last value passed to ShowXBoxIcon, so the label is rewritten only when visibility
    /// flips.
    /// </summary>
    private bool pXboxIconShow = false;

    public void OnInitialize(
        string strObjName,
        Vector3 vViewPos,
        Vector3 vHidePos,
        int nTextIndex)
    {
        // If no object has this name, the later fields stay unset and MoveIn and MoveOut return
        // early.
        m_objButton = GameObject.Find(strObjName);
        m_vPosView = vViewPos;
        m_vPosHide = vHidePos;

        if (m_objButton != null)
        {
            m_objButton.transform.position = m_vPosHide;

            m_labelButtonText = m_objButton.GetComponentInChildren<UILabel>();
            if (m_labelButtonText != null)
            {
                _nTextIndex = nTextIndex;
                m_labelButtonText.text = GameContext.GetInstance.UIText.GetText(m_labelButtonText.gameObject, UITextData.LIST.COMMON, nTextIndex);
            }

            // "XBox_LeftArrow" must exist under the button, because MoveIn and MoveOut use the
            // icon without a null check.
            m_objXBoxIcon = m_objButton.transform.FindChild("XBox_LeftArrow").gameObject;
        }
    }
    public void MoveIn()
    {
        if (m_objButton == null)
        {
            return;
        }

        // The icon appears only while a gamepad is connected.
        m_objXBoxIcon.SetActive(GameContext.GetInstance.IsGamePadConnected);

        iTween.MoveTo(m_objButton, m_vPosView, 1.0f);
    }

    public void MoveOut()
    {
        if (m_objButton == null)
        {
            return;
        }

        iTween.MoveTo(m_objButton, m_vPosHide, 1.0f);
        m_objXBoxIcon.SetActive(false);
    }

    public void ShowXBoxIcon(bool bIsShow)
    {
        if (m_objXBoxIcon != null)
        {
            m_objXBoxIcon.SetActive(bIsShow);
            // The label changes only on a flip. Calls of true then true clear it once; a later
            // false restores the text from the stored index.
            if (( m_labelButtonText != null )  && ( pXboxIconShow != bIsShow ))
            {
                if (bIsShow)
                {
                    m_labelButtonText.text = string.Empty;
                }
                else
                {
                    m_labelButtonText.text = GameContext.GetInstance.UIText.GetText(m_labelButtonText.gameObject, UITextData.LIST.COMMON, _nTextIndex);
                }
            }
        }

        // The state is recorded even when there is no icon, so a later flip is measured against
        // it.
        pXboxIconShow = bIsShow;
    }
}
