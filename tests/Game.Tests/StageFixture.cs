using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The in-game scene a stage needs ("GamePlay"), built in code with placeholder prefabs carrying the
/// game's own components when the engine loads it; its SceneStarter builds the stage as the game does
/// (from then on GameContextWorker.Update ticks GameField.Update each frame).
///
///   GameContext gc = StageFixture.Start(1, 1);          // boots, loads "GamePlay", plays Data/map/theme1stage01_1.map
///   StageFixture.Map(3, 1, 1, 3, StageFixture.Room(0, 0, 1, 0), ...).CreateStage(1, 7, 1);
///                                                        // writes theme1stage07_1.map into the Data copied beside the
///                                                        // test binaries (the only folder the game reads maps from)
///   StageFixture.Start(1, 7, () => { ...change the scene or the prefab arrays before the stage is built... });
///   StageFixture.Click(worldPoint); StageFixture.ClickUI(uiObject); StageFixture.Arrow(room, type);
///   StageFixture.MoveRoom(room, RoomUIArrow.TYPEARROW.MOVE_RIGHT);   // clicks the arrow, waits for rest
///
/// Start returns once all rooms have slid in, the game has started (GameContext.isGameStart) and the
/// heroine's room shows its arrows. Scene objects are reachable by name (GameObject.Find) or through
/// the fields below. What is there: "Main Camera" (orthographic, tagged MainCamera, looking at the
/// rooms around the origin), "BackGround" (BackGroundArt), "RoomSelector", "TrophyAlarm", "FXFactory",
/// "ObjectFactory" (RoomComponent: room, walls, doors, chain lock; RoomsObject: one placeholder per
/// object type, each with the type's component, an Animation child and a "highlightplane"; keys are
/// triggers tagged "Key"; WodenDoll, InappObject), the heroine prefab "HeroCostume/InGame/Ann" with
/// its "talk_bubble", and the HUD under "UI" (its own camera, "Gear" with InGameUI + EventManager,
/// "counter", "gear01", "keyHolder", "lamp", "gears_hide_button", "pause", "ItemUsePanel",
/// "ClickedPoint", "LevelNamePanel", "Backdrop" (hidden by a restart), "ControlPanels" with
/// InGameUIPanelManager and the bare inactive panels "PauseMenuPanel" and "ClearPanel"). Add what a job needs beyond that in setup.
/// </summary>
static class StageFixture
{
    public static Camera Cam, UICam;
    public static GameObject UI, Gear, Counter, ControlPanels, HideButton, Backdrop;
    public static ObjectFactory Factory;
    public static FXFactory FX;

    // ---- maps -------------------------------------------------------------------------------

    /// <summary>A room starting in cell (x, y) whose picture belongs in (goalX, goalY); walls up,
    /// right, down, left as RoomWallType; objects as (data id, x offset) pairs.</summary>
    public static DataRoom Room(int x, int y, int goalX, int goalY, int[] walls = null, params (int id, float x)[] objects)
    {
        DataRoom room = new DataRoom();
        room.SetStartPoint(x, y);
        room.SetGoalPoint(goalX, goalY);
        walls = walls ?? new int[4];
        room.SetArrondWalls(walls[0], walls[1], walls[2], walls[3]);
        foreach (var o in objects)
            room.SetGeneralObject(o.id, o.x);
        return room;
    }

    /// <summary>A map of w x h cells; startRoom and exitRoom number cells y*w+x+1. Step limits 1, 2, 3.
    /// Call CreateStage(theme, stage, 1) on it to write it.</summary>
    public static MapTemplate Map(int w, int h, int startRoom, int exitRoom, params DataRoom[] rooms)
    {
        MapTemplate map = new MapTemplate();
        map.SetMapSize(w, h);
        map.startRoomId = startRoom;
        map.exitRoomId = exitRoom;
        map.getPuzzleCondtionCount1 = 1;
        map.getPuzzleCondtionCount2 = 2;
        map.getPuzzleCondtionCount3 = 3;
        map.minRoomMove = 1;
        map.minHeroMove = 1;
        foreach (DataRoom room in rooms)
            map.AddRoom(room);
        return map;
    }

    // ---- start ------------------------------------------------------------------------------

    public static GameContext Start(int theme = 1, int stage = 1, Action setup = null, string saveFolder = null)
    {
        GameContext gc = TestGame.Boot(saveFolder ?? TestGame.NewSaveFolder());
        gc.ThemeLevel = theme;
        gc.stageLevel = stage;
        OnGamePlay(setup);
        Application.LoadLevel("GamePlay");
        Assert.True(EngineDriver.RunUntil(() => gc.isGameStart, 300), "the stage did not start");
        EngineDriver.Frame();   // the rooms show their arrows in their next Update
        return gc;
    }

    /// <summary>A left click at a world point, seen through the main camera (one frame down, one up).</summary>
    public static void Click(Vector3 world) { ClickScreen(Cam.WorldToScreenPoint(world)); }

    /// <summary>A left click on a UI object, seen through the UI camera.</summary>
    public static void ClickUI(GameObject target) { ClickScreen(UICam.WorldToScreenPoint(target.transform.position)); }

    public static void ClickScreen(Vector3 screen)
    {
        EngineDriver.SetMousePosition(screen);
        EngineDriver.PressMouse(0);
        EngineDriver.Frame();
        EngineDriver.ReleaseMouse(0);
        EngineDriver.Frame();
    }

    /// <summary>Clicks the room's arrow once it shows, as the player does, and waits until the room has
    /// moved and the rooms are at rest.</summary>
    public static void MoveRoom(Room room, RoomUIArrow.TYPEARROW dir)
    {
        RoomUIArrow arrow = Arrow(room, dir);
        Assert.True(EngineDriver.RunUntil(() => arrow.gameObject.activeSelf, 300), "no " + dir + " arrow");
        var at = (room.positionX, room.positionY);
        Click(arrow.transform.position);
        Assert.True(EngineDriver.RunUntil(() => (room.positionX, room.positionY) != at && !room.isMove && !GameContext.GetInstance.stage.GetEvent(), 300));
    }

    /// <summary>A key pressed for frames, then released for a frame.</summary>
    public static void Press(KeyCode key, int frames = 1)
    {
        EngineDriver.PressKey(key);
        EngineDriver.Frames(frames);
        EngineDriver.ReleaseKey(key);
        EngineDriver.Frame();
    }

    /// <summary>The move or rotate arrow of a room.</summary>
    public static RoomUIArrow Arrow(Room room, RoomUIArrow.TYPEARROW type)
    {
        foreach (GameObject go in room.roomArrow.ArrowMove)
            if (go.GetComponent<RoomUIArrow>().arrowType == type) return go.GetComponent<RoomUIArrow>();
        foreach (GameObject go in room.roomArrow.ArrowRotate)
            if (go.GetComponent<RoomUIArrow>().arrowType == type) return go.GetComponent<RoomUIArrow>();
        return null;
    }

    // ---- building blocks --------------------------------------------------------------------

    /// <summary>A child object (or a root when parent is null) at a local position.</summary>
    public static GameObject Node(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static T Add<T>(GameObject parent, string name, float x = 0, float y = 0, float z = 0) where T : Component
    {
        return Node(parent, name, x, y, z).AddComponent<T>();
    }

    public static BoxCollider Box(GameObject go, Vector3 size, string tag = null, string layer = null, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        if (tag != null) go.tag = tag;
        if (layer != null) go.layer = LayerMask.NameToLayer(layer);
        return box;
    }

    /// <summary>A prefab: built while inactive (no Awake), then registered as an asset under path.</summary>
    public static GameObject Prefab(string path, Action<GameObject> build)
    {
        GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        go.SetActive(false);
        build(go);
        EngineDriver.RegisterResource(path, go);
        go.SetActive(true);
        return go;
    }

    /// <summary>A prefab holding one component of the given type (a placeholder room object or effect).</summary>
    public static GameObject Placeholder(string name, Type component, Action<GameObject> build = null)
    {
        return Prefab("StageFixture/" + name, go =>
        {
            if (component != null)
                typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(component).Invoke(go, null);
            build?.Invoke(go);
        });
    }

    /// <summary>A room object prefab: the type's component, an Animation child "ani", a "highlightplane" and,
    /// when touch, a box on "touchObject" that clicks find; build adds the rest.</summary>
    public static GameObject ObjectPrefab(string name, Type component, bool touch, Action<GameObject> build) => Placeholder(name, component, go =>
    {
        Node(go, "ani").AddComponent<Animation>();
        Node(go, "highlightplane").AddComponent<MeshRenderer>().gameObject.AddComponent<HighlightPlane>();
        if (touch) Box(go, new Vector3(3, 5, 2), null, "touchObject");
        build(go);
    });

    static Material NewMaterial() { return new GameObject("material").AddComponent<MeshRenderer>().material; }

    // ---- the scene --------------------------------------------------------------------------

    /// <summary>Builds the "GamePlay" scene when the engine loads it; setup changes it before its
    /// SceneStarter (created last, once the rest is awake) builds the stage.</summary>
    public static void OnGamePlay(Action setup = null)
    {
        EngineDriver.SceneLoaded += name => { if (name == "GamePlay") GamePlayScene(setup); };
    }

    static void GamePlayScene(Action setup)
    {
        BuildScene();
        setup?.Invoke();
        Node(null, "SceneStarter").AddComponent<SceneStarter>();
    }

    static void BuildScene()
    {
        GameObject cam = Node(null, "Main Camera", 0, 0, -100);
        cam.tag = "MainCamera";
        Cam = cam.AddComponent<Camera>();
        Cam.orthographic = true;
        Cam.orthographicSize = 50;

        GameObject frame = Node(null, "BackGround");
        frame.tag = "BackGround";
        frame.AddComponent<BackGroundArt>();
        GameObject selector = Node(null, "RoomSelector");
        selector.SetActive(false);
        Node(selector, "RoomSelectorSprite");
        selector.AddComponent<EngineerRoomSelector>();
        selector.SetActive(true);
        Node(null, "TrophyAlarm").AddComponent<TrophyAlarm>();

        BuildFX();
        BuildObjectFactory();
        BuildHero();
        GameObject renderCamera = Prefab("StageFixture/RenderCamera", go => { go.AddComponent<Camera>(); go.AddComponent<RenderCamera>(); });
        for (int theme = 1; theme <= 8; theme++)
            for (int bg = 1; bg <= 6; bg++)
                EngineDriver.RegisterResource("Camera(" + theme + "-" + bg + ")", renderCamera);
        BuildUI();
    }

    static void BuildFX()
    {
        GameObject fx = Placeholder("fx", null, go => Node(go, "fx0").AddComponent<MeshRenderer>());
        FX = Kept<FXFactory>("FXFactory");
        FX.RoomObjectEffects = Fill(12, fx);
        FX.RoomEffects = Fill(16, fx);
        FX.InGameUIEffects = Fill(16, fx);
        FX.MainMenuUIEffects = Fill(3, fx);
        FX.RoomWalls = new[] { NewMaterial(), NewMaterial() };
        FX.Shaders = new[] { Shader.Find("lamp off"), Shader.Find("lamp on") };
        FX.BombTex = new Texture();
    }

    /// <summary>A factory kept from the menu's scenes, else a new one; the stage's prefabs go into it.</summary>
    static T Kept<T>(string name) where T : Component
    {
        GameObject kept = GameObject.Find(name);
        return kept != null ? kept.GetComponent<T>() : Node(null, name).AddComponent<T>();
    }

    static GameObject[] Fill(int n, GameObject prefab)
    {
        GameObject[] list = new GameObject[n];
        for (int i = 0; i < n; i++) list[i] = prefab;
        return list;
    }

    static void BuildObjectFactory()
    {
        Factory = Kept<ObjectFactory>("ObjectFactory");
        Factory.CharacterCore = new GameObject[3];   // the heroine is loaded from Resources on first use
        Factory.RoomComponent = new GameObject[16];
        Factory.RoomComponent[0] = RoomPrefab();
        // Walls: index type + side*3 (Gold 1, Crack 2, Collapse 3; sides up, right, down, left).
        Vector3[] at = { new Vector3(0, 9.5f, 0), new Vector3(8.5f, 0, 0), new Vector3(0, -9.5f, 0), new Vector3(-8.5f, 0, 0) };
        for (int side = 0; side < 4; side++)
            for (int type = 1; type <= 3; type++)
            {
                Vector3 p = at[side];
                Vector3 size = side % 2 == 0 ? new Vector3(17, 1, 6) : new Vector3(1, 19, 6);
                Factory.RoomComponent[type + side * 3] = Placeholder("wall_" + side + "_" + type, null, go =>
                {
                    go.transform.position = p;
                    Node(go, "wall_mesh").AddComponent<MeshRenderer>();
                    if (type != (int)RoomWallType.Collapse) Box(go, size, "Wall");
                });
            }
        Factory.RoomComponent[13] = Placeholder("door_R", typeof(Door), go => DoorParts(go, 8.5f));
        Factory.RoomComponent[14] = Placeholder("door_L", typeof(Door), go => DoorParts(go, -8.5f));
        Factory.RoomComponent[15] = Placeholder("chainlock", null, go => Node(go, "lock_ani").AddComponent<Animation>());

        Type[] objects = { typeof(Bomb), typeof(Closet), typeof(Compass), typeof(Key), typeof(Key), typeof(Key), typeof(Magnetic),
            typeof(Mirror), typeof(Mirror), typeof(Mirror), typeof(Exit), typeof(Ladder), typeof(Phone), typeof(Ventilator),
            typeof(VentilatorSwitch), typeof(MapItem_Bomb), typeof(MapItem_CellPhone) };
        Factory.RoomsObject = new GameObject[objects.Length];
        for (int i = 0; i < objects.Length; i++)
        {
            int index = i;
            Factory.RoomsObject[i] = ObjectPrefab("object" + i, objects[i], objects[i] != typeof(Key) && objects[i] != typeof(Exit), go =>
            {
                if (go.GetComponent<Key>() == null) return;
                go.GetComponent<Key>().KeyType = index - 3;
                go.transform.position = new Vector3(0, -6, 0);
                Node(go, "key_glow_plane").AddComponent<MeshRenderer>();
                Box(go, new Vector3(2, 2, 2), "Key", "touchObject", true);
            });
        }
        GameObject part = Placeholder("dollpart", typeof(WodenDollParts));
        Factory.WodenDoll = new[] { part, part, part, part, part, part, Placeholder("dollbody", typeof(WodenDollBody)) };
        Factory.InappObject = new[] { Placeholder("magnet", typeof(PotableMagnet)), Placeholder("cellphone", typeof(CellPhone)),
            Placeholder("inappbomb", typeof(InappBomb)) };
    }

    /// <summary>A door's parts at room-local x, its box boxX from its origin (a door hinged at the room's edge).</summary>
    public static void DoorParts(GameObject go, float x, float boxX = 0)
    {
        go.transform.position = new Vector3(x, -5, 0);
        GameObject lk = Node(go, "lock");
        Add<MeshRenderer>(lk, "lock_LOD0");
        Add<MeshRenderer>(lk, "lock_LOD1");
        Add<Animation>(lk, "lock_ani");
        Node(go, "door_ani").AddComponent<Animation>();
        Box(go, new Vector3(1, 10, 6), "Door").center = new Vector3(boxX, 0, 0);
    }

    /// <summary>RoomComponent[0]: the Room on the root (layer "room", a trigger box the size of
    /// the room), its picture "bg", "Main" for walls and objects, the arrows and the barriers.</summary>
    static GameObject RoomPrefab()
    {
        return Prefab("StageFixture/Room", go =>
        {
            Room room = go.AddComponent<Room>();
            Box(go, new Vector3(global::Room.ROOMWIDTH, global::Room.ROOMHEIGHT, 10), null, "room", true);
            GameObject bg = Node(go, "bg");
            foreach (string n in new[] { "room_bg", "room_bg_side", "room_bg_exit", "room_bg_side_exit" })
                Add<MeshRenderer>(bg, n, 0, 0, 4);
            bg.AddComponent<RoomMainBG>();
            room.backGroundMeshRender = bg.transform.Find("room_bg").GetComponent<MeshRenderer>();
            room.exitBGMeshRender = bg.transform.Find("room_bg_exit").GetComponent<MeshRenderer>();
            Node(go, "Main");

            GameObject arrows = Node(go, "arrows");
            room.roomArrow = arrows.AddComponent<RoomControlArrow>();
            var move = new[] { (RoomUIArrow.TYPEARROW.MOVE_UP, 0f, 6f), (RoomUIArrow.TYPEARROW.MOVE_RIGHT, 6f, 0f),
                (RoomUIArrow.TYPEARROW.MOVE_DOWN, 0f, -6f), (RoomUIArrow.TYPEARROW.MOVE_LEFT, -6f, 0f) };
            room.roomArrow.ArrowMove = Array.ConvertAll(move, m => ArrowObject(arrows, m.Item1, m.Item2, m.Item3));
            room.roomArrow.ArrowRotate = new[] { ArrowObject(arrows, RoomUIArrow.TYPEARROW.ROTATE_RIGHT, 4, 3),
                ArrowObject(arrows, RoomUIArrow.TYPEARROW.ROTATE_LEFT, -4, 3) };

            room.upBarrierWall = Barrier(go, "barrier_up", 0, 9.5f, new Vector3(17, 1, 10));
            room.rightBarrierWall = Barrier(go, "barrier_right", 8.5f, 0, new Vector3(1, 19, 10));
            room.downBarrierWall = Barrier(go, "barrier_down", 0, -9.5f, new Vector3(17, 1, 10));
            room.leftBarrierlWall = Barrier(go, "barrier_left", -8.5f, 0, new Vector3(1, 19, 10));
        });
    }

    /// <summary>A room arrow (a clickable box with its meshes and RoomUIArrow), named "arrow_TYPE" unless named.</summary>
    public static GameObject ArrowObject(GameObject parent, RoomUIArrow.TYPEARROW type, float x, float y, string name = null)
    {
        GameObject go = Node(parent, name ?? "arrow_" + type, x, y, -6);
        foreach (string n in new[] { "arrow1", "arrow2", "circle", "highlightplane" })
            Node(go, n).AddComponent<MeshRenderer>();
        Box(go, new Vector3(3, 3, 1));
        go.AddComponent<RoomUIArrow>().arrowType = type;
        return go;
    }

    static GameObject Barrier(GameObject room, string name, float x, float y, Vector3 size)
    {
        GameObject go = Node(room, name, x, y);
        Box(go, size, "Wall");
        return go;
    }

    /// <summary>The heroine "HeroCostume/InGame/Ann" (feet 8.25 below the room centre) and one
    /// costume body registered under every costume's name.</summary>
    static void BuildHero()
    {
        Prefab("HeroCostume/InGame/Ann", go =>
        {
            go.tag = "Player";
            go.layer = LayerMask.NameToLayer("character");
            go.transform.position = new Vector3(0, -8.25f, 0);
            CharacterController controller = go.AddComponent<CharacterController>();
            controller.radius = 1;
            controller.height = 6;
            controller.center = new Vector3(0, 3, 0);
            GameObject ani = Node(go, "ann_ani");
            ani.AddComponent<Animation>();
            ani.AddComponent<LODGroup>();
            Character character = go.AddComponent<Character>();
            character.renderBody = new SkinnedMeshRenderer[2];
            character.renderEye = new SkinnedMeshRenderer[2];
            character.renderLamp = new[] { Add<SkinnedMeshRenderer>(ani, "lamp0"), Add<SkinnedMeshRenderer>(ani, "lamp1") };
            character.renderLampGlass = new[] { Add<SkinnedMeshRenderer>(ani, "glass0"), Add<SkinnedMeshRenderer>(ani, "glass1") };
            character.lampFX = Add<MeshRenderer>(ani, "lampFX");
            Add<MeshRenderer>(go, "ann_shadow_plane_blob");
            GameObject bubble = Node(go, "talk_bubble", 0, 12, 0);
            bubble.AddComponent<UIPanel>();
            Add<UILabel>(bubble, "label");
            bubble.AddComponent<Talk_Bubble>();
        });
        GameObject body = Prefab("HeroCostume/InGame/pajamas", go =>
        {
            CostumeBody costume = go.AddComponent<CostumeBody>();
            costume.RenderBody = new Renderer[] { Add<SkinnedMeshRenderer>(go, "body0"), Add<SkinnedMeshRenderer>(go, "body1") };
            costume.RenderEye = new Renderer[] { Add<SkinnedMeshRenderer>(go, "eye0"), Add<SkinnedMeshRenderer>(go, "eye1") };
            costume.RendFace = Add<SkinnedMeshRenderer>(go, "face");
            costume.BreathFX = Node(go, "breathFX");
        });
        foreach (string name in new[] { "engineer", "student", "thief", "angel", "army", "scientist", "sailor", "spy" })
            EngineDriver.RegisterResource("HeroCostume/InGame/" + name, body);
    }

    /// <summary>The HUD under "UI", far off to the side of the rooms and seen by its own camera;
    /// built inactive and then switched on, so every Awake finds the others by name.</summary>
    static void BuildUI()
    {
        UI = Node(null, "UI", 1000, 0, 0);
        UI.SetActive(false);
        GameObject uiCam = Node(UI, "Camera", 0, 0, -50);
        UICam = uiCam.AddComponent<Camera>();
        UICam.orthographic = true;
        UICam.orthographicSize = 40;
        uiCam.AddComponent<UICamera>();

        // Before "Gear": InGameUI.Start shows the level name, which LevelNamePanel.Start prepares.
        GameObject levelName = Node(UI, "LevelNamePanel", 0, 60, 10);
        Add<UILabel>(levelName, "label");
        levelName.AddComponent<UIAnimation>();
        levelName.AddComponent<LevelNamePanel>();

        Gear = Node(UI, "Gear", -30, 20, 0);
        GameObject gears = Node(Gear, "gears");
        Counter = Node(gears, "counter");
        Node(Counter, "nemo_plane");
        Node(Counter, "movefree");
        RoomCounter counter = Counter.AddComponent<RoomCounter>();
        counter.counter_oneDigit = Add<MeshRenderer>(Counter, "one").gameObject;
        counter.counter_twoDigit = Add<MeshRenderer>(Counter, "two").gameObject;
        counter.nomarlMaterial = new[] { NewMaterial() };
        Counter.AddComponent<UIAnimation>();
        GameObject puzzle = Node(gears, "gear01");
        foreach (string n in new[] { "gear01_puzzle_a", "gear01_puzzle_b", "gear01_puzzle_c" })
            Node(puzzle, n);
        GameObject keys = Node(gears, "keyHolder");
        KeyHolder keyHolder = keys.AddComponent<KeyHolder>();
        keyHolder.keyGold = Node(keys, "key_gold");
        keyHolder.keySilver = Node(keys, "key_silver");
        keyHolder.keyBronze = Node(keys, "key_bronze");
        GameObject lamp = Node(gears, "lamp");
        lamp.AddComponent<Animation>();
        Add<ParticleSystem>(lamp, "glow");
        lamp.AddComponent<InGameUI_Lamp>();
        Node(Gear, "show").AddComponent<UIAnimation>();

        HideButton = Node(UI, "gears_hide_button", 30, -20, 0);
        Node(HideButton, "hide_button_arrow");
        Box(HideButton, new Vector3(4, 4, 1), "UI_Control");
        HideButton.AddComponent<InGameUIControl>();

        GameObject pause = Node(UI, "pause", 30, 20, 0);
        Add<MeshRenderer>(pause, "gear03_highlight");
        pause.AddComponent<InGamePauseButton>();

        GameObject items = Node(UI, "ItemUsePanel", 0, 30, 0);
        GameObject button = Node(items, "Button_UseItem");
        button.AddComponent<UIImageButton>();
        button.AddComponent<UIButtonSound>();
        Add<UISprite>(items, "Sprite_UseItem");
        Add<UILabel>(items, "Text_ItemRemainCount");
        items.AddComponent<ItemUsePanel>().m_showPosX = new float[3];

        GameObject marker = Node(UI, "ClickedPoint");
        GameObject finger = Node(marker, "finger");
        finger.AddComponent<MeshRenderer>();
        finger.AddComponent<Animation>();
        marker.AddComponent<ClickedPoint>();

        Backdrop = Node(UI, "Backdrop");
        ControlPanels = Node(UI, "ControlPanels");
        Node(ControlPanels, "PauseMenuPanel").SetActive(false);
        Node(ControlPanels, "ClearPanel").SetActive(false);
        InGameUIPanelManager panels = ControlPanels.AddComponent<InGameUIPanelManager>();

        InGameUI hud = Gear.AddComponent<InGameUI>();
        hud.pm = panels;
        hud.uiCouter = counter;
        hud.uiKeyHolder = keyHolder;
        hud.gPuzzle = puzzle.AddComponent<GoldenPuzzle>();
        hud.buttonLamp = lamp;
        hud.lightMesh = Add<MeshRenderer>(lamp, "light");
        Gear.AddComponent<EventManager>();
        panels.gearUI = hud;

        UI.SetActive(true);
    }
}
