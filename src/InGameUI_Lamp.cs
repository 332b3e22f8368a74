using UnityEngine;

/// <summary>
/// The lamp icon of the in-game UI; glowFX is its glow particles (GameClear stops their emission).
/// Left unset in the inspector, it is the particle system under the lamp.
/// </summary>
public class InGameUI_Lamp : MonoBehaviour
{
	public ParticleSystem glowFX;

	void Awake()
	{
		if (glowFX == null) {
			glowFX = GetComponentInChildren<ParticleSystem>();
		}
	}
}
