using UnityEngine;

/// <summary>
/// Puts the model's AniSoundEvent on its Animation object (done once on the shared prefab, so every
/// instance carries it).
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
