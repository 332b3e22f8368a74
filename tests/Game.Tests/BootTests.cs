using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void J1_Boot()
    {
        GameContext gc = TestGame.Boot(TestGame.NewSaveFolder(), SystemLanguage.German);

        Assert.Equal(LanguageState.German, gc.currentLanguage);
        Assert.Equal(LanguageState.German, SaveDataManager.GetInstance.GetGameLanguage());
        Assert.Equal("Spring 1", gc.stageName.GetName(1, 1));
        Assert.False(string.IsNullOrEmpty(gc.UIText.GetText(UITextData.LIST.INGAME, (int)UITextData.INGAME.RESUME)));
        Assert.Equal(22, gc.trophyData.trophyTexts.Count);
        Assert.Equal(new[] { "ObjectFactory", "Intro" }, EngineDriver.LoadedScenes.ToArray());
        Assert.Equal(1280, Screen.width);
        Assert.Equal(720, Screen.height);
    }
}
