using UnityEngine;
using Xunit;

public class StageTests
{
    static RoomUIArrow.TYPEARROW Right = RoomUIArrow.TYPEARROW.MOVE_RIGHT, Left = RoomUIArrow.TYPEARROW.MOVE_LEFT;

    /// <summary>Clicks the room's arrow as the player does and waits until the rooms are at rest.</summary>
    static void MoveRoom(GameContext gc, Room room, RoomUIArrow.TYPEARROW dir)
    {
        RoomUIArrow arrow = StageFixture.Arrow(room, dir);
        Assert.True(EngineDriver.RunUntil(() => arrow.gameObject.activeSelf, 60), "no " + dir + " arrow");
        StageFixture.Click(arrow.transform.position);
        Assert.True(EngineDriver.RunUntil(() => !gc.stage.GetEvent(), 60));
    }

    static string Bubble() { return GameObject.Find("talk_bubble").GetComponentInChildren<UILabel>().text; }

    [Fact]
    public void J13_PlayStageToExit()
    {
        GameContext gc = StageFixture.Start(1, 1);
        RoomManager rm = RoomManager.GetInstance;
        Room start = rm.GetRoom(0, 0), exit = rm.GetRoom(2, 0);
        Assert.Equal(2, rm.GetRoomCount());
        Assert.Same(start, rm.GetFocusRoom());
        Assert.Null(gc.stage.mainCharacter.transform.parent);

        MoveRoom(gc, start, Right);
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
            MoveRoom(gc, room, room.positionX == 0 ? Right : Left);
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
}
