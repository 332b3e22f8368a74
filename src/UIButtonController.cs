using UnityEngine;

/// <summary>
/// The global UI input lock (GameContext.UIButtonController). SetButtonEnabled(false, ...) locks at
/// once; SetButtonEnabled(true, realTime, time) keeps the lock for time seconds and then lifts it
/// (at once for 0). realTime counts in unscaled time, so in-game unlocks also run out while the
/// pause menu holds Time.timeScale at 0. The timer runs in Update, so it waits while the component
/// is disabled. The object lives across scene loads, like the GameContext that made it.
/// </summary>
public class UIButtonController : MonoBehaviour
{
	private bool	m_bButtonEnabled	= true;
	private bool	m_bRealTime			= false;
	private float	m_fEnableTime		= -1f;		// when the pending unlock falls due, below 0 when none

	public bool ButtonEnabled { get { return m_bButtonEnabled; } }

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void SetButtonEnabled(bool enable, bool realTime, float time = 0f)
	{
		m_fEnableTime = -1f;
		if (enable && time > 0f) {
			m_bButtonEnabled = false;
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
