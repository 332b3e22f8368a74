using UnityEngine;
using Xunit;

public class StageTests
{
    static RoomUIArrow.TYPEARROW Right = RoomUIArrow.TYPEARROW.MOVE_RIGHT, Left = RoomUIArrow.TYPEARROW.MOVE_LEFT;

    static string Bubble() { return GameObject.Find("talk_bubble").GetComponentInChildren<UILabel>().text; }

    [Fact]
    public void J13_PlayStageToExit()
    {
        GameContext gc = StageFixture.Start(1, 1);
        RoomManager rm = RoomManager.GetInstance;
        Room start = rm.GetRoom(0, 0), exit = rm.GetRoom(2, 0);
        Assert.Equal(2, rm.GetRoomCount());
        Assert.Equal(new Vector3(-17, 0, 0), start.transform.position);
        Assert.Equal(new Vector3(17, 0, 0), exit.transform.position);
        Assert.Same(start, rm.GetFocusRoom());
        Assert.Null(gc.stage.mainCharacter.transform.parent);

        StageFixture.MoveRoom(start, Right);
        Assert.Equal(1, start.positionX);
        Assert.Equal(start.id, gc.stage.rooms[1, 0]);
        Assert.Equal(0, gc.stage.rooms[0, 0]);

        StageFixture.Click(exit.transform.position + new Vector3(3, -3, 0));
        Assert.Equal(CharacterState.Move, gc.stage.mainCharacter.State);
        Assert.True(EngineDriver.RunUntil(() => gc.stage.mainCharacter.State == CharacterState.Exit, 60));
        Assert.Same(exit, rm.GetFocusRoom());

        InGameUIPanelManager pm = StageFixture.ControlPanels.GetComponent<InGameUIPanelManager>();
        Assert.True(EngineDriver.RunUntil(() => pm.state == InGameUIPanelManager.UIState.CLEARMENU, 600));
        SaveDataManager sdm = SaveDataManager.GetInstance;
        Assert.Equal(3, sdm.GetGoldenPuzzle(1, 1));
        Assert.False(sdm.GetLockedStage(1, 2));
        Assert.True(sdm.GetLockedStage(1, 3));
        Assert.True(gc.GameScore.StageScore > 0);
        Assert.False(gc.isGameStart);
        Assert.Equal(0, rm.GetRoomCount());
        Assert.NotNull(GameObject.Find("ClearPanel"));
    }

    [Fact]
    public void J16_MovesPastLimitsCostGoldenPuzzles()
    {
        // Limits 1, 2, 3 (Data/map/theme1stage01_1.map): a piece goes on move 2 and move 5; the
        // last step ends on move 8, and two seconds later the heroine gives the reset hint.
        GameContext gc = StageFixture.Start(1, 1);
        Room room = RoomManager.GetInstance.GetRoom(0, 0);
        GameObject pieceA = GameObject.Find("gear01_puzzle_a"), pieceB = GameObject.Find("gear01_puzzle_b");
        int[] expected = { 3, 2, 2, 2, 1, 1, 1, 1 };
        for (int move = 1; move <= 8; move++)
        {
            StageFixture.MoveRoom(room, room.positionX == 0 ? Right : Left);
            Assert.Equal(expected[move - 1], gc.PuzzleCount);
        }
        Assert.False(pieceA.activeSelf);
        Assert.False(pieceB.activeSelf);
        Assert.Equal("", Bubble());
        EngineDriver.Frames(61);
        Assert.Equal(gc.UIText.GetText(UITextData.LIST.INGAME, (int)UITextData.INGAME.RESET_HINT), Bubble());
    }

    [Fact]
    public void J22_InGameHud()
    {
        // Theme 1 stage 2: the gold key (data id 1200) lies 4 units right of the start room's centre.
        StageFixture.Map(3, 1, 1, 3, StageFixture.Room(0, 0, 1, 0, null, (1200, 4f)), StageFixture.Room(2, 0, 2, 0)).CreateStage(1, 2, 1);
        GameContext gc = StageFixture.Start(1, 2);
        GameObject levelName = GameObject.Find("LevelNamePanel");
        Assert.Equal("Spring 2", levelName.GetComponentInChildren<UILabel>().text);
        Assert.True(EngineDriver.RunUntil(() => levelName.transform.localPosition == new Vector3(135f, 30f, 10f), 120));

        // A click beyond the key: the marker shows over the click, the heroine walks over the key.
        GameObject marker = GameObject.Find("ClickedPoint");
        KeyHolder keys = GameObject.Find("keyHolder").GetComponent<KeyHolder>();
        Room room = RoomManager.GetInstance.GetRoom(0, 0);
        Vector3 click = room.transform.position + new Vector3(6, -3, 0);
        StageFixture.Click(click);
        Assert.True(marker.GetComponentInChildren<Renderer>().enabled);
        Assert.Equal(StageFixture.UICam.ScreenToWorldPoint(StageFixture.Cam.WorldToScreenPoint(click)).x, marker.transform.position.x, 3);
        Assert.False(keys.keyGold.activeSelf);
        Assert.True(EngineDriver.RunUntil(() => keys.keyGold.activeSelf, 30));
        Assert.True(gc.stage.mainCharacter.IsGetKey(Character._getKey.GOLD));
        Assert.False(keys.keySilver.activeSelf);

        // The hide button slides the HUD out and brings the counter in beside the button.
        Assert.True(EngineDriver.RunUntil(() => gc.UIButtonController.ButtonEnabled, 300));
        Vector3 inside = StageFixture.Gear.transform.localPosition;
        StageFixture.ClickUI(StageFixture.HideButton);
        EngineDriver.Frames(90);
        Assert.Equal(inside - new Vector3(65, 0, 0), StageFixture.Gear.transform.localPosition);
        Assert.Same(StageFixture.HideButton.transform, StageFixture.Counter.transform.parent);
        Assert.Equal(new Vector3(-12.87f, -12.77f, -1.818853f), StageFixture.Counter.transform.localPosition);
        StageFixture.ClickUI(StageFixture.HideButton);
        EngineDriver.Frames(90);
        Assert.Equal(inside, StageFixture.Gear.transform.localPosition);
        Assert.Equal("gears", StageFixture.Counter.transform.parent.name);
    }

    [Fact]
    public void J22_HudHiddenBeforeAReplayHidesOnTheNextPress()
    {
        GameContext gc = StageFixture.Start(1, 1);
        Assert.True(EngineDriver.RunUntil(() => gc.UIButtonController.ButtonEnabled, 300));
        StageFixture.ClickUI(StageFixture.HideButton);
        EngineDriver.Frames(90);
        ((GameField)gc.stage).EndGame(false);    // she dies with the HUD hidden: the stage replays with it shown
        Assert.True(EngineDriver.RunUntil(() => gc.isGameStart && gc.UIButtonController.ButtonEnabled, 600));
        EngineDriver.Frames(90);
        Vector3 inside = StageFixture.Gear.transform.localPosition;
        StageFixture.ClickUI(StageFixture.HideButton);
        EngineDriver.Frames(90);
        Assert.Equal(inside - new Vector3(65, 0, 0), StageFixture.Gear.transform.localPosition);
        Assert.Same(StageFixture.HideButton.transform, StageFixture.Counter.transform.parent);
    }

    [Fact]
    public void J13_MovesWaitForRestAndTheGrid()
    {
        GameContext gc = StageFixture.Start(1, 1);
        Room room = RoomManager.GetInstance.GetRoom(0, 0);
        Character ann = gc.stage.mainCharacter;
        // Off the map and into the occupied cell the room has no arrow, and a refused arrow counts nothing.
        Assert.False(StageFixture.Arrow(room, Left).gameObject.activeSelf);
        StageFixture.Arrow(room, Left).RoomArrow();
        Assert.False(gc.stage.GetEvent());
        Assert.Equal(0, room.positionX);

        // While the room slides, clicks are ignored: the heroine rides along, no second move is counted.
        Vector3 at = ann.transform.position;
        StageFixture.Click(StageFixture.Arrow(room, Right).transform.position);
        Assert.True(gc.stage.GetEvent());
        StageFixture.Click(room.transform.position + new Vector3(-5, -3, 0));
        StageFixture.Click(StageFixture.Arrow(room, Right).transform.position);
        Assert.True(EngineDriver.RunUntil(() => !gc.stage.GetEvent(), 60));
        Assert.Equal(1, room.positionX);
        Assert.Equal(at.x + 17, ann.transform.position.x, 3);
        Assert.Equal(CharacterState.Idle, ann.State);
        Assert.Equal(3, gc.PuzzleCount);
        Assert.False(StageFixture.Arrow(room, Right).gameObject.activeSelf);
        Assert.True(StageFixture.Arrow(room, Left).gameObject.activeSelf);
    }

    [Fact]
    public void J13_WallsStopTheHeroine()
    {
        // Beside an empty cell the room's barrier stops her.
        GameContext gc = StageFixture.Start(1, 1);
        Room room = RoomManager.GetInstance.GetRoom(0, 0);
        StageFixture.Click(RoomManager.GetInstance.GetRoom(2, 0).transform.position);
        EngineDriver.Frames(30);
        Assert.Equal(room.transform.position.x + 7, gc.stage.mainCharacter.transform.position.x, 3);
        Assert.Same(room, RoomManager.GetInstance.GetFocusRoom());

        // Theme 1 stage 3: a gold wall (1) on the right of her room, the exit next to it. She stops
        // at the wall and, in the first stages, says so.
        StageFixture.Map(2, 1, 1, 2, StageFixture.Room(0, 0, 0, 0, new[] { 0, 1, 0, 0 }), StageFixture.Room(1, 0, 1, 0)).CreateStage(1, 3, 1);
        gc = StageFixture.Start(1, 3);
        room = RoomManager.GetInstance.GetRoom(0, 0);
        StageFixture.Click(RoomManager.GetInstance.GetRoom(1, 0).transform.position);
        EngineDriver.Frames(30);
        Assert.Equal(room.transform.position.x + 7, gc.stage.mainCharacter.transform.position.x, 3);
        Assert.Same(room, RoomManager.GetInstance.GetFocusRoom());
        Assert.Equal(gc.UIText.GetText(UITextData.LIST.INGAME, 18), Bubble());
        EngineDriver.Frames(60);
        Assert.True(gc.isGameStart);
    }

    [Fact]
    public void J16_ReplayKeepsTheBestGoldenPuzzleCount()
    {
        // A clear with two pieces (three moves) after one with three keeps three; the total stays.
        GameContext gc = StageFixture.Start(1, 1);
        SaveDataManager sdm = SaveDataManager.GetInstance;
        sdm.SetGoldenPuzzle(3);
        Room room = RoomManager.GetInstance.GetRoom(0, 0);
        StageFixture.MoveRoom(room, Right);
        StageFixture.MoveRoom(room, Left);
        StageFixture.MoveRoom(room, Right);
        Assert.Equal(2, gc.PuzzleCount);
        StageFixture.Click(RoomManager.GetInstance.GetRoom(2, 0).transform.position);
        Assert.True(EngineDriver.RunUntil(() => !gc.isGameStart, 200));
        Assert.Equal(3, sdm.GetGoldenPuzzle(1, 1));
        Assert.Equal(3, sdm.GetTotalGoldPuzzle());
        Assert.False(sdm.GetLockedStage(1, 2));
    }

    [Fact]
    public void J22_LockedButtonsAndArrowClicks()
    {
        GameContext gc = StageFixture.Start(1, 1);
        // While the level name shows, the buttons are locked and the hide button does nothing.
        Assert.False(gc.UIButtonController.ButtonEnabled);
        Vector3 inside = StageFixture.Gear.transform.localPosition;
        StageFixture.ClickUI(StageFixture.HideButton);
        EngineDriver.Frames(60);
        Assert.Equal(inside, StageFixture.Gear.transform.localPosition);
        Assert.Equal("gears", StageFixture.Counter.transform.parent.name);

        // A click on a room arrow moves the room but places no marker.
        Renderer finger = GameObject.Find("ClickedPoint").GetComponentInChildren<Renderer>();
        Assert.True(EngineDriver.RunUntil(() => !finger.enabled, 30));
        Room room = RoomManager.GetInstance.GetRoom(0, 0);
        StageFixture.Click(StageFixture.Arrow(room, Right).transform.position);
        Assert.True(gc.stage.GetEvent());
        Assert.False(finger.enabled);
    }
}
