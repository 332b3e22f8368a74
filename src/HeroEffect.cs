using UnityEngine;

/// <summary>
/// Marks the heroine's effect node; Character only looks it up.
/// </summary>
public class HeroEffect : MonoBehaviour
{
}
