/*
 * Plays small hand-written stages and checks what room objects, marionettes and costume abilities
 * do to rooms and to the heroine. Each fact builds a map with StageFixture and writes it under a
 * level number through Play, which registers the Props prefabs and then any test setup. The fact
 * then drives the game with clicks, key presses and waits. WalkTo, Use and Settle turn input into
 * settled states. At, Focus, Ann, DollAt and Dying read the result back from RoomManager and the
 * stage. Rooms move between grid cells (positionX, positionY), and the float paired with an object
 * id is its x offset from the room's centre.
 */
using System;
using UnityEngine;
using Xunit;
using F = StageFixture;

/// <summary>
/// J14 room objects, J15 marionettes, J20 costume abilities: stages written with MapTemplate.CreateStage
/// (levels 211-224 and 311-318) and played through StageFixture. Objects are reached as the player reaches
/// them: clicks on rooms, objects, arrows and the item button, and the Space key.
/// </summary>
public class RoomObjectTests
{
    // ---- ids as the map stores them (type*100 + extra, ObjectIDInSaveLoadData) ----------------
    const int Ladder = 100, Phone = 300, Closet = 400, Mirror = 500, Vent = 700, GasVent = 701, Magnet = 800,
        Compass = 900, Bomb = 1000, GoldKey = 1200, VentSwitch = 1300;
    /// <summary>
    /// Wall codes for the four-entry wall arrays. Going by the assertions below, the entries are
    /// the up, right, down and left walls, so new[] { 0, Crack, 0, 0 } cracks only the right wall.
    /// </summary>
    const int Gold = (int)RoomWallType.Gold, Crack = (int)RoomWallType.Crack, UnlockedDoor = (int)RoomWallType.Door, DoorGold = (int)RoomWallType.DoorGold;

    /// <summary>Writes the map as level theme*100+stage and plays it.</summary>
    static GameContext Play(int level, MapTemplate map, HeroCostume costume = HeroCostume.DEFAULT, int uses = 0, Action setup = null)
    {
        // The costume and the count of item uses travel with the map, so CreateStage stores them
        // with the stage.
        map.Costume = costume;
        map.m_nDefaultItemUseCount = uses;
        // The level splits into theme and stage: 211 gives theme 2, stage 11 (211 / 100 = 2, 211 %
        // 100 = 11), and 317 gives theme 3, stage 17.
        map.CreateStage(level / 100, level % 100, 1);
        // Props runs before setup, so a test's setup can add or replace prefabs after the common
        // ones.
        return F.Start(level / 100, level % 100, () => { Props(); setup?.Invoke(); });
    }

    /// <summary>
    /// Returns the room it marks, so the call nests inside F.Map arguments.
    /// </summary>
    static DataRoom Doll(DataRoom room) { room.WoodenDoll = true; return room; }
    /// <summary>
    /// Looks up whichever room is in cell x, y now; after a move that is a different room than at
    /// the start.
    /// </summary>
    static Room At(int x, int y) { return RoomManager.GetInstance.GetRoom(x, y); }
    static Character Ann { get { return GameContext.GetInstance.stage.mainCharacter; } }
    static Room Focus { get { return RoomManager.GetInstance.GetFocusRoom(); } }
    /// <summary>
    /// Counts her as dying when the character is gone or in Die or Dead, so the check passes at any
    /// point of the death.
    /// </summary>
    static bool Dying { get { return Ann == null || Ann.State == CharacterState.Die || Ann.State == CharacterState.Dead; } }
    static WoodenDoll DollAt(int x, int y) { return GameContext.GetInstance.stage.GetRoomDoll(x, y); }

    /// <summary>A click on the floor of a room, dx from its centre; then frames until she rests.</summary>
    static void WalkTo(Room room, float dx = 3)
    {
        // -4 on y aims at the floor below the room's centre; dx defaults to 3 units right of it.
        F.Click(room.transform.position + new Vector3(dx, -4, 0));
        Settle();
    }

    /// <summary>A click on a room object: she walks to it and uses it.</summary>
    static void Use(Room room, RoomObject.ObjectType type)
    {
        // Clicking the object itself, not the floor, makes her walk to it and use it.
        F.Click(room.GetRoomObject(type).transform.position);
        Settle();
    }

    static void Settle(int frames = 150)
    {
        // Waits until she is gone, or idle with no stage event running. The RunUntil result is
        // ignored, so a timeout does not fail here and the test's own asserts decide. The extra 30
        // frames let what follows the walk finish.
        EngineDriver.RunUntil(() => Ann == null || (Ann.State == CharacterState.Idle && !GameContext.GetInstance.stage.GetEvent()), frames);
        EngineDriver.Frames(30);
    }

    // ---- J14 room objects -------------------------------------------------------------------

    [Fact]
    public void J14_KeyOpensLockedDoor()
    {
        // The start room has a gold door on its right wall and the gold key 4 units left of
        // centre; the exit room is its right neighbour.
        Play(211, F.Map(2, 1, 1, 2, F.Room(0, 0, 0, 0, new[] { 0, DoorGold, 0, 0 }, (GoldKey, -4f)), F.Room(1, 0, 1, 0)));
        Room start = At(0, 0), exit = At(1, 0);

        // Without the key she stops short: focus stays in the start room and she is more than 8.5
        // units left of the exit's centre.
        WalkTo(exit);                                   // no key: the door stays shut
        Assert.Same(start, Focus);
        Assert.True(Ann.transform.position.x < exit.transform.position.x - 8.5f);

        // Walking to 4 units left of centre passes over the key, which she takes and which leaves
        // the room.
        WalkTo(start, -4);                              // the key lies on her way
        Assert.True(Ann.IsGetKey(Character._getKey.GOLD));
        Assert.Null(start.GetRoomObject(RoomObject.ObjectType.Key));

        F.Click(exit.transform.position + new Vector3(3, -4, 0));
        // With the key the same click takes her into the exit; otherwise Focus stays on start and
        // the wait returns false.
        Assert.True(EngineDriver.RunUntil(() => Focus == exit, 150), "the door did not let her through");
    }

    [Fact]
    public void J14_SingleDoorAfterRefusedDoorPair()
    {
        // Doors hinged at the room's edge: her right door and the next room's left door make a locked
        // pair; her left door is a single unlocked one.
        Play(317, F.Map(3, 1, 2, 4, F.Room(0, 0, 0, 0), F.Room(1, 0, 1, 0, new[] { 0, DoorGold, 0, UnlockedDoor }),
            F.Room(2, 0, 2, 0, new[] { 0, 0, 0, DoorGold })), setup: () =>
        {
            // The hinged placeholders put their door parts 8.5 units right and left of centre.
            // Slots 13 and 14 are set in setup, which runs after Props.
            F.Factory.RoomComponent[13] = F.Placeholder("door_R_hinged", typeof(Door), go => F.DoorParts(go, 8.5f, -0.5f));
            F.Factory.RoomComponent[14] = F.Placeholder("door_L_hinged", typeof(Door), go => F.DoorParts(go, -8.5f, 0.5f));
        });
        // Room 1 has a gold door right and an unlocked door left, and room 2 a gold door left. The
        // move right meets the locked pair, so she stays in room 1.
        WalkTo(At(2, 0));                               // no key: the pair stays shut
        Assert.Same(At(1, 0), Focus);

        // The single left door, tried after the refused pair, still opens into room 0.
        F.Click(At(0, 0).transform.position + new Vector3(-3, -4, 0));
        Assert.True(EngineDriver.RunUntil(() => Focus == At(0, 0), 150), "the single door did not let her through");
    }

    [Fact]
    public void J14_MagnetPushesAndPullsRooms()
    {
        // Row 0: the magnet room, a room next to it, a free cell. Row 1: the magnet's column is
        // free above, and a room two cells up is pulled next to it.
        Play(212, F.Map(3, 3, 1, 3, F.Room(0, 0, 0, 0, null, (Magnet, 4f)), F.Room(1, 0, 1, 0), F.Room(0, 2, 0, 2)));
        Room near = At(1, 0), far = At(0, 2);

        // The magnet pushes the neighbour at (1,0) one cell right, to x = 2, and pulls the room at
        // (0,2) one cell down, to y = 1.
        Use(At(0, 0), RoomObject.ObjectType.Magnetic);

        Assert.Equal(2, near.positionX);
        Assert.Equal(1, far.positionY);
        // stage.rooms is indexed [x, y] and holds room ids, with 0 for an empty cell: (2,0) now
        // has near's id and (1,0) is empty.
        Assert.Equal(near.id, GameContext.GetInstance.stage.rooms[2, 0]);
        Assert.Equal(0, GameContext.GetInstance.stage.rooms[1, 0]);
    }

    [Fact]
    public void J14_MirrorRoomFollowsHerRoom()
    {
        // Both rooms of column 0 carry a mirror, which links them: moving her room right by one
        // cell moves the other to x = 1 too.
        Play(213, F.Map(2, 2, 1, 4, F.Room(0, 0, 0, 0, null, (Mirror, 4f)), F.Room(0, 1, 0, 1, null, (Mirror, 4f))));
        Room linked = At(0, 1);

        // F.Arrow finds her room's move-right arrow, and clicking it moves the room.
        F.Click(F.Arrow(At(0, 0), RoomUIArrow.TYPEARROW.MOVE_RIGHT).transform.position);
        Settle();

        Assert.Equal(1, Focus.positionX);
        Assert.Equal(1, linked.positionX);
    }

    [Fact]
    public void J14_LadderClimbsToRoomAbove()
    {
        Play(214, F.Map(1, 2, 1, 3, F.Room(0, 0, 0, 0, null, (Ladder, 4f)), F.Room(0, 1, 0, 1)));
        WalkTo(At(0, 1));
        Assert.Same(At(0, 1), Focus);
        // She ends in the room above, 8.25 units below its centre, compared to two decimals.
        Assert.Equal(At(0, 1).transform.position.y - 8.25f, Ann.transform.position.y, 2);
    }

    [Fact]
    public void J14_PhoneTeleportsToLinkedPhone()
    {
        // Phones at +4 in room 0 and -4 in room 2; using the first puts her at the second's
        // offset, 4 left of room 2's centre.
        Play(215, F.Map(3, 1, 1, 4, F.Room(0, 0, 0, 0, null, (Phone, 4f)), F.Room(1, 0, 1, 0), F.Room(2, 0, 2, 0, null, (Phone, -4f))));
        Use(At(0, 0), RoomObject.ObjectType.Phone);
        Assert.Same(At(2, 0), Focus);
        Assert.Equal(At(2, 0).transform.position.x - 4, Ann.transform.position.x, 2);
    }

    [Fact]
    public void J14_ClosetSwapsLinkedRooms()
    {
        Play(216, F.Map(3, 1, 1, 4, F.Room(0, 0, 0, 0, null, (Closet, 4f)), F.Room(1, 0, 1, 0), F.Room(2, 0, 2, 0, null, (Closet, -4f))));
        Room mine = At(0, 0), other = At(2, 0);
        // The closets link rooms 0 and 2. Their cells swap, so the other room lands at world x =
        // -17 in cell 0, and she ends in it.
        Use(mine, RoomObject.ObjectType.Closet);
        Assert.Equal(2, mine.positionX);
        Assert.Equal(0, other.positionX);
        Assert.Equal(-17, other.transform.position.x, 2);
        Assert.Same(other, Focus);
        // Room.isSwap is static and must be false again once the swap is over.
        Assert.False(Room.isSwap);
    }

    [Fact]
    public void J14_BombBreaksCrackedWallsAndKillsHer()
    {
        // Crack on room 0's right and room 1's left; the bomb sits 4 units left of room 0's
        // centre.
        Play(217, F.Map(2, 1, 1, 4, F.Room(0, 0, 0, 0, new[] { 0, Crack, 0, 0 }, (Bomb, -4f)), F.Room(1, 0, 1, 0, new[] { 0, 0, 0, Crack })));
        Room bombRoom = At(0, 0);
        F.Click(bombRoom.GetRoomObject(RoomObject.ObjectType.Bomb).transform.position);
        // Only after her death do the checks run: both sides of the shared edge are None and room
        // 0's wall object is gone.
        Assert.True(EngineDriver.RunUntil(() => Dying, 90));
        Assert.Equal(RoomWallType.None, bombRoom.GetWallType(RoomConstants.RIGHT));
        Assert.Null(bombRoom.GetWall(RoomConstants.RIGHT));
        Assert.Equal(RoomWallType.None, At(1, 0).GetWallType(RoomConstants.LEFT));
    }

    [Fact]
    public void J14_VentilatorSwitchMovesPoisonGas()
    {
        // Switch in room 0, gas in room 1's vent, an empty vent in room 2: using the switch moves
        // the gas from room 1 to room 2.
        Play(218, F.Map(3, 1, 1, 4, F.Room(0, 0, 0, 0, null, (VentSwitch, 4f)), F.Room(1, 0, 1, 0, null, (GasVent, 4f)),
            F.Room(2, 0, 2, 0, null, (Vent, 4f))));
        Use(At(0, 0), RoomObject.ObjectType.VentilatorSwitch);
        Assert.False(At(1, 0).GetComponentInChildren<Ventilator>().IsExistGas);
        Assert.True(At(2, 0).GetComponentInChildren<Ventilator>().IsExistGas);

        // dx 7 carries her through room 1, now clear, into room 2's gas, which kills her.
        WalkTo(At(2, 0), 7);                            // through the cleared room, across the gas
        Assert.True(Dying);
    }

    [Fact]
    public void J14_CompassRotatesLinkedRooms()
    {
        // Gold walls on room 0's top and room 1's bottom, with both rooms holding a compass.
        Play(219, F.Map(2, 1, 1, 4, F.Room(0, 0, 0, 0, new[] { Gold, 0, 0, 0 }, (Compass, 4f)),
            F.Room(1, 0, 1, 0, new[] { 0, 0, Gold, 0 }, (Compass, 4f))));
        // Rotating right turns walls clockwise in both linked rooms: room 0's top goes right and
        // room 1's bottom goes left. Rotating left restores them; each turn gets 200 frames.
        F.Click(F.Arrow(At(0, 0), RoomUIArrow.TYPEARROW.ROTATE_RIGHT).transform.position);
        Settle(200);
        Assert.Equal(RoomWallType.Gold, At(0, 0).GetWallType(RoomConstants.RIGHT));
        Assert.Equal(RoomWallType.None, At(0, 0).GetWallType(RoomConstants.UP));
        Assert.Equal(RoomWallType.Gold, At(1, 0).GetWallType(RoomConstants.LEFT));
        F.Click(F.Arrow(At(0, 0), RoomUIArrow.TYPEARROW.ROTATE_LEFT).transform.position);   // and back
        Settle(200);
        Assert.Equal(RoomWallType.Gold, At(0, 0).GetWallType(RoomConstants.UP));
        Assert.Equal(RoomWallType.Gold, At(1, 0).GetWallType(RoomConstants.DOWN));
        Menu.NoErrors();
    }

    // ---- J15 marionettes ----------------------------------------------------------------------

    [Fact]
    public void J15_DollMirrorsHerAndKillsHerThenStageReplays()
    {
        // The doll starts in room 2 of four: as she steps from 0 to 1, the doll steps the same
        // way, from 2 to 3.
        GameContext gc = Play(220, F.Map(4, 1, 1, 5, F.Room(0, 0, 0, 0), F.Room(1, 0, 1, 0), Doll(F.Room(2, 0, 2, 0)), F.Room(3, 0, 3, 0)));
        WalkTo(At(1, 0));
        Assert.NotNull(DollAt(3, 0));                  // she stepped right, so did the doll

        // A replay is seen as a new Character instance once isGameStart is true again; 600 steps
        // cover the death and the rebuild.
        Character first = Ann;
        WalkTo(At(3, 0));                               // into the doll's room
        Assert.True(EngineDriver.RunUntil(() => gc.isGameStart && Ann != null && Ann != first, 600), "the stage was not replayed");
        // The replay counts one game over and puts the doll back in its start cell.
        Assert.Equal(1, SaveDataManager.GetInstance.GetGameOverCount());
        Assert.NotNull(DollAt(2, 0));
    }

    [Fact]
    public void J15_AttackLeavesOtherDollsMirroringHer()
    {
        // Dolls sit at (0,0) and (1,1).
        Play(318, F.Map(2, 2, 2, 5, Doll(F.Room(0, 0, 0, 0)), F.Room(1, 0, 1, 0), F.Room(0, 1, 0, 1), Doll(F.Room(1, 1, 1, 1))));
        WoodenDoll other = DollAt(1, 1);
        // Going into the first doll's room, the other doll must still mirror her; the wait passes
        // as soon as its state is Move.
        F.Click(At(0, 0).transform.position + new Vector3(-3, -4, 0));  // into the first doll's room
        Assert.True(EngineDriver.RunUntil(() => other.CurrState == WoodenDollState.WoodenDollState_Move, 60), "the other doll did not step left");
    }

    [Fact]
    public void J15_BombKillsDoll()
    {
        // Doll in room 0 and a bomb 4 units right of room 1's centre.
        Play(221, F.Map(3, 1, 2, 4, Doll(F.Room(0, 0, 0, 0)), F.Room(1, 0, 1, 0, null, (Bomb, 4f)), F.Room(2, 0, 2, 0)));
        F.Click(At(1, 0).GetRoomObject(RoomObject.ObjectType.Bomb).transform.position);
        EngineDriver.RunUntil(() => Ann.State == CharacterState.Idle, 60);
        // Mirroring her step right, the doll enters room 1. The bomb removes it from its cell and
        // from m_listWoodenDolls, while she stays Idle in room 2.
        WalkTo(At(2, 0));                               // the doll follows her into the bomb's room
        EngineDriver.Frames(60);
        Assert.Null(DollAt(1, 0));
        Assert.Empty(GameContext.GetInstance.stage.m_listWoodenDolls);
        Assert.Equal(CharacterState.Idle, Ann.State);
    }

    [Fact]
    public void J15_DollPartsCombineInTheBodysRoom()
    {
        DataRoom bodyRoom = F.Room(1, 0, 1, 0), other = F.Room(2, 0, 2, 0);
        // Parts 2 and 3 go in room 1 and part 4 in room 2. The body, from slot 6 of WodenDoll,
        // counts 2, so only the parts in its own room join it.
        bodyRoom.AddPartsOfDoll(2);                     // part 2 brings the body
        bodyRoom.AddPartsOfDoll(3);
        other.AddPartsOfDoll(4);
        GameContext gc = Play(315, F.Map(3, 1, 1, 4, F.Room(0, 0, 0, 0), bodyRoom, other));

        WodenDollBody body = GameObject.Find("wodenDollBody(Clone)").GetComponentInChildren<WodenDollBody>();
        Assert.Same(gc.stage.dollBody, body.gameObject);
        Assert.Equal(2, body.GetPartCount());
    }

    // ---- J20 costume abilities (the costume comes from the map) --------------------------------

    [Fact]
    public void J20_ItemUsePanelDropsBombAndCountsUses()
    {
        // MILITARYGIRL with 2 uses and a cracked right wall in her room; the remaining-count label
        // starts at 2.
        GameContext gc = Play(311, F.Map(2, 1, 1, 4, F.Room(0, 0, 0, 0, new[] { 0, Crack, 0, 0 }), F.Room(1, 0, 1, 0)),
            HeroCostume.MILITARYGIRL, 2);
        GameObject panel = GameObject.Find("ItemUsePanel");
        UILabel left = GameObject.Find("Text_ItemRemainCount").GetComponent<UILabel>();
        Assert.Equal("2", left.text);

        // SendMessage calls the panel's click handler directly; one frame later a bomb is in her
        // room, the used item is Bomb and the label reads 1.
        panel.SendMessage("OnClickUseItem", SendMessageOptions.RequireReceiver);
        EngineDriver.Frame();
        Assert.NotNull(At(0, 0).GetComponentInChildren<InappBomb>());
        Assert.Equal(IAPItem.Bomb, gc.usedIapItem);
        Assert.Equal("1", left.text);

        // When the cracked wall clears, usedIapItem is back to NoItem.
        Assert.True(EngineDriver.RunUntil(() => At(0, 0).GetWallType(RoomConstants.RIGHT) == RoomWallType.None, 120));
        Assert.Equal(IAPItem.NoItem, gc.usedIapItem);
        Assert.True(Dying);                             // she stayed beside it
    }

    [Fact]
    public void J20_HighSchoolGirlTeleportsToPickedPhone()
    {
        // HIGHSCHOOLGIRL with one use: Space offers the phones, the click picks the one in room 2,
        // and the use count drops to 0.
        Play(312, F.Map(3, 1, 1, 4, F.Room(0, 0, 0, 0), F.Room(1, 0, 1, 0), F.Room(2, 0, 2, 0, null, (Phone, 4f))),
            HeroCostume.HIGHSCHOOLGIRL, 1);
        F.Press(KeyCode.Space);
        F.Click(At(2, 0).GetRoomObject(RoomObject.ObjectType.Phone).transform.position);
        Settle();
        Assert.Same(At(2, 0), Focus);
        Assert.Equal(0, GameContext.GetInstance.stage.ItemUseEnableCount);
    }

    [Fact]
    public void J20_EngineerMovesSelectedRoom()
    {
        // ENGINEER: the arrow key moves the selected room, not hers, so room (0,0) goes to x = 1
        // while focus stays in room 2.
        Play(313, F.Map(3, 1, 3, 4, F.Room(0, 0, 0, 0), F.Room(2, 0, 2, 0)), HeroCostume.ENGINEER);
        Room selected = At(0, 0);                       // the selector starts on cell 0,0
        F.Press(KeyCode.RightArrow);
        Settle();
        Assert.Equal(1, selected.positionX);
        Assert.Same(At(2, 0), Focus);
    }

    [Fact]
    public void J20_ScientistMovesEveryRoomThatCan()
    {
        // SCIENTIST: RightArrow shifts every room that has a free cell to its right. Row 0 goes
        // from 0 and 1 to 1 and 2. In row 1 the room at 0 goes to 1, and the room already at x = 2
        // of a 3-wide map stays put. Her room moves with the rest, and focus stays on it.
        Play(314, F.Map(3, 2, 1, 7, F.Room(0, 0, 0, 0), F.Room(1, 0, 1, 0), F.Room(0, 1, 0, 1), F.Room(2, 1, 2, 1)),
            HeroCostume.SCIENTIST);
        Room mine = Focus, next = At(1, 0), above = At(0, 1), edge = At(2, 1);
        F.Press(KeyCode.RightArrow);
        Settle(200);
        Assert.Equal(new[] { 1, 2, 1, 2 }, new[] { mine.positionX, next.positionX, above.positionX, edge.positionX });
        Assert.Same(mine, Focus);
    }

    [Fact]
    public void J20_PhonePointerStaysOverThePhone()
    {
        // The scene's pointer template, cloned over each phone while the phones are offered.
        Play(316, F.Map(2, 1, 1, 4, F.Room(0, 0, 0, 0), F.Room(1, 0, 1, 0, null, (Phone, 4f))), HeroCostume.HIGHSCHOOLGIRL, 1, () =>
        {
            // Setup builds the scene template Point_Game with a finger renderer and ClickedPoint;
            // Space clones it over the phone.
            GameObject pointer = F.Node(null, "Point_Game");
            F.Add<MeshRenderer>(pointer, "finger").gameObject.AddComponent<Animation>();
            pointer.AddComponent<ClickedPoint>();
        });
        F.Press(KeyCode.Space);
        Transform finger = GameObject.Find("Point_Game(Clone)").transform;
        // The position is taken once and compared 30 frames later: the pointer must not drift, and
        // its renderer stays on.
        Vector3 shown = finger.position;
        EngineDriver.Frames(30);
        Assert.Equal(shown, finger.position);
        Assert.True(finger.GetComponentInChildren<Renderer>().enabled);
    }

    // ---- rules the objects rest on ------------------------------------------------------------

    [Fact]
    public void Ladder_GoldWallStopsTheClimb()
    {
        // A gold wall on the ladder room's top: she stays in room 0 at the height she started.
        Play(222, F.Map(1, 2, 1, 3, F.Room(0, 0, 0, 0, new[] { Gold, 0, 0, 0 }, (Ladder, 4f)), F.Room(0, 1, 0, 1)));
        float y = Ann.transform.position.y;
        WalkTo(At(0, 1));
        Assert.Same(At(0, 0), Focus);
        Assert.Equal(y, Ann.transform.position.y);
    }

    [Fact]
    public void ChainLock_RefusesEveryMove()
    {
        DataRoom locked = F.Room(0, 0, 0, 0, null, (Magnet, 4f)), neighbour = F.Room(1, 0, 1, 0);
        // With BETIED on both rooms, neither her own move up nor the magnet's push changes a cell.
        locked.SetAttribute(DataRoom.ROOM_ATTRIBUTE.BETIED);
        neighbour.SetAttribute(DataRoom.ROOM_ATTRIBUTE.BETIED);
        Play(223, F.Map(3, 2, 1, 6, locked, neighbour));
        Room mine = At(0, 0), next = At(1, 0);

        F.Press(KeyCode.UpArrow);                       // her own room, up into a free cell
        Settle();
        Use(mine, RoomObject.ObjectType.Magnetic);      // the magnet pushes the chained neighbour

        Assert.Equal(0, mine.positionY);
        Assert.Equal(1, next.positionX);
    }

    [Fact]
    public void Doll_WallStopsMirroredMove()
    {
        // The doll at (0,1) has a gold right wall: she steps right, and the doll cannot follow and
        // stays Idle in its cell.
        Play(224, F.Map(2, 2, 1, 5, F.Room(0, 0, 0, 0), F.Room(1, 0, 1, 0),
            Doll(F.Room(0, 1, 0, 1, new[] { 0, Gold, 0, 0 })), F.Room(1, 1, 1, 1)));
        WalkTo(At(1, 0));
        Assert.Same(At(1, 0), Focus);
        Assert.NotNull(DollAt(0, 1));
        Assert.Equal(WoodenDollState.WoodenDollState_Idle, DollAt(0, 1).CurrState);
    }

    // ---- the prefabs these stages need beyond StageFixture's placeholders ---------------------

    static GameObject N(GameObject parent, string name) { return F.Node(parent, name); }

    /// <summary>
    /// Adds an animation node with LOD0 and LOD1 skinned meshes; the closet, compass, phone and
    /// both vent prefabs share this model shape.
    /// </summary>
    static void Lods(GameObject go, string ani, string mesh)
    {
        GameObject a = N(go, ani);
        a.AddComponent<Animation>();
        F.Add<SkinnedMeshRenderer>(a, mesh + "_LOD0");
        F.Add<SkinnedMeshRenderer>(a, mesh + "_LOD1");
    }

    /// <summary>
    /// Object prefabs get a j14_ prefix, and build adds their child parts.
    /// </summary>
    static GameObject Obj(string name, Type type, Action<GameObject> build) => F.ObjectPrefab("j14_" + name, type, true, build);

    /// <summary>
    /// Fills the ObjectFactory slots these stages use, then the marionette prefab and the arrow
    /// templates.
    /// </summary>
    static void Props()
    {
        ObjectFactory f = F.Factory;
        // The closet, compass, phone and both vent prefabs share these two colours.
        Color[] colors = { Color.white, Color.red };
        f.RoomsObject[0] = Obj("bomb", typeof(Bomb), go =>
        {
            go.transform.Find("ani").GetComponent<Animation>().GetClip("stand").length = 1;
            GameObject fx = N(go, "fx");
            N(fx, "fx_boom_01");
            // The bomb's effect root is the fx node that holds fx_boom_01.
            go.GetComponent<Bomb>().bombEffectTrans = fx.transform;
        });
        f.RoomsObject[1] = Obj("closet", typeof(Closet), go =>
        {
            Lods(go, "RevolvingDoor_ani", "RevolvingDoor");
            F.Add<ParticleSystem>(go, "fx_dust");
            F.Add<BlindLifeTime>(go, "blind");
            go.GetComponent<Closet>().objectColors = colors;
        });
        f.RoomsObject[2] = Obj("compass", typeof(Compass), go =>
        {
            Lods(go, "compass_ani", "compass");
            go.GetComponent<Compass>().objectColors = colors;
        });
        f.RoomsObject[6] = Obj("magnet", typeof(Magnetic), go => F.Add<ParticleSystem>(go, "fx"));
        for (int i = 7; i <= 9; i++)
        {
            // type is copied on each pass because the lambda captures it. A for loop's i is one
            // variable for all passes, so capturing i would give each mirror the value i holds
            // whenever the lambda runs.
            int type = i - 7;
            f.RoomsObject[i] = Obj("mirror" + type, typeof(Mirror), go =>
            {
                F.Add<ParticleSystem>(go, "mirror_halo");
                Mirror m = go.GetComponent<Mirror>();
                m.mirrorType = type;
                m.lightReflectFX = F.Add<ParticleSystem>(go, "fx");
            });
        }
        f.RoomsObject[12] = Obj("phone", typeof(Phone), go =>
        {
            Lods(go, "phone01_ani", "phone");
            go.GetComponent<Phone>().objectColors = colors;
        });
        f.RoomsObject[13] = Obj("vent", typeof(Ventilator), go =>
        {
            Lods(go, "ventilator_ani", "ventilator");
            GameObject gas = N(go, "gas");
            gas.AddComponent<ParticleSystem>();
            N(gas, "gas2").AddComponent<ParticleSystem>();
            // The gas collider, 9 by 17 by 8, starts disabled.
            F.Box(gas, new Vector3(9, 17, 8), null, null, true).enabled = false;
            gas.AddComponent<PoisonGas>();
            go.GetComponent<Ventilator>().objectColors = colors;
        });
        f.RoomsObject[14] = Obj("ventswitch", typeof(VentilatorSwitch), go =>
        {
            Lods(go, "ventilator_02_ani", "ventilator");
            go.GetComponent<VentilatorSwitch>().objectColors = colors;
        });

        // Slot 6 holds the body that J15_DollPartsCombineInTheBodysRoom finds as
        // wodenDollBody(Clone).
        f.WodenDoll[6] = F.Placeholder("wodenDollBody", typeof(WodenDollBody));
        F.Prefab("marionette", go =>
        {
            // The marionette gets the Doll tag and the wodenDoll layer, plus a
            // CharacterController, an animation node and WoodenDoll.
            go.tag = "Doll";
            go.layer = LayerMask.NameToLayer("wodenDoll");
            go.AddComponent<CharacterController>();
            N(go, "marionette_ani").AddComponent<Animation>();
            go.AddComponent<WoodenDoll>();
        });

        // Scene templates of the costume arrows, cloned by Stage for the engineer and the scientist.
        foreach (var a in new[] { ("Left", RoomUIArrow.TYPEARROW.MOVE_LEFT), ("Right", RoomUIArrow.TYPEARROW.MOVE_RIGHT),
            ("Up", RoomUIArrow.TYPEARROW.MOVE_UP), ("Down", RoomUIArrow.TYPEARROW.MOVE_DOWN) })
            F.ArrowObject(null, a.Item2, 5000, 0, "Arrow_" + a.Item1);
    }
}
