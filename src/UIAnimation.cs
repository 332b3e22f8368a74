using UnityEngine;
using System.Collections;

/// <summary>
/// The game's UI tweens: slides its object by iTween in local space (MoveUI) and back to
/// originalPos, bounces it outward, and fades the alpha of the UISprite/UILabel widgets under it.
/// originalPos is the local position the object had at Awake; callers may overwrite it.
/// </summary>
public class UIAnimation : MonoBehaviour
{
	public enum Direction { LEFT, RIGHT }
	public enum Fade { IN, OUT }

	public Vector3 originalPos;

	private bool	m_bIsMove	= false;
	private int		m_nMoveID	= 0;		// only the latest move's oncomplete clears m_bIsMove
	private Fade	m_eFade		= Fade.IN;
	private float	m_fFadeTime	= -1f;		// time into the running fade, below 0 when none runs
	private readonly float FADE_TIME = 0.5f;

	public bool IsMove { get { return m_bIsMove; } }

	void Awake()
	{
		originalPos = transform.localPosition;
	}

	public Vector3 GetOrigianlPosition()
	{
		return originalPos;
	}

	/// <summary>
	/// The sound (if any) plays when the move is started, also for a delayed move.
	/// </summary>
	public void MoveUI(Vector3 pos, float time, iTween.EaseType ease, float delay = 0f, string sound = "")
	{
		if (!string.IsNullOrEmpty(sound)) {
			GameContext.GetInstance.Audio.PlaySound(sound);
		}
		m_bIsMove = true;
		m_nMoveID++;
		iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", time, "delay", delay, "easetype", ease,
			"islocal", true, "oncomplete", "OnMoveComplete", "oncompleteparams", m_nMoveID));
	}

	public void BackToOrinalPostion(float time, iTween.EaseType ease)
	{
		MoveUI(originalPos, time, ease);
	}

	// The id comes back boxed (iTween may hand ints over as floats).
	void OnMoveComplete(object oMoveID)
	{
		if (System.Convert.ToInt32(oMoveID) == m_nMoveID) {
			m_bIsMove = false;
		}
	}

	/// <summary>
	/// Once the running move has ended, nudges the object by amount toward dir and back, each way
	/// in time seconds.
	/// </summary>
	public void BounceUI(Direction dir, float amount, float time)
	{
		StartCoroutine(BounceProcess(new Vector3(dir == Direction.LEFT ? -amount : amount, 0f, 0f), time));
	}

	IEnumerator BounceProcess(Vector3 vOffset, float time)
	{
		while (m_bIsMove) {
			yield return 0;
		}
		Vector3 vPos = transform.localPosition;
		MoveUI(vPos + vOffset, time, iTween.EaseType.easeOutCirc);
		while (m_bIsMove) {
			yield return 0;
		}
		MoveUI(vPos, time, iTween.EaseType.easeInQuad);
	}

	/// <summary>
	/// IN takes the widgets' alpha from 0 to 1, OUT from 1 to 0, over FADE_TIME seconds.
	/// </summary>
	public void FadeUI(Fade fade)
	{
		m_eFade = fade;
		m_fFadeTime = 0f;
		SetAlpha(fade == Fade.IN ? 0f : 1f);
	}

	public bool IsFinishFade(Fade fade)
	{
		return m_eFade == fade && m_fFadeTime < 0f;
	}

	void Update()
	{
		if (m_fFadeTime < 0f) {
			return;
		}
		m_fFadeTime += Time.deltaTime;
		float fRate = m_fFadeTime >= FADE_TIME ? 1f : m_fFadeTime / FADE_TIME;
		SetAlpha(m_eFade == Fade.IN ? fRate : 1f - fRate);
		if (fRate >= 1f) {
			m_fFadeTime = -1f;
		}
	}

	private void SetAlpha(float fAlpha)
	{
		foreach (UISprite sprite in GetComponentsInChildren<UISprite>()) {
			sprite.alpha = fAlpha;
		}
		foreach (UILabel label in GetComponentsInChildren<UILabel>()) {
			label.alpha = fAlpha;
		}
	}
}
