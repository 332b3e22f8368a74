using UnityEngine;

/// <summary>
/// Facial blend-shape animation; repeatRating is the shared rate GameContext sets for quality.
/// </summary>
public class BlendShapeControl : MonoBehaviour
{
	public static float repeatRating = 1f;
}
