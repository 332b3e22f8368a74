using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void J1_Boot()
    {
        string folder = TestGame.NewSaveFolder();
        TestGame.Restart(folder);
        // The screen states are saved before booting so the boot reads them from disk; the test
        // expects them to give 1680 by 1050.
        SaveDataManager.GetInstance.SetScreenSizeState(1);
        SaveDataManager.GetInstance.SetScreenRatioState(1);
        SaveDataManager.GetInstance.Save();

        GameContext gc = TestGame.Boot(folder, SystemLanguage.Chinese);

        Assert.Equal(LanguageState.Chinese_Sim, gc.currentLanguage);
        Assert.Equal(LanguageState.Chinese_Sim, SaveDataManager.GetInstance.GetGameLanguage());
        Assert.Equal("春 1", gc.stageName.GetName(1, 1));
        Assert.False(string.IsNullOrEmpty(gc.UIText.GetText(UITextData.LIST.INGAME, (int)UITextData.INGAME.RESUME)));
        Assert.Equal(22, gc.trophyData.trophyTexts.Count);
        Assert.Equal(new[] { "ObjectFactory", "Intro" }, EngineDriver.LoadedScenes.ToArray());
        Assert.Equal(1680, Screen.width);
        Assert.Equal(1050, Screen.height);
    }

    /// <summary>Moves the given files of Data/Localization/ aside until disposed, as an install that lacks them.</summary>
    sealed class Missing : IDisposable
    {
        readonly string[] paths;
        public Missing(params string[] files)
        {
            paths = files.Select(f => Path.Combine(CFileManager.GetInstance.ParentDirectory(), "Localization", f)).ToArray();
            foreach (string p in paths) File.Move(p, p + ".missing");
        }
        /// <summary>
        /// Runs even when the body throws, so a failing test still puts the files back for later
        /// tests.
        /// </summary>
        public void Dispose() { foreach (string p in paths) File.Move(p + ".missing", p); }
    }

    [Fact]
    public void J1_BootWithLanguageFilesMissing()
    {
        string folder = TestGame.NewSaveFolder();
        // Puzzle string 3 may come out as either text, so both are accepted.
        string[] perfect = { "Perfect!", "All the pieces!" };
        using (new Missing("Eng/dialog.txt"))
            TestGame.Boot(folder);                                        // read when the texts are made
        Menu.NoErrors();
        using (new Missing("Spa/dialog.txt", "Spa/inter.txt", "Spa/trophy.txt"))
        {
            TestGame.Boot(folder, SystemLanguage.Spanish);                // the reload finds none of them
            Menu.NoErrors();
            GameContext gc = TestGame.Boot(folder, SystemLanguage.Spanish);
            Assert.Contains(gc.endData.GetPuzzleString(3), perfect);      // a later boot reads them again
            Assert.Equal(22, gc.trophyData.trophyTexts.Count);
        }
        using (new Missing("Eng/inter.txt"))                              // first read fails, the reload works
            Assert.Contains(TestGame.Boot(folder, SystemLanguage.Spanish).endData.GetPuzzleString(3), perfect);
    }

    [Fact]
    public void J1_SavedScreenWiderThanMonitorStepsDown()
    {
        // Each tuple holds the saved size and ratio states, the monitor's only resolution, and the
        // expected screen; for example, states 0 and 0 on a 1024 by 768 monitor give 960 by 640.
        foreach (var (size, ratio, monitorW, monitorH, w, h) in new[] { (2, 0, 1600, 900, 1600, 900), (0, 0, 1024, 768, 960, 640) })
        {
            TestGame.Restart(TestGame.NewSaveFolder());
            EngineDriver.Resolutions = new[] { new Resolution { width = monitorW, height = monitorH } };
            SaveDataManager.GetInstance.SetScreenSizeState(size);
            SaveDataManager.GetInstance.SetScreenRatioState(ratio);
            // The assertion right after this line shows that adding StartScene applies the saved
            // screen state.
            new GameObject("StartScene").AddComponent<StartScene>();
            Assert.Equal((w, h), (Screen.width, Screen.height));
        }
    }
}
