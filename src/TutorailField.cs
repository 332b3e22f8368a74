/*
 * Runs a tutorial map as a Stage: the constructor loads MapTemplate 99 for the given tutorial
 * item. While the game is started, each Update ends the run on a cleared or dead main character,
 * or else passes input and stage events on. Ending switches the started flag off, which is what
 * stops Update from ending the run again on later frames.
 */
using UnityEngine;
using System.Collections;

public class TutorailField : Stage
{
	public TutorailField(int tuturialItem)
	{		
		mapTemplate = new MapTemplate(99 , tuturialItem, 1);
		mapTemplate.LoadStage();		
		
		SetRederTextureCamera(1, 0);
	}
	
	public void GoToMainMenu()
	{
		DestoryObjectInStage();
		
		GameContext gameContext = GameContext.GetInstance;
		
		gameContext.stage = null;
		gameContext.isGameStart = false;
		gameContext.IsPause = false;
		gameContext.ThemeLevel = 0;
		gameContext.stageLevel = 0;
		gameContext.NotFirstPlayed = true;
		gameContext.Audio.OffBGM(0f);
		
		// The coroutine is hosted by gcWorker, and the context fields above are reset before the
		// scene load starts.
		gameContext.gcWorker.StartCoroutine(LoadMainMenu());
	}
	
	private IEnumerator LoadMainMenu()
	{
		// Frees memory and unused assets before loading the menu scene, then yields its progress
		// each frame until the load is done.
		System.GC.Collect();
        Resources.UnloadUnusedAssets();		
		AsyncOperation async = Application.LoadLevelAsync("MainMenu_working");
		
		while(!async.isDone)
		{
			yield return async.progress;
		}
		yield break;
	}
	
	public void ResetGame()
	{
		SetGameData();
		InGameUI.main.StageStart();
	}
	
	public bool IsStageClear()
	{
		Character mainCharacter = this.mainCharacter;
		
		// With no main character neither check reports an end, so Update keeps handling input.
		if(mainCharacter == null)
		{
			return false;
		}
		
		if(mainCharacter.State == CharacterState.Clear)
		{
			return true;
		}
		
		return false;
	}
	
	public bool IsStageOverByDead()
	{
		Character mainCharacter = this.mainCharacter;
		
		if(mainCharacter == null)
		{
			return false;
		}
		
		if(mainCharacter.State == CharacterState.Dead)
		{
			return true;
		}
		
		return false;
		
	}
	
	public override void Update(float delta)
	{
		GameContext gameContext = GameContext.GetInstance;
		
		if (gameContext.isGameStart == true)
		{
			if (IsStageClear())
			{
				EndGame(true);
			}
			else if (IsStageOverByDead())
			{
				EndGame(false);
			}
			else
			{
				HandleInput();
				EventInStage();
			}
		}
	}
	
	public void EndGame(bool isClear)
	{
		GameContext gameContext = GameContext.GetInstance;
		
		gameContext.isGameStart = false;
		gameContext.IsPause = false;

		
		// Needs an object tagged BackGround with a BackGroundArt component, or this line throws.
		BackGroundArt backGroundArt = GameObject.FindGameObjectWithTag("BackGround").GetComponent<BackGroundArt>();
		
		if(isClear)
		{
			backGroundArt.ClearStage();
			
			gameContext.GameScore.CalculateScore(mapTemplate.getPuzzleCondtionCount3, 
			                                     mapTemplate.getPuzzleCondtionCount1,
			                                     mapTemplate.minRoomMove,
			                                     mapTemplate.minObjectUse,
			                                     mapTemplate.minHeroMove);
		}
		else
		{
			backGroundArt.FailedStage();
		}		
		
		DestroyUnit();
		
		RoomManager.GetInstance.SetfocusRoom(null);
	}
}
