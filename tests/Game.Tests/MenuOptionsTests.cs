using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// J9-J12: settings, reset data, quit and the trophy cabinet, on a main menu built here with the
/// names, children and inspector fields the menu classes look up.
/// </summary>
public class MenuOptionsTests
{
    readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
    readonly List<GameObject> roots = new List<GameObject>();
    ControlUIPanel panel;
    GameObject settings;
    TrophyDisplay cabinet;

    static readonly string[] OptionButtons = { "MusicButton", "SEButton", "FullScreenButton", "LanguageButton",
        "ScreenResolutionButton", "ScreenRatioButton", "InitializeButton", "CreditButton" };

    /// <summary>"a/b": made under "a"; roots stay inactive until Open, then wake in the order made.</summary>
    GameObject N(string path, params Type[] comps)
    {
        int cut = path.LastIndexOf('/');
        GameObject go = new GameObject(path.Substring(cut + 1));
        if (cut < 0) { go.SetActive(false); roots.Add(go); }
        else go.transform.parent = made[path.Substring(0, cut)].transform;
        made[path] = go;
        foreach (Type t in comps)
            typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(t).Invoke(go, null);
        return go;
    }

    GameObject Label(string path) { return N(path, typeof(UILabel), typeof(SelectFont)); }

    GameObject Button(string path, params string[] children)
    {
        GameObject go = N(path, typeof(UIAnimation), typeof(UISprite), typeof(UIImageButton), typeof(BoxCollider));
        foreach (string child in children) N(path + "/" + child);
        return go;
    }

    /// <summary>Boots (then runs booted, e.g. to change the save), builds the main menu and lets the title settle.</summary>
    void Open(string save, SystemLanguage language = SystemLanguage.English, bool pad = false, Action booted = null)
    {
        TestGame.Boot(save, language);
        booted?.Invoke();
        Camera cam = N("Main Camera", typeof(Camera)).GetComponent<Camera>();
        cam.gameObject.tag = "MainCamera";
        cam.orthographic = true;
        N("FontFactory", typeof(LocalizeStringData));
        N("TrophyAlarm", typeof(TrophyAlarm));
        N("BackButton", typeof(UIAnimation)); N("BackButton/XBox_LeftArrow"); Label("BackButton/Label");
        N("MainUI_bar", typeof(UIAnimation), typeof(MeshRenderer));
        N("GeneralPanel", typeof(GeneralPanel));
        N("TitlePanel", typeof(RoomsTitle), typeof(FullScreenFadeAnimation));
        N("TitlePanel/Title", typeof(UIAnimation), typeof(UIImageButton), typeof(BoxCollider));
        N("TitlePanel/Title/TitleSprite", typeof(UISprite));
        N("TitlePanel/SettingButton", typeof(UIAnimation)); N("TitlePanel/SettingButton/XBox_RT");
        N("TitlePanel/QuitButton", typeof(UIAnimation)); N("TitlePanel/QuitButton/XBox_LT");
        N("TitlePanel/Copyright");
        for (int i = 1; i <= 4; i++) Button("Theme" + i + "Button");
        Button("GoUnderWorldButton", "XBox_RT"); Button("TrophyButton", "XBox_RT");
        N("ThemePanel", typeof(ThemePanel));
        settings = N("SettingPanel", typeof(SettingPanel));
        N("SettingPanel/XBox_HelpPanel");
        foreach (string b in OptionButtons) { Button("SettingPanel/" + b, "Highlight"); Label("SettingPanel/" + b + "/Label"); }
        N("ScreenBlackPlane");
        N("Stages", typeof(StageSelectNew));
        for (int i = 1; i <= 4; i++)
        {
            string t = "Theme0" + i;
            N(t + "_exterior"); N(t + "_exterior/plane_glow", typeof(MeshRenderer)); N(t + "_exterior/" + t + "_light");
        }
        foreach (string bare in new[] { "StageSelectPanel", "Additional_Art", "Mansions", "fence_light", "hero_dark", "MainMenu_sideL", "MainMenu_sideR", "Tree" })
            N(bare);
        cabinet = N("TrophyDisplay", typeof(TrophyDisplay)).GetComponent<TrophyDisplay>();
        N("TrophyDisplay/XBox_HelpPanel"); N("TrophyDisplay/Container");
        cabinet.trophyShadow_F = N("TrophyDisplay/Shadow");
        cabinet.trophyShadow_F.SetActive(false);
        cabinet.Text_TrophyName = N("TrophyDisplay/Name", typeof(UILabel)).GetComponent<UILabel>();
        cabinet.Text_TrophyDesc = N("TrophyDisplay/Desc", typeof(UILabel)).GetComponent<UILabel>();
        Material on = N("TrophyDisplay/On", typeof(MeshRenderer)).renderer.material, off = N("TrophyDisplay/Off", typeof(MeshRenderer)).renderer.material;
        for (int i = 1; i <= 21; i++)
        {
            Trophy t = N("TrophyDisplay/Container/" + i.ToString("00"), typeof(Trophy), typeof(BoxCollider), typeof(MeshRenderer)).GetComponent<Trophy>();
            t.raycastCamera = cam; t.mat_active = on; t.mat_deactive = off;
            cabinet.l_trophies.Add(t);
        }
        panel = N("ControlUIPanels", typeof(ControlUIPanel)).GetComponent<ControlUIPanel>();
        panel.QuitNotice = N("ControlUIPanels/QuitNotice", typeof(QuitGame));
        Label("ControlUIPanels/QuitNotice/QuitTitle"); Label("ControlUIPanels/QuitNotice/Quit");
        panel.InitNotice = N("ControlUIPanels/InitNotice", typeof(InitNotice));
        Label("ControlUIPanels/InitNotice/DialogBox"); Label("ControlUIPanels/InitNotice/Title");
        foreach (string b in new[] { "QuitNotice/QuitConfirm", "QuitNotice/QuitCancel", "InitNotice/Confirm", "InitNotice/Cancel" })
        {
            N("ControlUIPanels/" + b, typeof(UIImageButton), typeof(UISprite));
            Label("ControlUIPanels/" + b + (b.StartsWith("Quit") ? "/Label" : "/DialogBox"));
        }
        panel.QuitNotice.SetActive(false);
        panel.InitNotice.SetActive(false);
        if (pad) EngineDriver.JoystickNames = new[] { "Controller" };
        foreach (GameObject r in roots) r.SetActive(true);
        EngineDriver.Frames(20);
        Assert.Equal(ControlUIPanel.SceneState.MAIN, panel.CurrSceneState);
    }

    /// <summary>Opens the settings the way the title's setting button does.</summary>
    void OpenSettings(string save, SystemLanguage language = SystemLanguage.English, bool pad = false, Action booted = null)
    {
        Open(save, language, pad, booted);
        panel.MainToSetting();
        EngineDriver.Frames(20);
        Assert.Equal(ControlUIPanel.SceneState.SETTING, panel.CurrSceneState);
    }

    /// <summary>An NGUI button message: the target gets the function with the button as argument.</summary>
    void Click(GameObject target, string function, string button = null)
    {
        target.SendMessage(function, button == null ? null : made[button], SendMessageOptions.DontRequireReceiver);
        EngineDriver.Frames(20);
    }

    static void Tap(KeyCode key) { EngineDriver.PressKey(key); EngineDriver.Frame(); EngineDriver.ReleaseKey(key); EngineDriver.Frames(2); }

    /// <summary>A D-pad press and release: "6th axis" -1 left / 1 right, "7th axis" -1 down.</summary>
    static void DPad(string axis, float value) { EngineDriver.SetAxis(axis, value); EngineDriver.Frame(); EngineDriver.SetAxis(axis, 0); EngineDriver.Frames(2); }

    static string Sprite(GameObject go) { return go.GetComponent<UISprite>().spriteName; }

    static float SEVolume { get { return GameContext.GetInstance.Audio.gameObject.GetComponents<AudioSource>()[1].volume; } }

    [Fact]
    public void J9_Settings()
    {
        string save = TestGame.NewSaveFolder();
        OpenSettings(save);
        GameContext gc = GameContext.GetInstance;
        foreach (string handler in new[] { "ClickMusic", "ClickSE", "ClickToggleFullScreen", "ClickToggleResolution", "ClickToggleRatio", "ClickLanguage" })
            Click(settings, handler);

        Assert.Equal(0.66f, gc.Audio.audio.volume, 3);
        Assert.Equal(0.66f, SEVolume, 3);
        Assert.Equal("setting_music_v2", Sprite(made["SettingPanel/MusicButton"]));
        Assert.Equal((1680, 1050, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(LanguageState.German, gc.currentLanguage);
        Assert.True(made["SettingPanel/LanguageButton"].GetComponent<BoxCollider>().enabled);

        Click(settings, "ClickCredit");
        Assert.Equal("Credit", Application.loadedLevelName);

        Application.Quit();
        gc = TestGame.Boot(save);
        Assert.Equal((2, 2, false, 1, 1), (GameContext.m_nCurrBGMVolumeStep, GameContext.m_nCurrSEVolumeStep,
            GameContext.m_bIsFullScreen, GameContext.m_nCurrScreenSizeStep, GameContext.m_nCurrScreenRatioStep));
        Assert.Equal(LanguageState.German, gc.currentLanguage);
        Assert.Equal((1680, 1050), (Screen.width, Screen.height));
        Assert.Equal(0.66f, gc.Audio.audio.volume, 3);
    }

    [Fact]
    public void J9_VolumeStepsWrapFromThreeToSilence()
    {
        OpenSettings(TestGame.NewSaveFolder());
        SaveDataManager sdm = SaveDataManager.GetInstance;
        AudioSource bgm = GameContext.GetInstance.Audio.audio;
        // From the default step 1: 2, 3, then back to 0 (silent), then 1 again.
        float[] volumes = { 0.66f, 0.99f, 0f, 0.33f };
        foreach (float v in volumes)
        {
            Click(settings, "ClickMusic");
            Click(settings, "ClickSE");
            Assert.Equal(v, bgm.volume, 3);
            Assert.Equal(v, SEVolume, 3);
        }
        Assert.Equal((1, 1), (sdm.GetBGMState(), sdm.GetSEState()));
        Assert.Equal(("setting_music_v1", "setting_SE_v1"), (Sprite(made["SettingPanel/MusicButton"]), Sprite(made["SettingPanel/SEButton"])));
    }

    [Fact]
    public void J9_ScreenStepsWrapThroughTheSizeTable()
    {
        OpenSettings(TestGame.NewSaveFolder());
        var sizes = new List<(int, int)>();
        for (int i = 0; i < 3; i++) { Click(settings, "ClickToggleResolution"); sizes.Add((Screen.width, Screen.height)); }
        for (int i = 0; i < 3; i++) { Click(settings, "ClickToggleRatio"); sizes.Add((Screen.width, Screen.height)); }
        Assert.Equal(new[] { (1600, 900), (1920, 1080), (1280, 720), (1280, 800), (960, 640), (1280, 720) }, sizes.ToArray());
        Assert.Equal((0, 0), (SaveDataManager.GetInstance.GetScreenSizeState(), SaveDataManager.GetInstance.GetScreenRatioState()));
        Assert.Equal("setting_ratio_16-9", Sprite(made["SettingPanel/ScreenRatioButton"]));
    }

    [Fact]
    public void J9_LanguageChangeSwapsTheFontAndReloadsEveryTable()
    {
        var fonts = new Dictionary<string, UIFont>();
        OpenSettings(TestGame.NewSaveFolder(), SystemLanguage.Japanese, booted: () =>
        {
            foreach (string f in new[] { "font_Japanese", "font_Chinese" })
            {
                GameObject prefab = new GameObject(f);
                fonts[f] = prefab.AddComponent<UIFont>();
                EngineDriver.RegisterResource("Languages/" + f, prefab);
            }
        });
        GameContext gc = GameContext.GetInstance;
        UILabel music = made["SettingPanel/MusicButton/Label"].GetComponent<UILabel>();
        Assert.Equal(("Music", fonts["font_Japanese"]), (music.text, music.font));

        Click(settings, "ClickLanguage");

        Assert.Equal(LanguageState.Chinese_Sim, gc.currentLanguage);
        Assert.Equal(LanguageState.Chinese_Sim, SaveDataManager.GetInstance.GetGameLanguage());
        Assert.Equal(("音乐", fonts["font_Chinese"]), (music.text, music.font));
        Assert.Equal("春 1", gc.stageName.GetName(1, 1));
        Assert.StartsWith("我在哪里", gc.eventData.GetsSripts());
        Assert.Contains(gc.endData.GetPuzzleString(3), new[] { "完美！", "拼图全齐了！" });
        Assert.Equal("寻金者", gc.trophyData.trophyTexts[1][0]);
    }

    [Fact]
    public void J9_PadDownFromMusicThenAClicksResolution()
    {
        OpenSettings(TestGame.NewSaveFolder(), pad: true);
        settings.GetComponent<SettingPanel>().SetFocusButton(SettingPanel.eOptionButtonType.OptionButton_Music);
        DPad("7th axis", -1f);
        Assert.True(made["SettingPanel/ScreenResolutionButton/Highlight"].activeSelf);
        Tap(KeyCode.JoystickButton0);
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
    }

    [Fact]
    public void J10_ResetData()
    {
        OpenSettings(TestGame.NewSaveFolder());
        SaveDataManager sdm = SaveDataManager.GetInstance;
        GameContext gc = GameContext.GetInstance;
        sdm.UnLockAllData();
        gc.ThemeLevel = 3;
        GameObject notice = panel.InitNotice;

        Click(settings, "ClickInitialize");
        Assert.True(notice.activeSelf);
        Assert.Equal(ControlUIPanel.SceneState.NOTICE, panel.CurrSceneState);
        Assert.Equal("Reset all progress?", made["ControlUIPanels/InitNotice/DialogBox"].GetComponent<UILabel>().text);
        Assert.False(made["SettingPanel/MusicButton"].GetComponent<BoxCollider>().enabled);
        Assert.True(made["ScreenBlackPlane"].activeSelf);

        Click(notice, "ClickButton", "ControlUIPanels/InitNotice/Cancel");
        Assert.False(notice.activeSelf);
        Assert.Equal(ControlUIPanel.SceneState.SETTING, panel.CurrSceneState);
        Assert.True(made["SettingPanel/MusicButton"].GetComponent<BoxCollider>().enabled);
        Assert.False(sdm.GetLockedStage(2, 7));
        Assert.Equal(3, gc.ThemeLevel);

        Click(settings, "ClickInitialize");
        Click(notice, "ClickButton", "ControlUIPanels/InitNotice/Confirm");
        Assert.False(notice.activeSelf);
        Assert.Equal(ControlUIPanel.SceneState.SETTING, panel.CurrSceneState);
        Assert.True(sdm.GetLockedStage(2, 7));
        Assert.False(sdm.GetLockedStage(1, 1));
        Assert.False(sdm.IsUnLockTheme(2));
        Assert.Equal((1, 1), (gc.ThemeLevel, gc.stageLevel));
        Assert.Equal(("icon_mansion01_touch", "unknown_mansion02"), (Sprite(made["Theme1Button"]), Sprite(made["Theme2Button"])));
    }

    [Fact]
    public void J11_QuitGame()
    {
        string save = TestGame.NewSaveFolder();
        Open(save, pad: true);
        GameContext gc = GameContext.GetInstance;
        GameObject notice = panel.QuitNotice;
        RoomsTitle title = made["TitlePanel"].GetComponent<RoomsTitle>();

        title.OnClick_QuitGame();
        EngineDriver.Frames(20);
        Assert.Equal(ControlUIPanel.SceneState.NOTICE, panel.CurrSceneState);
        Assert.Equal("Do you really want to quit?", made["ControlUIPanels/QuitNotice/Quit"].GetComponent<UILabel>().text);
        Assert.Equal("popup_btn_touch", Sprite(made["ControlUIPanels/QuitNotice/QuitCancel"]));

        Click(notice, "ClickButton", "ControlUIPanels/QuitNotice/QuitCancel");
        Assert.False(notice.activeSelf);
        Assert.Equal(ControlUIPanel.SceneState.MAIN, panel.CurrSceneState);
        Assert.True(made["TitlePanel/Copyright"].activeSelf);
        Assert.True(gc.UIButtonController.ButtonEnabled);
        Assert.False(EngineDriver.QuitRequested);

        title.OnClick_QuitGame();
        EngineDriver.Frames(20);
        SaveDataManager.GetInstance.SetThemeOpen(3);
        DPad("6th axis", -1f);
        Assert.Equal("popup_btn_touch", Sprite(made["ControlUIPanels/QuitNotice/QuitConfirm"]));
        Tap(KeyCode.JoystickButton0);
        Assert.True(EngineDriver.QuitRequested);

        TestGame.Boot(save);
        Assert.True(SaveDataManager.GetInstance.IsUnLockTheme(3));
    }

    [Fact]
    public void J12_TrophyCabinet()
    {
        Open(TestGame.NewSaveFolder(), pad: true, booted: () => SaveDataManager.GetInstance.SetTrophyGetState(2));
        GameContext gc = GameContext.GetInstance;
        Assert.Equal(new[] { false, false, true, false }, cabinet.l_trophies.GetRange(0, 4).ConvertAll(t => t.isActive).ToArray());
        Assert.Same(cabinet.l_trophies[2].mat_active, cabinet.l_trophies[2].renderer.material);

        panel.SetSceneState(ControlUIPanel.SceneState.TROPHY);
        cabinet.ShowTrophyDisplay();
        Tap(KeyCode.JoystickButton0);
        Assert.True(cabinet.trophyShadow_F.activeSelf);
        Assert.Equal((gc.trophyData.trophyTexts[1][0], "Collect 30 golden puzzle pieces."), (cabinet.Text_TrophyName.text, cabinet.Text_TrophyDesc.text));

        Tap(KeyCode.JoystickButton0);
        Assert.False(cabinet.trophyShadow_F.activeSelf);
        Assert.False(cabinet.Text_TrophyDesc.gameObject.activeSelf);

        DPad("6th axis", 1f);
        DPad("6th axis", 1f);
        Tap(KeyCode.JoystickButton0);
        Assert.Equal((gc.trophyData.trophyTexts[3][0], gc.trophyData.trophyTexts[3][2]), (cabinet.Text_TrophyName.text, cabinet.Text_TrophyDesc.text));
        Assert.StartsWith("You collected", cabinet.Text_TrophyDesc.text);
    }
}
