/*
 * Drives a loading scene: the scene chosen in the static nextLoadScene is loaded asynchronously,
 * yielding each frame until it is done. Awake stops background music and hides the cursor, and the
 * cursor is shown again after loading. The static preLoadScene remembers the previous target, so
 * the additive Factories scene loads only when the main menu follows the intro. For the in-game
 * case the theme scene and GamePlay load together while the main camera and this object are kept
 * alive, and both are destroyed afterwards.
 */
using UnityEngine;
using System.Collections;
public class LoadingSceneAni : MonoBehaviour
{
    public enum LoadScene
    {
        INTRO,
        MAINMENU,
        INGAME
    };

    /// <summary>
    /// Callers set this before this scene loads; INTRO has no case in the switch, so for it nothing
    /// loads and only preLoadScene is updated.
    /// </summary>
    public static LoadScene nextLoadScene = LoadScene.MAINMENU;
    private static LoadScene preLoadScene = LoadScene.INTRO;

	void Awake()
	{

		GameContext _gc = GameContext.GetInstance;
		_gc.Audio.OffBGM();

        Screen.showCursor = false;
	}


    public IEnumerator Start()
    {
        {
            // Discard unused objects or memory then GarbageCollect
            System.GC.Collect();
            Resources.UnloadUnusedAssets();

            AsyncOperation sceneLoad;
            switch (nextLoadScene)
            {
                case LoadScene.MAINMENU:
                    if (preLoadScene == LoadScene.INTRO)
                    {
                        sceneLoad = Application.LoadLevelAdditiveAsync("Factories");
                        while (sceneLoad.isDone == false)
                        {
                            yield return sceneLoad.progress;
                        }

                    }

                    sceneLoad = Application.LoadLevelAsync("MainMenu_working");
                    while (sceneLoad.isDone == false)
                    {
                        yield return sceneLoad.progress;
                    }
                    Screen.showCursor = true;
                  
                    break;

                case LoadScene.INGAME:
                	GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
					// Kept across the theme scene's single-mode load so a camera stays alive until
					// the new scenes are in place.
					DontDestroyOnLoad(mainCamera);
					
					DontDestroyOnLoad(gameObject);
					
					GameContext gc = GameContext.GetInstance;
					
                    // ThemeLevel is padded to two digits, so level 3 loads the scene named
                    // theme03.
                    sceneLoad = Application.LoadLevelAsync("theme" + gc.ThemeLevel.ToString("00"));
                    
                    AsyncOperation gamePlayLoad = Application.LoadLevelAdditiveAsync("GamePlay");
                    while (sceneLoad.isDone == false)
                    {
                    	yield return sceneLoad.progress;
                    }
                    while (gamePlayLoad.isDone == false)
                    {
                    	yield return gamePlayLoad.progress;
                    }
					DestroyImmediate(mainCamera);
					DestroyImmediate(gameObject);
					mainCamera = null;
					
                    Screen.showCursor = true;
				break;
            }

            preLoadScene = nextLoadScene;
        }
    }
}
