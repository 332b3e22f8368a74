using UnityEngine;

/// <summary>
/// The GamePlay scene's start: on waking it makes the scene's HUD InGameUI.main and builds the
/// chosen stage (ThemeLevel / stageLevel) through GameContext.RestartStage, before the HUD and
/// EventManager start.
/// </summary>
public class SceneStarter : MonoBehaviour
{
    void Awake()
    {
        InGameUI.main = FindObjectOfType<InGameUI>();
        GameContext.GetInstance.RestartStage();
    }

    void Update()
    {
    }
}
