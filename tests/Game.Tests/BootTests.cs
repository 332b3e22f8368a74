using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void J1_Boot()
    {
        string folder = TestGame.NewSaveFolder();
        TestGame.Restart(folder);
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

    [Fact]
    public void J1_SavedScreenWiderThanMonitorStepsDown()
    {
        foreach (var (size, ratio, monitorW, monitorH, w, h) in new[] { (2, 0, 1600, 900, 1600, 900), (0, 0, 1024, 768, 960, 640) })
        {
            TestGame.Restart(TestGame.NewSaveFolder());
            EngineDriver.Resolutions = new[] { new Resolution { width = monitorW, height = monitorH } };
            SaveDataManager.GetInstance.SetScreenSizeState(size);
            SaveDataManager.GetInstance.SetScreenRatioState(ratio);
            new GameObject("StartScene").AddComponent<StartScene>();
            Assert.Equal((w, h), (Screen.width, Screen.height));
        }
    }
}
