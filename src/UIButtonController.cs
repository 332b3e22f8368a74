using UnityEngine;

/// <summary>
/// The global UI input lock. SetButtonEnabled(true, realTime, time) lifts a lock after time seconds
/// (unscaled with realTime, so it runs out in the pause menu) and leaves unlocked buttons unlocked;
/// reading ButtonEnabled checks the timer too, so it also runs out while the component is disabled.
/// </summary>
public class UIButtonController : MonoBehaviour
{
	private bool	m_bButtonEnabled	= true;
	private bool	m_bRealTime			= false;
	private float	m_fEnableTime		= -1f;		// when the pending unlock falls due, below 0 when none

	public bool ButtonEnabled { get { Update(); return m_bButtonEnabled; } }

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void SetButtonEnabled(bool enable, bool realTime, float time = 0f)
	{
		m_fEnableTime = -1f;
		if (enable && time > 0f) {
			m_bRealTime = realTime;
			m_fEnableTime = Now() + time;
		} else {
			m_bButtonEnabled = enable;
		}
	}

	public void SetEnabledTrue()
	{
		m_fEnableTime = -1f;
		m_bButtonEnabled = true;
	}

	public void InitData()
	{
		SetEnabledTrue();
		enabled = true;
	}

	void Update()
	{
		if (m_fEnableTime >= 0f && Now() >= m_fEnableTime) {
			SetEnabledTrue();
		}
	}

	private float Now()
	{
		return m_bRealTime ? Time.realtimeSinceStartup : Time.time;
	}
}
