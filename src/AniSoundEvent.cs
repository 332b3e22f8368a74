using UnityEngine;

/// <summary>
/// Receives the sound events of a model's animation timeline and plays them.
/// </summary>
public class AniSoundEvent : MonoBehaviour
{
	public enum AnimationModel { ANN, MARIONETTE }

	public AnimationModel model = AnimationModel.ANN;

	void PlayAniSound(string strSound)
	{
		GameContext.GetInstance.Audio.PlaySound(strSound);
	}
}
