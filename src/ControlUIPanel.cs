/*
 * Runs a Unity main menu as a small state machine in which _state records the visible screen
 * (title, theme select, settings, stages, trophy or a modal notice). Transition methods move
 * panels in and out, show or hide the back button and set the new state. Awake saves the camera's
 * starting size and position and looks up scene objects by name, and Start then finds the hero and
 * the fade components. Update turns mouse and gamepad input into transitions, mainly ClickBack,
 * which picks a reverse transition from the current state. Camera zoom runs through iTween
 * callbacks, while theme fades and layer changes are coroutines that step the shader floats
 * "_Fade" and "_Floor" toward 0 or 1 once per frame.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;


public class ControlUIPanel : MonoBehaviour
{
     private BackButton m_btnBack;
     private RoomsTitle title;
     private SettingPanel settingPanel;
     private ThemePanel themePanel;      //panel for easy buttons on the right side 
     private StageSelectPanel stageSelectPanel;
     private GeneralPanel generalPanel;
     private AdditionalArt additionalArt;        // additional art meaning cat
     public ThemeSelect themeSelect;
     /// <summary>
     /// Filled in InitializeGameObjects with the four exterior objects at indices 0 to 3. Callers
     /// pass 1-based theme numbers, so theme 2 maps to Themes[1], and a theme number of 0 or 5
     /// throws IndexOutOfRangeException.
     /// </summary>
     private GameObject[] Themes = new GameObject[4];          //four main templates in my scene
     /// <summary>
     /// Parallel to Themes, so ThemeLight[i] is the light child of Themes[i] and uses the same
     /// 1-based lookup.
     /// </summary>
     private GameObject[] ThemeLight = new GameObject[4];
     private PuzzleProgressPanel puzzleProgressPanel;
     private TrophyDisplay trophyDisplay;

     /// <summary>
     /// ChangeFireFly reads elements 0 and 1, so this inspector array needs at least two entries,
     /// each carrying a ParticleSystem.
     /// </summary>
     public GameObject[] fireFly;



     /// <summary>
     /// NOTICE marks a modal popup: while it is set, ClickBack, MainToThemeSelect, MainToSetting
     /// and the reverse transitions return without acting.
     /// </summary>
     public enum SceneState
     {
          MAIN,
          THEME,
          SETTING,
          STAGES,
          NOTICE,
          SHOP,
          TROPHY,
     };

     /// <summary>
     /// Starts as MAIN because MAIN is the enum's first member and C# initialises enum fields to
     /// it.
     /// </summary>
     SceneState _state;

     private StageSelectNew selectStage;
     /// <summary>
     /// While true, ClickBack ignores input. CameraZoomInOut and CameraSizeChange set it back to
     /// false when their zoom finishes.
     /// </summary>
     private bool sceneChangeProcess = false;

     private HeroInMainMenu annMoveInMainMenu;

     Camera myCamera;
     /// <summary>
     /// Zoom-out targets come from the camera's state in Awake, so zooming out returns the camera
     /// to wherever it started in the scene.
     /// </summary>
     private float cameraZoomOutSize;
     private float cameraZoomInSize;
     private Vector3 cameraZoomOutPos;
     private Vector3 cameraZoomInPos;
     /// <summary>
     /// Direction flag for CameraZoomInOut: true steps toward the zoomed-in size, false toward the
     /// zoomed-out size.
     /// </summary>
     private bool zoomInOut;

     //fade
     private GameObject fenceLight;

     /// <summary>
     /// These three arrays are filled in InitRendrer (called from Start) and are faded together by
     /// ObjectShade.
     /// </summary>
     private FadeSelf[] sideRFade;
     private FadeSelf[] sideLFade;
     private FadeSelf[] treeFade;

     private GameObject sidr;
     private GameObject sidl;
     private GameObject gtree;


     public GameObject QuitNotice;
     public GameObject InitNotice;
     public GameObject UnderworldWarningNotice;
     public GameObject objpuzzleProgressPanel;

     public SceneState CurrSceneState { get { return _state; } }

     /// <summary>
     /// These stay null until _InitMouseCursor finds the PNG files. Update still passes them to
     /// Cursor.SetCursor, and a null texture makes Unity show the default system cursor.
     /// </summary>
     private Texture2D m_MouseCursorNormal = null;
     private Texture2D m_MouseCursorDown = null;

     void Awake()
     {
          // Read before any zoom has run, so this is the scene's resting camera size.
          cameraZoomOutSize = Camera.main.orthographicSize;
          cameraZoomInSize = 110.0f;

          cameraZoomOutPos = Camera.main.transform.position;
          // Zoomed-in position keeps the starting x and z and only lowers y to 1.
          cameraZoomInPos = new Vector3(cameraZoomOutPos.x, 1.0f, cameraZoomOutPos.z);

          InitializeGameObjects();
          // generalPanel is only found inside InitializeGameObjects, so this Fade call must come
          // after it.
          generalPanel.Fade(true);

          //If it's new day, the review offer feature flag should be initialized
          SaveDataManager dataManager = SaveDataManager.GetInstance;
          // The stored previous run date is a "yyyyMMdd" string compared with today's. On the
          // first run of a new day, a review-offer flag of 1 is cleared to 0, and today is stored
          // so later runs that day skip this block.
          if (!dataManager.GetPreviousRunTime().Equals(DateTime.Today.ToString("yyyyMMdd")))
          {
               if (dataManager.GetReviewOffer() == 1)
               {
                    dataManager.SetReviewOffer(0); //reset today's offer flag
               }
               dataManager.SetPreviousRunTime();
          }
          
          // When recording art assets, the cursor images are never loaded and the system cursor
          // stays.
          if (GameContextWorker.isRecordingArtAsset)
          {
          }
          else
          {
               _InitMouseCursor();
          }
     }

     /// <summary>
     /// Loads the normal and pressed cursor PNGs from a Data folder next to the application's data
     /// path. The null checks make each load happen at most once. Texture2D.LoadImage resizes the
     /// texture to the image's real size, so the 128 and 50x62 constructor sizes are only initial
     /// values. Only the normal cursor is applied here; the pressed one is applied by Update while
     /// the left button is held.
     /// </summary>
     void _InitMouseCursor()
     {
          if (m_MouseCursorNormal == null)
          {
               string fullName = Application.dataPath + "/../Data/Rooms2_Cursor_normal.png";
               if (File.Exists(fullName))
               {
                    Debug.Log("---- Find Cursor Image ----");
                    byte[] imageData = File.ReadAllBytes(fullName);
                    m_MouseCursorNormal = new Texture2D(128, 128);
                    m_MouseCursorNormal.LoadImage(imageData);
                    Cursor.SetCursor(m_MouseCursorNormal, Vector2.zero, CursorMode.Auto);
               }
               else
               {
                    Debug.Log("---- Cannot Find Cursor Image = " + fullName);
               }
          }

          if (m_MouseCursorDown == null)
          {
               string fullName = Application.dataPath + "/../Data/Rooms2_Cursor_down.png";
               if (File.Exists(fullName))
               {
                    byte[] imageData = File.ReadAllBytes(fullName);
                    m_MouseCursorDown = new Texture2D(50, 62);
                    m_MouseCursorDown.LoadImage(imageData);
               }
          }
     }

     void Start()
     {
          if (annMoveInMainMenu == null)
          {
               // GameObject.Find returns null when no object is named "hero_dark", and
               // GetComponent would then throw.
               annMoveInMainMenu = GameObject.Find("hero_dark").GetComponent<HeroInMainMenu>();
          }

          InitRendrer();
          InitializeBackButton();
     }

     void Update()
     {
          // Chooses the cursor every frame from the left mouse button, so it switches back as soon
          // as the button is released.
          if (Input.GetMouseButton(0))
          {
               Cursor.SetCursor(m_MouseCursorDown, Vector2.zero, CursorMode.Auto);
          }
          else
          {
               Cursor.SetCursor(m_MouseCursorNormal, Vector2.zero, CursorMode.Auto);
          }

          // Back or B in any non-main state goes through ClickBack, which does its own NOTICE,
          // busy and button-enabled checks.
          if (_state != SceneState.MAIN)
          {
               if (XBoxController.GetInstance.IsKeyUp_Back()
                   || XBoxController.GetInstance.IsKeyUp_B()
                   || XBoxController.GetInstance.IsKeyUp_B())
               {
                    GameContext.GetInstance.Audio.PlaySound("snd_UI_btnRelease");
                    ClickBack();
               }
          }
          if (_state == SceneState.MAIN)
          {
               // On the title screen, Start or A enters theme selection, just as clicking through
               // would.
               if (XBoxController.GetInstance.IsKeyUp_Start() || XBoxController.GetInstance.IsKeyUp_A())
               {
                    GameContext.GetInstance.Audio.PlaySound("snd_UI_btnRelease");
                    MainToThemeSelect();
               }
          }

          if (m_btnBack != null)
          {
               m_btnBack.ShowXBoxIcon(GameContext.GetInstance.IsGamePadConnected);
          }

          // Runs after the Back, B, Start and A checks but before the left-trigger check in this
          // frame.
          XBoxController.GetInstance.Update();
          // The release sound plays on every left-trigger release, even when ThemeToTrophy returns
          // early because its conditions fail.
          if (XBoxController.GetInstance.IsKeyUp_LeftTrigger())
          {
               print("scenestate: " + GetSceneState());
               ThemeToTrophy();
               GameContext.GetInstance.Audio.PlaySound("snd_UI_btnRelease");
          }
     }

     void OnEnable()
     {
     }

     /// <summary>
     /// BackButton is created with new rather than as a component, and only once; later calls keep
     /// the existing instance.
     /// </summary>
     void InitializeBackButton()
     {
          if (m_btnBack == null)
          {
               m_btnBack = new BackButton();
               m_btnBack.Initialize("BackButton");
          }
     }

     /// <summary>
     /// Rebuilds the theme selection screen when play returns from a level. It sets THEME
     /// immediately, moves the general and theme panels in, refreshes the theme panel and advances
     /// the mansion selection. Buttons are disabled through UIButtonController while this runs and
     /// enabled again at the end.
     /// </summary>
     public void OnBackFromInGame()
     {
          print("OnBackFromInGame called");

          GameContext gameContext = GameContext.GetInstance;

          gameContext.UIButtonController.SetButtonEnabled(false, false, 0.5f);

          title.OnHide();
          _state = SceneState.THEME;

          generalPanel.MoveIn();
          themePanel.MoveIn();
          themePanel.OnUpdateThemePanel();
          themeSelect.NextStageProcess();

          // Covers a call that arrives before Start has created the back button.
          if (m_btnBack == null)
          {
               InitializeBackButton();
          }
          m_btnBack.OnShow();
          themePanel.UpdateGoUnderWorldButton();

          gameContext.UIButtonController.SetButtonEnabled(true, false, 0.5f);
     }

     /// <summary>
     /// Enters theme selection from the title screen. It is ignored while a notice is open or while
     /// UI buttons are disabled by another transition.
     /// </summary>
     public void MainToThemeSelect()
     {
          GameContext gameContext = GameContext.GetInstance;
          if (_state == SceneState.NOTICE || !gameContext.UIButtonController.ButtonEnabled)
          {
               return;
          }

          gameContext.UIButtonController.SetButtonEnabled(false, false, 0.5f);

          generalPanel.MoveIn();
          themePanel.MoveIn();

          // StartCoroutine runs SetStateDelayed up to its first yield at once, so _state is
          // already THEME and the theme panel is refreshed before the next line.
          StartCoroutine(SetStateDelayed(SceneState.THEME));
          title.OnHide();
          m_btnBack.OnShow();

          gameContext.UIButtonController.SetButtonEnabled(true, false, 0.5f);
     }

     public void MainToSetting()
     {
          GameContext gameContext = GameContext.GetInstance;
          if (_state == SceneState.NOTICE || !gameContext.UIButtonController.ButtonEnabled)
          {
               return;
          }

          gameContext.UIButtonController.SetButtonEnabled(false, false, 0.5f);

          // InitializeGameObjects deactivates the settings panel, so it must be activated before
          // OnShow.
          settingPanel.gameObject.SetActive(true);
          generalPanel.MoveInByName("Back");
          title.OnHide();

          settingPanel.OnShow();
          m_btnBack.OnShow();

          _state = SceneState.SETTING;

          gameContext.UIButtonController.SetButtonEnabled(true, false, 0.5f);
     }

     //Theme으로 돌아가기
     void StageToTheme()
     {
          if (_state == SceneState.NOTICE)
          {
               return;
          }
          GameContext gameContext = GameContext.GetInstance;
          annMoveInMainMenu.ResetAnnePosition();

          stageSelectPanel.HidePanel();
          selectStage.DropDownSelectStage(gameContext.LayerLevel);
          CameraZoom(false);

          gameContext.Audio.PlaySound("snd_MainUI_exit");

          SetThemeFade(gameContext.ThemeLevel, false);
          SetSceneState(SceneState.THEME);
          themePanel.MoveIn();
          ObjectShade(false);
          ChangeFireFly(true);
          additionalArt.CatFade(gameContext.ThemeLevel, false);
          themeSelect.ThemeGlows();
     }

     /// <summary>
     /// Closes the trophy view: it undarkens the mansions, hides the trophy display and restores
     /// the same theme-screen visuals as StageToTheme, without any camera or layer change.
     /// </summary>
     void TrophyToTheme()
     {
          if (_state == SceneState.NOTICE)
          {
               return;
          }

          GameContext gameContext = GameContext.GetInstance;

          themeSelect.DarkenMansions(false);
          trophyDisplay.HideTrophyDisplay();

          SetSceneState(SceneState.THEME);
          themePanel.MoveIn();
          ObjectShade(false);
          ChangeFireFly(true);
          additionalArt.CatFade(gameContext.ThemeLevel, false);
          themeSelect.ThemeGlows();
     }

     /// <summary>
     /// Opens the trophy view only from THEME and outside the underworld.
     /// </summary>
     void ThemeToTrophy()
     {
          if (GetSceneState() != SceneState.THEME)
          {
               return;
          }
          //only trolley is in sight
          if(themePanel.m_btnGoUnderWorld.m_objButton.transform.localPosition.y != -125f)
          {
               return;
          }

          if(GameContext.GetInstance.IsUnderWorld)
          {
               return;
          }

          trophyDisplay.ShowTrophyDisplay();

          themeSelect.DarkenMansions(true);
          MoveInBackBtn();
          themePanel.MoveOut();

          SetSceneState(SceneState.TROPHY);
     }

     /// <summary>
     /// Returns from theme selection to the title screen and sets MAIN immediately.
     /// </summary>
     void BackToMain()
     {
          GameContext gameContext = GameContext.GetInstance;
          if (_state == SceneState.NOTICE)
          {
               return;
          }
          title.gameObject.SetActive(true);
          title.OnShow();
          m_btnBack.OnHide();

          generalPanel.MoveOut();
          themePanel.MoveOut();
          _state = SceneState.MAIN;
     }

     /// <summary>
     /// Re-shows the title while already in MAIN; the state itself does not change.
     /// </summary>
     void MainToTitle()
     {
          if (_state != SceneState.MAIN)
          {
               return;
          }

          generalPanel.MoveOut();
          title.OnShow();
          m_btnBack.OnHide();
     }

     /// <summary>
     /// Closes settings and returns to the title screen. The settings panel is hidden but not
     /// deactivated here.
     /// </summary>
     void SettingToMain()
     {
          if (_state == SceneState.NOTICE)
          {
               return;
          }

          generalPanel.MoveOutByName("Back");
          settingPanel.OnHide();
          m_btnBack.OnHide();

          title.gameObject.SetActive(true);
          title.OnShow();
          _state = SceneState.MAIN;
     }

     /// <summary>
     /// Central handler for Back, used by the gamepad in Update and by
     /// DePopUnderworldWarningNotice. It is ignored during a camera change, under a notice, or
     /// while buttons are disabled.
     /// </summary>
     void ClickBack()
     {
          GameContext gameContext = GameContext.GetInstance;

          if (sceneChangeProcess || _state == SceneState.NOTICE || !gameContext.UIButtonController.ButtonEnabled)
          {
               return;
          }

          // In the underworld, Back only switches to the normal world. It returns before the
          // button toggle, the state switch and the layer refresh.
          if (gameContext.IsUnderWorld)
          {
               themeSelect.ChangeToNormalWorld();
               return;
          }

          gameContext.UIButtonController.SetButtonEnabled(false, false, 0.5f);

          // Each state maps to its reverse transition. A state with no case changes nothing here,
          // although the layer refresh below still runs.
          switch (_state)
          {
               case SceneState.MAIN:
                    MainToTitle();
                    break;

               case SceneState.SETTING:
                    SettingToMain();
                    break;

               case SceneState.THEME:
                    BackToMain();
                    break;

               case SceneState.STAGES:
                    StageToTheme();
                    break;

               case SceneState.TROPHY:
                    TrophyToTheme();
                    break;
          }

          gameContext.UIButtonController.SetButtonEnabled(true, false, 0.5f);

          // Runs after every transition that reaches this point, including MAIN to title.
          selectStage.RefreshLayer(true);
     }

     /// <summary>
     /// Goes to the theme screen without the busy check, the button toggling or the back button
     /// that MainToThemeSelect uses.
     /// </summary>
     public void GoToTheme()
     {
          themePanel.MoveIn();
          StartCoroutine(SetStateDelayed(SceneState.THEME));
          title.OnHide();
     }

     public void MoveInBackBtn()
     {
          m_btnBack.OnShow();
     }

     public void MoveOutBackBtn()
     {
          m_btnBack.OnHide();
     }

     /// <summary>
     /// Sets NOTICE so the other transitions and Back stay blocked until the notice is closed.
     /// </summary>
     public void OpenUnderworldWarningNotice()
     {
          Debug.Log("Open UnderworldWarningNotice");

          UnderworldWarningNotice.SetActive(true);
          _state = SceneState.NOTICE;
          MoveOutBackBtn();
     }

     /// <summary>
     /// Closes the underworld warning notice and goes back to the normal world as Back does.
     /// </summary>
     public void DePopUnderworldWarningNotice()
     {
          UnderworldWarningNotice.SetActive(false);
          _state = SceneState.THEME;
          MoveInBackBtn();
          // _state has to be THEME before this call, because ClickBack returns at once while the
          // state is NOTICE.
          ClickBack();
     }

     /// <summary>
     /// Blocks other transitions with NOTICE and hides the back button while the init notice is
     /// shown.
     /// </summary>
     public void OpenInitNotice()
     {
          this.InitNotice.SetActive(true);
          _state = SceneState.NOTICE;
          MoveOutBackBtn();
     }

     /// <summary>
     /// With isSaveNotice true, the notice opens without the button-enabled check and without
     /// hiding the title. Neither path sets NOTICE, so Back keeps working while the quit notice is
     /// open.
     /// </summary>
     public void PopupQuitNotice(bool isSaveNotice = false)
     {
          if (isSaveNotice)
          {
               QuitNotice.SetActive(true);
               MoveOutBackBtn();
          }
          else
          {
               //QuitNotice 활성화
               GameContext gameContext = GameContext.GetInstance;

               if (!gameContext.UIButtonController.ButtonEnabled)
               {
                    return;
               }

               gameContext.UIButtonController.SetButtonEnabled(false, false, 0.5f);
               title.OnHide();
               QuitNotice.SetActive(true);
               MoveOutBackBtn();
               gameContext.UIButtonController.SetButtonEnabled(true, false, 0.5f);
          }
     }

     /// <summary>
     /// Always returns to MAIN and the title, whatever state was active before the notice opened.
     /// </summary>
     public void DePopQuitNotice()
     {
          SetSceneState(SceneState.MAIN);
          title.gameObject.SetActive(true);
          title.OnShow();
          QuitNotice.SetActive(false);
     }

     /// <summary>
     /// Both branches set _state before returning, since the coroutine runs synchronously up to its
     /// first yield.
     /// </summary>
     public void SetSceneState(SceneState state, bool immediate = true)
     {
          if (immediate)
          {
               _state = state;
          }
          else
          {
               StartCoroutine(SetStateDelayed(state));
          }
     }

     public SceneState GetSceneState()
     {
          return _state;
     }

     /// <summary>
     /// Starts two parallel iTween value tweens that call SetCameraSize and SetCameraYPos on this
     /// object each update. Zooming in takes 1 second from the current camera values to size 110
     /// and y 1. Zooming out takes 0.7 seconds and starts from the fixed values 110 and 1, not the
     /// current ones, ending at the size and y saved in Awake.
     /// </summary>
     public void CameraZoom(bool zoomin)
     {
          if (zoomin)
          {
               iTween.ValueTo(gameObject, iTween.Hash(
                    "from", Camera.main.orthographicSize,
                    "to", 110.0f,
                    "time", 1.0f,
                    "onupdate", "SetCameraSize",
                    "easetype", iTween.EaseType.easeInOutExpo));
               iTween.ValueTo(gameObject, iTween.Hash(
                    "from", Camera.main.transform.position.y,
                    "to", 1.0f,
                    "time", 1.0f,
                    "onupdate", "SetCameraYPos",
                    "easetype", iTween.EaseType.easeInOutExpo));
          }
          else
          {
               iTween.ValueTo(gameObject, iTween.Hash(
                    "from", 110.0f,
                    "to", cameraZoomOutSize,
                    "time", 0.7f,
                    "onupdate", "SetCameraSize",
                    "easetype", iTween.EaseType.easeOutExpo));
               iTween.ValueTo(gameObject, iTween.Hash(
                    "from", 1.0f,
                    "to", cameraZoomOutPos.y,
                    "time", 0.7f,
                    "onupdate", "SetCameraYPos",
                    "easetype", iTween.EaseType.easeOutExpo));
          }
     }

     /// <summary>
     /// iTween passes the tweened value boxed as object, so it is unboxed to float.
     /// </summary>
     public void SetCameraSize(object value)
     {
          Camera.main.orthographicSize = (float) value;
     }

     public void SetCameraYPos(object value)
     {
          // Only y is animated; x and z stay at their values from Awake.
          Camera.main.transform.position = new Vector3(cameraZoomOutPos.x, (float) value, cameraZoomOutPos.z);
     }

     /// <summary>
     /// themeNum is 1-based, so theme 1 returns Themes[0].
     /// </summary>
     public GameObject GetTheme(int themeNum)
     {
          return Themes[themeNum - 1];
     }

     /// <summary>
     /// fadein true means entering a theme. _Fade rises to 1, the side and tree objects fade, the
     /// fence light and theme light go off, and the fireflies stop. With false, _Fade falls to 0
     /// and both lights come back on, but the fireflies still stop; callers turn them on again
     /// afterwards.
     /// </summary>
     public void SetThemeFade(int themenum, bool fadein)
     {
          StartCoroutine(ChangeFade(themenum, fadein));
          ObjectShade(fadein);
          SetThemeLight(themenum, !fadein);
          ChangeFireFly(false);
     }

     public void SetLayerChange(int themeNum, int layerNum)
     {
          // Stores the layer in GameContext before the coroutine starts, so other code sees the
          // new layer while the floor shader is still animating.
          GameContext.GetInstance.LayerLevel = layerNum;
          StartCoroutine(ChangeLayer(themeNum, layerNum));
     }

     public void SetThemeLight(int themeNum, bool onoff)
     {
          ThemeLight[themeNum - 1].SetActive(onoff);
     }

     public void MoveOutLayerButtons()
     {
          stageSelectPanel.MoveOutByName("NextLayer");
          stageSelectPanel.MoveOutByName("PrevLayer");
          stageSelectPanel.MoveOutByName("BotNextLayer");
          stageSelectPanel.MoveOutByName("BotPrevLayer");
     }

     public void MoveOutUpperLayerButtons()
     {
          stageSelectPanel.MoveOutByName("NextLayer");
          stageSelectPanel.MoveOutByName("PrevLayer");
     }

     public void MoveInUpperLayerButtons()
     {
          stageSelectPanel.MoveInByName("NextLayer");
          stageSelectPanel.MoveInByName("PrevLayer");
     }

     /// <summary>
     /// Layers 0 and 1 show Next and hide Prev, and layer 2 shows Prev and hides Next. Any other
     /// value leaves the top pair unchanged. The bottom pair is always moved in, and the
     /// selected-layer image is set from layerNum.
     /// </summary>
     public void MoveInLayerButtons(int layerNum)
     {
          switch (layerNum)
          {
               case 0:
               case 1:
                    stageSelectPanel.MoveInByName("NextLayer");
                    stageSelectPanel.MoveOutByName("PrevLayer");
                    break;
               case 2:
                    stageSelectPanel.MoveInByName("PrevLayer");
                    stageSelectPanel.MoveOutByName("NextLayer");
                    break;
          }
          stageSelectPanel.MoveInByName("BotNextLayer");
          stageSelectPanel.MoveInByName("BotPrevLayer");
          stageSelectPanel.InitSelectedLayerImage(layerNum);
     }

     /// <summary>
     /// Called from Start, so ObjectShade throws if it runs before Start because these arrays are
     /// still null.
     /// </summary>
     void InitRendrer()
     {
          sidl = GameObject.Find("MainMenu_sideL");
          sidr = GameObject.Find("MainMenu_sideR");
          gtree = GameObject.Find("Tree");

          sideLFade = sidl.GetComponentsInChildren<FadeSelf>();
          sideRFade = sidr.GetComponentsInChildren<FadeSelf>();
          treeFade = gtree.GetComponentsInChildren<FadeSelf>();
     }

     void ObjectShade(bool fade)
     {
          foreach (FadeSelf f in sideLFade)
          {
               f.Fade(fade);
          }
          foreach (FadeSelf f in sideRFade)
          {
               f.Fade(fade);
          }
          foreach (FadeSelf f in treeFade)
          {
               f.Fade(fade);
          }
          SetFenceLight(fade);
     }

     /// <summary>
     /// Inverted on purpose: shading the scene (true) turns the fence light off.
     /// </summary>
     void SetFenceLight(bool onoff)
     {
          fenceLight.SetActive(!onoff);
     }

     /// <summary>
     /// Turns both firefly emitters to 3 particles per second or to 0. Particles already emitted
     /// are not removed.
     /// </summary>
     void ChangeFireFly(bool onoff)
     {
          ParticleSystem emit1 = fireFly[0].GetComponent<ParticleSystem>();
          ParticleSystem emit2 = fireFly[1].GetComponent<ParticleSystem>();

          if (onoff)
          {
               emit1.emissionRate = 3;
               emit2.emissionRate = 3;
          }
          else
          {
               emit1.emissionRate = 0;
               emit2.emissionRate = 0;
          }
     }

     /// <summary>
     /// Every name looked up here must exist in the scene, or Find returns null and the next call
     /// throws. Each theme's plane_glow renderer starts disabled. The public themeSelect field is
     /// overwritten with the "Mansions" component.
     /// </summary>
     void InitializeGameObjects()
     {
          selectStage = GameObject.Find("Stages").GetComponent<StageSelectNew>();
          Themes[0] = GameObject.Find("Theme01_exterior");
          Themes[0].transform.Find("plane_glow").renderer.enabled = false;
          ThemeLight[0] = Themes[0].transform.Find("Theme01_light").gameObject;
          Themes[1] = GameObject.Find("Theme02_exterior");
          Themes[1].transform.Find("plane_glow").renderer.enabled = false;
          ThemeLight[1] = Themes[1].transform.Find("Theme02_light").gameObject;
          Themes[2] = GameObject.Find("Theme03_exterior");
          Themes[2].transform.Find("plane_glow").renderer.enabled = false;
          ThemeLight[2] = Themes[2].transform.Find("Theme03_light").gameObject;
          Themes[3] = GameObject.Find("Theme04_exterior");
          Themes[3].transform.Find("plane_glow").renderer.enabled = false;
          ThemeLight[3] = Themes[3].transform.Find("Theme04_light").gameObject;

          title = GameObject.Find("TitlePanel").GetComponent<RoomsTitle>();
          settingPanel = GameObject.Find("SettingPanel").GetComponent<SettingPanel>();
          settingPanel.gameObject.SetActive(false);
          themePanel = GameObject.Find("ThemePanel").GetComponent<ThemePanel>();
          stageSelectPanel = GameObject.Find("StageSelectPanel").GetComponent<StageSelectPanel>();
          generalPanel = GameObject.Find("GeneralPanel").GetComponent<GeneralPanel>();
          additionalArt = GameObject.Find("Additional_Art").GetComponent<AdditionalArt>();

          myCamera = Camera.mainCamera;
          fenceLight = GameObject.Find("fence_light");

          themeSelect = GameObject.Find("Mansions").GetComponent<ThemeSelect>();
          trophyDisplay = FindObjectOfType<TrophyDisplay>();
     }

     /// <summary>
     /// Takes one zoom step per call. Size changes by 2.5 toward the target and y by 1. When both
     /// parts are done, the size is snapped to the target and sceneChangeProcess is cleared. For
     /// example, zooming in from size 160 to 110 takes 20 calls.
     /// </summary>
     void CameraZoomInOut()
     {
          bool zoomFinished = false;
          bool positionFinished = false;

          if (zoomInOut == true)
          {
               if (myCamera.orthographicSize > cameraZoomInSize)
                    myCamera.orthographicSize -= 2.5f;
               else
                    zoomFinished = true;

               if (myCamera.transform.position.y > cameraZoomInPos.y)
                    myCamera.transform.position = new Vector3(cameraZoomInPos.x, myCamera.transform.position.y - 1.0f,
                                                              cameraZoomInPos.z);
               else
                    positionFinished = true;

               if (zoomFinished == true && positionFinished == true)
               {
                    myCamera.orthographicSize = cameraZoomInSize;
                    sceneChangeProcess = false;
               }
          }
          else
          {
               if (myCamera.orthographicSize < cameraZoomOutSize)
                    myCamera.orthographicSize += 2.5f;
               else
                    zoomFinished = true;

               if (myCamera.transform.position.y < cameraZoomInPos.y)
                    myCamera.transform.position = new Vector3(cameraZoomInPos.x, myCamera.transform.position.y + 1.0f,
                                                              cameraZoomInPos.z);
               else
                    positionFinished = true;

               if (zoomFinished == true && positionFinished == true)
               {
                    myCamera.orthographicSize = cameraZoomOutSize;
                    sceneChangeProcess = false;
               }

          }
     }

     /// <summary>
     /// Sets the state before the first yield, so the change happens as soon as StartCoroutine is
     /// called. Entering THEME also refreshes the theme panel.
     /// </summary>
     IEnumerator SetStateDelayed(SceneState state)
     {
          _state = state;

          if (_state == SceneState.THEME)
          {
               themePanel.OnUpdateThemePanel();
          }
          yield return 0;
     }

     /// <summary>
     /// Steps the size by 2.5 per frame between the fixed bounds 110 and 160, then snaps to the
     /// bound. Going from 160 to 110 takes 20 frames. It clears sceneChangeProcess at the end.
     /// </summary>
     IEnumerator CameraSizeChange(bool zoomIn)
     {
          if (zoomIn == true)
          {
               while (myCamera.orthographicSize > 110)
               {
                    myCamera.orthographicSize -= 2.5f;
                    yield return 0;
               }
               myCamera.orthographicSize = 110;
          }
          else
          {
               while (myCamera.orthographicSize < 160)
               {
                    myCamera.orthographicSize += 2.5f;
                    yield return 0;
               }
               myCamera.orthographicSize = 160;
          }
          sceneChangeProcess = false;
          yield return 0;
     }

     /// <summary>
     /// Moves the camera y by 1 per frame toward 1 (zoom in) or 21 (zoom out), with no final snap.
     /// It stops at the first y on the far side of the bound, so starting at 21.5 when zooming in
     /// ends at 0.5.
     /// </summary>
     IEnumerator CameraPositionFix(bool zoomIn)
     {
          if (zoomIn == true)
          {
               while (myCamera.transform.position.y > 1)
               {
                    myCamera.transform.position = new Vector3(myCamera.transform.position.x,
                                                              myCamera.transform.position.y - 1, myCamera.transform.position.z);
                    yield return 0;
               }
          }
          else
          {
               while (myCamera.transform.position.y < 21)
               {
                    myCamera.transform.position = new Vector3(myCamera.transform.position.x,
                                                              myCamera.transform.position.y + 1, myCamera.transform.position.z);
                    yield return 0;
               }
          }
          yield return 0;
     }

     /// <summary>
     /// Steps the theme material's "_Fade" by 0.12 per frame, then snaps it to 0 or 1. Fading in
     /// from 0 takes 9 frames (0.96 is still below 1, and 1.08 ends the loop) before the value is
     /// snapped to 1.
     /// </summary>
     IEnumerator ChangeFade(int theme, bool insideTheme)
     {
          Material fadeMaterial = Themes[theme - 1].renderer.material;

          var fadeValue = fadeMaterial.GetFloat("_Fade");

          if (insideTheme == false)
          {
               while (fadeValue > 0)
               {
                    fadeValue -= 0.12f;
                    fadeMaterial.SetFloat("_Fade", fadeValue);
                    yield return 0;
               }
               fadeMaterial.SetFloat("_Fade", 0);
          }
          else
          {
               while (fadeValue < 1)
               {
                    fadeValue += 0.12f;
                    Themes[theme - 1].renderer.material.SetFloat("_Fade", fadeValue);
                    yield return 0;
               }
               fadeMaterial.SetFloat("_Fade", 1);
          }
          fadeMaterial = null;
          yield return 0;
     }

     /// <summary>
     /// Layer 1 lowers "_Floor" to 0, and every other layer raises it to 1, in 0.12 steps per frame
     /// with a final snap. The value is read back from the material on each frame, so it continues
     /// from whatever value the material currently holds.
     /// </summary>
     IEnumerator ChangeLayer(int theme, int layerLevel)
     {
          if (layerLevel == 1)
          {
               while (Themes[theme - 1].renderer.material.GetFloat("_Floor") > 0)
               {
                    var floor = Themes[theme - 1].renderer.material.GetFloat("_Floor");
                    Themes[theme - 1].renderer.material.SetFloat("_Floor", floor - 0.12f);
                    yield return 0;
               }
               Themes[theme - 1].renderer.material.SetFloat("_Floor", 0);
          }
          else
          {
               while (Themes[theme - 1].renderer.material.GetFloat("_Floor") < 1)
               {
                    var floor = Themes[theme - 1].renderer.material.GetFloat("_Floor");
                    Themes[theme - 1].renderer.material.SetFloat("_Floor", floor + 0.12f);
                    yield return 0;
               }
               Themes[theme - 1].renderer.material.SetFloat("_Floor", 1);
          }
          yield return 0;
     }
}
