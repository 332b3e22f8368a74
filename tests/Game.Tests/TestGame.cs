using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test as a fresh run of the game: a new save folder (also the working folder, where
/// settings land as Data/SYSTEM.SAV), a clean engine and no singletons left from an earlier run.
/// </summary>
static class TestGame
{
    public static string NewSaveFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "gametest_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "Data"));
        return dir;
    }

    /// <summary>What the engine's loop printed since the last restart (Menu.NoErrors reads it).</summary>
    public static StringWriter Log;

    /// <summary>Restarts the process state over the given save folder, as a new boot would.</summary>
    public static void Restart(string saveFolder, SystemLanguage language = SystemLanguage.English)
    {
        Console.SetOut(Log = new StringWriter());
        Directory.SetCurrentDirectory(saveFolder);
        foreach (Type t in new[] { typeof(GameContext), typeof(SaveDataManager), typeof(RoomManager), typeof(XBoxController) })
            typeof(Singleton<>).MakeGenericType(t).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(Room).GetField("arrangeRoomCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Room.isSwap = false;
        EngineDriver.Reset(saveFolder);
        EngineDriver.SystemLanguage = language;
    }

    /// <summary>Boots through StartScene as the start command does and waits for "Intro".</summary>
    public static GameContext Boot(string saveFolder, SystemLanguage language = SystemLanguage.English)
    {
        Restart(saveFolder, language);
        new GameObject("StartScene").AddComponent<StartScene>();
        Assert.True(EngineDriver.RunUntil(() => Application.loadedLevelName == "Intro", 120));
        return GameContext.GetInstance;
    }
}
