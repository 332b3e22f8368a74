/*
 * Checks the settings, reset, quit and trophy cabinet on the main menu that Menu.Open builds.
 * Build is passed as the scene extender, so the dialog labels, buttons and trophy cabinet exist
 * and its fields point at them before the scene's Awake calls run. Tests call handlers by
 * SendMessage or drive them with pad input, then assert on GameContext, SaveDataManager, Screen
 * and labels. Several tests reboot on the same save folder to prove the change was stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// J9-J12: settings, reset data, quit and the trophy cabinet, on the main menu of MenuFixture with the
/// quit and reset dialogs' parts and the trophy cabinet added to its scene.
/// </summary>
public class MenuOptionsTests
{
    /// <summary>
    /// Filled in by Build during Open; null before Open runs.
    /// </summary>
    ControlUIPanel panel;
    GameObject settings;
    TrophyDisplay cabinet;

    /// <summary>A part of the menu scene by its path under the scene root (also while inactive).</summary>
    static GameObject Part(string path) => GameObject.Find("MainMenu_working").transform.Find(path).gameObject;

    /// <summary>
    /// SelectFont goes on every label so font swaps on a language change reach these labels too.
    /// </summary>
    static GameObject Label(string name, GameObject parent) => Menu.Obj(name, parent, typeof(UILabel), typeof(SelectFont));

    /// <summary>The dialogs' labels and buttons, and the trophy cabinet, added to the menu scene under its root r.</summary>
    void Build(GameObject r)
    {
        // Runs while the scene root is still inactive, so the components added here are present
        // when each Awake looks for them.
        panel = r.transform.Find("ControlUIPanels").GetComponent<ControlUIPanel>();
        settings = r.transform.Find("SettingPanel").gameObject;
        // Added to the notice objects that the fixture created switched off.
        panel.QuitNotice.AddComponent<QuitGame>();
        panel.InitNotice.AddComponent<InitNotice>();
        Label("QuitTitle", panel.QuitNotice); Label("Quit", panel.QuitNotice);
        Label("DialogBox", panel.InitNotice); Label("Title", panel.InitNotice);
        foreach (string b in new[] { "QuitConfirm", "QuitCancel", "Confirm", "Cancel" })
        {
            bool quit = b.StartsWith("Quit");
            // "Quit…" buttons go under QuitNotice with a "Label" child, others under InitNotice
            // with a "DialogBox" child; e.g. "Confirm" gives InitNotice/Confirm/DialogBox.
            Label(quit ? "Label" : "DialogBox", Menu.Obj(b, quit ? panel.QuitNotice : panel.InitNotice, typeof(UIImageButton), typeof(UISprite)));
        }
        cabinet = Menu.Obj("TrophyDisplay", r, typeof(TrophyDisplay)).GetComponent<TrophyDisplay>();
        GameObject display = cabinet.gameObject, container = Menu.Obj("Container", display);
        Menu.Obj("XBox_HelpPanel", display);
        cabinet.trophyShadow_F = Menu.Off(Menu.Obj("Shadow", display));
        cabinet.Text_TrophyName = Menu.Obj("Name", display, typeof(UILabel)).GetComponent<UILabel>();
        cabinet.Text_TrophyDesc = Menu.Obj("Desc", display, typeof(UILabel)).GetComponent<UILabel>();
        // The active and inactive materials come from two helper renderers, so a trophy's state
        // shows as which of these its renderer holds.
        Material on = Menu.Obj("On", display, typeof(MeshRenderer)).renderer.material, off = Menu.Obj("Off", display, typeof(MeshRenderer)).renderer.material;
        // Trophies are named 01 to 21 but stored from index 0, so l_trophies[2] is the object
        // "03".
        for (int i = 1; i <= 21; i++)
        {
            Trophy t = Menu.Obj(i.ToString("00"), container, typeof(Trophy), typeof(BoxCollider), typeof(MeshRenderer)).GetComponent<Trophy>();
            // The camera tagged MainCamera by the fixture, used for the trophy raycasts.
            t.raycastCamera = Camera.main; t.mat_active = on; t.mat_deactive = off;
            cabinet.l_trophies.Add(t);
        }
    }

    /// <summary>Opens the main menu (booted runs after the boot, e.g. to change the save) and lets the title settle.</summary>
    void Open(SystemLanguage language = SystemLanguage.English, bool pad = false, Action booted = null)
    {
        Menu.Open((sdm, gc) =>
        {
            // Set before the menu loads, so the menu starts with a joystick named "Controller"
            // reported.
            if (pad) EngineDriver.JoystickNames = new[] { "Controller" };
            booted?.Invoke();
        }, Build, language);
        // Every test starts from the settled title.
        Assert.Equal(ControlUIPanel.SceneState.MAIN, panel.CurrSceneState);
    }

    /// <summary>Opens the settings the way the title's setting button does.</summary>
    void OpenSettings(SystemLanguage language = SystemLanguage.English, bool pad = false, Action booted = null)
    {
        Open(language, pad, booted);
        // Called directly, skipping the title button's click.
        panel.MainToSetting();
        EngineDriver.Frames(20);
        Assert.Equal(ControlUIPanel.SceneState.SETTING, panel.CurrSceneState);
    }

    /// <summary>An NGUI button message: the target gets the function with the button as argument.</summary>
    void Click(GameObject target, string function, string button = null)
    {
        // With DontRequireReceiver a handler name no component has is ignored without error, so
        // only the assertions below reveal it.
        target.SendMessage(function, button == null ? null : Part(button), SendMessageOptions.DontRequireReceiver);
        EngineDriver.Frames(20);
    }

    /// <summary>
    /// Takes the first UISprite among the children, which for a button is its "Sprite" child.
    /// </summary>
    static string Sprite(GameObject go) { return go.GetComponentInChildren<UISprite>().spriteName; }

    /// <summary>
    /// The second AudioSource on the audio object carries the sound effects; index 0 is not used
    /// here.
    /// </summary>
    static float SEVolume { get { return GameContext.GetInstance.Audio.gameObject.GetComponents<AudioSource>()[1].volume; } }

    [Fact]
    public void J9_Settings()
    {
        OpenSettings();
        string save = Application.persistentDataPath;
        GameContext gc = GameContext.GetInstance;
        // Each handler runs once from the defaults: music and SE go to step 2, resolution and
        // ratio to step 1, and English becomes German.
        foreach (string handler in new[] { "ClickMusic", "ClickSE", "ClickToggleFullScreen", "ClickToggleResolution", "ClickToggleRatio", "ClickLanguage" })
            Click(settings, handler);

        Assert.Equal(0.66f, gc.Audio.audio.volume, 3);
        Assert.Equal(0.66f, SEVolume, 3);
        Assert.Equal("setting_music_v2", Sprite(Part("SettingPanel/MusicButton")));
        // One resolution and one ratio step give 1680x1050, and the display stays windowed.
        Assert.Equal((1680, 1050, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(LanguageState.German, gc.currentLanguage);
        Assert.True(Part("SettingPanel/LanguageButton").GetComponent<BoxCollider>().enabled);

        Click(settings, "ClickCredit");
        Assert.Equal("Credit", Application.loadedLevelName);

        // The reboot reads the same folder, so the stored steps (music 2, SE 2, windowed, size 1,
        // ratio 1) and German must come back.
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
        OpenSettings();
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
        Assert.Equal(("setting_music_v1", "setting_SE_v1"), (Sprite(Part("SettingPanel/MusicButton")), Sprite(Part("SettingPanel/SEButton"))));
    }

    [Fact]
    public void J9_ScreenStepsWrapThroughTheSizeTable()
    {
        OpenSettings();
        var sizes = new List<(int, int)>();
        for (int i = 0; i < 3; i++) { Click(settings, "ClickToggleResolution"); sizes.Add((Screen.width, Screen.height)); }
        for (int i = 0; i < 3; i++) { Click(settings, "ClickToggleRatio"); sizes.Add((Screen.width, Screen.height)); }
        // Starting at size 0 and ratio 0, resolution steps 1, 2, 0 give 1600x900, 1920x1080,
        // 1280x720. Ratio steps 1, 2, 0 at size 0 then give 1280x800, 960x640 and back to
        // 1280x720.
        Assert.Equal(new[] { (1600, 900), (1920, 1080), (1280, 720), (1280, 800), (960, 640), (1280, 720) }, sizes.ToArray());
        Assert.Equal((0, 0), (SaveDataManager.GetInstance.GetScreenSizeState(), SaveDataManager.GetInstance.GetScreenRatioState()));
        Assert.Equal("setting_ratio_16-9", Sprite(Part("SettingPanel/ScreenRatioButton")));
    }

    [Fact]
    public void J9_LanguageChangeSwapsTheFontAndReloadsEveryTable()
    {
        var fonts = new Dictionary<string, UIFont>();
        // The font prefabs are registered under "Languages/" before the menu loads, so both fonts
        // can be found by that path and compared by reference.
        OpenSettings(SystemLanguage.Japanese, booted: () =>
        {
            foreach (string f in new[] { "font_Japanese", "font_Chinese" })
            {
                GameObject prefab = new GameObject(f);
                fonts[f] = prefab.AddComponent<UIFont>();
                EngineDriver.RegisterResource("Languages/" + f, prefab);
            }
        });
        GameContext gc = GameContext.GetInstance;
        UILabel music = Part("SettingPanel/MusicButton/Label").GetComponent<UILabel>();
        Assert.Equal(("Music", fonts["font_Japanese"]), (music.text, music.font));

        // One click moves Japanese on to Simplified Chinese.
        Click(settings, "ClickLanguage");

        Assert.Equal(LanguageState.Chinese_Sim, gc.currentLanguage);
        Assert.Equal(LanguageState.Chinese_Sim, SaveDataManager.GetInstance.GetGameLanguage());
        Assert.Equal(("音乐", fonts["font_Chinese"]), (music.text, music.font));
        // Stage names, event scripts, ending strings and trophy texts must all be reloaded in the
        // new language, not only the labels.
        Assert.Equal("春 1", gc.stageName.GetName(1, 1));
        Assert.StartsWith("我在哪里", gc.eventData.GetsSripts());
        // Either of two strings is accepted for this entry.
        Assert.Contains(gc.endData.GetPuzzleString(3), new[] { "完美！", "拼图全齐了！" });
        Assert.Equal("寻金者", gc.trophyData.trophyTexts[1][0]);
    }

    [Fact]
    public void J9_PadDownFromMusicThenAClicksResolution()
    {
        OpenSettings(pad: true);
        settings.GetComponent<SettingPanel>().SetFocusButton(SettingPanel.eOptionButtonType.OptionButton_Music);
        // The down direction on the D-pad moves the focus from Music to the resolution button, and
        // A then runs one resolution step.
        Menu.Axis("7th axis", -1f, 2);
        Assert.True(Part("SettingPanel/ScreenResolutionButton/Highlight").activeSelf);
        Menu.Pad(KeyCode.JoystickButton0, 2);
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
    }

    [Fact]
    public void J10_ResetData()
    {
        OpenSettings();
        SaveDataManager sdm = SaveDataManager.GetInstance;
        GameContext gc = GameContext.GetInstance;
        // Unlocking everything first makes the reset's relocking visible.
        sdm.UnLockAllData();
        gc.ThemeLevel = 3;
        GameObject notice = panel.InitNotice;

        Click(settings, "ClickInitialize");
        Assert.True(notice.activeSelf);
        Assert.Equal(ControlUIPanel.SceneState.NOTICE, panel.CurrSceneState);
        Assert.Equal("Reset all progress?", Part("InitNotice/DialogBox").GetComponent<UILabel>().text);
        // While the dialog is open the settings buttons lose their colliders and the black plane
        // covers the scene.
        Assert.False(Part("SettingPanel/MusicButton").GetComponent<BoxCollider>().enabled);
        Assert.True(Part("ScreenBlackPlane").activeSelf);

        // Cancel restores the settings state and colliders and leaves both the data and ThemeLevel
        // 3 untouched.
        Click(notice, "ClickButton", "InitNotice/Cancel");
        Assert.False(notice.activeSelf);
        Assert.Equal(ControlUIPanel.SceneState.SETTING, panel.CurrSceneState);
        Assert.True(Part("SettingPanel/MusicButton").GetComponent<BoxCollider>().enabled);
        Assert.False(sdm.GetLockedStage(2, 7));
        Assert.Equal(3, gc.ThemeLevel);

        Click(settings, "ClickInitialize");
        // Confirm locks every stage but 1-1, locks theme 2, resets both levels to 1 and refreshes
        // the theme button sprites.
        Click(notice, "ClickButton", "InitNotice/Confirm");
        Assert.False(notice.activeSelf);
        Assert.Equal(ControlUIPanel.SceneState.SETTING, panel.CurrSceneState);
        Assert.True(sdm.GetLockedStage(2, 7));
        Assert.False(sdm.GetLockedStage(1, 1));
        Assert.False(sdm.IsUnLockTheme(2));
        Assert.Equal((1, 1), (gc.ThemeLevel, gc.stageLevel));
        Assert.Equal(("icon_mansion01_touch", "unknown_mansion02"), (Sprite(Part("ControlUIPanels/ThemePanel/Theme1Button")), Sprite(Part("ControlUIPanels/ThemePanel/Theme2Button"))));
    }

    [Fact]
    public void J11_QuitGame()
    {
        Open(pad: true);
        string save = Application.persistentDataPath;
        GameContext gc = GameContext.GetInstance;
        GameObject notice = panel.QuitNotice;
        RoomsTitle title = Part("TitlePanel").GetComponent<RoomsTitle>();

        title.OnClick_QuitGame();
        EngineDriver.Frames(20);
        Assert.Equal(ControlUIPanel.SceneState.NOTICE, panel.CurrSceneState);
        Assert.Equal("Do you really want to quit?", Part("QuitNotice/Quit").GetComponent<UILabel>().text);
        // The dialog opens with the cancel button highlighted.
        Assert.Equal("popup_btn_touch", Sprite(Part("QuitNotice/QuitCancel")));

        Click(notice, "ClickButton", "QuitNotice/QuitCancel");
        Assert.False(notice.activeSelf);
        Assert.Equal(ControlUIPanel.SceneState.MAIN, panel.CurrSceneState);
        Assert.True(Part("TitlePanel/Copyright").activeSelf);
        Assert.True(gc.UIButtonController.ButtonEnabled);
        Assert.False(EngineDriver.QuitRequested);

        title.OnClick_QuitGame();
        EngineDriver.Frames(20);
        // Changed while the dialog is open; after quitting, the reboot on the same folder must
        // still find theme 3 open.
        SaveDataManager.GetInstance.SetThemeOpen(3);
        // Left on the D-pad moves the highlight from cancel to confirm, and A then asks the engine
        // to quit.
        Menu.Axis("6th axis", -1f, 2);
        Assert.Equal("popup_btn_touch", Sprite(Part("QuitNotice/QuitConfirm")));
        Menu.Pad(KeyCode.JoystickButton0, 2);
        Assert.True(EngineDriver.QuitRequested);

        TestGame.Boot(save);
        Assert.True(SaveDataManager.GetInstance.IsUnLockTheme(3));
    }

    [Fact]
    public void J12_TrophyCabinet()
    {
        // Set before the menu loads, so only the trophy at index 2 starts active and already shows
        // the active material.
        Open(pad: true, booted: () => SaveDataManager.GetInstance.SetTrophyGetState(2));
        GameContext gc = GameContext.GetInstance;
        Assert.Equal(new[] { false, false, true, false }, cabinet.l_trophies.GetRange(0, 4).ConvertAll(t => t.isActive).ToArray());
        Assert.Same(cabinet.l_trophies[2].mat_active, cabinet.l_trophies[2].renderer.material);

        // The trophy state is set and the display is shown directly, without going through the
        // theme panel.
        panel.SetSceneState(ControlUIPanel.SceneState.TROPHY);
        cabinet.ShowTrophyDisplay();
        // The first A opens the focused trophy's details with the shadow behind them; a second A
        // closes the details and hides the description.
        Menu.Pad(KeyCode.JoystickButton0, 2);
        Assert.True(cabinet.trophyShadow_F.activeSelf);
        Assert.Equal((gc.trophyData.trophyTexts[1][0], "Collect 30 golden puzzle pieces."), (cabinet.Text_TrophyName.text, cabinet.Text_TrophyDesc.text));

        Menu.Pad(KeyCode.JoystickButton0, 2);
        Assert.False(cabinet.trophyShadow_F.activeSelf);
        Assert.False(cabinet.Text_TrophyDesc.gameObject.activeSelf);

        // Two steps right then A show another trophy, whose name and description both come from
        // entry 3 of the trophy texts.
        Menu.Axis("6th axis", 1f, 2);
        Menu.Axis("6th axis", 1f, 2);
        Menu.Pad(KeyCode.JoystickButton0, 2);
        Assert.Equal((gc.trophyData.trophyTexts[3][0], gc.trophyData.trophyTexts[3][2]), (cabinet.Text_TrophyName.text, cabinet.Text_TrophyDesc.text));
        Assert.StartsWith("You collected", cabinet.Text_TrophyDesc.text);
    }
}
