using UnityEngine;

/// <summary>
/// Awake and Update are empty, so this component adds no behaviour.
/// </summary>
public class SceneStarter : MonoBehaviour
{
    void Awake()
    {
    }

    void Update()
    {
    }
}
