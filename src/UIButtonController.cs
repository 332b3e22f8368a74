using UnityEngine;

/// <summary>
/// The global UI input lock (GameContext.UIButtonController). SetButtonEnabled(false, ...) locks at
/// once; SetButtonEnabled(true, realTime, time) lifts a lock after time seconds (at once for 0) and
/// leaves unlocked buttons unlocked. realTime counts in unscaled time, so in-game unlocks also run
/// out while the pause menu holds Time.timeScale at 0. The timer is also checked when ButtonEnabled
/// is read, so it runs out while the component is disabled (GameClear and the door board use
/// enabled as their own gate). The object lives across scene loads, like the GameContext that made it.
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
