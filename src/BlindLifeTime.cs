using UnityEngine;

/// <summary>
/// The curtain over a closet while two rooms swap: hidden until AnimationBlind, then shown while its
/// clip plays.
/// </summary>
public class BlindLifeTime : MonoBehaviour
{
	Animation ani;
	bool shown;

	void Awake()
	{
		ani = GetComponentInChildren<Animation>();
		Show(false);
	}

	public void AnimationBlind()
	{
		Show(true);
		if (ani != null && ani.clip != null)
		{
			ani.Rewind(ani.clip.name);
			ani.Play(ani.clip.name);
		}
	}

	void Update()
	{
		if (shown && (ani == null || !ani.isPlaying))
			Show(false);
	}

	void Show(bool on)
	{
		shown = on;
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = on;
	}
}
