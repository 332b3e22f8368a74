using UnityEngine;
using Xunit;

/// J26 (story cut scene) and J27 (credits): the scenes "StoryCutScene" and "Credit" are built when the game loads them.
public class StoryCreditTests
{
    // "StoryCutScene": the overlay camera, the fading "Movie", the movie player with StoryCutScene, the skip button.
    static StoryCutScene LoadCutScene(int theme, int level)
    {
        GameContext gc = TestGame.Boot(TestGame.NewSaveFolder());
        StoryCutScene scs = null;
        EngineDriver.SceneLoaded += name =>
        {
            if (name != "StoryCutScene") return;
            new GameObject("Main Camera").AddComponent<MovieClipOverlayCameraBehaviour>();
            new GameObject("Movie").AddComponent<FullScreenFadeAnimation>();
            GameObject player = new GameObject("UniSwf");
            MovieClipBehaviour mc = player.AddComponent<MovieClipBehaviour>();
            scs = player.AddComponent<StoryCutScene>();
            scs.MC = mc;
            new GameObject("SkipButton").AddComponent<UniSwfSkipButton>().scs = scs;
        };
        gc.ThemeLevel = theme;
        gc.stageLevel = level;
        Application.LoadLevel("StoryCutScene");
        return scs;
    }

    [Fact]
    public void J26_StoryCutSceneSkipsIntoTheStage()
    {
        StoryCutScene scs = LoadCutScene(2, 1);
        GameContext gc = GameContext.GetInstance;
        StageFixture.Map(2, 1, 1, 2, StageFixture.Room(0, 0, 0, 0), StageFixture.Room(1, 0, 1, 0)).CreateStage(2, 1, 1);
        StageFixture.OnGamePlay();
        EngineDriver.PressMouse(0);
        EngineDriver.Frame();                 // the movie starts; the first click only plays the skip button on
        EngineDriver.ReleaseMouse(0);
        EngineDriver.Frame();
        EngineDriver.PressMouse(0);
        EngineDriver.Frame();                 // the button is past its frame 2: this click skips
        Assert.Equal("theme02.swf", scs.storyMovieName);
        Assert.Equal(scs.MC.movieClip.getTotalFrames(), scs.MC.movieClip.currentFrame);
        Assert.True(gc.IsBackFromInGame);     // the end has begun, a frame before the movie would reach it

        Assert.True(EngineDriver.RunUntil(() => EngineDriver.LoadedScenes.Contains("GamePlay"), 200));
        Assert.Equal(new[] { "StoryCutScene", "theme02", "GamePlay" }, EngineDriver.LoadedScenes.GetRange(2, 3).ToArray());
        Assert.True(EngineDriver.RunUntil(() => gc.isGameStart, 300), "the stage was not built");
        Assert.Equal(2, RoomManager.GetInstance.GetRoomCount());      // the rooms of map 2-1
        Assert.NotNull(gc.stage.mainCharacter);
        Menu.NoErrors();
    }

    [Fact]
    public void J26_EndingMovieHasNoSkipAndLeadsToCredits()
    {
        StoryCutScene scs = LoadCutScene(4, 98);
        EngineDriver.PressMouse(0);
        EngineDriver.Frame();
        Assert.Equal("BadEnding.swf", scs.storyMovieName);
        Assert.Equal(0, GameContext.GetInstance.stageLevel);
        Assert.Equal(2, scs.MC.movieClip.currentFrame);   // a click does not skip an ending

        Assert.True(EngineDriver.RunUntil(() => Application.loadedLevelName == "Credit", 200));
        Assert.DoesNotContain("GamePlay", EngineDriver.LoadedScenes);
    }

    // "Credit": the credit camera (animation, a first child) with the two credit objects.
    static setCreditMainRenderCamera LoadCredits(out GameObject anne, out GameObject marionette)
    {
        GameObject a = null, m = null;
        setCreditMainRenderCamera credit = null;
        EngineDriver.SceneLoaded += name =>
        {
            if (name != "Credit") return;
            GameObject cam = new GameObject("CreditCamera");
            new GameObject("CreditRoll").transform.parent = cam.transform;
            a = new GameObject("AnneCredit");
            m = new GameObject("MarionetteCredit");
            Animation anim = cam.AddComponent<Animation>();
            anim["creditCameraAnim"].clip.length = 3f;
            anim["creditCameraAnimSkip"].clip.length = 1f;
            anim.Play("creditCameraAnim");    // the scene plays it automatically
            credit = cam.AddComponent<setCreditMainRenderCamera>();
            credit.GO_AnneCredit = a;
            credit.GO_MarionetteCredit = m;
        };
        Application.LoadLevel("Credit");
        EngineDriver.Frame();
        anne = a;
        marionette = m;
        return credit;
    }

    [Fact]
    public void J27_CreditsForTheEndingThenMainMenu()
    {
        TestGame.Boot(TestGame.NewSaveFolder());
        SaveDataManager.GetInstance.SetEndingCondition(EndingConditionType.ONLY_KILL_RABBIT);
        setCreditMainRenderCamera credit = LoadCredits(out GameObject anne, out GameObject marionette);

        Assert.True(marionette.activeSelf);
        Assert.False(anne.activeSelf);
        EngineDriver.Frames(100);             // the 3 s credit roll runs, then the closing animation
        Assert.Equal("Credit", Application.loadedLevelName);
        Assert.False(credit.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(EngineDriver.RunUntil(() => Application.loadedLevelName == "MainMenu_working", 40));
    }

    [Fact]
    public void J27_SkipEndsCreditsEarly()
    {
        TestGame.Boot(TestGame.NewSaveFolder());   // no ending yet, as from the settings' credit button
        setCreditMainRenderCamera credit = LoadCredits(out GameObject anne, out GameObject marionette);

        Assert.True(anne.activeSelf);
        Assert.False(marionette.activeSelf);
        credit.SendMessage("PlaySkipAnimation");
        Assert.True(EngineDriver.RunUntil(() => Application.loadedLevelName == "MainMenu_working", 40));
    }
}
