/*
 * Drives the GamePlay scene's in-game menus with simulated keys, axes and frames, then checks
 * pausing, the stage-clear flow, the door board and gamepad control. Each test calls Play, which
 * starts a stage through StageFixture.Start with Menus as the scene-building callback and waits
 * until the button controller is enabled. Menus also stores the panel manager in the static PM,
 * which Paused, Sprite and the state checks read. Clear ends the stage as a win and waits for
 * CLEARMENU, handing back the door board. Tests then step frames with EngineDriver and assert on
 * objects found by name, on SaveDataManager data and on the loaded level name.
 */
using UnityEngine;
using Xunit;
using static StageFixture;

/// J17 (pause menu), J18 (stage clear and next level), J23 (gamepad) on the stage of StageFixture, with the
/// GamePlay scene's pause menu, clear panel and door board added below.
public class InGameMenuTests
{
    /// <summary>
    /// Set anew by Menus each time a test calls Play, so it always refers to the current stage's
    /// panel manager.
    /// </summary>
    static InGameUIPanelManager PM;

    /// <summary>
    /// Every label gets a SelectFont, and Menus registers the font_English prefab and a FontFactory
    /// with LocalizeStringData before it makes any label.
    /// </summary>
    static UILabel Label(GameObject parent, string name)
    {
        UILabel label = StageFixture.Add<UILabel>(parent, name);
        label.gameObject.AddComponent<SelectFont>();
        return label;
    }

    /// <summary>
    /// Registers a door prefab with a 10×10×1 box and, under "Parent", a Highlight renderer (read
    /// by Lit) and a lock renderer named by lockName.
    /// </summary>
    static GameObject Door(string name, string lockName) => StageFixture.Prefab(name, go =>
    {
        StageFixture.Box(go, new Vector3(10, 10, 1), null, "touchObject");
        GameObject parts = StageFixture.Node(go, "Parent");
        StageFixture.Add<MeshRenderer>(parts, "Highlight");
        StageFixture.Add<MeshRenderer>(parts, lockName);
    });

    /// The GamePlay scene's menus: the pause menu, and the clear panel (as it is at scene load: active, so
    /// GameClear.Awake puts it away) holding the lamp bubble, the flying pieces, the progress panel and the door board.
    static void Menus()
    {
        PM = StageFixture.ControlPanels.GetComponent<InGameUIPanelManager>();
        StageFixture.Prefab("Languages/font_English", go => go.AddComponent<UIFont>());
        StageFixture.Node(null, "FontFactory").AddComponent<LocalizeStringData>();
        StageFixture.Node(null, "MainHandler").AddComponent<FullScreenFadeAnimation>();
        GameObject backdrop = StageFixture.Backdrop;
        // Reports a single connected pad under this name, so the gamepad button and axis presses
        // in the tests have a joystick behind them.
        EngineDriver.JoystickNames = new[] { "Controller (XBOX 360 For Windows)" };

        GameObject pause = PM.transform.Find("PauseMenuPanel").gameObject;
        StageFixture.Node(pause, "BottomBar");
        // Each pause button is a label with a child UISprite; Sprite reads that child's
        // spriteName, and the restart test checks that all four buttons are active.
        foreach (string n in new[] { "Resume_button", "Restart_button", "Levels_button", "SelectThemeButton" })
            StageFixture.Add<UISprite>(Label(pause, n).gameObject, "sprite");
        PauseMenu menu = pause.AddComponent<PauseMenu>();
        menu.UI_GearScript = StageFixture.Gear.GetComponent<InGameUI>();
        menu.backdrop = backdrop;

        GameObject clear = PM.transform.Find("ClearPanel").gameObject;
        StageFixture.Node(Label(clear, "GoMainMenuButton").gameObject, "XBox_LeftArrow");
        GameObject lamp = StageFixture.Node(clear, "Clear_Lamp");
        lamp.AddComponent<UIAnimation>();
        // The bubble's DialogBox label is what the clear tests read for the puzzle and tip texts.
        StageFixture.Add<InterBubble>(lamp, "bubble").dialogBox = Label(lamp.transform.Find("bubble").gameObject, "DialogBox").gameObject;
        GameObject pieces = StageFixture.Node(clear, "InterUI_Puzzle");
        foreach (string n in new[] { "Puzzle_L", "Puzzle_C", "Puzzle_R" })
            StageFixture.Add<MeshRenderer>(pieces, n);
        pieces.AddComponent<EffectGetPuzzle>();
        GameObject progress = StageFixture.Node(clear, "PuzzleProgressPanel");
        foreach (string n in new[] { "Image_IconPuzzle", "Image_IconArrow", "Image_IconNextPresent", "Image_TextPerfect", "Image_PuzzleProgressBar" })
            StageFixture.Node(progress, n);
        Label(progress, "PuzzleIconPuzzleDialog");
        progress.AddComponent<UIAnimation>();
        progress.AddComponent<InGamePuzzleProgressPanel>();

        GameObject board = StageFixture.Node(clear, "InGameLevelSelectPanel");
        // Four theme images, Image_Theme01 to 04, each with a lower (Layer01) and an upper
        // (Layer02) floor that Layers checks.
        for (int t = 1; t <= 4; t++)
        {
            GameObject image = StageFixture.Node(board, "Image_Theme0" + t, 90, 9.1f, 100);   // where MoveIn slides it
            image.AddComponent<MeshRenderer>();
            image.AddComponent<UIAnimation>();
            StageFixture.Node(image, "Layer01");
            StageFixture.Node(image, "Layer02");
        }
        StageFixture.Node(StageFixture.Node(board, "Btn_SelectLayer0"), "XBox_LB");
        StageFixture.Node(StageFixture.Node(board, "Btn_SelectLayer1"), "XBox_RB");
        InGameLevelSelectPanel panel = board.AddComponent<InGameLevelSelectPanel>();
        panel.m_objXBoxHelpPanel = StageFixture.Node(board, "XBox_HelpPanel");
        panel.T4_PuzzleFG = StageFixture.Node(board, "T4_PuzzleFG");
        panel.T4_Puzzle = StageFixture.Node(board, "T4_Puzzle");
        Door("Theme01_door", "Theme01_door_lock");
        Door("Theme01_secret", "Theme01_secret_lock");
        StageFixture.Prefab("Icon_Milestone", go =>
        {
            MilestoneIcon icon = go.AddComponent<MilestoneIcon>();
            icon.on = StageFixture.Add<MeshRenderer>(go, "on").gameObject;
            icon.light = StageFixture.Add<MeshRenderer>(go, "light").gameObject;
            icon.off = StageFixture.Add<MeshRenderer>(go, "off").gameObject;
            // Fifteen texture slots, all left null.
            icon.IconTextures = new Texture2D[15];
        });
        // GameClear is added before the panel is set active.
        clear.AddComponent<GameClear>().backdrop = backdrop;
        clear.SetActive(true);
    }

    static GameContext Play(int theme = 1, int stage = 1)
    {
        GameContext gc = StageFixture.Start(theme, stage, Menus);
        // Fails the test if the button controller is still disabled after 400 frames.
        Assert.True(EngineDriver.RunUntil(() => gc.UIButtonController.ButtonEnabled, 400));   // the level name has gone
        return gc;
    }

    /// An axis pushed to value for a frame and let go (D-pad, trigger).
    static void Push(string axis, float value)
    {
        // Holding the value for one frame and then returning to zero for a frame makes consecutive
        // Pushes separate steps rather than one held input, which the three-step loop in
        // J17_PauseMenu relies on.
        EngineDriver.SetAxis(axis, value);
        EngineDriver.Frame();
        EngineDriver.SetAxis(axis, 0);
        EngineDriver.Frame();
    }

    static bool Paused(GameContext gc)
    {
        // Five views of the pause must agree: the panel state, gc.IsPause, a time scale of 0
        // against 1, the pause panel being active, and the heroine's Character being disabled. The
        // state is returned so callers can assert which way it went.
        bool paused = PM.state == InGameUIPanelManager.UIState.PAUSE;
        Assert.Equal(paused, gc.IsPause);
        Assert.Equal(paused ? 0f : 1f, Time.timeScale);
        Assert.Equal(paused, PM.transform.Find("PauseMenuPanel").gameObject.activeSelf);
        Assert.Equal(!paused, gc.stage.mainCharacter.enabled);
        return paused;
    }

    [Fact]
    public void J17_PauseMenu()
    {
        GameContext gc = Play();
        Press(KeyCode.Escape, 30);              // held for a second: pauses once
        Assert.True(Paused(gc));
        EngineDriver.Frames(20);
        Press(KeyCode.Escape);
        Assert.False(Paused(gc));
        EngineDriver.Frames(20);
        Press(KeyCode.JoystickButton7);         // the pad's Start
        Assert.True(Paused(gc));

        // Three steps from the first button reach the fourth, SelectThemeButton.
        for (int i = 0; i < 3; i++) Push("7th axis", -1);   // D-pad down to Theme
        Press(KeyCode.JoystickButton0);          // A
        // The stage is gone at once, before the main menu has finished loading.
        Assert.Null(gc.stage);
        Assert.True(EngineDriver.RunUntil(() => Application.loadedLevelName == "MainMenu_working", 200));
    }

    [Fact]
    public void J17_RestartRebuildsTheStage()
    {
        GameContext gc = Play();
        Room room = RoomManager.GetInstance.GetFocusRoom();
        Press(KeyCode.JoystickButton1);          // B: the heroine's room slides right
        Assert.True(EngineDriver.RunUntil(() => room.positionX == 1 && !room.isMove, 60));
        EngineDriver.Frames(20);
        Press(KeyCode.Escape);
        // One step down from Resume selects Restart.
        Push("7th axis", -1);
        Press(KeyCode.JoystickButton0);          // Restart
        Assert.False(gc.IsPause);
        // Two rooms and a focus room back at positionX 0 show that the slide made before the
        // restart was undone by the rebuild.
        Assert.True(EngineDriver.RunUntil(() => gc.isGameStart && RoomManager.GetInstance.GetRoomCount() == 2, 400));
        Assert.Equal(0, RoomManager.GetInstance.GetFocusRoom().positionX);

        Assert.True(EngineDriver.RunUntil(() => gc.UIButtonController.ButtonEnabled, 400));
        Press(KeyCode.Escape);                   // the next pause shows its four buttons again
        Assert.True(Paused(gc));
        foreach (string n in new[] { "Resume_button", "Restart_button", "Levels_button", "SelectThemeButton" })
            Assert.True(PM.transform.Find("PauseMenuPanel/" + n).gameObject.activeSelf, n);
        Push("7th axis", -1);
        Menu.NoErrors();
    }

    static InGameLevelSelectPanel Clear(GameContext gc)
    {
        ((GameField)gc.stage).EndGame(true);     // as GameField.Update does once the heroine is out by the exit
        // Waits at most 300 frames for the clear menu, then returns the door board that the clear
        // panel holds.
        Assert.True(EngineDriver.RunUntil(() => PM.state == InGameUIPanelManager.UIState.CLEARMENU, 300));
        return Object.FindObjectOfType<InGameLevelSelectPanel>();
    }

    /// <summary>
    /// A door counts as lit when its Highlight renderer is enabled.
    /// </summary>
    static bool Lit(GameObject door) => door.transform.Find("Parent/Highlight").renderer.enabled;

    [Fact]
    public void J18_ClearShowsPiecesAndStartsTheNextLevel()
    {
        StageFixture.Map(3, 1, 1, 3, StageFixture.Room(0, 0, 1, 0), StageFixture.Room(2, 0, 2, 0)).CreateStage(1, 2, 1);
        GameContext gc = Play();
        InGameLevelSelectPanel board = Clear(gc);
        EngineDriver.Frames(60);
        // Level 1-1 has been credited with three golden pieces.
        Assert.Equal(3, SaveDataManager.GetInstance.GetGoldenPuzzle(1, 1));
        foreach (string n in new[] { "Puzzle_L", "Puzzle_C", "Puzzle_R" })
        {
            GameObject piece = GameObject.Find(n);
            // Each flying piece ends on door 1-1's position and is hidden there.
            Assert.Equal(board.GetDoor(1, 1).transform.position, piece.transform.position);
            Assert.False(piece.renderer.enabled);
        }
        Assert.Equal(gc.endData.GetPuzzleString(3), GameObject.Find("DialogBox").GetComponent<UILabel>().text);
        // Only the following door, 1-2, is opened by the clear; 1-3 stays shut, and the highlight
        // lands on the newly opened door.
        Assert.True(board.GetDoor(1, 2).collider.enabled);     // opened by the clear
        Assert.False(board.GetDoor(1, 3).collider.enabled);
        Assert.True(Lit(board.GetDoor(1, 2)));

        EngineDriver.Frames(60);                 // the bubble has gone
        Press(KeyCode.JoystickButton0);          // A on the lit door
        Assert.True(EngineDriver.RunUntil(() => gc.stageLevel == 2 && gc.isGameStart && PM.state == InGameUIPanelManager.UIState.PLAY
            && gc.UIButtonController.ButtonEnabled, 400));
        Press(KeyCode.Escape);
        Assert.True(Paused(gc));
    }

    [Fact]
    public void J18_BackFromTheStageSelectGoesBackToTheClearMenu()
    {
        GameContext gc = Play();
        Clear(gc);
        EngineDriver.Frames(150);
        // SendMessage calls the handler by name, just as the buttons do.
        PM.SendMessage("SelectStage");           // as its button does
        PM.SendMessage("ClickBackMenu");         // the back button
        Assert.Equal(InGameUIPanelManager.UIState.CLEARMENU, PM.state);
        Assert.True(EngineDriver.RunUntil(() => gc.UIButtonController.ButtonEnabled, 60));
        Menu.NoErrors();
    }

    static void Layers(bool lower, bool upper)
    {
        // Layer01 is the lower floor and Layer02 the upper floor of the first theme.
        Assert.Equal(lower, GameObject.Find("Image_Theme01").transform.Find("Layer01").gameObject.activeSelf);
        Assert.Equal(upper, GameObject.Find("Image_Theme01").transform.Find("Layer02").gameObject.activeSelf);
    }

    [Fact]
    public void J18_BoardFloorsLockedDoorAndMainMenu()
    {
        GameContext gc = Play();
        InGameLevelSelectPanel board = Clear(gc);
        EngineDriver.Frames(150);
        Layers(true, false);
        board.SendMessage("OnClick_SelectLayer1");    // the upper floor's button
        Layers(false, true);
        // Door 1-11 can be lit while its collider stays off, so pressing A on it changes neither
        // the level nor the menu state.
        Assert.True(Lit(board.GetDoor(1, 11)));
        Assert.False(board.GetDoor(1, 11).collider.enabled);
        Assert.True(gc.UIButtonController.enabled);
        Press(KeyCode.JoystickButton0);          // A on the locked door: refused
        EngineDriver.Frames(60);
        Assert.Equal(1, gc.stageLevel);
        Assert.Equal(InGameUIPanelManager.UIState.CLEARMENU, PM.state);
        board.SendMessage("OnClick_SelectLayer0");
        Layers(true, false);
        Assert.True(Lit(board.GetDoor(1, 1)));

        // The main menu handler is sent to the board's parent, the ClearPanel.
        board.transform.parent.SendMessage("OnBtn_GoMainMenu");   // the main menu button
        Assert.True(EngineDriver.RunUntil(() => Application.loadedLevelName == "MainMenu_working", 200));
    }

    [Fact]
    public void J17_LevelsOpensTheDoorBoard()
    {
        GameContext gc = Play();
        Press(KeyCode.Escape);
        Push("7th axis", -1);
        Push("7th axis", -1);
        Press(KeyCode.JoystickButton0);          // Levels
        InGameLevelSelectPanel board = null;
        // The lambda assigns board as it polls, so board is set once the board appears within 300
        // frames.
        Assert.True(EngineDriver.RunUntil(() => (board = Object.FindObjectOfType<InGameLevelSelectPanel>()) != null, 300));
        Assert.Equal(InGameUIPanelManager.UIState.CLEARMENU, PM.state);
        Assert.False(gc.IsPause);
        // When the board is opened from the pause menu without a clear, level 1-1 is lit and no
        // pieces are saved (0).
        Assert.True(Lit(board.GetDoor(1, 1)));   // the level being played, no clear effects
        Assert.Equal(0, SaveDataManager.GetInstance.GetGoldenPuzzle(1, 1));
        Assert.True(gc.UIButtonController.enabled);
    }

    [Theory]
    [InlineData(1, 21, 21, 0)]                   // a story door: the puppet story first
    [InlineData(4, 25, 98, (int)EndingConditionType.ONLY_KILL_RABBIT)]   // the final puzzle: the ending
    public void J18_StoryDoorsLoadTheCutScene(int theme, int level, int cutLevel, int ending)
    {
        GameContext gc = Play();
        Clear(gc);
        EngineDriver.Frames(150);                // the pieces and the bubble are done
        gc.ThemeLevel = theme;                   // as the door board does before it hands the door on
        gc.stageLevel = level;
        GameObject.Find("ClearPanel").GetComponent<GameClear>().OnSelectNextLevel(theme, level);
        Assert.True(EngineDriver.RunUntil(() => Application.loadedLevelName == "StoryCutScene", 200));
        Assert.Equal(theme, gc.ThemeLevel);
        Assert.Equal(cutLevel, gc.stageLevel);
        Assert.Equal(ending, SaveDataManager.GetInstance.GetEndingCondition());
    }

    [Theory]
    [InlineData(23, 2, 4)]                       // opens the next mansion
    [InlineData(24, 5, 3)]                       // opens the underworld with its costume, then back to the menu
    public void J18_MilestoneLevelsOpenThemes(int level, int opened, int tip)
    {
        StageFixture.Map(3, 1, 1, 3, StageFixture.Room(0, 0, 1, 0), StageFixture.Room(2, 0, 2, 0)).CreateStage(1, level, 1);
        GameContext gc = Play(1, level);
        Assert.False(SaveDataManager.GetInstance.IsUnLockTheme(opened));
        SaveDataManager.GetInstance.SetTrophyGetState(6);   // the trophy for 1-24 was won before (its alarm is J25's)
        Clear(gc);
        Assert.True(SaveDataManager.GetInstance.IsUnLockTheme(opened));
        // Level 1 of the newly opened theme is no longer locked.
        Assert.False(SaveDataManager.GetInstance.GetLockedStage(opened, 1));   // its first door opens
        Assert.Equal(gc.UIText.GetText(UITextData.LIST.TIP, tip), GameObject.Find("DialogBox").GetComponent<UILabel>().text);
        // Only level 24 goes on to the main menu; for level 23, RunUntil must run out its 200
        // frames and return false.
        Assert.Equal(level == 24, EngineDriver.RunUntil(() => Application.loadedLevelName == "MainMenu_working", 200));
    }

    [Fact]
    public void J23_GamepadDrivesPlayAndTheDoorBoard()
    {
        GameContext gc = Play();
        Character ann = gc.stage.mainCharacter;
        float x = ann.transform.position.x;
        EngineDriver.SetAxis("JoystickX", 0.1f);   // the left stick, a little tilted, walks her right
        EngineDriver.Frames(10);
        EngineDriver.SetAxis("JoystickX", 0);
        EngineDriver.Frames(10);
        // In 20 frames the heroine has moved more than one unit to the right.
        Assert.True(ann.transform.position.x > x + 1);
        Room room = RoomManager.GetInstance.GetFocusRoom();
        Press(KeyCode.JoystickButton1);          // B slides her room right
        Assert.True(EngineDriver.RunUntil(() => room.positionX == 1 && !room.isMove, 60));

        InGameLevelSelectPanel board = Clear(gc);
        EngineDriver.Frames(150);
        Push("6th axis", 1);                     // D-pad right: from the next door, 2, to 3
        // The highlight moves from door 2 to door 3 and leaves door 2 unlit.
        Assert.True(Lit(board.GetDoor(1, 3)));
        Assert.False(Lit(board.GetDoor(1, 2)));
        Press(KeyCode.JoystickButton5);          // RB: upper floor
        Layers(false, true);
        Press(KeyCode.JoystickButton4);          // LB: lower floor
        Layers(true, false);
        Press(KeyCode.JoystickButton6);          // Back: to the main menu
        Assert.True(EngineDriver.RunUntil(() => Application.loadedLevelName == "MainMenu_working", 200));
    }

    /// <summary>
    /// Gives the spriteName of the first UISprite under the named pause button.
    /// </summary>
    static string Sprite(string button) => PM.transform.Find("PauseMenuPanel/" + button).GetComponentInChildren<UISprite>().spriteName;

    [Fact]
    public void J23_StickMovesTheMenuOncePerTilt()
    {
        Play();
        Press(KeyCode.Escape);
        // The stick is held for 10 frames yet moves the selection one step only, from Resume to
        // Restart; the Levels button's touch sprite shows only after the stick is released and
        // tilted again.
        EngineDriver.SetAxis("JoystickY", 1);   // held down for a third of a second
        EngineDriver.Frames(10);
        EngineDriver.SetAxis("JoystickY", 0);
        EngineDriver.Frame();
        Assert.Equal("endStage_replay_touch", Sprite("Restart_button"));
        Assert.NotEqual("Pmenu_LevelSelect_touch", Sprite("Levels_button"));
        EngineDriver.SetAxis("JoystickY", 1);   // a second tilt
        EngineDriver.Frame();
        Assert.Equal("Pmenu_LevelSelect_touch", Sprite("Levels_button"));
    }
}
