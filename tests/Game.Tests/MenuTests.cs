/*
 * Drives the main menu with EngineDriver and the statically imported Menu helpers. Open builds the
 * menu, optionally after a callback seeds save data and the context. Pad, trigger, axis and click
 * inputs then move it between SceneState values. Assertions read the state, the loaded-scene list,
 * object positions, sprites and labels. Starting a stage shows up at the tail of
 * EngineDriver.LoadedScenes as the theme scene followed by GamePlay. Each fact ends with NoErrors.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Menu;
using State_ = ControlUIPanel.SceneState;

/// <summary>J4-J8: the loading screen, title, theme select, stage select and underworld of the main menu.</summary>
public class MenuTests
{
    /// <summary>
    /// Returns the last n scene names in load order: for loads [A, B, C] and n = 2, Skip(1) gives
    /// [B, C]. Skip with a negative count skips nothing, so an n larger than the list returns all
    /// of it.
    /// </summary>
    static string[] LastScenes(int n) => EngineDriver.LoadedScenes.Skip(EngineDriver.LoadedScenes.Count - n).ToArray();
    /// <summary>
    /// True once GamePlay is among the loaded scenes; RunUntil stops after 120 steps and then
    /// returns false, which the callers assert against.
    /// </summary>
    static bool Started() => EngineDriver.RunUntil(() => EngineDriver.LoadedScenes.Contains("GamePlay"), 120);

    [Fact]
    public void J4_LoadingScreen()
    {
        GameContext gc = Open();
        // The first open loads exactly these four scenes in this order, and the menu starts in
        // MAIN.
        Assert.Equal(new[] { "ObjectFactory", "Intro", "Factories", "MainMenu_working" }, EngineDriver.LoadedScenes.ToArray());
        Assert.Equal(State_.MAIN, State);

        // ThemeLevel chooses the scene loaded ahead of GamePlay: level 3 gives theme03 below.
        gc.ThemeLevel = 3;
        LoadingSceneAni.nextLoadScene = LoadingSceneAni.LoadScene.INGAME;
        // LoadingSceneAni reads the static nextLoadScene when it is added, so that field is set
        // first.
        new GameObject("Loading").AddComponent<LoadingSceneAni>();
        Assert.True(Started());
        Assert.Equal(new[] { "theme03", "GamePlay" }, LastScenes(2));
        // Two more frames let the menu camera and the loading object go away once GamePlay is in.
        EngineDriver.Frames(2);
        Assert.Null(GameObject.FindGameObjectWithTag("MainCamera"));   // kept through the load, then dropped
        Assert.Null(GameObject.Find("Loading"));

        // Back to the menu: "Factories" is loaded only the first time.
        LoadingSceneAni.nextLoadScene = LoadingSceneAni.LoadScene.MAINMENU;
        new GameObject("Loading").AddComponent<LoadingSceneAni>();
        EngineDriver.Frames(3);
        // Going back, the tail is GamePlay then MainMenu_working, with no Factories load between
        // them.
        Assert.Equal(new[] { "GamePlay", "MainMenu_working" }, LastScenes(2));
        NoErrors();
    }

    [Fact]
    public void J5_TitleScreen()
    {
        Open();
        Assert.Equal(new Vector3(-244, -125, 0), GameObject.Find("QuitButton").transform.localPosition);
        Assert.Equal(new Vector3(244, -125, 0), GameObject.Find("SettingButton").transform.localPosition);
        // The title collider is enabled only in MAIN here: on again after settings, off in THEME.
        Assert.True(Get<BoxCollider>("Title").enabled);
        Assert.NotNull(GameObject.Find("Copyright"));
        Assert.Equal("rooms2_title", Get<UISprite>("TitleSprite").spriteName);

        // -1 on the trigger opens settings; +1 later opens the quit dialog.
        Trigger(-1);                                   // RT: settings
        Assert.Equal(State_.SETTING, State);
        Assert.NotNull(GameObject.Find("SettingPanel"));
        Pad(B);
        Assert.Equal(State_.MAIN, State);
        Assert.True(Get<BoxCollider>("Title").enabled);
        Pad(A);                                        // A: theme select
        Assert.Equal(State_.THEME, State);
        Assert.False(Get<BoxCollider>("Title").enabled);
        Pad(B);
        Assert.Equal(State_.MAIN, State);
        Trigger(1);                                    // LT: the quit dialog
        Assert.True(UI.QuitNotice.activeSelf);
        NoErrors();
    }

    [Fact]
    public void J5_NewTrophiesGoToAlarmBeforeTitle()
    {
        // The callback runs on save data before the menu is built. With 400 room moves, trophy
        // state 13 is 1, and the menu opens on that trophy's alarm instead of the title.
        GameContext gc = Open((sdm, g) => sdm.AddRoomMoveCount(400));
        Assert.Equal(1, SaveDataManager.GetInstance.GetTrophyGetState()[13]);
        Assert.True(GameObject.Find("alarmTrophy13") != null);
        Assert.Equal(gc.trophyData.trophyTexts[14][0], Get<UILabel>("Text_TrophyName").text);
        Assert.False(Get<BoxCollider>("Title").enabled);
        Assert.Null(GameObject.Find("Copyright"));
        // Ten frames after a click at the origin, the dim overlay is gone.
        Click(Vector3.zero, 10);                       // a click dismisses the alarm
        Assert.Null(GameObject.Find("dim"));
        NoErrors();
    }

    [Fact]
    public void J6_ThemeSelect()
    {
        // Two themes open and the schoolgirl costume; the costume shows as the student node under
        // the hero model.
        GameContext gc = Open((sdm, g) => { sdm.SetThemeOpen(2); g.WearsCostume = HeroCostume.HIGHSCHOOLGIRL; });
        Transform mansions = GameObject.Find("Mansions").transform, hero = GameObject.Find("hero_dark").transform;
        Assert.NotNull(hero.Find("ann_ani/ann_grp/student"));   // the heroine wears her costume
        ToThemes();
        Assert.Equal(new Vector3(-170, 140, 50), GameObject.Find("BackButton").transform.localPosition);
        // RB moves to theme 2 and slides Mansions to x = -350, and LB slides it back to 0 for
        // theme 1, so one theme step here is 350 units.
        Pad(RB, 30);
        Assert.Equal(2, gc.ThemeLevel);
        Assert.Equal(-350f, mansions.localPosition.x);
        Pad(LB, 30);
        Assert.Equal(1, gc.ThemeLevel);
        Assert.Equal(0f, mansions.localPosition.x);

        // A click 60 units above the exterior enters stage select: the camera narrows from 160 to
        // 110 and the heroine moves to stage 1's door.
        Click(GameObject.Find("Theme01_exterior").transform.position + new Vector3(0, 60, 0), 40);
        Assert.Equal(State_.STAGES, State);
        Assert.Equal(110f, Camera.main.orthographicSize);
        Assert.NotNull(GameObject.Find("T01S01"));
        Assert.Equal(new Vector3(-70f, -78.81f, 40f), hero.position);   // the heroine at the door of stage 1
        // Back restores her height and the 160 camera size and removes the stage doors.
        Pad(B, 30);                                    // back: theme select
        Assert.Equal(State_.THEME, State);
        Assert.Equal(-87.21205f, hero.position.y);
        Assert.Equal(160f, Camera.main.orthographicSize);
        Assert.Null(GameObject.Find("T01S01"));
        Pad(B);                                        // back: title
        Assert.Equal(State_.MAIN, State);
        NoErrors();
    }

    [Fact]
    public void J6_BackFromAMansionsLastStageShowsTheNextFromItsFirst()
    {
        // Returning from stage 24 of theme 3 with four themes open lands in THEME on theme 4, with
        // the played stage reset to 1.
        GameContext gc = Open((sdm, g) => { sdm.SetThemeOpen(4); g.IsBackFromInGame = true; g.PlayedThemeLevel = 3; g.PlayedStageLevel = 24; });
        Assert.Equal((State_.THEME, 4, 4, 1), (State, gc.ThemeLevel, gc.PlayedThemeLevel, gc.PlayedStageLevel));
        NoErrors();
    }

    [Fact]
    public void J6_LockedThemeCannotBeEntered()
    {
        GameContext gc = Open();
        ToThemes();
        // Only theme 1 is open, so RB leaves ThemeLevel at 1 and Mansions at x = 0.
        Pad(RB, 30);
        // Calling the theme-2 handler directly checks that the lock holds beyond the pad input;
        // RequireReceiver makes Unity report an error if no component has the method.
        Get<ThemeSelect>("Mansions").SendMessage("ChangeToTheme2", SendMessageOptions.RequireReceiver);
        EngineDriver.Frames(30);
        Assert.Equal(1, gc.ThemeLevel);
        Assert.Equal(0f, GameObject.Find("Mansions").transform.localPosition.x);
        Assert.Equal("unknown_mansion02", GameObject.Find("Theme2Button").GetComponentInChildren<UISprite>().spriteName);
        NoErrors();
    }

    [Fact]
    public void J7_StageSelect()
    {
        // Golden puzzle 2 and unlocked stage 2 set the door markers checked next: stage 1 shows
        // _clear and Puzzle2, stage 2 shows _light and _lock, stage 3 has no light.
        GameContext gc = Open((sdm, g) => { sdm.SetGoldenPuzzle(2); sdm.SetUnLockStage(2); });
        ToThemes();
        Pad(A, 40);                                    // A enters the mansion on view
        Assert.Equal(State_.STAGES, State);
        Assert.True(Shown("T01S01", "_clear") && !Shown("T01S01", "_lock"));
        Assert.True(Shown("T01S01", "Puzzle2") && !Shown("T01S01", "Puzzle3"));
        Assert.True(Shown("T01S02", "_light") && Shown("T01S02", "_lock") && !Shown("T01S02", "_clear"));
        Assert.False(Shown("T01S03", "_light"));
        // TB01S22 is built on layer 1, while T01S11 belongs to layer 2 and appears only after RB.
        Assert.NotNull(GameObject.Find("TB01S22"));
        Assert.Null(GameObject.Find("T01S11"));

        Pad(RB);                                       // the second layer
        Assert.Equal(2, gc.LayerLevel);
        Assert.NotNull(GameObject.Find("T01S11"));
        Assert.Null(GameObject.Find("T01S01"));
        Pad(LB);
        Assert.Equal(1, gc.LayerLevel);

        // Writes a 2-by-1 map of two rooms as theme 1, stage 2, so the click on T01S02 has a stage
        // to build.
        StageFixture.Map(2, 1, 1, 2, StageFixture.Room(0, 0, 0, 0), StageFixture.Room(1, 0, 1, 0)).CreateStage(1, 2, 1);
        StageFixture.OnGamePlay();
        Click("T01S02");
        // The audio object holds two sources: index 0 carries the music and index 1 the effects,
        // as the assertions check.
        AudioSource[] sources = gc.Audio.gameObject.GetComponents<AudioSource>();   // music, effects
        Assert.Equal(("snd_Door_open", true), (sources[1].clip.name, sources[1].isPlaying));
        Assert.True(Started());
        Assert.Equal(new[] { "theme01", "GamePlay" }, LastScenes(2));
        Assert.Equal(2, gc.stageLevel);
        Assert.Equal(1, gc.ThemeLevel);
        // The wait allows 300 steps for the scene load and the stage build.
        Assert.True(EngineDriver.RunUntil(() => gc.isGameStart, 300), "the stage was not built");
        Assert.Equal(2, RoomManager.GetInstance.GetRoomCount());      // the rooms of its map
        Assert.NotNull(gc.stage.mainCharacter);
        // Once the stage runs, the music source plays Rooms_Spring on a loop.
        Assert.Equal(("Rooms_Spring", true, true), (sources[0].clip.name, sources[0].loop, sources[0].isPlaying));
        NoErrors();
    }

    [Fact]
    public void J7_LockedDoorDoesNotStart()
    {
        GameContext gc = Open();
        ToThemes();
        Pad(A, 40);
        // Unlike J7_StageSelect, nothing calls SetUnLockStage, so the click on door 2 starts
        // nothing in 90 frames and stageLevel stays 1.
        Click("T01S02", 90);
        Assert.DoesNotContain("GamePlay", EngineDriver.LoadedScenes);
        Assert.Equal(State_.STAGES, State);
        Assert.Equal(1, gc.stageLevel);
        NoErrors();
    }

    [Fact]
    public void J8_Underworld()
    {
        // Theme 5 open and selected makes the underworld reachable; golden puzzle 3 and unlocked
        // stage 2 set its door markers.
        GameContext gc = Open((sdm, g) => { sdm.SetThemeOpen(5); g.ThemeLevel = 5; sdm.SetGoldenPuzzle(3); sdm.SetUnLockStage(2); });
        ToThemes();
        Trigger(-1, 50);                               // RT: down to the underworld
        Assert.True(gc.IsUnderWorld);
        Assert.Equal(5, gc.ThemeLevel);
        Assert.False(UI.UnderworldWarningNotice.activeSelf);
        // The underworld view sits 600 units below the mansion view at y = 21, compared to two
        // decimals.
        Assert.Equal(21f - 600f, Camera.main.transform.position.y, 2);
        Assert.NotNull(GameObject.Find("T05S12"));
        Assert.True(Shown("T05S01", "_clear") && Shown("T05S01", "Puzzle3"));
        Assert.True(Shown("T05S02", "_light") && Shown("T05S02", "_lock"));
        Assert.False(Shown("T05S03", "_light"));
        // The costume panel shows the schoolgirl sprite and MAINMENU text 901, at x = 230.
        Assert.Equal("UI_ModeDescription_Schoolgirl", Get<UISprite>("Sprite_CostumeAnn").spriteName);
        Assert.Equal(gc.UIText.GetText(UITextData.LIST.MAINMENU, 901), GameObject.Find("Text_CostumeNamePos").GetComponentInChildren<UILabel>().text);
        Assert.Equal(230f, GameObject.Find("CostumeInfoPanel").transform.localPosition.x);

        // Leaving the underworld sets ThemeLevel to 1, not back to 5, and the camera returns to y
        // = 21.
        Pad(B, 70);                                    // back: the mansion's theme again
        Assert.False(gc.IsUnderWorld);
        Assert.Equal(1, gc.ThemeLevel);
        Assert.Equal(21f, Camera.main.transform.position.y, 2);

        Trigger(-1, 50);
        Click("T05S03", 60);                           // a locked door
        // Two steps on the sixth axis move the pad focus two doors along; the two steps back later
        // return it to door 1.
        Axis("6th axis", 1); Axis("6th axis", 1);      // the pad's focus onto it
        Pad(A, 60);
        Assert.DoesNotContain("GamePlay", EngineDriver.LoadedScenes);
        Axis("6th axis", -1); Axis("6th axis", -1);
        Click("T05S02");
        // With zero frames, A arrives while the door-2 load is pending; Single below proves that
        // no second GamePlay load followed.
        Pad(A, 0);                                     // A on door 1 while door 2 loads starts nothing
        Assert.True(Started());
        // The underworld stage loads the theme01 scene while ThemeLevel stays 5 and stageLevel is
        // 2.
        Assert.Equal(new[] { "theme01", "GamePlay" }, LastScenes(2));
        Assert.Equal(5, gc.ThemeLevel);
        Assert.Equal(2, gc.stageLevel);
        EngineDriver.Frames(60);
        Assert.Single(EngineDriver.LoadedScenes, "GamePlay");
        NoErrors();
    }

    [Fact]
    public void J8_WarningNoticeAndLockedDoorsHoldTheStage()
    {
        // Theme 5 is not opened here, so RT shows the warning notice and sets NOTICE instead of
        // entering.
        GameContext gc = Open();                       // the underworld of mansion 1 is still closed
        ToThemes();
        Trigger(-1, 50);
        Assert.True(UI.UnderworldWarningNotice.activeSelf);
        Assert.Equal(State_.NOTICE, State);
        // The click lands where door 1 would be; it only closes the notice and leaves the menu in
        // THEME on theme 1.
        Click("T05S01", 70);                           // a click closes the notice, and starts no door
        Assert.DoesNotContain("GamePlay", EngineDriver.LoadedScenes);
        Assert.False(UI.UnderworldWarningNotice.activeSelf);
        Assert.False(gc.IsUnderWorld);                 // back in the mansion's world, as Back does
        Assert.Equal((1, State_.THEME), (gc.ThemeLevel, State));

        Trigger(-1, 50);
        Pad(B, 70);                                    // B closes it too
        Assert.False(UI.UnderworldWarningNotice.activeSelf);
        Assert.Equal((false, 1, State_.THEME), (gc.IsUnderWorld, gc.ThemeLevel, State));
        // The next B leaves theme select as usual, so the notice leaves no state behind.
        Pad(B, 40);                                    // and Back goes on from the theme select
        Assert.Equal(State_.MAIN, State);
        NoErrors();
    }
}
