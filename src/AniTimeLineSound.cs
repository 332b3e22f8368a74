using UnityEngine;

/// <summary>
/// Installs the timeline sound receiver on a model's Animation object (done once on the shared
/// prefab, so every instance carries it).
/// </summary>
public class AniTimeLineSound
{
	public static void SetAnimtationEvent(Animation ani, AniSoundEvent.AnimationModel model)
	{
		AniSoundEvent soundEvent = ani.GetComponent<AniSoundEvent>();
		if (soundEvent == null) {
			soundEvent = ani.gameObject.AddComponent<AniSoundEvent>();
		}
		soundEvent.model = model;
	}
}
