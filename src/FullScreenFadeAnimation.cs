using UnityEngine;

/// <summary>
/// A full-screen overlay colour faded over time ("TitlePanel", "MainHandler", "Movie"). StartFade
/// blends from the current overlay colour to the target, computed each frame; IsFadeComplete turns
/// true on the frame the target is reached. FadeOut covers the screen in black, FadeIn uncovers it.
/// </summary>
public class FullScreenFadeAnimation : MonoBehaviour
{
	private Color	m_colorOverlay	= new Color(0f, 0f, 0f, 0f);
	private Color	m_colorFrom;
	private Color	m_colorTo;
	private float	m_fFadeTime		= 0f;
	private float	m_fElapsed		= 0f;
	private bool	m_bFadeComplete	= true;
	private readonly float FADE_TIME = 0.5f;	// FadeIn / FadeOut, matched by SettingPanel's 0.5 s

	public bool IsFadeComplete { get { return m_bFadeComplete; } }

	public void SetScreenOverlayColor(Color color)
	{
		m_colorOverlay = color;
	}

	public void StartFade(Color colorTarget, float fTime)
	{
		m_colorFrom = m_colorOverlay;
		m_colorTo = colorTarget;
		m_fFadeTime = fTime;
		m_fElapsed = 0f;
		m_bFadeComplete = false;
	}

	public void FadeOut()
	{
		StartFade(new Color(0f, 0f, 0f, 1f), FADE_TIME);
	}

	public void FadeIn()
	{
		StartFade(new Color(0f, 0f, 0f, 0f), FADE_TIME);
	}

	void Update()
	{
		if (m_bFadeComplete) {
			return;
		}
		m_fElapsed += Time.deltaTime;
		float t = (m_fFadeTime <= 0f || m_fElapsed >= m_fFadeTime) ? 1f : m_fElapsed / m_fFadeTime;
		m_colorOverlay = new Color(m_colorFrom.r + (m_colorTo.r - m_colorFrom.r) * t,
			m_colorFrom.g + (m_colorTo.g - m_colorFrom.g) * t,
			m_colorFrom.b + (m_colorTo.b - m_colorFrom.b) * t,
			m_colorFrom.a + (m_colorTo.a - m_colorFrom.a) * t);
		m_bFadeComplete = t >= 1f;
	}
}
