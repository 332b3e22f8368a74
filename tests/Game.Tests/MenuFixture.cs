using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu built in code: the "Factories" scene (FontFactory, FXFactory, ObjectFactory), the
/// prefabs the menu loads, and the "MainMenu_working" scene as the objects the menu classes find by
/// name, with the game's own components. Menu.Open boots, then goes through the loading screen to
/// the title as the game does; the scenes are built when the engine loads them.
/// The menu objects sit under one scene root that is switched on at the end, so that every Awake
/// finds the others; the order below is the order of Awake/OnEnable and of Update.
/// </summary>
public static class Menu
{
    public static GameObject Obj(string name, GameObject parent, params Type[] types)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        foreach (Type t in types)
            typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(g, null);
        return g;
    }

    public static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    public static GameObject Off(GameObject g) { g.SetActive(false); return g; }
    public static GameObject At(GameObject g, float x, float y, float z = 0) { g.transform.localPosition = new Vector3(x, y, z); return g; }

    /// <summary>A UI button as the menu's helpers read it: slide, sprite, label (with its font), collider, highlight.</summary>
    public static GameObject Btn(string name, GameObject parent, params string[] children)
    {
        GameObject b = Obj(name, parent, typeof(UIAnimation), typeof(UIImageButton), typeof(BoxCollider));
        Obj("Sprite", b, typeof(UISprite));
        Obj("Label", b, typeof(UILabel), typeof(SelectFont));
        Obj("Highlight", b);
        foreach (string c in children) Obj(c, b);
        return b;
    }

    /// <summary>A stage door: root collider (a unit box) on "touchObject" and its parts under "Parent".</summary>
    public static GameObject Door(string name, int theme, GameObject parent)
    {
        GameObject d = Obj(name, parent, typeof(BoxCollider));
        d.layer = LayerMask.NameToLayer("touchObject");
        GameObject p = Obj("Parent", d);
        string t = "Theme" + theme.ToString("00") + "_door";
        foreach (string part in new[] { "_lock", "_light", "_clear" }) Obj(t + part, p, typeof(MeshRenderer));
        GameObject puzzle = Obj(t + "_puzzle", p);
        for (int i = 1; i <= 3; i++) Obj("Puzzle" + i, puzzle, typeof(MeshRenderer));
        Obj("Highlight", p, typeof(MeshRenderer));
        return d;
    }

    public static bool Shown(string door, string part)
    {
        foreach (Renderer r in GameObject.Find(door).GetComponentsInChildren<Renderer>())
            if (r.name.EndsWith(part)) return r.enabled;
        throw new ArgumentException(part);
    }

    static GameObject prefabs;
    static GameObject Prefab(string path, params Type[] types) => Obj(path.Substring(path.LastIndexOf('/') + 1), prefabs, types);

    // The hero bodies and the door prefab the menu loads through Resources.
    static void RegisterPrefabs()
    {
        prefabs = Off(new GameObject("Prefabs"));
        foreach (string costume in new[] { "pajamas", "student" })
        {
            GameObject body = Prefab("HeroCostume/ShopCostume/" + costume);
            Obj(costume, Obj("ann_grp", body), typeof(MeshRenderer));
            Obj("ann_key_base", Obj("ann_key_grp", body));
            EngineDriver.RegisterResource("HeroCostume/ShopCostume/" + costume, body);
        }

        GameObject ann = Prefab("HeroCostume/InGame/Ann", typeof(Character), typeof(CharacterController));
        Obj("ann_ani", ann, typeof(Animation), typeof(LODGroup));
        Character c = ann.GetComponent<Character>();
        c.renderBody = new SkinnedMeshRenderer[2]; c.renderEye = new SkinnedMeshRenderer[2];
        c.renderLamp = new SkinnedMeshRenderer[2]; c.renderLampGlass = new SkinnedMeshRenderer[2];
        EngineDriver.RegisterResource("HeroCostume/InGame/Ann", ann);
        foreach (string costume in new[] { "student", "army", "engineer", "scientist" })
        {
            GameObject g = Prefab("HeroCostume/InGame/" + costume, typeof(CostumeBody));
            g.GetComponent<CostumeBody>().BreathFX = Obj("breath", g);
            EngineDriver.RegisterResource("HeroCostume/InGame/" + costume, g);
        }
        for (int i = 1; i <= 4; i++)
            EngineDriver.RegisterResource("Theme0" + i + "_door", Door("Theme0" + i + "_door", i, prefabs));
    }

    /// <summary>The trophy alarm and its hidden parts (shadow, dim, 21 trophies, name, description) under parent.</summary>
    public static TrophyAlarm Alarm(GameObject parent)
    {
        TrophyAlarm alarm = Obj("TrophyAlarm", parent, typeof(TrophyAlarm)).GetComponent<TrophyAlarm>();
        alarm.trophyShadow_F = Off(Obj("trophyShadow_F", parent));
        alarm.dim = Off(Obj("dim", parent));
        for (int i = 0; i < 21; i++) alarm.l_trophies.Add(Off(Obj("alarmTrophy" + i, parent)));
        alarm.Text_TrophyName = Off(Obj("Text_TrophyName", parent, typeof(UILabel))).GetComponent<UILabel>();
        alarm.Text_TrophyDesc = Off(Obj("Text_TrophyDesc", parent, typeof(UILabel))).GetComponent<UILabel>();
        alarm.ps_takeEffect = Obj("ps_takeEffect", parent, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        return alarm;
    }

    static void BuildFactories()
    {
        Obj("FontFactory", null, typeof(LocalizeStringData));
        FXFactory fx = Obj("FXFactory", null, typeof(FXFactory)).GetComponent<FXFactory>();
        GameObject effect = Off(Obj("effect", fx.gameObject));
        fx.MainMenuUIEffects = new[] { effect, effect, effect };
        fx.InGameUIEffects = new GameObject[16];
        for (int i = 0; i < 16; i++) fx.InGameUIEffects[i] = effect;
        if (GameObject.Find("ObjectFactory") == null)
            Obj("ObjectFactory", null, typeof(ObjectFactory)).GetComponent<ObjectFactory>().CharacterCore = new GameObject[3];
    }

    static void BuildMenu(Action<GameObject> extend)
    {
        GameObject cam = At(Obj("Main Camera", null, typeof(Camera)), 0, 21, -300);
        cam.tag = "MainCamera";
        cam.GetComponent<Camera>().orthographic = true;
        cam.GetComponent<Camera>().orthographicSize = 160;
        GameObject r = Off(new GameObject("MainMenu_working"));

        // Stage doors of themes 1-4, twelve places per layer (levels 1-10, 21, 22 / 11-20, 23, 24).
        GameObject stages = Obj("Stages", r, typeof(StageSelectNew));
        for (int t = 1; t <= 4; t++)
            for (int l = 1; l <= 24; l++)
            {
                int i = l <= 10 ? l - 1 : l <= 20 ? l - 11 : l <= 22 ? l - 11 : l - 13;
                At(Door((l > 20 ? "TB" : "T") + t.ToString("00") + "S" + l.ToString("00"), t, stages), -90 + i % 4 * 60, -80 + i / 4 * 60)
                    .transform.localScale = new Vector3(20, 20, 1);
            }

        Btn("BackButton", r, "XBox_LeftArrow");
        Obj("MainUI_bar", r, typeof(UIAnimation), typeof(MeshRenderer));
        Obj("GeneralPanel", r, typeof(GeneralPanel));
        foreach (string n in new[] { "MainMenu_sideL", "MainMenu_sideR", "Tree", "fence_light", "owl_ani" }) Obj(n, r);
        for (int i = 1; i <= 4; i++) Obj("cat", Obj("cat_0" + i, r), typeof(MeshRenderer));
        GameObject art = Obj("Additional_Art", r, typeof(AdditionalArt));
        Obj("fx_aurora", art); Obj("fx_Meteor", art);
        Obj("ann_ani", Obj("hero_dark", r, typeof(HeroInMainMenu)), typeof(Animation));

        GameObject setting = Obj("SettingPanel", r, typeof(SettingPanel));
        Obj("XBox_HelpPanel", setting);
        foreach (string n in new[] { "MusicButton", "SEButton", "FullScreenButton", "LanguageButton", "ScreenResolutionButton", "ScreenRatioButton", "InitializeButton", "CreditButton" })
            Btn(n, setting);
        Obj("ScreenBlackPlane", r);

        GameObject under = Obj("LevelSelectUnderWorldPanel", r, typeof(UnderWorldPanel));
        Obj("XBox_HelpPanel", under);
        GameObject costume = Obj("CostumeInfoPanel", r, typeof(CostumeInfoPanel), typeof(UIAnimation));
        Obj("Sprite_CostumeAnn", Obj("Image_CostumeAnn", costume, typeof(UIImageButton)), typeof(UISprite));
        Obj("Label", Obj("Text_CostumeNamePos", costume), typeof(UILabel));
        Obj("Label", Obj("Text_CostumeDescPos", costume), typeof(UILabel));
        for (int i = 1; i <= 4; i++)
            Obj("Image_UnderLevelTheme0" + i, r, typeof(MeshRenderer)).transform.localScale = new Vector3(300, 300, 1);

        ControlUIPanel ui = Obj("ControlUIPanels", r, typeof(ControlUIPanel)).GetComponent<ControlUIPanel>();
        ui.fireFly = new[] { Obj("fireFly1", r, typeof(ParticleSystem)), Obj("fireFly2", r, typeof(ParticleSystem)) };
        ui.QuitNotice = Off(Obj("QuitNotice", r));
        ui.InitNotice = Off(Obj("InitNotice", r));
        ui.UnderworldWarningNotice = Off(Obj("UnderworldWarningNotice", r));
        GameObject themePanel = Obj("ThemePanel", ui.gameObject, typeof(ThemePanel));
        At(Btn("PrevButton", themePanel, "XBox_LB"), -360, 0, 50);
        At(Btn("NextButton", themePanel, "XBox_RB"), 360, 0, 50);
        Obj("New", Btn("GoUnderWorldButton", themePanel, "XBox_RT"), typeof(UILabel));
        Btn("TrophyButton", themePanel, "XBox_RT");
        for (int i = 1; i <= 4; i++) Btn("Theme" + i + "Button", themePanel);
        GameObject mansions = Obj("Mansions", themePanel, typeof(ThemeSelect), typeof(UIAnimation));
        List<GameObject> exteriors = new List<GameObject>();
        for (int i = 1; i <= 4; i++)
        {
            GameObject e = At(Obj("Theme0" + i + "_exterior", mansions, typeof(MeshRenderer), typeof(BoxCollider)), (i - 1) * 350, 0, 100);
            e.GetComponent<BoxCollider>().size = new Vector3(300, 300, 1);
            foreach (string n in new[] { "plane_glow", "plane_back" }) Obj(n, e, typeof(MeshRenderer));
            Obj("Theme0" + i + "_light", e);
            exteriors.Add(e);
        }
        mansions.GetComponent<ThemeSelect>().GO_mansions = exteriors.ToArray();
        GameObject stagePanel = Obj("StageSelectPanel", ui.gameObject, typeof(StageSelectPanel));
        Obj("XBox_HelpPanel", stagePanel);
        Btn("NextLayer", r, "XBox_RB"); Btn("PrevLayer", r, "XBox_LB");
        Btn("BottomNextLayer", r); Btn("BottomPrevLayer", r);

        Alarm(r);
        GameObject title = Obj("TitlePanel", r, typeof(RoomsTitle), typeof(FullScreenFadeAnimation));
        GameObject t1 = Obj("Title", title, typeof(UIImageButton), typeof(BoxCollider), typeof(UIAnimation));
        t1.GetComponent<BoxCollider>().enabled = false;
        Obj("TitleSprite", t1, typeof(UISprite));
        Obj("XBox_LT", Obj("QuitButton", title, typeof(UIAnimation)));
        Obj("XBox_RT", Obj("SettingButton", title, typeof(UIAnimation)));
        Off(Obj("Copyright", title));
        extend?.Invoke(r);
        r.SetActive(true);
    }

    /// <summary>
    /// Boots over a fresh save, lets the test set the save, then runs the loading screen into the
    /// menu as on a first start, and waits until the title has settled (state MAIN). extend adds
    /// to the menu scene (under its root) before the scene wakes up; the save folder is
    /// Application.persistentDataPath.
    /// </summary>
    public static GameContext Open(Action<SaveDataManager, GameContext> save = null, Action<GameObject> extend = null, SystemLanguage language = SystemLanguage.English)
    {
        GameContext gc = TestGame.Boot(TestGame.NewSaveFolder(), language);
        save?.Invoke(SaveDataManager.GetInstance, gc);
        gc.ThemeLevel = 1; gc.stageLevel = 1;
        RegisterPrefabs();
        EngineDriver.SceneLoaded = scene =>
        {
            if (scene == "Factories") BuildFactories();
            if (scene == "MainMenu_working") BuildMenu(extend);
        };
        typeof(LoadingSceneAni).GetField("preLoadScene", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, LoadingSceneAni.LoadScene.INTRO);
        LoadingSceneAni.nextLoadScene = LoadingSceneAni.LoadScene.MAINMENU;
        new GameObject("Loading").AddComponent<LoadingSceneAni>();
        Assert.True(EngineDriver.RunUntil(() => Application.loadedLevelName == "MainMenu_working", 10));
        EngineDriver.Frames(30);
        return gc;
    }

    /// <summary>No exception was reported by the engine's loop (Awake, Update, coroutines...) so far.</summary>
    public static void NoErrors()
    {
        string text = TestGame.Log.ToString();
        int at = text.IndexOf("Exception in ");
        Assert.True(at < 0, at < 0 ? "" : text.Substring(at, Math.Min(1500, text.Length - at)));
    }

    public static ControlUIPanel UI => Get<ControlUIPanel>("ControlUIPanels");
    public static ControlUIPanel.SceneState State => UI.CurrSceneState;

    /// <summary>A gamepad button pressed and released, then time for the menu to settle.</summary>
    public static void Pad(KeyCode key, int settle = 20)
    {
        EngineDriver.PressKey(key); EngineDriver.Frame();
        EngineDriver.ReleaseKey(key); EngineDriver.Frames(settle);
    }

    public const KeyCode A = KeyCode.JoystickButton0, B = KeyCode.JoystickButton1, LB = KeyCode.JoystickButton4, RB = KeyCode.JoystickButton5;

    /// <summary>A trigger pulled and let go: -1 is RT, 1 is LT (the "3rd axis").</summary>
    public static void Trigger(float value, int settle = 20) => Axis("3rd axis", value, settle);

    /// <summary>A gamepad axis pushed for a frame and let go ("6th axis" D-pad -1 left / 1 right, "7th axis" -1 down).</summary>
    public static void Axis(string axis, float value, int settle = 20)
    {
        EngineDriver.SetAxis(axis, value); EngineDriver.Frame();
        EngineDriver.SetAxis(axis, 0); EngineDriver.Frames(settle);
    }

    /// <summary>A left click on the point of the world, through the main camera.</summary>
    public static void Click(Vector3 world, int settle = 2)
    {
        EngineDriver.SetMousePosition(Camera.main.WorldToScreenPoint(world));
        EngineDriver.PressMouse(0); EngineDriver.Frame();
        EngineDriver.ReleaseMouse(0); EngineDriver.Frames(settle);
    }

    public static void Click(string name, int settle = 2) => Click(GameObject.Find(name).transform.position, settle);

    /// <summary>Title → A → theme select, with the underworld button settled in place.</summary>
    public static void ToThemes() { Pad(A, 40); Assert.Equal(ControlUIPanel.SceneState.THEME, State); }
}
