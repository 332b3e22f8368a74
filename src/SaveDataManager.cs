using System;

/// <summary>
/// Front of the save classes: progress and totals in GamePlayData ("Rooms"), settings in SystemData
/// ("SYSTEM") and play statistics in PlayDataCollector ("PlayData"). All three load on first use.
/// Setters change the values in memory; Save / SaveGameData write them.
/// </summary>
public class SaveDataManager
{
	private GamePlayData gameData = new GamePlayData();
	private SystemData systemData = new SystemData();
	private PlayDataCollector playData = new PlayDataCollector();

	private SaveDataManager()
	{
		gameData.Load();
		systemData.Load();
		playData.OnLoadData();
	}

	public static SaveDataManager GetInstance
	{
		get { return Singleton<SaveDataManager>.GetInstance; }
	}

	public PlayDataCollector PlayData
	{
		get { return playData; }
	}

	#region Save
	public void Save()
	{
		gameData.Save();
		systemData.Save();
		playData.OnSaveData();
	}

	public void SaveGameData()
	{
		gameData.Save();
	}

	/// <summary>
	/// Stage progress, ending and warnings back to their defaults (GamePlayData.InitPlayData), and only
	/// theme 1 open. Totals, trophies and purchases stay.
	/// </summary>
	public void ResetAllData()
	{
		gameData.InitPlayData();
		for (int i = 1; i <= 8; i++)
			gameData.SetData<int>(GamePlayData.DATATYPE.THEME_OPEN, i == 1 ? 1 : 0, i);
	}

	/// <summary>
	/// Every stage unlocked and every theme open. No purchase flag is touched.
	/// </summary>
	public void UnLockAllData()
	{
		for (int i = 1; i <= 8; i++)
		{
			for (int j = 1; j <= 25; j++)
				gameData.SetData<int>(GamePlayData.DATATYPE.STAGE_UNLOCK, 1, StageIndex(i, j));
			SetThemeOpen(i);
		}
	}
	#endregion

	#region Settings (SystemData)
	public int GetBGMState() { return GetSystemInt(SystemData.DATATYPE.VOLUME_BGM); }
	public void SetBGMState(int step) { systemData.SetData<int>(SystemData.DATATYPE.VOLUME_BGM, step); }
	public int GetSEState() { return GetSystemInt(SystemData.DATATYPE.VOLUME_SE); }
	public void SetSEState(int step) { systemData.SetData<int>(SystemData.DATATYPE.VOLUME_SE, step); }
	public int GetScreenSizeState() { return GetSystemInt(SystemData.DATATYPE.SCREEN_SIZE); }
	public void SetScreenSizeState(int step) { systemData.SetData<int>(SystemData.DATATYPE.SCREEN_SIZE, step); }
	public int GetScreenRatioState() { return GetSystemInt(SystemData.DATATYPE.SCREEN_RATIO); }
	public void SetScreenRatioState(int step) { systemData.SetData<int>(SystemData.DATATYPE.SCREEN_RATIO, step); }
	public bool GetFullScreenState() { return GetSystemInt(SystemData.DATATYPE.FULLSCREEN) != 0; }
	public void SetFullScreenState(bool isFullScreen) { systemData.SetData<int>(SystemData.DATATYPE.FULLSCREEN, isFullScreen ? 1 : 0); }

	/// <summary>
	/// 0 while no language was chosen.
	/// </summary>
	public LanguageState GetGameLanguage() { return (LanguageState)GetSystemInt(SystemData.DATATYPE.LANGUAGE); }
	public void SetGameLanguage(LanguageState language) { systemData.SetData<int>(SystemData.DATATYPE.LANGUAGE, (int)language); }

	private int GetSystemInt(SystemData.DATATYPE type)
	{
		return int.Parse(systemData.GetData(type));
	}
	#endregion

	#region Stages and themes
	/// <summary>
	/// True while the stage is locked.
	/// </summary>
	public bool GetLockedStage(int theme, int stage)
	{
		return GetInt(GamePlayData.DATATYPE.STAGE_UNLOCK, StageIndex(theme, stage)) == 0;
	}

	/// <summary>
	/// Unlocks a stage of the theme being played; 0 means the stage that follows the one being
	/// played (in themes 1-4 the story doors 21-24 come between the rows: 5, 21, 6 ... 20, 24).
	/// </summary>
	public void SetUnLockStage(int stage)
	{
		GameContext gc = GameContext.GetInstance;
		if (stage == 0)
			stage = NextStage(gc.ThemeLevel, gc.stageLevel);
		if (stage > 0)
			gameData.SetData<int>(GamePlayData.DATATYPE.STAGE_UNLOCK, 1, StageIndex(gc.ThemeLevel, stage));
	}

	private static int NextStage(int theme, int stage)
	{
		if (theme >= 5)
			return stage < 12 ? stage + 1 : 0;
		switch (stage)
		{
			case 5: return 21;
			case 10: return 22;
			case 15: return 23;
			case 20: return 24;
			case 21: return 6;
			case 22: return 11;
			case 23: return 16;
			case 24: case 25: return 0;
		}
		return stage + 1;
	}

	public int GetGoldenPuzzle(int theme, int stage)
	{
		return GetInt(GamePlayData.DATATYPE.STAGE_GOLDPUZZLE, StageIndex(theme, stage));
	}

	/// <summary>
	/// Golden puzzle pieces of the stage being played; what it gains over the stored count is added
	/// to the total.
	/// </summary>
	public void SetGoldenPuzzle(int puzzleCount)
	{
		GameContext gc = GameContext.GetInstance;
		int index = StageIndex(gc.ThemeLevel, gc.stageLevel);
		int old = GetInt(GamePlayData.DATATYPE.STAGE_GOLDPUZZLE, index);
		gameData.SetData<int>(GamePlayData.DATATYPE.STAGE_GOLDPUZZLE, puzzleCount, index);
		if (puzzleCount > old)
			AddInt(GamePlayData.DATATYPE.CONDITION_TOTAL_GOLDPUZZLE, puzzleCount - old);
	}

	/// <summary>
	/// Pieces collected on the theme's stages 1-24.
	/// </summary>
	public int GetPuzzlesInTheme(int theme)
	{
		int count = 0;
		for (int j = 1; j <= 24; j++)
			count += GetGoldenPuzzle(theme, j);
		return count;
	}

	public int GetTotalGoldPuzzle()
	{
		return GetInt(GamePlayData.DATATYPE.CONDITION_TOTAL_GOLDPUZZLE);
	}

	/// <summary>
	/// Stages 1-24 of all themes that hold a golden puzzle piece (a cleared stage, as the level
	/// select shows it).
	/// </summary>
	public int GetTotalStageClearCount()
	{
		int count = 0;
		for (int i = 1; i <= 8; i++)
			for (int j = 1; j <= 24; j++)
				if (GetGoldenPuzzle(i, j) > 0)
					count++;
		return count;
	}

	/// <summary>
	/// True (a new record) when the score beats the stored one, which it then replaces.
	/// </summary>
	public bool SetStageScore(int theme, int stage, int score)
	{
		int index = StageIndex(theme, stage);
		if (score <= GetInt(GamePlayData.DATATYPE.STAGE_SCORE, index))
			return false;
		gameData.SetData<int>(GamePlayData.DATATYPE.STAGE_SCORE, score, index);
		return true;
	}

	public void SetStageStartCnt(int theme, int stage)
	{
		AddInt(GamePlayData.DATATYPE.STAGE_STARTCNT, 1, StageIndex(theme, stage));
	}

	/// <summary>
	/// 1 when open, 0 when closed.
	/// </summary>
	public int GetThemeOpen(int theme)
	{
		return GetInt(GamePlayData.DATATYPE.THEME_OPEN, theme);
	}

	/// <summary>
	/// Opens the theme and unlocks its stage 1. Opening an underworld theme (5-8) lifts the warning of
	/// its mansion (theme - 4).
	/// </summary>
	public void SetThemeOpen(int theme)
	{
		gameData.SetData<int>(GamePlayData.DATATYPE.THEME_OPEN, 1, theme);
		gameData.SetData<int>(GamePlayData.DATATYPE.STAGE_UNLOCK, 1, StageIndex(theme, 1));
		if (theme >= 5)
			gameData.SetData<int>(WarningType(theme), 0);
	}

	public bool IsUnLockTheme(int theme)
	{
		return GetThemeOpen(theme) != 0;
	}

	/// <summary>
	/// 1 while the underworld of the mansion (theme 1-4, or its underworld theme 5-8) is still closed.
	/// </summary>
	public int GetUnderworldWarningLock(int theme)
	{
		return GetInt(WarningType(theme));
	}

	private static GamePlayData.DATATYPE WarningType(int theme)
	{
		return GamePlayData.DATATYPE.UNDERWORLD_1_WARNING + (theme - 1) % 4;
	}

	public HeroCostume GetCurrentCostume()
	{
		// WEAR_COSTUME holds the costume's item id: 20000 + costume (20000 = DEFAULT).
		return (HeroCostume)(GetInt(GamePlayData.DATATYPE.WEAR_COSTUME) - 20000);
	}

	public int GetEndingCondition()
	{
		return GetInt(GamePlayData.DATATYPE.CONDITION_ENDING);
	}

	public void SetEndingCondition(EndingConditionType condition)
	{
		gameData.SetData<int>(GamePlayData.DATATYPE.CONDITION_ENDING, (int)condition);
	}
	#endregion

	#region Trophies and totals
	/// <summary>
	/// 21 entries, 1 for each trophy earned.
	/// </summary>
	public int[] GetTrophyGetState()
	{
		int[] state = new int[21];
		for (int i = 0; i < state.Length; i++)
			state[i] = GetInt(GamePlayData.DATATYPE.TROPHY_GETSTATE, i);
		return state;
	}

	public void SetTrophyGetState(int index)
	{
		gameData.SetData<int>(GamePlayData.DATATYPE.TROPHY_GETSTATE, 1, index);
	}

	public int GetGameOverCount() { return GetInt(GamePlayData.DATATYPE.CONDITION_GAMEOVER); }
	public void SetGameOverCount() { AddInt(GamePlayData.DATATYPE.CONDITION_GAMEOVER, 1); }
	public int GetLampCount() { return GetInt(GamePlayData.DATATYPE.CONDITION_LAMP_USE); }
	public void AddUsedLampCount(int count) { AddInt(GamePlayData.DATATYPE.CONDITION_LAMP_USE, count); }
	public void AddDestroyedWall(int count) { AddInt(GamePlayData.DATATYPE.CONDITION_DESTORYWALL, count); }
	public void AddItemUseCount(int count) { AddInt(GamePlayData.DATATYPE.CONDITION_ITEM_USE, count); }
	public void AddExtraMoveCount(int count) { AddInt(GamePlayData.DATATYPE.CONDITION_EXTRAMOVE_USE, count); }
	public int GetRoomMoveCount() { return GetInt(GamePlayData.DATATYPE.CONDITION_ROOM_MOVE); }
	public void AddRoomMoveCount(int count) { AddInt(GamePlayData.DATATYPE.CONDITION_ROOM_MOVE, count); }
	public int GetRoomRotateCount() { return GetInt(GamePlayData.DATATYPE.CONDITION_ROOM_ROTATE); }
	public void AddRoomRotateCount(int count) { AddInt(GamePlayData.DATATYPE.CONDITION_ROOM_ROTATE, count); }
	public int GetDestroyMarionetteCount() { return GetInt(GamePlayData.DATATYPE.CONDITION_DESTROY_MARIONETTE); }
	/// <summary>
	/// Adds one stage's destroyed marionettes to the total.
	/// </summary>
	public void SetDestroyMarionetteCount(int count) { AddInt(GamePlayData.DATATYPE.CONDITION_DESTROY_MARIONETTE, count); }
	public void SetCompleteMarionetteCount() { AddInt(GamePlayData.DATATYPE.CONDITION_COMPLETE_MARIONETTE, 1); }
	#endregion

	#region Run data
	public int GetReviewOffer() { return GetInt(GamePlayData.DATATYPE.REVIEW_OFFER); }
	public void SetReviewOffer(int offer) { gameData.SetData<int>(GamePlayData.DATATYPE.REVIEW_OFFER, offer); }

	/// <summary>
	/// The last run day as yyyyMMdd.
	/// </summary>
	public string GetPreviousRunTime() { return gameData.GetData(GamePlayData.DATATYPE.LAST_RUNDATE); }
	public void SetPreviousRunTime() { gameData.SetData<string>(GamePlayData.DATATYPE.LAST_RUNDATE, DateTime.Today.ToString("yyyyMMdd")); }
	#endregion

	private static int StageIndex(int theme, int stage)
	{
		return theme * 100 + stage;
	}

	private int GetInt(GamePlayData.DATATYPE type, int index = 1)
	{
		return int.Parse(gameData.GetData(type, index));
	}

	private void AddInt(GamePlayData.DATATYPE type, int count, int index = 1)
	{
		gameData.SetData<int>(type, GetInt(type, index) + count, index);
	}
}
