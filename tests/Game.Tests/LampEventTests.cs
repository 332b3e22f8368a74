/*
 * Drives a stage built by StageFixture frame by frame through EngineDriver and checks what the
 * player sees. The lamp test holds the lamp's press on the HUD and checks the map view: walls
 * hidden, exit pushed back, backgrounds swapped. It then releases the press and checks that all of
 * it returns. The event tests walk the heroine and slide rooms, then read the talk bubble to check
 * that scripted lines fire in their chained order, fire again after a restart, and close on time
 * when a dotted time is read under a comma locale.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>J19 (lamp map view) and J21 (scripted events and dialogs), played in a stage of StageFixture.</summary>
public class LampEventTests
{
    /// <summary>
    /// Looked up on every read, so it always reflects the current stage's bubble; GameObject.Find
    /// only sees active objects.
    /// </summary>
    static UILabel Bubble => GameObject.Find("talk_bubble").GetComponentInChildren<UILabel>();

    static Room RoomAt(int x, int y) => RoomManager.GetInstance.GetRoom(x, y);

    [Fact]
    public void J19_LampMapView()
    {
        // A room with a gold wall and the exit room (its exit object named as in the game), and the lamp
        // the player presses: a UI_Lamp collider under the HUD lamp, whose Animation plays the glow.
        StageFixture.Map(3, 1, 1, 3, StageFixture.Room(0, 0, 1, 0, new[] { 1, 0, 0, 0 }),
            StageFixture.Room(2, 0, 2, 0, new[] { 1, 0, 0, 0 })).CreateStage(1, 19, 1);
        // Assigned inside the start callback and read after Start returns, so the callback must
        // have run by then.
        GameObject touch = null;
        GameContext gc = StageFixture.Start(1, 19, () =>
        {
            // Array.Find returns null when no room prefab has an Exit, which makes the rename
            // throw; the instance is then found as "Obj_Exit(Clone)" below.
            Array.Find(StageFixture.Factory.RoomsObject, p => p.GetComponent<Exit>() != null).name = "Obj_Exit";
            touch = StageFixture.Node(StageFixture.Gear.transform.Find("gears/lamp").gameObject, "lamp_touch");
            StageFixture.Box(touch, new Vector3(4, 4, 1), "UI_Lamp", "UI3");
            touch.AddComponent<InGameLampViewMap>().lampHighlight = StageFixture.Add<MeshRenderer>(touch, "highlight");
        });
        Room exitRoom = RoomAt(2, 0);
        GameObject wall = exitRoom.GetWall(RoomConstants.UP), exit = GameObject.Find("Obj_Exit(Clone)");
        Renderer bg = exitRoom.transform.Find("bg/room_bg").GetComponent<Renderer>(), bgExit = exitRoom.transform.Find("bg/room_bg_exit").GetComponent<Renderer>();
        // Taken before the press so the 600 shift and the return to this exact value can both be
        // compared.
        float exitZ = exit.transform.position.z;
        // Precondition for the view: the exit room shows its wall and its exit background, not the
        // plain one.
        Assert.True(wall.activeSelf && bgExit.enabled && !bg.enabled);

        // Projected through the UI camera, not the main one, because the touch collider sits under
        // the HUD.
        EngineDriver.SetMousePosition(StageFixture.UICam.WorldToScreenPoint(touch.transform.position));
        EngineDriver.PressMouse(0);
        EngineDriver.Frame();
        Assert.True(InGameUI.main.GetHelpViewState());
        Assert.False(wall.activeSelf);
        Assert.False(RoomAt(0, 0).GetWall(RoomConstants.UP).activeSelf);
        // Exact float equality: the view moves the exit by exactly 600 along z.
        Assert.Equal(exitZ + 600, exit.transform.position.z);
        Assert.True(bg.enabled && !bgExit.enabled);
        Assert.NotNull(GameObject.Find("EmptyBG00"));
        Assert.NotNull(GameObject.Find("EmptyBG01"));
        Assert.Equal(CharacterState.UseLamp, gc.stage.mainCharacter.State);

        // Releasing must undo every change made while held, checked one by one below.
        EngineDriver.ReleaseMouse(0);
        EngineDriver.Frame();
        Assert.False(InGameUI.main.GetHelpViewState());
        Assert.True(wall.activeSelf);
        Assert.Equal(exitZ, exit.transform.position.z);
        Assert.True(bgExit.enabled && !bg.enabled);
        Assert.Null(GameObject.Find("EmptyBG00"));
        // Using the lamp leaves the activated room count at zero.
        Assert.Equal(0, gc.ActivatedRoomCount);
        // The lamp use reaches the save only once the play log is applied; before that the count
        // is not checked.
        gc.playLog.ApplyGamePlayData();
        Assert.Equal(1, SaveDataManager.GetInstance.GetLampCount());
    }

    [Fact]
    public void J21_ScriptedEvents()
    {
        // Data/event/events1.txt, level 101: 0 onAnneMoved → line 0; 1 onRoomMoved after 0 → line 1;
        // 2 onDialogFinished after 1 → line 2.
        StageFixture.Start(1, 1);
        Room room = RoomAt(0, 0);
        Assert.False(Bubble.enabled);

        // Moving right and straight back leaves the room where it started, with no line shown
        // after 10 frames.
        StageFixture.MoveRoom(room, RoomUIArrow.TYPEARROW.MOVE_RIGHT);     // event 1's trigger before event 0: nothing
        StageFixture.MoveRoom(room, RoomUIArrow.TYPEARROW.MOVE_LEFT);
        EngineDriver.Frames(10);
        Assert.False(Bubble.enabled);

        StageFixture.Click(room.transform.position + new Vector3(5, -5, 0));   // the heroine walks
        Assert.True(EngineDriver.RunUntil(() => Bubble.enabled, 60));
        Assert.Equal("Where am I? These rooms look like pieces of a puzzle.", Bubble.text);
        // The bubble must close before event 1, which waits for event 0, can show its line.
        Assert.True(EngineDriver.RunUntil(() => !Bubble.enabled, 300));

        StageFixture.MoveRoom(room, RoomUIArrow.TYPEARROW.MOVE_RIGHT);
        Assert.True(EngineDriver.RunUntil(() => Bubble.enabled, 60));
        Assert.Equal("The rooms slide! A room next to the empty space can be moved there.", Bubble.text);
        Assert.True(EngineDriver.RunUntil(() => Bubble.text.StartsWith("So that is how it works."), 300));
    }

    [Fact]
    public void J21_RestartLetsEventsFireAgain()
    {
        GameContext gc = StageFixture.Start(1, 1);
        StageFixture.Click(RoomAt(0, 0).transform.position + new Vector3(5, -5, 0));
        Assert.True(EngineDriver.RunUntil(() => Bubble.enabled, 60));
        Assert.True(EngineDriver.RunUntil(() => !Bubble.enabled, 300));  // event 0 done

        StageFixture.ControlPanels.GetComponent<InGameUIPanelManager>().RestartStage();
        Assert.True(EngineDriver.RunUntil(() => gc.isGameStart, 600));
        EngineDriver.Frames(10);
        // After the restart no line replays on its own; only a new walk fires event 0 again.
        Assert.False(Bubble.enabled);
        StageFixture.Click(RoomAt(0, 0).transform.position + new Vector3(5, -5, 0));
        Assert.True(EngineDriver.RunUntil(() => Bubble.enabled, 60));
        Assert.Equal("Where am I? These rooms look like pieces of a puzzle.", Bubble.text);
    }

    [Fact]
    public void J21_DottedEventTimesUnderACommaLocale()
    {
        // Level 101's lines shown for 1.5 s, read on a machine whose locale writes 1,5.
        string file = Path.Combine(CFileManager.GetInstance.ParentDirectory(), "event", "events1.txt");
        // Kept so the finally block can write the file back unchanged.
        string events = File.ReadAllText(file);
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // Replaces every "Time=3" in the file.
            File.WriteAllText(file, events.Replace("Time=3", "Time=1.5"));
            // Under de-DE the comma is the decimal mark, so a parse that follows the current
            // culture would not yield 1.5 from "1.5".
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            StageFixture.Start(1, 1);
            StageFixture.Click(RoomAt(0, 0).transform.position + new Vector3(5, -5, 0));
            Assert.True(EngineDriver.RunUntil(() => Bubble.enabled, 60));
            // With 1.5 read correctly, the bubble closes within 60 of showing.
            Assert.True(EngineDriver.RunUntil(() => !Bubble.enabled, 60), "the line stayed past 1.5 s");
        }
        finally
        {
            // Runs even when an assertion fails, so later tests read the untouched event file
            // under the old culture.
            File.WriteAllText(file, events);
            CultureInfo.CurrentCulture = culture;
        }
    }
}
