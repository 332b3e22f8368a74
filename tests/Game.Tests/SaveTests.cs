/*
 * Tests the game's save layer end to end. Each test boots the game against a fresh save folder
 * through TestGame and changes state through SaveDataManager, GameContext, key taps or the
 * play-data collector. It then either reads the key=value save files straight from disk or reboots
 * and queries the restored values. Three small helpers parse a save file into a dictionary, tap
 * keys across two engine frames and read one play-data cell. SaveDataManager is a singleton, so
 * each test fetches GetInstance again after a boot or restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>J2 save and restore, J3 worker keys, J24 play statistics and score, J25 trophies.</summary>
public class SaveTests
{
    /// <summary>
    /// Lines without '=' are dropped, and each kept line is split at '=' into key and value. Keys
    /// must be unique within a file, since ToDictionary throws on a repeat.
    /// </summary>
    static Dictionary<string, string> Saved(string path)
    {
        return File.ReadAllLines(path).Where(l => l.Contains('=')).ToDictionary(l => l.Split('=')[0], l => l.Split('=')[1]);
    }

    /// <summary>
    /// Rooms.SAV sits under Data/user beside PlayData.SAV, while SYSTEM.SAV sits directly under
    /// Data, as J2 checks.
    /// </summary>
    static string Rooms(string folder) { return Path.Combine(folder, "Data", "user", "Rooms.SAV"); }

    /// <summary>
    /// All keys go down in one frame and come up in the next, so a chord such as LeftControl+U is
    /// held together for one frame.
    /// </summary>
    static void Tap(params KeyCode[] keys)
    {
        foreach (KeyCode k in keys) EngineDriver.PressKey(k);
        // Running a frame while the keys are down is what lets per-frame input polling see them
        // before they are released.
        EngineDriver.Frame();
        foreach (KeyCode k in keys) EngineDriver.ReleaseKey(k);
        EngineDriver.Frame();
    }

    /// <summary>
    /// The index picks a per-play slot and is zero-based: in J24 the first, uncleared play of 1-4
    /// reads from slot 0. Count entries such as PLAY_COUNT are read with the default 1.
    /// </summary>
    static string Play(int theme, int level, PlayDataCollector.PLAYDATA_TYPE type, int index = 1)
    {
        return SaveDataManager.GetInstance.PlayData.GetData(theme, level, type, index);
    }

    [Fact]
    public void J2_SaveAndRestore()
    {
        string folder = TestGame.NewSaveFolder();
        GameContext gc = TestGame.Boot(folder);
        SaveDataManager sdm = SaveDataManager.GetInstance;
        // SetGoldenPuzzle takes no stage and applies to the current ThemeLevel/stageLevel, here
        // 2-5, as GetGoldenPuzzle(2, 5) confirms after reboot.
        gc.ThemeLevel = 2;
        gc.stageLevel = 5;
        sdm.SetGoldenPuzzle(2);
        sdm.SetStageScore(2, 5, 4500);
        sdm.SetUnLockStage(0);
        sdm.SetThemeOpen(2);
        GameContext.m_nCurrBGMVolumeStep = 3;
        sdm.SetScreenSizeState(1);
        sdm.SetScreenRatioState(1);
        sdm.SetGameLanguage(LanguageState.French);
        // Registers one play of 2-5, which must come back as PLAY_COUNT "1" after the reboot.
        sdm.PlayData.OnStartStage(2, 5);
        // Quitting is what writes the save files here; the assertions that follow read them from
        // disk, not from memory.
        Application.Quit();

        Dictionary<string, string> rooms = Saved(Rooms(folder)), system = Saved(Path.Combine(folder, "Data", "SYSTEM.SAV"));
        Assert.Equal("4500", rooms["STAGE_SCORE0205"]);
        Assert.Equal("3", system["VOLUME_BGM"]);
        // Scores must land only in Rooms.SAV and the volume only in SYSTEM.SAV.
        Assert.False(rooms.ContainsKey("VOLUME_BGM") || system.ContainsKey("STAGE_SCORE0205"));
        Assert.True(File.Exists(Path.Combine(folder, "Data", "user", "PlayData.SAV")));

        // Booting the same folder again reloads every value from those files.
        gc = TestGame.Boot(folder);
        sdm = SaveDataManager.GetInstance;
        Assert.Equal(2, sdm.GetGoldenPuzzle(2, 5));
        Assert.Equal(2, sdm.GetTotalGoldPuzzle());
        // Submitting the restored 4500 again returns false, which shows the stored best came back;
        // an equal score is not taken as new.
        Assert.False(sdm.SetStageScore(2, 5, 4500));
        Assert.False(sdm.GetLockedStage(2, 21));
        Assert.True(sdm.IsUnLockTheme(2));
        Assert.Equal(3, GameContext.m_nCurrBGMVolumeStep);
        Assert.Equal(LanguageState.French, gc.currentLanguage);
        Assert.Equal((1, 1), (sdm.GetScreenSizeState(), sdm.GetScreenRatioState()));
        Assert.Equal("1", Play(2, 5, PlayDataCollector.PLAYDATA_TYPE.PLAY_COUNT));
    }

    [Fact]
    public void J2_PauseSavesOnlyOnPauseOutsideStartAndIntro()
    {
        string folder = TestGame.NewSaveFolder();
        GameObject worker = TestGame.Boot(folder).gcWorker.gameObject;
        SaveDataManager.GetInstance.SetStageScore(1, 1, 100);

        // This first pause arrives before the menu scene loads, and a resume (false) does not
        // save, so Rooms.SAV must still be missing. Only the pause after MainMenu_working loads
        // writes it. RequireReceiver makes the send fail if the worker has no handler.
        worker.SendMessage("OnApplicationPause", true, SendMessageOptions.RequireReceiver);
        Application.LoadLevel("MainMenu_working");
        worker.SendMessage("OnApplicationPause", false, SendMessageOptions.RequireReceiver);
        Assert.False(File.Exists(Rooms(folder)));

        worker.SendMessage("OnApplicationPause", true, SendMessageOptions.RequireReceiver);
        Assert.Equal("100", Saved(Rooms(folder))["STAGE_SCORE0101"]);
    }

    [Fact]
    public void J3_WorkerKeys()
    {
        string folder = TestGame.NewSaveFolder();
        GameContext gc = TestGame.Boot(folder);
        SaveDataManager sdm = SaveDataManager.GetInstance;
        // Saving first gives the before snapshot the full key set to compare against.
        sdm.Save();
        Dictionary<string, string> before = Saved(Rooms(folder));

        // U alone leaves stage 1-2 locked; only LeftControl+U unlocks all 8 themes and their 25
        // stages.
        Tap(KeyCode.U);
        Assert.True(sdm.GetLockedStage(1, 2));
        Tap(KeyCode.LeftControl, KeyCode.U);
        for (int t = 1; t <= 8; t++)
        {
            Assert.True(sdm.IsUnLockTheme(t));
            for (int s = 1; s <= 25; s++) Assert.False(sdm.GetLockedStage(t, s));
        }
        sdm.Save();
        Dictionary<string, string> after = Saved(Rooms(folder));
        // The unlock may change values but must not add or drop keys, and only keys with the three
        // prefixes below may differ.
        Assert.Equal(before.Keys.OrderBy(k => k), after.Keys.OrderBy(k => k));
        Assert.All(before.Keys.Where(k => before[k] != after[k]),
            k => Assert.Matches("^(STAGE_UNLOCK|THEME_OPEN|UNDERWORLD_)", k));

        string shots = Path.Combine(folder, "Data", "ScreenShot");
        Directory.CreateDirectory(shots);
        // With shots 3 and 10 already present, F4 must write 11, one past the highest number
        // rather than the file count. S then writes 12.
        File.WriteAllText(Path.Combine(shots, "Rooms2_ScreenShot_3.png"), "");
        File.WriteAllText(Path.Combine(shots, "Rooms2_ScreenShot_10.png"), "");
        Tap(KeyCode.F4);
        Assert.True(File.Exists(Path.Combine(shots, "Rooms2_ScreenShot_11.png")));
        Tap(KeyCode.S);
        Assert.True(File.Exists(Path.Combine(shots, "Rooms2_ScreenShot_12.png")));

        // Both are cleared first so the assertions prove that R set them again; a reload gives 22
        // trophy text rows.
        gc.UIText.ChangedManualiy = false;
        gc.trophyData.trophyTexts = null;
        Tap(KeyCode.R);
        Assert.True(gc.UIText.ChangedManualiy);
        Assert.Equal(22, gc.trophyData.trophyTexts.Count);
    }

    [Fact]
    public void J24_PlayStatisticsAndScore()
    {
        string folder = TestGame.NewSaveFolder();
        GameContext gc = StageFixture.Start(1, 1, null, folder);   // map 1-1: room/object/hero minimums 1/0/1, step 3 limit 3
        SaveDataManager sdm = SaveDataManager.GetInstance;
        // One move to the right, then 30 frames for the room to settle before the stage ends.
        StageFixture.Arrow(RoomManager.GetInstance.GetFocusRoom(), RoomUIArrow.TYPEARROW.MOVE_RIGHT).RoomArrow();
        EngineDriver.Frames(30);
        ((GameField)gc.stage).EndGame(true);
        sdm.PlayData.OnClearStage(gc.PuzzleCount);                 // GameClear

        Assert.Equal(1, sdm.GetRoomMoveCount());
        // Worked: (30 + 1 - 1) * 50 * 25 / 3 = 12500 for one move against a minimum of 1 and limit
        // 3. The object score is 30 * 35 * 25 / 3 = 8750.
        Assert.Equal((10 * 3 + 1 - 1) * 50 * 25 / 3, gc.GameScore.RoomMoveScore);
        Assert.Equal((10 * 3 + 0 - 0) * 35 * 25 / 3, gc.GameScore.ObjectScore);
        Assert.True(gc.GameScore.NewRecord);
        // The cleared stage already stored this score as a new record, so submitting it again
        // changes nothing.
        Assert.False(sdm.SetStageScore(1, 1, gc.GameScore.StageScore));

        // gameData is private, so it is read by reflection; its start count for stage 1-1 is keyed
        // 101.
        var rooms = (GamePlayData)typeof(SaveDataManager).GetField("gameData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sdm);
        Assert.Equal("1", rooms.GetData(GamePlayData.DATATYPE.STAGE_STARTCNT, 101));    // one entered stage, one start

        // The restart makes the assertions below read the play data back from disk.
        TestGame.Restart(folder);
        Assert.Equal("1", Play(1, 1, PlayDataCollector.PLAYDATA_TYPE.PLAY_COUNT));       // and one play
        Assert.Equal("1", Play(1, 1, PlayDataCollector.PLAYDATA_TYPE.RESTART_COUNT));
        Assert.Equal("1", Play(1, 1, PlayDataCollector.PLAYDATA_TYPE.MOVE_COUNT, 0));
        Assert.Equal("3", Play(1, 1, PlayDataCollector.PLAYDATA_TYPE.PUZZLE_SCORE, 0));
    }

    [Fact]
    public void J24_LogTotalsAddUpOnceAcrossStages()
    {
        GameContext gc = TestGame.Boot(TestGame.NewSaveFolder());
        SaveDataManager sdm = SaveDataManager.GetInstance;
        // Each ApplyGamePlayData adds only what was logged since the previous apply. The totals
        // are lamp 1, rotate 1 and marionette 1 + 1 = 2, and the third, empty apply adds nothing.
        gc.playLog.UseLamp();
        gc.playLog.RotateRoom();
        gc.playLog.DestroyMarionette();
        gc.playLog.ApplyGamePlayData();
        gc.playLog.DestroyMarionette();
        gc.playLog.ApplyGamePlayData();
        gc.playLog.ApplyGamePlayData();
        Assert.Equal((1, 1, 2), (sdm.GetLampCount(), sdm.GetRoomRotateCount(), sdm.GetDestroyMarionetteCount()));
    }

    [Fact]
    public void J24_PlayDataGoesOnAfterReboot()
    {
        string folder = TestGame.NewSaveFolder();
        TestGame.Restart(folder);
        PlayDataCollector pd = SaveDataManager.GetInstance.PlayData;
        // The first play records one restart and one death, then is saved without a clear, so it
        // stays as an uncleared play across the reboot.
        pd.OnRestartStage(2, 3);              // GameField.ResetGame, then Stage.OnStageStart
        pd.OnStartStage(2, 3);
        pd.OnAnnDead();                       // Character
        SaveDataManager.GetInstance.Save();   // quit during a play that was not cleared

        TestGame.Restart(folder);
        pd = SaveDataManager.GetInstance.PlayData;
        pd.OnStartStage(2, 3);
        pd.OnRoomMove();
        pd.OnUseItem();
        pd.OnClearStage(3);

        TestGame.Restart(folder);
        // Two plays in all. Slot 0 is the uncleared one with 0 moves; slot 1 has the one move and
        // the clear with 3 puzzles.
        Assert.Equal("2", Play(2, 3, PlayDataCollector.PLAYDATA_TYPE.PLAY_COUNT));
        Assert.Equal("1", Play(2, 3, PlayDataCollector.PLAYDATA_TYPE.RESTART_COUNT));
        Assert.Equal("1", Play(2, 3, PlayDataCollector.PLAYDATA_TYPE.DEATH_COUNT));
        Assert.Equal("0", Play(2, 3, PlayDataCollector.PLAYDATA_TYPE.MOVE_COUNT, 0));
        Assert.Equal("1", Play(2, 3, PlayDataCollector.PLAYDATA_TYPE.MOVE_COUNT, 1));
        Assert.Equal("3", Play(2, 3, PlayDataCollector.PLAYDATA_TYPE.PUZZLE_SCORE, 1));
        Assert.Equal("-1", Play(2, 3, PlayDataCollector.PLAYDATA_TYPE.REMAIN_ITEM_COUNT, 1)); // every play starts at 0 items
    }

    [Fact]
    public void J24_ClearRecordGoesToItsPlay()
    {
        TestGame.Restart(TestGame.NewSaveFolder());
        PlayDataCollector pd = SaveDataManager.GetInstance.PlayData;
        // This play ends without a clear and keeps score "0". The two clears then go to plays 1
        // and 2 in order, and the room move goes only to play 1.
        pd.OnStartStage(1, 4);                // a play left without a clear
        pd.OnStartStage(1, 4);
        pd.OnRoomMove();
        pd.OnClearStage(2);
        pd.OnStartStage(1, 4);
        pd.OnClearStage(3);
        var score = PlayDataCollector.PLAYDATA_TYPE.PUZZLE_SCORE;
        Assert.Equal(("0", "2", "3"), (Play(1, 4, score, 0), Play(1, 4, score, 1), Play(1, 4, score, 2)));
        Assert.Equal("1", Play(1, 4, PlayDataCollector.PLAYDATA_TYPE.MOVE_COUNT, 1));
    }

    [Fact]
    public void J24_ScoreMarginRecordAndZeroLimit()
    {
        GameContext gc = TestGame.Boot(TestGame.NewSaveFolder());
        GameScore score = gc.GameScore;
        // Sixteen room moves give a move score of 0. The stage total is 10*35*25 + 10*11*25 = 8750
        // + 2750 = 11500.
        for (int i = 0; i < 16; i++) score.IncreaseRoomMoveCount();
        score.CalculateScore(1, 3, 5, 0, 0);
        Assert.Equal(0, score.RoomMoveScore);
        Assert.Equal(10 * 35 * 25 + 10 * 11 * 25, score.StageScore);
        Assert.True(score.NewRecord);

        // The same inputs give the same 11500, which no longer counts as a record.
        score.CalculateScore(1, 3, 5, 0, 0);
        Assert.False(score.NewRecord);

        score.ResetScore();
        // After ResetScore, all-zero inputs give 24000 and are reported as a new record.
        score.CalculateScore(0, 0, 0, 0, 0);
        Assert.Equal(24000, score.StageScore);
        Assert.True(score.NewRecord);
    }

    [Fact]
    public void J25_Trophies()
    {
        GameContext gc = TestGame.Boot(TestGame.NewSaveFolder());
        SaveDataManager sdm = SaveDataManager.GetInstance;
        // 399 moves earn nothing, and the 400th earns trophy 13. A second refresh returns nothing,
        // so each trophy is reported once, and its stored state becomes 1.
        sdm.AddRoomMoveCount(399);
        Assert.Empty(gc.trophyData.RefreshTrophyGetState());
        sdm.AddRoomMoveCount(1);
        Assert.Equal(new[] { 13 }, gc.trophyData.RefreshTrophyGetState());
        Assert.Empty(gc.trophyData.RefreshTrophyGetState());
        Assert.Equal(1, sdm.GetTrophyGetState()[13]);

        TrophyAlarm alarm = Menu.Alarm(null);
        EngineDriver.Frame();
        List<bool> calls = new List<bool>();
        // Clicks step through the queue 13, then 0. Names and descriptions come from trophyTexts
        // row id+1, which is 14 for trophy 13. The callback stays uncalled until joystick button 0
        // closes the alarm, then fires once with true and hides the dim, shadow and trophy.
        alarm.InvokeTrophyAlarm(new List<int> { 13, 0 }, calls.Add, true);
        EngineDriver.PressMouse(0);
        EngineDriver.Frame();
        EngineDriver.ReleaseMouse(0);
        Assert.True(EngineDriver.RunUntil(() => alarm.l_trophies[13].activeSelf, 30));
        Assert.Equal(gc.trophyData.trophyTexts[14][0], alarm.Text_TrophyName.text);
        Assert.Equal(gc.trophyData.trophyTexts[14][2], alarm.Text_TrophyDesc.text);
        Assert.True(alarm.dim.activeSelf && alarm.trophyShadow_F.activeSelf);

        EngineDriver.PressMouse(0);
        EngineDriver.Frame();
        EngineDriver.ReleaseMouse(0);
        Assert.True(EngineDriver.RunUntil(() => alarm.l_trophies[0].activeSelf, 30));
        Assert.False(alarm.l_trophies[13].activeSelf);
        Assert.Equal("Gold Finder", alarm.Text_TrophyName.text);
        Assert.Empty(calls);

        Tap(KeyCode.JoystickButton0);
        Assert.True(EngineDriver.RunUntil(() => calls.Count > 0, 30));
        Assert.Equal(new[] { true }, calls);
        Assert.False(alarm.l_trophies[0].activeSelf || alarm.trophyShadow_F.activeSelf || alarm.dim.activeSelf);
    }

    [Fact]
    public void J25_TrophyConditionsAndEmptyAlarm()
    {
        GameContext gc = TestGame.Boot(TestGame.NewSaveFolder());
        SaveDataManager sdm = SaveDataManager.GetInstance;
        gc.ThemeLevel = 1;
        // The loop gives stages 1-15 to 1-24 three golden puzzles each. Together with 5-12 and a
        // full ending, this earns trophies 0, 6, 15 and 20, in ascending order.
        for (gc.stageLevel = 15; gc.stageLevel <= 24; gc.stageLevel++) sdm.SetGoldenPuzzle(3);
        gc.ThemeLevel = 5;
        gc.stageLevel = 12;
        sdm.SetGoldenPuzzle(1);
        sdm.SetEndingCondition(EndingConditionType.CLEAR_ALL);
        Assert.Equal(new[] { 0, 6, 15, 20 }, gc.trophyData.RefreshTrophyGetState());

        List<bool> calls = new List<bool>();
        // An empty queue shows nothing and, within one frame, hands the given false straight to
        // the callback.
        Menu.Alarm(null).InvokeTrophyAlarm(new List<int>(), calls.Add, false);
        EngineDriver.Frame();
        Assert.Equal(new[] { false }, calls);
    }
}
