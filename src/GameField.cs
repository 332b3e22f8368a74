/*
 * Runs one puzzle stage from load to end and leaves it for the main menu. Each frame, Update
 * checks whether the main character has cleared or died; when it has, EndGame scores the run,
 * saves progress and hands any new trophies to the trophy alarm. The alarm calls
 * EndGameAfterTrophies afterwards to play the background's end sequence and remove units.
 * RestartStage removes units, waits in a coroutine until no rooms remain, then rebuilds through
 * ResetGame. GoToMainMenu stores the played levels, then fades out the picture and music while the
 * menu scene loads asynchronously.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameField : Stage
{
    /// <summary>
    /// Signature of EndGameAfterTrophies, handed to the trophy alarm so the stage-end visuals run
    /// only after trophies are shown.
    /// </summary>
    public delegate void MyDelegate(bool _isClear);
    public delegate void MyDelegate2();

    /// <summary>
    /// Set to 1 by every LoadStage call and passed to MapTemplate as its sub type.
    /// </summary>
    public int mapSubType;

    public GameField(int theme, int stage)
    {
        Init(theme, stage);
    }

    public void GoToMainMenu()
    {
        //click에러가 나는지 미리 객체들 삭제
        DestoryObjectInStage();
        // Clearing the stage reference and the start and pause flags stops Update from driving
        // play before the scene unloads.
        GameContext gc = GameContext.GetInstance;
        gc.stage = null;
        gc.isGameStart = false;
        gc.IsPause = false;

        // [0~6] -> 1-1~7-4
        gc.PlayedThemeLevel = gc.ThemeLevel;
        gc.PlayedStageLevel = gc.stageLevel;

        // Themes of 5 and up are folded back by 4 with their stage set to 1, so theme 6 is
        // recorded as played theme 2, stage 1.
        if (gc.PlayedThemeLevel >= 5)
        {
            gc.PlayedThemeLevel -= 4;
            gc.PlayedStageLevel = 1;
        }

        // The current levels are zeroed only after being copied into the played values above.
        gc.ThemeLevel = 0;
        gc.stageLevel = 0;
        gc.gcWorker.StartCoroutine(LoadMainMenu());
    }
    IEnumerator LoadMainMenu()
    {
        FullScreenFadeAnimation fadeAnimator = GameObject.Find("MainHandler").GetComponent<FullScreenFadeAnimation>();
        GameContext gContext = GameContext.GetInstance;
        // Starting music volume is 0.33 per volume step; step 3 gives 0.99, which the loops below
        // lower by 0.02 per frame, about 50 frames to silence.
        float fVolume = (float)GameContext.m_nCurrBGMVolumeStep * 0.33f;
        if (fadeAnimator != null)
        {
            fadeAnimator.SetScreenOverlayColor(new Color(0f, 0f, 0f, 0f));
            fadeAnimator.StartFade(new Color(0f, 0f, 0f, 1f), 1f);
            while (!fadeAnimator.IsFadeComplete)
            {
                fVolume -= 0.02f;
                gContext.Audio.SetBGMVolume(fVolume);
                yield return 0.0f;
            }

            // If the fade finishes before the music is silent, keeps lowering the volume before
            // switching the music off.
            while(fVolume > 0f)
            {
                fVolume -= 0.02f;
                gContext.Audio.SetBGMVolume(fVolume);
                yield return 0.0f;
            }
            gContext.Audio.OffBGM(0f);
        }

        // Frees memory held by the stage before the main menu scene is loaded.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        AsyncOperation asyncOperation = Application.LoadLevelAsync("MainMenu_working");

        // Yields the load progress each frame until the main menu scene is ready.
        while (!asyncOperation.isDone)
        {
            yield return asyncOperation.progress;
        }

        // Fades from black back to clear over the newly loaded scene.
        if (fadeAnimator != null)
        {
            fadeAnimator.SetScreenOverlayColor(new Color(0f, 0f, 0f, 1f));
            fadeAnimator.StartFade(new Color(0f, 0f, 0f, 0f), 1f);
            while (!fadeAnimator.IsFadeComplete)
            {
                yield return 0.0f;
            }
        }
    }

    public void RestartStage()
    {
        GameContext gContext = GameContext.GetInstance;
		// Units go first; ReadyToResetGame then polls once per frame until the room manager
		// reports no rooms before calling ResetGame.
		DestroyUnit();

        EventManager eventManager = GameObject.Find("Gear").GetComponent<EventManager>();
		eventManager.SetEventData();
		eventManager.ResetEvent();

        BackGroundArt bgArt = GameObject.FindGameObjectWithTag("BackGround").GetComponent<BackGroundArt>();
		bgArt.RestartStage();

        // StartCoroutine runs the coroutine up to its first yield at once, so if no rooms are
        // left, ResetGame runs here, before the lines below.
        gContext.gcWorker.StartCoroutine(ReadyToResetGame());
        gContext.stage.ShowHighLightAllPhones(false, false);
		gContext.stage.SetTalkBubbleActive(true);
        Room.isSwap = false;
    }
    IEnumerator ReadyToResetGame()
    {
        RoomManager rm = RoomManager.GetInstance;
        while (rm.GetRoomCount() != 0)
        {
            yield return 0;
        }
        ResetGame();
    }
    public void ResetGame()
    {
        // Event data is set and reset again here, after SetGameData, as well as in RestartStage.
        SetGameData();

        EventManager eventManager = GameObject.Find("Gear").GetComponent<EventManager>();
		eventManager.SetEventData();
		eventManager.ResetEvent();

		GameContext gContext = GameContext.GetInstance;
		SaveDataManager saveDataManager = SaveDataManager.GetInstance;
		// Records the restart against the current theme and stage level.
		saveDataManager.PlayData.OnRestartStage(gContext.ThemeLevel, gContext.stageLevel);
		
		gContext.stage.SetTalkBubbleActive(true);
        InGameUI.main.StageStart();
        Room.isSwap = false;
    }
    
    public bool IsStageClear()
    {
		// With no main character the stage counts as neither cleared nor lost.
		if( mainCharacter == null )
		{
			return false;
		}

		if( mainCharacter.State == CharacterState.Clear )
		{
			return true;
		}
		
		return false;
	}
	
	public bool IsStageOverByDead()
    {
		if( mainCharacter == null )
		{
			return false;
		}
		
		if( mainCharacter.State == CharacterState.Dead )
		{
			return true;
		}
		
		return false;
	}

    public override void Update(float delta)
    {
        GameContext gc = GameContext.GetInstance;
        // Clear is tested before death, and EndGame clears isGameStart, so a stage end is handled
        // once and input handling stops with it.
        if (gc.isGameStart == true)
        {
            if (IsStageClear() == true)
            {
                EndGame(true);
            }
            else if (IsStageOverByDead() == true)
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

    public void EndGame(bool isClear, bool countGO = true)
    {
        GameContext gc = GameContext.GetInstance;

        gc.isGameStart = false;
        gc.IsPause = false;

        BackGroundArt backGround = GameObject.FindGameObjectWithTag("BackGround").GetComponent<BackGroundArt>();
        uiCounter.MoveOut();
        InGameUI.main.StageEnd();

        SaveDataManager saveDataManager = SaveDataManager.GetInstance;
        gc.playLog.ApplyGamePlayData();
        // On clear, scores the run against the map template's puzzle and minimum move values, and
        // stores the golden puzzle count only when it beats the saved one.
        if (isClear == true)
        {
            gc.GameScore.CalculateScore(mapTemplate.getPuzzleCondtionCount3, mapTemplate.getPuzzleCondtionCount1,
                mapTemplate.minRoomMove, mapTemplate.minObjectUse, mapTemplate.minHeroMove);
            uiCounter.OnClearLevel();

			int puzzleScore = gc.PuzzleCount;
			int getPuzzleCount = saveDataManager.GetGoldenPuzzle(gc.ThemeLevel,gc.stageLevel);
			if( getPuzzleCount < puzzleScore )
			{
				saveDataManager.SetGoldenPuzzle(puzzleScore);
			}
            saveDataManager.SetUnLockStage(0);
        }
        else if (isClear == false && countGO)
        {
            saveDataManager.SetGameOverCount();

            saveDataManager.SaveGameData();
        }

       // Trophy states are refreshed after the score and save changes above, so trophies earned by
       // this result are included.
       List<int> newTrophies = gc.trophyData.RefreshTrophyGetState();
		Debug.Log("newTrophyCount : " + newTrophies.Count); 
		foreach(int i in newTrophies)
			Debug.Log("i : " + i); 

        // The stage-end visuals and unit cleanup are deferred to EndGameAfterTrophies, which the
        // trophy alarm invokes with the same clear flag after showing any new trophies.
        MyDelegate del = new MyDelegate(EndGameAfterTrophies);
		TrophyAlarm trophyAlarm = Object.FindObjectOfType<TrophyAlarm>();
		trophyAlarm.InvokeTrophyAlarm(newTrophies, del,isClear);
    }
    public void EndGameAfterTrophies(bool isClear)
    {
        GameContext gc = GameContext.GetInstance;
        BackGroundArt backGround = GameObject.FindGameObjectWithTag("BackGround").GetComponent<BackGroundArt>();
        SaveDataManager saveDataManager = SaveDataManager.GetInstance;

        // Plays the background's clear or failed sequence, then removes units and drops the room
        // focus.
        if (isClear)
        {
            backGround.ClearStage();
        }
        else
        {
            backGround.FailedStage();
        }
        DestroyUnit();
        RoomManager.GetInstance.SetfocusRoom(null);
    }

    protected override void Init(int theme, int stage)
    {
        // The template is loaded first because the render texture camera uses its background image
        // id.
        LoadStage(theme, stage);
        SetRederTextureCamera(theme, mapTemplate.backGrooundImageID);
    }

    public void LoadStage(int themeNumber, int stageNumber)
    {
        mapSubType = 1;
        MapTemplate newMapTemplate = new MapTemplate(themeNumber, stageNumber, mapSubType);
        // A failed template load sends the player back to the main menu.
        if (!newMapTemplate.LoadStage())
        {
            GoToMainMenu();
        }
        mapTemplate = newMapTemplate;
    }

    public void NextStage(int theme, int stage)
    {
        LoadStage(theme, stage);
        SetRederTextureCamera(theme, mapTemplate.backGrooundImageID);
        // Unlike Init, also resets game data and restarts the in-game UI, so the next stage can
        // start on this field.
        SetGameData();
        InGameUI.main.StageStart();
    }
}
