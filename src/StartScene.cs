/*
 * Initializes the shared GameContext and hides the cursor. It then loads the ObjectFactory scene
 * additively and, once that is done, the Intro scene.
 */
using UnityEngine;
using System.Collections;

public class StartScene : MonoBehaviour {

	void Awake()
	{
		GameContext gameContext = GameContext.GetInstance;
		gameContext.InitGameContext();
	
		Screen.showCursor = false;
	}

	IEnumerator Start()
	{
		AsyncOperation ao = Application.LoadLevelAdditiveAsync("ObjectFactory");
		while (!ao.isDone)
		{
			yield return ao.progress;
		}
		
		// Intro starts loading only after ObjectFactory has finished.
		ao = Application.LoadLevelAsync("Intro");
		while (!ao.isDone)
		{
			yield return ao.progress;
		}
		
		yield return 0;
	}



}
