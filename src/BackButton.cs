/*
 * Wraps a scene button found by name. Initialize caches its animation, icon and label and parks it
 * 75 units above its shown spot. OnShow slides it to (-170, 140, 50), OnHide sends it back, and
 * ShowXBoxIcon swaps the icon against a caption. Both guards leave every method idle if Initialize
 * found nothing.
 */
using UnityEngine;

public class BackButton {

	private GameObject m_objBackButton;
	private GameObject m_objXBoxIcon;

	private UIAnimation m_aniBtnAnimation;
	private UILabel m_labelButtonText;

	private Vector3 m_vPosition = new Vector3(-170, 140, 50);

	public void Initialize(string strObjectName)
	{
		m_objBackButton
			= GameObject.Find(strObjectName);

		if (m_objBackButton != null)
		{
			m_aniBtnAnimation = m_objBackButton.GetComponent<UIAnimation>();
			m_objBackButton.transform.localPosition
				= new Vector3(m_vPosition.x, (m_vPosition.y + 75), m_vPosition.z);
			m_objXBoxIcon
				= m_objBackButton.transform.FindChild("XBox_LeftArrow").gameObject;
			m_labelButtonText
				= m_objBackButton.GetComponentInChildren<UILabel>();
		}
	}

	public void OnShow()
	{
		if (m_aniBtnAnimation != null)
			m_aniBtnAnimation.MoveUI
				(m_vPosition, 1.0f, iTween.EaseType.easeOutExpo, 0.0f, string.Empty);
	}

	public void OnHide()
	{
		if (m_aniBtnAnimation != null)
			m_aniBtnAnimation.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutExpo);
	}

	public void ShowXBoxIcon(bool bIsShow)
	{
		if (m_objXBoxIcon != null)
		{
			m_objXBoxIcon.SetActive(bIsShow);

			if (m_labelButtonText != null)
			{
				// The caption is blanked while the controller icon shows, and refilled from common
				// text entry 17 when it hides.
				if (bIsShow)
					m_labelButtonText.text = string.Empty;
				else
					m_labelButtonText.text
						= GameContext.GetInstance.UIText.GetText
						(UITextData.LIST.COMMON, 17);
			}
		}
	}

}
