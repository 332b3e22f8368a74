using UnityEngine;
using System.Collections;

/// <summary>
/// Music and sound effects ("AudioPlayer", made by GameContext; lives across scene loads). The BGM
/// plays on this object's first AudioSource (this.audio, which SettingPanel also plays and stops),
/// effects on a second one. A volume step maps to step * 0.33, as SettingPanel sets it.
/// </summary>
public class AudioManager : MonoBehaviour
{
	private AudioSource	m_srcBGM;
	private AudioSource	m_srcSE;
	private string		m_strBGMName	= string.Empty;
	private bool		m_bBGMPlaying	= false;
	private bool		m_bLowPass		= false;
	private bool		m_bReverb		= false;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		m_srcBGM = gameObject.AddComponent<AudioSource>();
		m_srcSE = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// The saved steps are read by GameContext.InitGameContext after this object is made.
	/// </summary>
	void Start()
	{
		SetBGMVolume(GameContext.m_nCurrBGMVolumeStep * 0.33f);
		SetSEVolume(GameContext.m_nCurrSEVolumeStep * 0.33f);
	}

	public void PlaySound(string strName)
	{
		m_srcSE.clip = Resources.Load(strName, typeof(AudioClip)) as AudioClip;
		m_srcSE.Play();
	}

	/// <summary>
	/// The same music already playing goes on; other music starts at the saved step's volume.
	/// Step 0 means the music is off, so it is not started (SettingPanel starts it again).
	/// </summary>
	public void PlayBGM(string strName, bool bLoop)
	{
		StopAllCoroutines();
		if (m_strBGMName == strName && m_bBGMPlaying) {
			return;
		}
		m_strBGMName = strName;
		m_srcBGM.clip = Resources.Load(strName, typeof(AudioClip)) as AudioClip;
		m_srcBGM.loop = bLoop;
		SetBGMVolume(GameContext.m_nCurrBGMVolumeStep * 0.33f);
		m_bBGMPlaying = GameContext.m_nCurrBGMVolumeStep > 0;
		if (m_bBGMPlaying) {
			m_srcBGM.Play();
		}
	}

	public void OffBGM(float fFadeTime = 0f)
	{
		StopAllCoroutines();
		if (fFadeTime <= 0f) {
			StopBGM();
		} else {
			StartCoroutine(FadeOutBGM(fFadeTime));
		}
	}

	IEnumerator FadeOutBGM(float fFadeTime)
	{
		float fStart = m_srcBGM.volume;
		for (float t = 0f; t < fFadeTime; t += Time.deltaTime) {
			SetBGMVolume(fStart * (1f - t / fFadeTime));
			yield return 0;
		}
		StopBGM();
	}

	private void StopBGM()
	{
		m_bBGMPlaying = false;
		m_srcBGM.Stop();
	}

	/// <summary>
	/// Values below 0 or above 1 are clamped.
	/// </summary>
	public void SetBGMVolume(float fVolume)
	{
		m_srcBGM.volume = fVolume < 0f ? 0f : (fVolume > 1f ? 1f : fVolume);
	}

	public void SetSEVolume(float fVolume)
	{
		m_srcSE.volume = fVolume < 0f ? 0f : (fVolume > 1f ? 1f : fVolume);
	}

	public void SetEnableLowPass(bool bIsEnable)
	{
		m_bLowPass = bIsEnable;
	}

	public void SetEnableReverb(bool bIsEnable)
	{
		m_bReverb = bIsEnable;
	}

	public void SaveAudioState()
	{
		SaveDataManager.GetInstance.SetBGMState(GameContext.m_nCurrBGMVolumeStep);
		SaveDataManager.GetInstance.SetSEState(GameContext.m_nCurrSEVolumeStep);
	}
}
