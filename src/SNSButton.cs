/*
 * Wraps a button found by object name and gives its image button and child sprite a set of normal,
 * hover and pressed sprite names. OnShow and OnHide only activate or deactivate that object.
 */
using UnityEngine;

public class SNSButton
{
    private GameObject m_objButton;
    private UIImageButton m_imageButton;
    private UISprite m_spriteButton;

    public SNSButton()
    {

    }

    public void OnInitialize(string strObjectName, string strImageOnNormal,
        string strImageOnHover, string strImageOnPress)
    {
        m_objButton = GameObject.Find(strObjectName);

        if (m_objButton != null)
        {
            m_imageButton = m_objButton.GetComponent<UIImageButton>();

            if (m_imageButton != null)
            {
                m_spriteButton = m_imageButton.transform.GetComponentInChildren<UISprite>();

                // Sprites are assigned only when both the image button and a child sprite exist.
                // Otherwise the object is still kept for showing and hiding.
                if (m_spriteButton != null)
                {
                    m_spriteButton.spriteName = strImageOnNormal;

                    m_imageButton.normalSprite = strImageOnNormal;
                    m_imageButton.hoverSprite = strImageOnHover;
                    m_imageButton.pressedSprite = strImageOnPress;
                }
            }
        }
    }

    public void OnShow()
    {
        if (m_objButton != null)
            m_objButton.SetActive(true);
    } // end OnShow()

    public void OnHide()
    {
        if (m_objButton != null)
            m_objButton.SetActive(false);
    } // end OnHide()
}
