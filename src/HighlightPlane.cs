using UnityEngine;

/// <summary>
/// The highlight plane under a room object. The click highlight (selected object) and the glow
/// highlight (usable object) are kept apart; the plane's renderer shows while either is on.
/// </summary>
public class HighlightPlane : MonoBehaviour
{
	private bool m_bClick	= false;
	private bool m_bGlow	= false;

	public void SetClickHighlight(bool bIsShow)
	{
		m_bClick = bIsShow;
		renderer.enabled = m_bClick || m_bGlow;
	}

	public void SetGlowHighlight(bool bIsShow)
	{
		m_bGlow = bIsShow;
		renderer.enabled = m_bClick || m_bGlow;
	}
}
