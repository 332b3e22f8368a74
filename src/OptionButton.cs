/*
 * Drives one option button found in the scene by object name, caching its animation, sprite,
 * label, image button and Highlight child. Initialize must run first: it records the target
 * position and parks the button 200 units below it. After that, OnShow slides the button up to the
 * target and OnHide sends it back through the animation's stored original position. Most setters
 * do nothing until Initialize has succeeded, because of their null checks, but OnShow and OnHide
 * use the cached animation directly. ToggleOnOff switches between two stored sprite names, and
 * CycleSwitch picks a name from a list supplied through SetStrSpriteCycle.
 */
using System.Collections.Generic;
using UnityEngine;

public class OptionButton
{
    private UIAnimation m_aniButtonAnimation;
    private UISprite m_spriteButtonImage;
    private UILabel m_labelButtonText;
    public GameObject m_objButton;

    private GameObject m_objHighLight;

    /// <summary>
    /// Target local position that OnShow slides to. Initialize and the Position setter write it,
    /// and ResetPosition and Initialize place the button 200 units below it.
    /// </summary>
    private Vector3 m_vPosition = new Vector3(0.0f, 0.0f, 0.0f);

    private UIImageButton m_uiImageButton;

    /// <summary>
    /// Placeholder names until Initialize stores the caller's on and off sprite names for
    /// ToggleOnOff.
    /// </summary>
    private string m_strSpriteNameOn = "SpriteNameOn";
    private string m_strSpriteNameOff = "SpriteNameOff";

    /// <summary>
    /// Set only by SetStrSpriteCycle. CycleSwitch indexes it, so it has to be assigned first and
    /// the index must lie inside it.
    /// </summary>
    private List<string> m_strSpriteCycle;

    private RaycastHit m_raycastHit; //!< 레이캐스트 충돌 계산값.

    public Vector3 Position
    {
        get
        {
            return m_vPosition;
        }

        set
        {
            m_vPosition = value;
        }
    }

    /////////////////////////////////////

    public string GetName()
    {
        if (m_objButton != null)
            return m_objButton.name;

        // Returned when Initialize found no object.
        return "NoObject";
    } // end

    // 따로 뺀 레이블 오브젝트를 넘겨준다
    public GameObject GetLabelObject()
    {
        if (this.m_labelButtonText == null)
            return null;

        return this.m_labelButtonText.gameObject;
    }

    public void ResetPosition()
    {
        // Parks the button below its target: a position of (0, 50, 0) puts it at (0, -150, 0),
        // ready for OnShow to slide it up.
        if (m_objButton != null)
            m_objButton.transform.localPosition = new Vector3(m_vPosition.x, m_vPosition.y - 200.0f, m_vPosition.z);
    } // end ResetPosition()

    // Called when slide animation begins.
    public void OnShow()
    {
        // The collider is turned off while the slide is started and then turned back on, and the
        // highlight is hidden so the button reappears unfocused.
        OnEnable(false);

        m_aniButtonAnimation.MoveUI(m_vPosition, 1.0f,
            iTween.EaseType.easeOutExpo, 0.0f);

        OnEnable(true);
        SetFocus(false);
    } // end OnShow()

    /// <summary>
    /// OptionButton is not a MonoBehaviour, so Unity never calls this as a message. It only
    /// switches the button's BoxCollider, which decides whether the button can be clicked.
    /// </summary>
    public void OnEnable(bool bIsEnable)
    {
        if (m_objButton != null)
        {
            BoxCollider bCollider = m_objButton.GetComponent<BoxCollider>();

            if (bCollider != null)
                bCollider.enabled = bIsEnable;
        }
    }

    // Called when move animation is done.
    public void OnHide()
    {
        // Returns the button to whatever original position the animation holds, then disables the
        // collider so the hidden button can't be clicked.
        m_aniButtonAnimation.BackToOrinalPostion(2.0f, iTween.EaseType.easeOutExpo);

        OnEnable(false);
    } // end 

    public void SetButtonText(string strText)
    {
        if (m_labelButtonText != null)
            m_labelButtonText.text = strText;
    }

    public void SetButtonSprite(string strSpriteName)
    {
        if (m_spriteButtonImage != null)
            m_spriteButtonImage.spriteName = strSpriteName;
    }

    // \note 이 버전 .. 텍스트 인덱스로 지정해주는 버전..

    public void Initialize(string strButtonName, int nTextIndex, Vector3 vPos, string strSpriteNameOn, string strSpriteNameOff)
    {
        m_objButton = GameObject.Find(strButtonName);

        if (m_objButton != null)
        {
            m_aniButtonAnimation = m_objButton.GetComponent<UIAnimation>();
            m_spriteButtonImage =
                m_objButton.GetComponentInChildren<UISprite>();
            m_labelButtonText =
                m_objButton.GetComponentInChildren<UILabel>();
            m_uiImageButton =
                m_objButton.GetComponentInChildren<UIImageButton>();
            // FindChild gives null when there is no Highlight child, and reading gameObject from
            // it then throws, so the button must have that child.
            m_objHighLight = m_objButton.transform.FindChild("Highlight").gameObject;
            //! text 찾기

            GameContext gameContext = GameContext.GetInstance;
            // The lookup is tied to the label object, so the button needs a UILabel child. The
            // resolved string goes to the string overload, which repeats the component lookup and
            // sets the position and sprite names.
            string text = gameContext.UIText.GetText(m_labelButtonText.gameObject,
                UITextData.LIST.COMMON, nTextIndex);

            Initialize(strButtonName, text, vPos, strSpriteNameOn, strSpriteNameOff);
        }
    }

    // \note 이 버전.. 텍스트 스트링으로 넘겨주는 버전.

    public void Initialize(string strButtonName, string strBtnText, Vector3 vPos, string strSpriteNameOn, string strSpriteNameOff)
    {
        m_objButton = GameObject.Find(strButtonName);

        if (m_objButton != null)
        {
            m_aniButtonAnimation = m_objButton.GetComponent<UIAnimation>();
            m_spriteButtonImage =
                m_objButton.GetComponentInChildren<UISprite>();
            m_labelButtonText =
                m_objButton.GetComponentInChildren<UILabel>();
            m_uiImageButton =
                m_objButton.GetComponentInChildren<UIImageButton>();
            m_objHighLight = m_objButton.transform.FindChild("Highlight").gameObject;

            m_strSpriteNameOn = strSpriteNameOn;
            m_strSpriteNameOff = strSpriteNameOff;

            m_vPosition = vPos;
            // Starts 200 units below the target so a later OnShow can slide it up into place.
            m_objButton.transform.localPosition = new Vector3(m_vPosition.x, m_vPosition.y - 200.0f, m_vPosition.z);

            GameContext gameContext = GameContext.GetInstance;
            SetButtonText(strBtnText);
        }
    } // end Initialize()

    // Switch.
    public void SetStrSpriteCycle(List<string> strSpriteCycle)
    {
        m_strSpriteCycle = strSpriteCycle;
    }

    public void SetFocus(bool bIsFocus)
    {
        if (m_objHighLight != null)
            m_objHighLight.SetActive(bIsFocus);
    }

    // 볼륨, 양면 토글
    public void ToggleOnOff(bool bIsOn)
    {
        Debug.Log("ToggleOnOff : " + bIsOn);

        if (m_spriteButtonImage != null)
        {
            // Normal, hover and pressed sprites all get the same name, so the button keeps the
            // chosen look whatever the pointer does.
            if (bIsOn == true)
            {
                m_spriteButtonImage.spriteName = m_strSpriteNameOn;

                // 버튼 이미지.
                if (m_uiImageButton != null)
                {
                    m_uiImageButton.normalSprite = m_strSpriteNameOn;
                    m_uiImageButton.hoverSprite = m_strSpriteNameOn;
                    m_uiImageButton.pressedSprite = m_strSpriteNameOn;
                }
            }
            else
            {
                m_spriteButtonImage.spriteName = m_strSpriteNameOff;

                // 버튼 이미지.
                if (m_uiImageButton != null)
                {
                    m_uiImageButton.normalSprite = m_strSpriteNameOff;
                    m_uiImageButton.hoverSprite = m_strSpriteNameOff;
                    m_uiImageButton.pressedSprite = m_strSpriteNameOff;
                }
            }
        }
    } // end 

    // 화질 개선
    public void CycleSwitch(int switchIndex)
    {
        Debug.Log("CycleSwitch : " + switchIndex);

        if (m_spriteButtonImage != null)
        {
            // With a cycle of three names, an index of 2 shows the third; an index outside the
            // list throws.
            m_spriteButtonImage.spriteName = m_strSpriteCycle[switchIndex];

            // 버튼 이미지.
            if (m_uiImageButton != null)
            {
                m_uiImageButton.normalSprite = m_strSpriteCycle[switchIndex];
                m_uiImageButton.hoverSprite = m_strSpriteCycle[switchIndex];
                m_uiImageButton.pressedSprite = m_strSpriteCycle[switchIndex];
            }
        }
    }
}
