using UnityEngine;

/// <summary>
/// Marks a model's Animation object as carrying timeline sounds, and for which model.
/// </summary>
public class AniSoundEvent : MonoBehaviour
{
	public enum AnimationModel { ANN, MARIONETTE }

	public AnimationModel model = AnimationModel.ANN;
}
