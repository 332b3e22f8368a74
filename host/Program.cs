// The start: does the engine's part and no more. It creates the "StartScene" object with StartScene,
// runs frames until "Intro" has loaded, then quits through Application.Quit.
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        // The game runs from its own folder: settings go to the relative Data/SYSTEM.SAV there.
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        EngineDriver.Reset(Path.Combine(AppContext.BaseDirectory, "save"));
        GameObject start = new GameObject("StartScene");
        start.AddComponent<StartScene>();
        if (!EngineDriver.RunUntil(() => EngineDriver.LoadedScenes.Contains("Intro"), 300))
        {
            Console.WriteLine("Boot did not reach Intro.");
            return 1;
        }
        GameContext gc = GameContext.GetInstance;
        Console.WriteLine("== Boot summary ==");
        Console.WriteLine("Language:   " + gc.currentLanguage);
        Console.WriteLine("UI text:    " + gc.UIText.GetText(UITextData.LIST.COMMON, 1));
        Console.WriteLine("Stage 1-1:  " + gc.stageName.GetName(1, 1));
        Console.WriteLine("Trophies:   " + gc.trophyData.trophyTexts.Count + " texts");
        Console.WriteLine("Clear text: " + gc.endData.GetPuzzleString(3));
        Console.WriteLine("Screen:     " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full screen" : " windowed"));
        Console.WriteLine("Scenes:     " + string.Join(", ", EngineDriver.LoadedScenes));
        Application.Quit();
        EngineDriver.Frame();
        return EngineDriver.QuitRequested ? 0 : 1;
    }
}
