/*
 * Runs the in-game level-select board. It slides one of four theme images on screen and builds
 * door objects for the chosen theme: 24 doors on two floors for themes 1–4, or 12 on one floor for
 * themes 5–8, which reuse the art of themes 1–4. Each door is shown as locked, unlocked or cleared
 * from SaveDataManager data. MoveIn builds or reuses the board, picks the floor through
 * SelectLayer, moves the dummy hero Ann to a door and highlights a door; MoveOut slides the image
 * back. Every frame, Update reads mouse hover and click and gamepad input. Picking an unlocked
 * door writes the theme and stage into GameContext and, after a short delay, hands control to the
 * GameClear component on "ClearPanel". GameContext.UIButtonController.enabled serves as the shared
 * input lock: SelectLayer clears it while rebuilding and sets it again at the end, and
 * OnSelectLevel clears it before handing over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InGameLevelSelectPanel : MonoBehaviour {
    /// <summary>
    /// Last mouse position seen by UpdateInput_MouseMove. Only x and y are compared, so hover
    /// highlighting is recomputed only on frames where the pointer actually moved.
    /// </summary>
    private Vector3 m_vPrevMousePos = Vector3.zero;

    private GameObject m_imageTheme01;
    private GameObject m_imageTheme02;
    private GameObject m_imageTheme03;
    private GameObject m_imageTheme04;
    /// <summary>
    /// The theme image currently on screen. It is chosen by MoveIn from nTheme, where themes 1 and
    /// 5, 2 and 6, 3 and 7, and 4 and 8 share an image. It stays null until the first MoveIn with a
    /// theme in 1..8, and UpdateDoorHighLight does nothing while it is null.
    /// </summary>
    private GameObject m_imageCurrentTheme;

    /// <summary>
    /// Slide animators on the four theme images, fetched in Awake only when the image was found.
    /// MoveIn and MoveOut call them directly, so they need the matching image to exist in the
    /// scene.
    /// </summary>
    private UIAnimation m_aniImageTheme01;
    private UIAnimation m_aniImageTheme02;
    private UIAnimation m_aniImageTheme03;
    private UIAnimation m_aniImageTheme04;

    /// <summary>
    /// Door objects indexed [theme, level]. Themes 1..8 and levels 1..24 are used, and row and
    /// column 0 stay empty. Level 25, the final puzzle, has no slot, because the second dimension
    /// only reaches index 24.
    /// </summary>
    private GameObject[,] m_objDoor = new GameObject[9, 25]; // Do not use 0 index, use 1 index!

    /// <summary>
    /// A dummy hero, created once in Awake and re-parented onto whichever door MoveAnnProcess
    /// targets, so it travels with that door's floor.
    /// </summary>
    private Character m_Ann;

    private GameObject m_btnSelecLayerPrev;
    private GameObject m_btnSelecLayerNext;

    /// <summary>
    /// Gamepad hint icons that are children of the two floor buttons. Update and
    /// ShowSelectLayerButtons show them only while a gamepad is connected.
    /// </summary>
    private GameObject m_XBoxLB;
    private GameObject m_XBoxRB;

    /// <summary>
    /// Assigned from outside this class. Awake hides it without a null check, so it must be set
    /// before the scene starts.
    /// </summary>
    public GameObject m_objXBoxHelpPanel;

    /// <summary>
    /// Theme whose doors are currently built; 0 means none yet. MakeThemeLevels and
    /// MakeThemeLevelsUnderWorld rebuild only when the requested theme differs from it. MoveOut
    /// leaves it unchanged, so re-entering the same theme reuses the existing doors.
    /// </summary>
    public int m_nCurrentTheme = 0;
    /// <summary>
    /// Visible floor: 0 is the lower floor (doors 1–10, 21, 22) and 1 is the upper floor (doors
    /// 11–20, 23, 24). Underworld themes always use 0. Door navigation clamps against this value.
    /// </summary>
    public int m_nCurrentLayer = 0;

    /// <summary>
    /// True between MoveIn, once a theme image was found, and MoveOut. Gamepad navigation and
    /// showing the floor buttons are ignored while it is false.
    /// </summary>
    private bool m_bIsShow = false;

    /// <summary>
    /// Set by a caller before MoveIn when the level just played was cleared. It makes
    /// _SelectNextLevel highlight the following door instead of the current one. MoveIn resets it
    /// at its end, so it affects a single entry.
    /// </summary>
    private bool m_bIsClearCurrentLevel = false;
    public bool IsClearCurrentLevel {
        set { m_bIsClearCurrentLevel = value; }
        get { return m_bIsClearCurrentLevel; }
    }

    /// <summary>
    /// Door level currently highlighted for gamepad navigation. SelectLayer seeds it, the
    /// _SelectDoor* methods move it, and _SelectDoor opens it.
    /// </summary>
    private int m_nSelectDoorLevel;

    /// <summary>
    /// Cached GameContext from Awake. The navigation and _SelectDoor methods use this cache, while
    /// most other methods fetch GameContext.GetInstance again.
    /// </summary>
    private GameContext gc;

    /// <summary>
    /// UI camera found in Awake, used to turn the mouse position into rays for clicking and
    /// hovering.
    /// </summary>
    private UICamera uiCam;

    private FXFactory _fxFactory;

    /// <summary>
    /// Lazily finds the "FXFactory" object. While that object is missing, every access searches
    /// again and returns null.
    /// </summary>
    private FXFactory fxFactory
    {
        get
        {
            if (_fxFactory == null)
            {
                GameObject fxFactoryHolder = GameObject.Find("FXFactory");
                if (fxFactoryHolder != null)
                {
                    _fxFactory = fxFactoryHolder.GetComponent<FXFactory>();
                }
            }

            return _fxFactory;
        }
    }

    /// <summary>
    /// Returns null for a slot whose door was never built. An index outside 0..8 or 0..24, such as
    /// level 25, throws.
    /// </summary>
    public GameObject GetDoor(int nTheme, int nLevel) {
        return m_objDoor[nTheme, nLevel];
    }

    /// <summary>
    /// Destroys any door already in the slot before storing the new one, so building a theme again
    /// replaces its doors instead of leaving the old objects in the scene.
    /// </summary>
    private void SetDoor(int nTheme, int nLevel, GameObject objDoor) {
        GameObject objOld = m_objDoor[nTheme, nLevel];
        if (objOld != null) {
            DestroyImmediate(objOld);
        }

        m_objDoor[nTheme, nLevel] = objDoor;
    }

    // Use this for initialization
    void Awake () {
        // Each theme image is looked up by name. Its animator is taken only when the image exists.
        m_imageTheme01 = GameObject.Find("Image_Theme01");
        if (m_imageTheme01 != null)
            m_aniImageTheme01 = m_imageTheme01.GetComponent<UIAnimation>();

        m_imageTheme02 = GameObject.Find("Image_Theme02");
        if (m_imageTheme02 != null)
            m_aniImageTheme02 = m_imageTheme02.GetComponent<UIAnimation>();

        m_imageTheme03 = GameObject.Find("Image_Theme03");
        if (m_imageTheme03 != null)
            m_aniImageTheme03 = m_imageTheme03.GetComponent<UIAnimation>();

        m_imageTheme04 = GameObject.Find("Image_Theme04");
        if (m_imageTheme04 != null)
            m_aniImageTheme04 = m_imageTheme04.GetComponent<UIAnimation>();

        // Builds the portrait hero once. It is placed far off-screen at (-100, -100), marked as a
        // dummy, moved onto the "UI2" layer so the UI camera draws it, scaled up 2.5 times and
        // frozen in place. MoveAnnProcess later parents it onto doors.
        if (m_Ann == null) {
            GameContext gc = GameContext.GetInstance;

            ObjectFactory of = GameObject.Find("ObjectFactory").GetComponent<ObjectFactory>();
            m_Ann = of.CreateHero(new Vector3(-100, -100, 0), gc.WearsCostume,false).GetComponent<Character>();
            m_Ann.isDummy = true;
            m_Ann.ChangeLayersRecursively(m_Ann.transform, "UI2");
            m_Ann.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
            m_Ann.StopAction();
        }

        // The hint icons are looked up under their buttons. Update and ShowSelectLayerButtons use
        // both buttons and hints without null checks, so these scene objects are expected to
        // exist.
        m_btnSelecLayerPrev = GameObject.Find("Btn_SelectLayer0");
        if (m_btnSelecLayerPrev != null) {
            m_XBoxLB = m_btnSelecLayerPrev.transform.FindChild("XBox_LB").gameObject;
        }

        m_btnSelecLayerNext = GameObject.Find("Btn_SelectLayer1");
        if (m_btnSelecLayerNext != null) {
            m_XBoxRB = m_btnSelecLayerNext.transform.FindChild("XBox_RB").gameObject;
        }

        // The help panel starts hidden. ShowXBoxHelpPanel(true) in MoveIn shows it again when a
        // gamepad is connected.
        m_objXBoxHelpPanel.SetActive(false);

        uiCam = FindObjectOfType<UICamera>();

        gc = GameContext.GetInstance;
    }

    /// <summary>
    /// Showing depends on IsGamePadConnected at the moment of the call, so passing true can still
    /// leave the panel hidden. Passing false always hides it.
    /// </summary>
    public void ShowXBoxHelpPanel(bool bIsShow) {
        if (m_objXBoxHelpPanel != null) {
            if (bIsShow) {
                m_objXBoxHelpPanel.SetActive(GameContext.GetInstance.IsGamePadConnected);
            }
            else {
                // hide always.
                m_objXBoxHelpPanel.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update () {
        // Hover runs first so a mouse highlight is in place before a click or pad input in the
        // same frame. The click handler also polls the LB and RB floor switches.
        UpdateInput_MouseMove();
        UpdateInput_MouseClick();

        UpdateInput_XBoxController();

        // While a floor button is visible, its hint follows the gamepad connection every frame, so
        // plugging a pad in or out updates the icon without reopening the panel.
        if (m_btnSelecLayerPrev.activeSelf) {
            m_XBoxLB.SetActive(GameContext.GetInstance.IsGamePadConnected);
        }

        if (m_btnSelecLayerNext.activeSelf) {            
            m_XBoxRB.SetActive(GameContext.GetInstance.IsGamePadConnected);
        }

        // Releasing the T key plays the theme-4 puzzle piece animation directly.
        if (Input.GetKeyUp(KeyCode.T)) {
            StartCoroutine(ShowPuzzleHighlightEffect());
        }
    }

    /// <summary>
    /// On any pointer movement, all highlights are recomputed from the hovered door. MoveIn resets
    /// the stored position so that the pad-chosen highlight survives until the mouse actually
    /// moves.
    /// </summary>
    private void UpdateInput_MouseMove() {
        if (Input.mousePosition.x != m_vPrevMousePos.x || Input.mousePosition.y != m_vPrevMousePos.y) {
            UpdateDoorHighLight();
            m_vPrevMousePos = Input.mousePosition;
        }
    }

    /// <summary>
    /// Mouse and LB/RB input are ignored while UIButtonController is disabled, which is the case
    /// during SelectLayer and after a level has been picked.
    /// </summary>
    private void UpdateInput_MouseClick() {
        GameContext gc = GameContext.GetInstance;
        if (!gc.UIButtonController.enabled)
            return;

        if (Input.GetMouseButtonUp(0)) {
            Ray ray = uiCam.camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // The ray is limited to 200 units and to the "touchObject" layer. Only doors with
            // enabled colliders can be hit, and UpdateDoorState_IsEnable turns colliders on only
            // for unlocked doors.
            if (Physics.Raycast(ray, out hit, 200, 1 << LayerMask.NameToLayer("touchObject"))) {
                if (hit.transform.name.StartsWith("TB") || hit.transform.name.StartsWith("T")) {
                    if (IsEnableSelectLevel(hit.transform.name)) {
                        int nSelectTheme = 0;
                        int nSelectLevel = 0;
                        if (hit.transform.name.StartsWith("TB")) {
                            // Door names come from MakeThemeLevels. For "TB03S21", Substring(2,2)
                            // is "03" and Substring(5,2) is "21", giving theme 3, level 21. For
                            // "T03S07", Substring(1,2) and Substring(4,2) give theme 3, level 7.
                            nSelectTheme = int.Parse(hit.transform.name.Substring(2, 2));
                            nSelectLevel = int.Parse(hit.transform.name.Substring(5, 2));
                        }
                        else if (hit.transform.name.StartsWith("T")) {
                            nSelectTheme = int.Parse(hit.transform.name.Substring(1, 2));
                            nSelectLevel = int.Parse(hit.transform.name.Substring(4, 2));
                        }

                        // The values start at 0, so a name that fails to produce a positive theme
                        // and level never reaches OnSelectLevel.
                        if (nSelectTheme > 0 && nSelectLevel > 0) {
                            OnSelectLevel(nSelectTheme, nSelectLevel);
                        }
                    }
                }
                else if (hit.transform.name == "FinalPuzzle") {
                    print("hit something! : " + hit.collider.gameObject);

                    // Special: Check if door4-24 cleared
                    SaveDataManager sdm = SaveDataManager.GetInstance;
                    print("Is prev level cleared? : " + sdm.GetLockedStage(4, 24));
                    if (sdm.GetGoldenPuzzle(4, 24) != 0) {
                        OnSelectLevel(4, 25);   // Final puzzle
                    }
                    else {
                        AudioManager audio = gc.Audio;
                        audio.PlaySound("snd_Anne_bumpWall");
                    }
                }
            }
        }

        // The shoulder buttons switch floors: LB goes to the lower floor and RB to the upper one.
        // They are only reached when the input gate above is open.
        if (XBoxController.GetInstance.IsKeyUp_LB()) {
            OnClick_SelectLayer0();
        }

        if (XBoxController.GetInstance.IsKeyUp_RB()) {
            OnClick_SelectLayer1();
        }
    }

    /// <summary>
    /// Records the choice in GameContext and closes the input gate before the coroutine starts. Any
    /// further click or pad press during the 0.5 s transition is therefore dropped, both here and
    /// at the callers' own gate checks.
    /// </summary>
    private void OnSelectLevel(int nSelectTheme, int nSelectLevel) {
        GameContext gc = GameContext.GetInstance;
        if (!gc.UIButtonController.enabled)
            return;

        gc.ThemeLevel = nSelectTheme;
        gc.stageLevel = nSelectLevel;

        gc.UIButtonController.enabled = false;

        StartCoroutine(SelectLevelProcess(nSelectTheme, nSelectLevel));
    }

    private IEnumerator SelectLevelProcess(int nSelectTheme, int nSelectLevel) {
        // Level 25 has no door slot, so GetDoor would be out of range; Ann stays where she is for
        // the final puzzle.
        if (nSelectLevel != 25) {   // Not last puzzle
            MoveAnn(nSelectTheme, nSelectLevel);
        }

        GameContext gc = GameContext.GetInstance;
        AudioManager audio = gc.Audio;
        audio.PlaySound("snd_UI_levelSelect_AnneTeleport");
        audio.PlaySound("snd_Door_open");

        // The delay lets the teleport effect and sounds play before GameClear.OnSelectNextLevel
        // takes over. If no "ClearPanel" exists, nothing further happens here.
        yield return new WaitForSeconds(0.5f);

        // Find ClearPanel
        GameObject objClearPanel = GameObject.Find("ClearPanel");
        if (objClearPanel != null) {
            GameClear scriptGameClear = objClearPanel.GetComponent<GameClear>();
            scriptGameClear.OnSelectNextLevel(nSelectTheme, nSelectLevel);
        }
    }

    /// <summary>
    /// Pad navigation needs both the open input gate and a shown panel. The checks are independent
    /// ifs, so a frame can apply more than one move, in the order left, right, up, down, then
    /// select.
    /// </summary>
    private void UpdateInput_XBoxController() {
        if (!GameContext.GetInstance.UIButtonController.enabled || !m_bIsShow)
            return;

        // Move Left.
        if (XBoxController.GetInstance.IsKeyUp_DPadLeft() || XBoxController.GetInstance.IsLeftStickTilted("L")) {
            _SelectDoorLeft();
        }

        // Move Right.
        if (XBoxController.GetInstance.IsKeyUp_DPadRight() || XBoxController.GetInstance.IsLeftStickTilted("R")) {
            _SelectDoorRight();
        }
       
        // Move Up.
        if (XBoxController.GetInstance.IsKeyUp_DPadUp() || XBoxController.GetInstance.IsLeftStickTilted("U")) {
            _SelectDoorUp();
        }

        // Move Down.
        if (XBoxController.GetInstance.IsKeyUp_DPadDown() || XBoxController.GetInstance.IsLeftStickTilted("D")) {
            _SelectDoorDown();
        }

        // Select.
        if (XBoxController.GetInstance.IsKeyUp_A() || XBoxController.GetInstance.IsKeyUp_Start()) {
            _SelectDoor();
        }

        // Back to MainMenu
        if (XBoxController.GetInstance.IsKeyUp_Back() || XBoxController.GetInstance.IsKeyUp_B()) {
            // B or Back leaves for the main menu through the GameClear component on "ClearPanel",
            // the same object that handles level starts.
            GameObject clearPanel = GameObject.Find("ClearPanel");
            if (clearPanel != null) {
                GameClear gameClear = clearPanel.GetComponent<GameClear>();
                gameClear.OnBtn_GoMainMenu();
            }
        }
    }

    /// <summary>
    /// Hover highlighting. Before the first MoveIn there is no theme image and nothing is done.
    /// </summary>
    private void UpdateDoorHighLight() {
        if (m_imageCurrentTheme == null) {
            return;
        }

        // clear other door high light.
        for (int i = 1; i <= 8; i++) {
            for (int j = 1; j <= 24; j++) {
                // Clears the highlight on all 8 × 24 door slots; empty slots return early inside
                // the overload. This leaves at most the hovered door lit.
                UpdateDoorHighLight(i, j, false);
            }
        }

        // door high light of selected.
        Ray ray = uiCam.camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // The door's "Parent" child holds its sprites, including the "Highlight" renderer that is
        // switched on here.
        if (Physics.Raycast(ray, out hit, 200, 1 << LayerMask.NameToLayer("touchObject"))) {
            if (hit.transform.name.StartsWith("TB") || hit.transform.name.StartsWith("T")) {
                if (IsEnableSelectLevel(hit.transform.name)) {
                    Transform transDoor = hit.transform.Find("Parent");
                    UpdateDoorStateIsRender(transDoor, "Highlight", true);
                }
            }
        }
    }

    /// <summary>
    /// Parses a door name in the same way as UpdateInput_MouseClick and reports whether the saved
    /// stage lock for that theme and level is off. It reads GetLockedStage directly, without the
    /// story-door gate rules that IsLockedLevel adds.
    /// </summary>
    private bool IsEnableSelectLevel(string strLevelName) {
        int nSelectTheme = 0;
        int nSelectLevel = 0;
        if (strLevelName.StartsWith("TB")) {
            nSelectTheme = int.Parse(strLevelName.Substring(2, 2));
            nSelectLevel = int.Parse(strLevelName.Substring(5, 2));
        }
        else if (strLevelName.StartsWith("T")) {
            nSelectTheme = int.Parse(strLevelName.Substring(1, 2));
            nSelectLevel = int.Parse(strLevelName.Substring(4, 2));
        }

        SaveDataManager sdm = SaveDataManager.GetInstance;
        if (!sdm.GetLockedStage(nSelectTheme, nSelectLevel)) {
            return true;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// Entry point that opens the board for a theme and the level just played. It slides the image
    /// in, builds or reuses the doors, chooses the floor, places Ann and shows the floor buttons
    /// and help panel. Callers set IsClearCurrentLevel beforehand if the highlight should advance
    /// past nLevel.
    /// </summary>
    public void MoveIn(int nTheme, int nLevel) {
        // The current mouse position is stored so that UpdateInput_MouseMove does not immediately
        // wipe the highlight that SelectLayer sets below.
        m_vPrevMousePos = Input.mousePosition;

        Vector3 vPos = new Vector3(90f, 9.1f, 100f);

        // dont touch switch()
        switch (nTheme) {
            // Underworld themes 5–8 slide in the same image as themes 1–4. Each animator moves its
            // image to (90, 9.1, 100) over 0.7 s with an exponential ease-out.
            case 1: case 5:
                m_imageCurrentTheme = m_imageTheme01;
                m_aniImageTheme01.MoveUI(vPos, 0.7f, iTween.EaseType.easeOutExpo);
                break;
            case 2: case 6:
                m_imageCurrentTheme = m_imageTheme02;
                m_aniImageTheme02.MoveUI(vPos, 0.7f, iTween.EaseType.easeOutExpo);
                break;
            case 3: case 7:
                m_imageCurrentTheme = m_imageTheme03;
                m_aniImageTheme03.MoveUI(vPos, 0.7f, iTween.EaseType.easeOutExpo);
                break;
            case 4: case 8:
                m_imageCurrentTheme = m_imageTheme04;
                m_aniImageTheme04.MoveUI(vPos, 0.7f, iTween.EaseType.easeOutExpo);
                break;
        }
        // The camera shake is delayed by 0.7 s, the length of the slide, so it starts as the image
        // arrives. It runs even when the theme matched no image.
        iTween.ShakePosition(Camera.main.transform.gameObject, iTween.Hash("y", 6f, "time", 0.3f, "delay", 0.7f));

        // A theme outside 1..8 selects no image, so the board is not built and m_bIsShow stays
        // false.
        if (m_imageCurrentTheme == null) {
            return;
        }

        m_bIsShow = true;

        // The material reached through tRenderer.material is per renderer. _Fade and _Floor are
        // set on it here, and SelectLayer overwrites _Floor again from the computed floor.
        Renderer tRenderer = m_imageCurrentTheme.GetComponent<Renderer>();

        Material materialCurrentTheme = tRenderer.material;
        materialCurrentTheme.SetFloat("_Fade", 1f);

        // Levels 11 and above start on the upper-floor look. For story levels SelectLayer corrects
        // this: level 22 gets _Floor 1 here, then 0 in SelectLayer, because (22 - 21) / 2 puts it
        // on floor 0.
        if (nLevel >= 11) {
            materialCurrentTheme.SetFloat("_Floor", 1f); // upper
        }
        else {
            materialCurrentTheme.SetFloat("_Floor", 0f); // lower
        }

        // Themes 1–4 use the two-floor board with story doors; any higher theme uses the
        // single-floor underworld board.
        if (nTheme <= 4) {  // Normal Theme
            MakeThemeLevels(nTheme, nLevel);
        }
        else {              // UnderWorld
            MakeThemeLevelsUnderWorld(nTheme, nLevel);
        }

        // SelectLayer runs with its buttons hidden. It refreshes door states, moves Ann and picks
        // the highlighted door; ShowSelectLayerButtons(true) follows afterwards, once m_bIsShow is
        // already true.
        SelectLayer(m_nCurrentLayer, nLevel, false);
        MoveAnn(m_nCurrentTheme, nLevel);

        ShowSelectLayerButtons(true);
        ShowXBoxHelpPanel(true);
        // Reset after SelectLayer, whose _SelectNextLevel call has already read the flag.
        m_bIsClearCurrentLevel = false;
    }

    /// <summary>
    /// Showing is refused while the panel is out. Underworld themes never show the floor buttons.
    /// On a two-floor theme, only the button toward the other floor is shown: Next on floor 0 and
    /// Prev on floor 1.
    /// </summary>
    public void ShowSelectLayerButtons(bool bIsShow) {
        if (!m_bIsShow && bIsShow)
            return;

        if (m_btnSelecLayerPrev == null || m_btnSelecLayerNext == null)
            return;

        // Hiding, or any underworld theme, turns off both buttons and both hint icons.
        if (!bIsShow || m_nCurrentTheme >= 5) {
            m_btnSelecLayerPrev.SetActive(false);
            m_btnSelecLayerNext.SetActive(false);
            m_XBoxLB.SetActive(false);
            m_XBoxRB.SetActive(false);
        }
        else {
            // Only floors 0 and 1 are handled. SelectLayer clamps the floor to this range before
            // storing it.
            switch (m_nCurrentLayer) {
                case 0:
                    m_btnSelecLayerPrev.SetActive(false);
                    m_XBoxLB.SetActive(false);
                    m_btnSelecLayerNext.SetActive(true);
                    m_XBoxRB.SetActive(GameContext.GetInstance.IsGamePadConnected);
                    break;
                case 1:
                    m_btnSelecLayerPrev.SetActive(true);
                    m_XBoxLB.SetActive(GameContext.GetInstance.IsGamePadConnected);
                    m_btnSelecLayerNext.SetActive(false);
                    m_XBoxRB.SetActive(false);
                    break;
            }
        }
    }

    /// <summary>
    /// Starts the teleport coroutine; it returns at once, and Ann moves about 0.1 s later.
    /// </summary>
    void MoveAnn(int nTheme, int nLevel) {
        StartCoroutine(MoveAnnProcess(nTheme, nLevel));
    }

    /// <summary>
    /// Plays fairy effect 14 at Ann's old position, waits 0.1 s, re-parents Ann onto the target
    /// door, waits again, and plays effect 15 at her new spot. Both effects are pushed to z = -10,
    /// shrunk to 0.01 and moved onto the "UI3" layer so the UI draws them in front.
    /// </summary>
    IEnumerator MoveAnnProcess(int nTheme, int nLevel) {
        //Fairy
        GameObject objEffect = Instantiate(fxFactory.InGameUIEffects[14], m_Ann.transform.position, Quaternion.identity) as GameObject;
        if (objEffect != null) {
            objEffect.transform.position = new Vector3(m_Ann.transform.position.x, m_Ann.transform.position.y, -10);
            objEffect.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            objEffect.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("UI3");
        }

        yield return new WaitForSeconds(0.1f);

        // With no door for this theme and level, the coroutine ends after the first effect and Ann
        // stays where she was.
        GameObject objDoor = GetDoor(nTheme, nLevel);
        if (objDoor == null || m_Ann == null)
            yield break;

        // Parenting Ann to the door makes her show and hide with that door's floor object, which
        // SelectLayer toggles.
        m_Ann.transform.parent = objDoor.transform;

        m_Ann.transform.localPosition = new Vector3(0f, -0.8f, -10);

        yield return new WaitForSeconds(0.1f);

        // Fairy
        objEffect = Instantiate(fxFactory.InGameUIEffects[15], m_Ann.transform.position, Quaternion.identity) as GameObject;
        if (objEffect != null) {
            objEffect.transform.position = new Vector3(m_Ann.transform.position.x, m_Ann.transform.position.y, -10);
            objEffect.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            objEffect.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("UI3");
        }
    }

    /// <summary>
    /// Builds the two-floor board of a normal theme, or only reselects the floor when this theme is
    /// already built. 20 numbered doors and 4 story doors are instantiated under the floor objects
    /// of the theme image and named so that clicks can be parsed back, and milestone icons are then
    /// created.
    /// </summary>
    private void MakeThemeLevels(int nTheme, int nLevel) {
        // Floor from the level. Levels 1–10 give 0 and 11–20 give 1. Story levels use (nLevel -
        // 21) / 2, so 21 and 22 give 0 and 23 and 24 give 1. Level 25 gives 2, which SelectLayer
        // clamps to 1.
        m_nCurrentLayer = (nLevel - 1) / 10;
        if (nLevel > 20) {
            m_nCurrentLayer = (nLevel - 21) / 2;
        }

        // A theme other than the one built (0 means none yet) becomes current and its board is
        // built. If the same theme is already built, its doors exist and only the floor needs
        // reselecting.
        if (m_nCurrentTheme != nTheme) {
            m_nCurrentTheme = nTheme;
        }
        else if (m_nCurrentTheme == nTheme) {
            SelectLayer(m_nCurrentLayer, nLevel, false);
            return;
        }

        // Underworld themes reuse the art of themes 1–4: theme 6 loads "Theme02_door".
        int nResourceThemeNumber = nTheme;
        if (nTheme >= 5) {
            nResourceThemeNumber -= 4;
        }

        string strName = "Theme" + nResourceThemeNumber.ToString("00") + "_door";
        GameObject objLoadDoor = Resources.Load(strName) as GameObject;

        if (objLoadDoor == null) return;

        // The floor objects must already exist as "Layer01" and "Layer02" children of the theme
        // image. They are re-parented and reset to a local position of zero and a scale of one so
        // that the door positions below line up.
        GameObject objParentLayer1 = m_imageCurrentTheme.transform.Find("Layer01").gameObject;
        objParentLayer1.transform.parent = m_imageCurrentTheme.transform;
        objParentLayer1.transform.localPosition = Vector3.zero;
        objParentLayer1.transform.localScale = Vector3.one;

        GameObject objParentLayer2 = m_imageCurrentTheme.transform.Find("Layer02").gameObject;
        objParentLayer2.transform.parent = m_imageCurrentTheme.transform;
        objParentLayer2.transform.localPosition = Vector3.zero;
        objParentLayer2.transform.localScale = Vector3.one;

        // Doors 1–10 go on the lower floor and 11–20 on the upper floor. Door n and door n + 10
        // share a local position because they lie on different floor objects.
        for (int i = 1; i <= 20; i++) {
            GameObject g = Instantiate(objLoadDoor) as GameObject;
            int nCurrLayer = (i - 1) / 10;
            if (nCurrLayer == 0) {
                g.transform.parent = objParentLayer1.transform;
            }
            else {
                g.transform.parent = objParentLayer2.transform;
            }

            // Names follow "T" + two-digit theme + "S" + two-digit level, for example "T01S05".
            // UpdateInput_MouseClick and IsEnableSelectLevel depend on the fixed character
            // positions of this format.
            g.name = "T" + nTheme.ToString("00") + "S" + i.ToString("00");
            g.transform.localScale = new Vector3(0.1f, 0.1f, 1);
            g.transform.localPosition = GetDoorPosition(nTheme, i);
            SetDoor(nTheme, i, g);
            UpdateDoorState(nTheme, i, nLevel, true);
        }

        // Story doors use the "_secret" prefab. If it fails to load, the numbered doors stay
        // without story doors or milestone icons.
        strName = "Theme" + nResourceThemeNumber.ToString("00") + "_secret";
        objLoadDoor = Resources.Load(strName) as GameObject;

        if (objLoadDoor == null) return;

        // Input stories level.
        for (int i = 21; i <= 24; i++) {
            // Story doors 21 and 22 go on the lower floor and 23 and 24 on the upper floor, each
            // named with a "TB" prefix, for example "TB01S22".
            GameObject g = Instantiate(objLoadDoor) as GameObject;
            int nCurrLayer = (i - 21) / 2;
            if (nCurrLayer == 0) {
                g.transform.parent = objParentLayer1.transform;
            }
            else {
                g.transform.parent = objParentLayer2.transform;
            }

            g.name = "TB" + nTheme.ToString("00") + "S" + i.ToString("00");
            g.transform.localScale = new Vector3(0.1f, 0.1f, 1);
            g.transform.localPosition = GetDoorPosition(nTheme, i);
            SetDoor(nTheme, i, g);
            UpdateDoorState(nTheme, i, nLevel, true);
        }


        // Input Achievement through stages.
        CreateMilestoneIcons(nTheme);

        // Story doors are refreshed a second time because UpdateDoorState turns on the milestone
        // icon linked to a cleared door, and those icons did not exist during the first pass
        // above.
        for (int i = 21; i <= 24; i++) {
            UpdateDoorState(nTheme, i, nLevel, true);
        }
    }

    // milestone functions
    List<MilestoneIcon> MIs = new List<MilestoneIcon>();

    /// <summary>
    /// Creates the milestone icons of a normal theme under its "Image_ThemeNN" floors. Icons 1 and
    /// 2 go on the lower floor and are linked to story doors 21 and 22. Icon 3 goes on the upper
    /// floor and is linked to door 23, except in theme 4, which gets only two icons. Each icon is
    /// added to MIs, the list that UpdateDoorState searches by linked door name.
    /// </summary>
    private void CreateMilestoneIcons(int themeLevel) {
        string iconPrefabName = "Icon_Milestone";
        string ImageThemeName = CreateThemeName(themeLevel);
        string layer1Name = CreateLayerName(1);
        string layer2Name = CreateLayerName(2);

        GameObject imageTheme = GameObject.Find(ImageThemeName);
        GameObject layer1 = imageTheme.transform.Find(layer1Name).gameObject;
        GameObject layer2 = imageTheme.transform.Find(layer2Name).gameObject;

        // Load milestone PREFAB
        GameObject prefab_miIcon = Resources.Load(iconPrefabName) as GameObject;
        GameObject instance_miIcon = null;
        MilestoneIcon scr_miIcon;

        // The theme-4 check skips the third icon before anything is instantiated.
        for(int MiNum = 1; MiNum <= 3; MiNum++) {
            if(MiNum == 3 && themeLevel == 4) {
                continue;
            }

            instance_miIcon = Instantiate(prefab_miIcon) as GameObject;
            scr_miIcon = instance_miIcon.GetComponent<MilestoneIcon>();
            // Icons start OFF; UpdateDoorState switches an icon ON when its linked door is
            // cleared.
            scr_miIcon.SetState(MilestoneIcon.IconState.OFF);
            MIs.Add(scr_miIcon);
            switch (MiNum) {
                case 1:
                    instance_miIcon.transform.parent = layer1.transform;
                    scr_miIcon.SetIcon("IconStory1");
                    scr_miIcon.linkedLevelDoorName = "TB" + themeLevel.ToString("00") + "S21";
                    break;
                case 2:
                    instance_miIcon.transform.parent = layer1.transform;
                    scr_miIcon.SetIcon("IconStory2");
                    scr_miIcon.linkedLevelDoorName = "TB" + themeLevel.ToString("00") + "S22";
                    break;
                case 3:
                    instance_miIcon.transform.parent = layer2.transform;
                    if (themeLevel == 4) {
                        continue;
                    }
                    scr_miIcon.SetIcon("IconTheme" + themeLevel);
                    scr_miIcon.linkedLevelDoorName = "TB" + themeLevel.ToString("00") + "S23";
                    break;
                case 4:
                    instance_miIcon.transform.parent = layer2.transform;
                    scr_miIcon.SetIcon("IconBasement");
                    scr_miIcon.linkedLevelDoorName = "TB" + themeLevel.ToString("00") + "S24";
                    break;
            }
            // Icons on different floors can share a spot: icon 1 and icon 3 use the same position
            // on the lower and upper floor respectively.
            instance_miIcon.transform.localScale = new Vector3(0.03918024f, 0.03918024f, 1);
            instance_miIcon.transform.localPosition = GetMilestoneIconPosition(themeLevel, MiNum);
        }
    }

    /// <summary>
    /// For example, 1 gives "Layer01", the name that MakeThemeLevels looks up.
    /// </summary>
    private string CreateLayerName(int layerLevel) {
        return "Layer" + layerLevel.ToString("00");
    }

    /// <summary>
    /// For example, 3 gives "Image_Theme03", matching the objects found in Awake.
    /// </summary>
    private string CreateThemeName(int themeLevel) {
        return "Image_Theme" + themeLevel.ToString("00");
    }

    /// <summary>
    /// Local icon positions per theme. Slots 1 and 3 share a position, as do slots 2 and 4, because
    /// they sit on different floors. Any unmatched theme or slot returns Vector3.zero.
    /// </summary>
    private Vector3 GetMilestoneIconPosition(int themeNum, int stageNum) {
        Vector3 vPos = Vector3.zero;

        switch (themeNum) {
            case 1:
                switch (stageNum) {
                    case 1:
                    case 3:
                        vPos = new Vector3(0.3381273f, -0.12327f, -11.93147f);
                        break;
                    case 2:
                    case 4:
                        vPos = new Vector3(0.3381273f, 0.2318109f, -11.93147f);
                        break;
                }
                break;
            case 2:
                switch (stageNum) {
                    case 1:
                    case 3:
                        vPos = new Vector3(0.3644733f, -0.12327f, -11.93147f);
                        break;
                    case 2:
                    case 4:
                        vPos = new Vector3(0.3644733f, 0.2262889f, -11.93147f);
                        break;
                }
                break;
            case 3:
                switch (stageNum) {
                    case 1:
                    case 3:
                        vPos = new Vector3(0.3381273f, -0.12327f, -11.93147f);
                        break;
                    case 2:
                    case 4:
                        vPos = new Vector3(0.2591772f, 0.2318109f, -11.93147f);
                        break;
                }
                break;
            case 4:
                switch (stageNum) {
                    case 1:
                    case 3:
                        vPos = new Vector3(0.3250437f, -0.1553248f, -11.93147f);
                        break;
                    case 2:
                        vPos = new Vector3(0.2966151f, 0.1490978f, -11.93147f);
                        break;
                    case 4:
                        vPos = new Vector3(35, 53, 0);  // No reward for door24. There is no such milestone.
                        break;
                }
                break;
        }

        return vPos;
    }

    /// <summary>
    /// Builds the single-floor board for themes 5–8 with 12 doors, or only reselects floor 0 when
    /// the theme is already built. Story doors and milestone icons are not created here.
    /// </summary>
    private void MakeThemeLevelsUnderWorld(int nTheme, int nLevel) {
        m_nCurrentLayer = 0;

        if (m_nCurrentTheme != nTheme) {
            m_nCurrentTheme = nTheme;
        }
        else if (m_nCurrentTheme == nTheme) {
            SelectLayer(m_nCurrentLayer, nLevel, false);
            return;
        }

        int nResourceThemeNumber = nTheme;
        if (nTheme >= 5) {
            nResourceThemeNumber -= 4;
        }

        string strName = "Theme" + nResourceThemeNumber.ToString("00") + "_door";
        GameObject objLoadDoor = Resources.Load(strName) as GameObject;

        if (objLoadDoor == null) return;

        // Unlike the normal board, a new "Layer01" object is created under the theme image for
        // these doors.
        GameObject objParentLayer1 = new GameObject("Layer01");
        objParentLayer1.transform.parent = m_imageCurrentTheme.transform;
        objParentLayer1.transform.localPosition = Vector3.zero;
        objParentLayer1.transform.localScale = Vector3.one;

        // Doors are named like the numbered doors of normal themes, for example "T06S03", so click
        // parsing works the same way.
        for (int i = 1; i <= 12; i++) {
            GameObject g = Instantiate(objLoadDoor) as GameObject;
            g.transform.parent = objParentLayer1.transform;

            g.name = "T" + nTheme.ToString("00") + "S" + i.ToString("00");
            g.transform.localScale = new Vector3(0.1f, 0.1f, 1);
            g.transform.localPosition = GetDoorPositionUnderWorld(nTheme, i);
            SetDoor(nTheme, i, g);
            UpdateDoorState(nTheme, i, nLevel, true);
        }
    }

    /// <summary>
    /// Stores the floor first, because ShowSelectLayerButtons decides which button to show from
    /// m_nCurrentLayer.
    /// </summary>
    private void UpdateSelectLayerButton(int nActiveLayer, bool bIsShowButton) {
        m_nCurrentLayer = nActiveLayer;
        ShowSelectLayerButtons(bIsShowButton);
    }

    /// <summary>
    /// Switches to the lower floor, targeting level 1. This does nothing when already there, when a
    /// floor button is missing, or on an underworld theme.
    /// </summary>
    public void OnClick_SelectLayer0() {
        if (m_nCurrentLayer == 0)
            return;

        print("m_nCurrentLayer : " + m_nCurrentLayer);
        if (m_btnSelecLayerPrev == null || m_btnSelecLayerNext == null)
            return;

        if (m_nCurrentTheme >= 5)
            return;

        GameContext.GetInstance.Audio.PlaySound("snd_UI_levelSelect_AnneWalk");
        // The true argument makes SelectLayer show the floor buttons again after the switch.
        SelectLayer(0, 1, true);
    }

    /// <summary>
    /// Switches to the upper floor, targeting level 11. The same guards apply as for the lower
    /// floor.
    /// </summary>
    public void OnClick_SelectLayer1() {
        if (m_nCurrentLayer == 1)
            return;

        print("m_nCurrentLayer : " + m_nCurrentLayer);
        if (m_btnSelecLayerPrev == null || m_btnSelecLayerNext == null)
            return;

        if (m_nCurrentTheme >= 5)
            return;

        GameContext.GetInstance.Audio.PlaySound("snd_UI_levelSelect_AnneWalk");
        SelectLayer(1, 11, true);
    }

    /// <summary>
    /// Shows one floor and refreshes every door of the current theme. It then moves Ann to nLevel,
    /// chooses the highlighted door and reopens input. The highlight on the previously selected
    /// door is cleared before m_nSelectDoorLevel changes, because afterwards that door could no
    /// longer be found.
    /// </summary>
    private void SelectLayer(int nLayer, int nLevel, bool bIsShowButton)
    {
        GameContext gc = GameContext.GetInstance;
        // Input is closed for the rebuild and reopened near the end of this method.
        gc.UIButtonController.enabled = false;

        // Clamps the floor to 0..1. MakeThemeLevels can pass 2 for level 25, which becomes 1 here.
        if (nLayer < 0) {
            nLayer = 0;
        }
        else if (nLayer > 1) {
            nLayer = 1;
        }

        // clear other door high light.
        UpdateDoorHighLight(m_nCurrentTheme, this.m_nSelectDoorLevel, false);

        // The theme material's _Floor follows the clamped floor: 1 for the upper floor and 0 for
        // the lower one.
        if (m_imageCurrentTheme != null) {
            Renderer tRenderer = m_imageCurrentTheme.GetComponent<Renderer>();
            tRenderer.material.SetFloat("_Fade", 1f);

            if (nLayer == 1) {
                tRenderer.material.SetFloat("_Floor", 1f); // upper
            }
            else {
                tRenderer.material.SetFloat("_Floor", 0f); // lower
            }
        }

        // The underworld board has a single floor, so all 12 doors are refreshed and forced
        // visible.
        if (m_nCurrentTheme >= 5) { // UnderWorld
            for (int i = 1; i <= 12; i++) {
                UpdateDoorState(m_nCurrentTheme, i, nLevel, true);
                UpdateDoorVisible(m_nCurrentTheme, i, true);
            }
        }
        else {  // Normal Theme
            // All 24 doors are refreshed, including those on the hidden floor, so switching floors
            // later shows current states.
            for (int i = 1; i <= 24; i++) {
                UpdateDoorState(m_nCurrentTheme, i, nLevel, true);
            }

            // Deactivating the other floor object hides its doors, and Ann as well when she is
            // parented to one of them.
            GameObject layer1 = m_imageCurrentTheme.transform.Find("Layer01").gameObject;
            GameObject layer2 = m_imageCurrentTheme.transform.Find("Layer02").gameObject;
            switch (nLayer) {
                case 0:
                    layer1.SetActive(true);
                    layer2.SetActive(false);
                    break;
                case 1:
                    layer1.SetActive(false);
                    layer2.SetActive(true);
                    break;
            }
        }

        // Buttons are updated before Ann moves so that the stored floor matches the floor being
        // shown.
        UpdateSelectLayerButton(nLayer, bIsShowButton);
        MoveAnn(m_nCurrentTheme, nLevel);

        // The door refresh above clears every highlight, so the new highlight has to be set
        // afterwards. If the last level was cleared, the highlight moves one door ahead, for
        // example from 5 to 21.
        m_nSelectDoorLevel = _SelectNextLevel(nLevel);

        // set high light door.
        UpdateDoorHighLight(m_nCurrentTheme, this.m_nSelectDoorLevel, true);

        gc.UIButtonController.enabled = true;

        // Runs last so the theme-4 puzzle objects match the floor just stored in m_nCurrentLayer.
        RefreshLayer();
    }

    /// <summary>
    /// Foreground and piece objects of the theme-4 puzzle, assigned from outside this class.
    /// RefreshLayer and ShowPuzzleHighlightEffect use them without null checks.
    /// </summary>
    public GameObject T4_PuzzleFG;
    public GameObject T4_Puzzle;

    /// <summary>
    /// Both objects are first hidden. The foreground returns only when GameContext.ThemeLevel is 4
    /// and the upper floor is shown, and the piece only if theme 4, level 24 has a nonzero
    /// golden-puzzle count.
    /// </summary>
    public void RefreshLayer() {
        GameContext gc = GameContext.GetInstance;

        T4_PuzzleFG.SetActive(false);
        T4_Puzzle.SetActive(false);

        if (gc.ThemeLevel == 4 && m_nCurrentLayer == 1) {
            T4_PuzzleFG.SetActive(true);

            SaveDataManager sdm = SaveDataManager.GetInstance;
            if (sdm.GetGoldenPuzzle(4, 24) != 0) {
                T4_Puzzle.SetActive(true);
            }
        }
        else {
            T4_PuzzleFG.SetActive(false);
            T4_Puzzle.SetActive(false);
        }
    }

    /// <summary>
    /// A timed animation for the theme-4 puzzle piece, started by the T key. After 0.5 s the piece
    /// is scaled up, sprung back down over 0.5 s, and 0.4 s into that spring the camera shakes
    /// while the fit sound plays.
    /// </summary>
    public IEnumerator ShowPuzzleHighlightEffect() {
        print("ShowPuzzleHighlightEffect called");

        yield return new WaitForSeconds(0.5f);

        GameContext gc = GameContext.GetInstance;
        AudioManager audio = gc.Audio;
        audio.PlaySound("snd_UI_Woosh");
        // Starting at 0.008875594 and springing to 0.0008038659 makes the piece shrink by about 11
        // times into place.
        T4_Puzzle.transform.localScale = new Vector3(0.008875594f, 0.008875594f, 1f);
        iTween.ScaleTo(T4_Puzzle, iTween.Hash(
            "scale", new Vector3(0.0008038659f, 0.0008038659f, 1),
            "time", 0.5f,
            "easetype", iTween.EaseType.spring
            ));

        // shake
        yield return new WaitForSeconds(0.4f);
        // The shake starts 0.4 s into the 0.5 s spring, shortly before the piece settles.
        iTween.ShakePosition(Camera.main.transform.gameObject, iTween.Hash(
            "x", 1.5f,
            "y", 1.5f,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutBounce
            ));
        audio.PlaySound("snd_UI_Puzzle_fit3");

        yield return null;
    }

    /// <summary>
    /// Chooses the door to highlight after entering the board. Without a cleared level it is
    /// nCurrLevel itself. Otherwise it is the next door in play order.
    /// </summary>
    private int _SelectNextLevel(int nCurrLevel) {
        int nNextLevel = nCurrLevel;

        if (!m_bIsClearCurrentLevel)
            return nNextLevel;

        // Underworld levels advance by one and stop at 12, so clearing 12 keeps 12 highlighted.
        if (GameContext.GetInstance.IsUnderWorld) {
            nNextLevel++;
            if (nNextLevel > 12) {
                nNextLevel = 12;
            }
        }
        else {
            // Normal play order puts each story door after every fifth level: 5 goes to 21 and 21
            // to 6; 15 goes to 23 and 23 to 16. Story doors 22 and 24 stay put, and every other
            // level advances by one, for example 7 to 8.
            switch (nCurrLevel) {
                case 5:
                    nNextLevel = 21;
                    break;
                case 10:
                    nNextLevel = 22;
                    break;
                case 15:
                    nNextLevel = 23;
                    break;
                case 20:
                    nNextLevel = 24;
                    break;
                case 21:
                    nNextLevel = 6;
                    break;
                case 22:
                    nNextLevel = 22;
                    break;
                case 23:
                    nNextLevel = 16;
                    break;
                case 24:
                    nNextLevel = 24;
                    break;
                default:
                    nNextLevel++;
                    break;
            }
        }

        return nNextLevel;
    }

    /// <summary>
    /// Shows or hides one door; empty slots are skipped.
    /// </summary>
    private void UpdateDoorVisible(int nTheme, int nLevel, bool bIsVisible) {
        GameObject objDoor = GetDoor(nTheme, nLevel);
        if (objDoor == null)
            return;

        objDoor.SetActive(bIsVisible);
    }

    /// <summary>
    /// Redraws one door from save data. The door is activated, one of three sprite sets is picked
    /// (locked, cleared or unlocked), and the puzzle pieces, collider and level number are updated.
    /// Any highlight is turned off, so callers have to highlight again afterwards.
    /// </summary>
    private void UpdateDoorState(int nTheme, int nLevel, int nCurrLevel, bool bIsActive) {
        GameObject objDoor = GetDoor(nTheme, nLevel);
        if (objDoor == null)
            return;

        objDoor.SetActive(bIsActive);
        if (!bIsActive)
            return;

        // is story level ?
        bool bIsStoryLevel = false;
        // Levels 21–24 are story doors and use the "_secret" sprite names.
        if (nLevel > 20) {
            bIsStoryLevel = true;
        }

       SaveDataManager sdm = SaveDataManager.GetInstance;
       int nPuzzle = sdm.GetGoldenPuzzle(nTheme, nLevel);
       bool bIsLockedLevel = IsLockedLevel(nTheme, nLevel);
       bool bIsClearedLevel = IsClearedLevel(nTheme, nLevel);

        // update resource.
        Transform transDoor = objDoor.transform.Find("Parent");

        // Sprite names follow the shared art numbering, so theme 6, door 21 uses
        // "Theme02_secret_lock".
        int nResourceThemeNumber = nTheme;
        if (nTheme >= 5) {
            nResourceThemeNumber -= 4;
        }

        string strLockedName = "Theme" + nResourceThemeNumber.ToString("00") + "_door_lock";
        if (bIsStoryLevel) {
            strLockedName = "Theme" + nResourceThemeNumber.ToString("00") + "_secret_lock";
        }

        string strDoorLightName = "Theme" + nResourceThemeNumber.ToString("00") + "_door_light";
        if (bIsStoryLevel) {
            strDoorLightName = "Theme" + nResourceThemeNumber.ToString("00") + "_secret_door_light";
        }

        string strClearName = "Theme" + nResourceThemeNumber.ToString("00") + "_door_clear";
        if (bIsStoryLevel) {
            strClearName = "Theme" + nResourceThemeNumber.ToString("00") + "_secret_clear";
        }

        // IsLockedLevel applies the story gates; a locked door shows only its lock sprite.
        if (bIsLockedLevel) {       // Door Locked
            UpdateDoorStateIsRender(transDoor, strLockedName, true);
            UpdateDoorStateIsRender(transDoor, strDoorLightName, false);
            UpdateDoorStateIsRender(transDoor, strClearName, false);
        }
        else if (bIsClearedLevel) { // Door Cleared
            UpdateDoorStateIsRender(transDoor, strLockedName, false);
            UpdateDoorStateIsRender(transDoor, strDoorLightName, true);
            UpdateDoorStateIsRender(transDoor, strClearName, true);

            // activate linked mi.
            foreach (MilestoneIcon mi in MIs) {
                // A cleared story door turns on the milestone icon whose linked name matches it.
                // MIs also keeps icons from earlier builds, which are matched by name as well.
                if (mi.linkedLevelDoorName == objDoor.name) {
                    mi.SetState(MilestoneIcon.IconState.ON);
                }
            }
        }
        else { // Door Unlocked
            UpdateDoorStateIsRender(transDoor, strLockedName, true);
            UpdateDoorStateIsRender(transDoor, strDoorLightName, true);
            UpdateDoorStateIsRender(transDoor, strClearName, false);
        }

        // Pieces are drawn from the golden-puzzle count read above, even for locked doors.
        UpdateDoorState_Puzzle(transDoor, nResourceThemeNumber, nPuzzle, bIsStoryLevel);

        // clear highlight door.
        UpdateDoorStateIsRender(transDoor, "Highlight", false);

        // Locked doors lose their collider, so mouse hover and clicks cannot reach them.
        UpdateDoorState_IsEnable(objDoor, !bIsLockedLevel);

        // Numbered doors draw their digits from a texture, while story doors only switch on one of
        // four named sprites.
        if (!bIsStoryLevel) {
            UpdateDoorState_Number(transDoor, "Theme" + nResourceThemeNumber.ToString("00") + "_door_number", nLevel);
        }
        else {
            UpdateDoorState_SecretNumber(transDoor, "Theme" + nResourceThemeNumber.ToString("00") + "_secret_number", nLevel);
        }
    }

    /// <summary>
    /// Starts from the saved lock and can only unlock, never lock. A locked gate opens once its
    /// partner door is cleared: 21 opens when 5 is cleared and 6 when 21 is cleared. Likewise 22
    /// follows 10, 11 follows 22, 23 follows 15, 16 follows 23 and 24 follows 20.
    /// </summary>
    private bool IsLockedLevel(int nTheme, int nLevel) {
        SaveDataManager sdm = SaveDataManager.GetInstance;
        bool bIsLockedLevel = sdm.GetLockedStage(nTheme, nLevel);

        if(bIsLockedLevel) {
            switch (nLevel) {
                case 6:
                    bIsLockedLevel = !IsClearedLevel(nTheme, 21);
                    break;
                case 11:
                    bIsLockedLevel = !IsClearedLevel(nTheme, 22);
                    break;
                case 16:
                    bIsLockedLevel = !IsClearedLevel(nTheme, 23);
                    break;
                case 21:
                    bIsLockedLevel = !IsClearedLevel(nTheme, 5);
                    break;
                case 22:
                    bIsLockedLevel = !IsClearedLevel(nTheme, 10);
                    break;
                case 23:
                    bIsLockedLevel = !IsClearedLevel(nTheme, 15);
                    break;
                case 24:
                    bIsLockedLevel = !IsClearedLevel(nTheme, 20);
                    break;
            }
        }

        return bIsLockedLevel;
    }

    /// <summary>
    /// A level counts as cleared once it has at least one golden puzzle piece.
    /// </summary>
    private bool IsClearedLevel(int nTheme, int nLevel) {
        SaveDataManager sdm = SaveDataManager.GetInstance;
        int nPuzzle = sdm.GetGoldenPuzzle(nTheme, nLevel);

        return nPuzzle > 0;
    }

    /// <summary>
    /// A missing door or missing "Parent" child is ignored, so out-of-range navigation targets
    /// simply stay unlit.
    /// </summary>
    private void UpdateDoorHighLight(int nTheme, int nLevel, bool bIsHighLight) {
        GameObject objDoor = GetDoor(nTheme, nLevel);
        if (objDoor == null)
            return;

        Transform transDoor = objDoor.transform.Find("Parent");
        if (transDoor == null)
            return;

        UpdateDoorStateIsRender(transDoor, "Highlight", bIsHighLight);
    }

    /// <summary>
    /// Children that a door prefab lacks are skipped silently, so themes can differ in which
    /// sprites they carry.
    /// </summary>
    private void UpdateDoorStateIsRender(Transform transDoor, string strRendererName, bool bIsRender) {
        Transform trans = transDoor.Find(strRendererName);
        if (trans != null) {
            trans.renderer.enabled = bIsRender;
        }
    }

    /// <summary>
    /// The puzzle holder is looked up under the shared art theme number, with the "_secret" name
    /// for story doors. When it is missing nothing changes.
    /// </summary>
    private void UpdateDoorState_Puzzle(Transform transDoor, int nTheme, int nPuzzleCount, bool bIsSecret) {
        Transform transPuzzle = transDoor.Find("Theme" + nTheme.ToString("00") + "_door_puzzle");
        if (bIsSecret) {
            transPuzzle = transDoor.Find("Theme" + nTheme.ToString("00") + "_secret_puzzle");
        }

        if (transPuzzle != null) {
            transPuzzle.gameObject.SetActive(true);
            // Pieces 1 to 3 render when their index is at most the count, so a count of 2 shows
            // Puzzle1 and Puzzle2 and a count of 0 shows none. Each piece's shader is set to the
            // one found by name.
            for (int i = 1; i <= 3; i++) {
                transPuzzle.Find("Puzzle" + i).renderer.enabled = i <= nPuzzleCount;
                Shader shader = Shader.Find("Kuno/AlphaPuzzle");
                transPuzzle.Find("Puzzle" + i).renderer.material.shader = shader;
                Vector3 vPos = transPuzzle.Find("Puzzle" + i).localPosition;
                transPuzzle.Find("Puzzle" + i).localPosition = new Vector3(vPos.x, vPos.y, vPos.z);
            }
        }
    }

    /// <summary>
    /// The collider centre is reset to the door's origin each time.
    /// </summary>
    private void UpdateDoorState_IsEnable(GameObject objDoor, bool bIsEnable) {
        objDoor.GetComponent<BoxCollider>().enabled = bIsEnable;
        objDoor.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Two-digit numbers use the ten and one sprites, with texture offsets along x and rows 0 or
    /// 0.25 along y. For 13, the ten digit gets offset (0.2, 0) and the one digit, since 13 % 10 is
    /// 3, gets (0.2 × 13, 0) = (2.6, 0).
    /// </summary>
    private void UpdateDoorState_Number(Transform transDoor, string strName, int nNumber) {
        Transform trans = transDoor.Find(strName);
        if (trans != null) {
            // For 17, the one digit takes the 0.25 row with x = 0.2 × 17 = 3.4. For 15 it gets (0,
            // 0.25), and the ten digit of 20 uses x = 0.4 instead of 0.2.
            if (nNumber >= 10) {
                trans.Find("Number_one").gameObject.renderer.enabled = true;
                trans.Find("Number_ten").gameObject.renderer.enabled = true;

                Material mat = trans.Find("Number_ten").renderer.material;
                if (nNumber == 20) {
                    mat.SetTextureOffset("_MainTex", new Vector2(0.4f, 0));
                }
                else {
                    mat.SetTextureOffset("_MainTex", new Vector2(0.2f, 0));
                }

                Material mat2 = trans.Find("Number_one").renderer.material;
                if (nNumber % 10 < 6) {
                    if (nNumber == 15 || nNumber == 25) {
                        mat2.SetTextureOffset("_MainTex", new Vector2(0, 0.25f));
                    }
                    else{
                        mat2.SetTextureOffset("_MainTex", new Vector2(0.2f * nNumber, 0));
                    }
                }
                else {
                    if (nNumber == 10 || nNumber == 20) {
                        mat2.SetTextureOffset("_MainTex", new Vector2(0, 0f));
                    }
                    else {
                        mat2.SetTextureOffset("_MainTex", new Vector2(0.2f * nNumber, 0.25f));
                    }
                }
            }
            else {
                // Single digits use one sprite: 3 gives (0.6, 0), 5 gives (0, 0.25) and 7 gives
                // (1.4, 0.25).
                trans.Find("Number_solo").gameObject.renderer.enabled = true;

                Material mat2 = trans.Find("Number_solo").renderer.material;

                if (nNumber == 5) {
                    mat2.SetTextureOffset("_MainTex", new Vector2(0, 0.25f));
                }
                else if (nNumber < 5) {
                    mat2.SetTextureOffset("_MainTex", new Vector2(0.2f * nNumber, 0));
                }
                else {
                    mat2.SetTextureOffset("_MainTex", new Vector2(0.2f * nNumber, 0.25f));
                }
            }
        }
    }

    /// <summary>
    /// Story doors 21 to 24 switch on the sprites "Number_One" to "Number_Four"; other levels leave
    /// the sprites as they are.
    /// </summary>
    private void UpdateDoorState_SecretNumber(Transform transDoor, string strName, int nNumber) {
        Transform trans = transDoor.Find(strName);
        if (trans != null) {
            switch (nNumber) {
                case 21:
                    trans.Find("Number_One").gameObject.renderer.enabled = true; 
                    break;
                case 22:
                    trans.Find("Number_Two").gameObject.renderer.enabled = true; 
                    break;
                case 23:
                    trans.Find("Number_Three").gameObject.renderer.enabled = true; 
                    break;
                case 24:
                    trans.Find("Number_Four").gameObject.renderer.enabled = true; 
                    break;
            }
        }
    }

    /// <summary>
    /// Hides the buttons and help panel, then slides the current theme image back after the same
    /// delayed camera shake as MoveIn. Door objects and m_nCurrentTheme are kept for the next
    /// MoveIn.
    /// </summary>
    public void MoveOut() {
        ShowSelectLayerButtons(false);
        ShowXBoxHelpPanel(false);
        iTween.ShakePosition(Camera.main.transform.gameObject, iTween.Hash("y", 6f, "time", 0.3f, "delay", 0.7f));

        // Underworld themes return the image they shared with themes 1–4.
        switch (m_nCurrentTheme) {
            case 1: case 5:
                m_aniImageTheme01.BackToOrinalPostion(1f, iTween.EaseType.easeOutExpo);
                break;
            case 2: case 6:
                m_aniImageTheme02.BackToOrinalPostion(1f, iTween.EaseType.easeOutExpo);
                break;
            case 3: case 7:
                m_aniImageTheme03.BackToOrinalPostion(1f, iTween.EaseType.easeOutExpo);
                break;
            case 4: case 8:
                m_aniImageTheme04.BackToOrinalPostion(1f, iTween.EaseType.easeOutExpo);
                break;
        }

        // Clearing this stops gamepad navigation and keeps ShowSelectLayerButtons from showing
        // buttons until the next MoveIn.
        m_bIsShow = false;
    }

    /// <summary>
    /// Local door positions inside a theme image. Door n and n + 10 share a spot, as do 21 and 23
    /// and 22 and 24, because each pair lies on different floor objects. Any unmatched pair returns
    /// Vector3.zero.
    /// </summary>
    private Vector3 GetDoorPosition(int nTheme, int nLevel) {
        Vector3 vPos = Vector3.zero;

        switch (nTheme) {
            case 1:
                switch (nLevel) {
                    case 1:
                    case 11:
                        vPos = new Vector3(-0.2533437f, -0.324f, -10f);
                        break;
                    case 2:
                    case 12:
                        vPos = new Vector3(-0.03701089f, -0.324f, -10f);
                        break;
                    case 3:
                    case 13:
                        vPos = new Vector3(0.1854014f, -0.324f, -10f);
                        break;
                    case 4:
                    case 14:
                        vPos = new Vector3(-0.1844551f, -0.152f, -10f);
                        break;
                    case 5:
                    case 15:
                        vPos = new Vector3(0.03701089f, -0.152f, -10f);
                        break;
                    case 6:
                    case 16:
                        vPos = new Vector3(-0.2533437f, 0.019f, -10f);
                        break;
                    case 7:
                    case 17:
                        vPos = new Vector3(-0.03701089f, 0.019f, -10f);
                        break;
                    case 8:
                    case 18:
                        vPos = new Vector3(0.1854014f, 0.019f, -10f);
                        break;
                    case 9:
                    case 19:
                        vPos = new Vector3(-0.1844551f, 0.191f, -10f);
                        break;
                    case 10:
                    case 20:
                        vPos = new Vector3(0.03701089f, 0.191f, -10f);
                        break;
                    case 21:
                    case 23:
                        vPos = new Vector3(0.2515446f, -0.152f, -10f);
                        break;
                    case 22:
                    case 24:
                        vPos = new Vector3(0.2515446f, 0.191f, -10f);
                        break;
                }
                break;
            case 2:
                switch (nLevel) {
                    case 1:
                    case 11:
                        vPos = new Vector3( -0.2642019f, -0.3100943f, -10f);
                        break;
                    case 2:
                    case 12:
                        vPos = new Vector3(-0.04f, -0.3100943f, -10f);
                        break;
                    case 3:
                    case 13:
                        vPos = new Vector3(0.1854014f, -0.3100943f, -10f);
                        break;
                    case 4:
                    case 14:
                        vPos = new Vector3(-0.1854014f, -0.1365503f, -10f);
                        break;
                    case 5:
                    case 15:
                        vPos = new Vector3(0.05207897f, -0.1365503f, -10f);
                        break;
                    case 6:
                    case 16:
                        vPos = new Vector3(-0.2642019f, 0.03496122f, -10f);
                        break;
                    case 7:
                    case 17:
                        vPos = new Vector3(-0.025f, 0.03496122f, -10f);
                        break;
                    case 8:
                    case 18:
                        vPos = new Vector3(0.1854014f, 0.03496122f, -10f);
                        break;
                    case 9:
                    case 19:
                        vPos = new Vector3(-0.1854014f, 0.2080296f, -10f);
                        break;
                    case 10:
                    case 20:
                        vPos = new Vector3(0.05207897f, 0.2080296f, -10f);
                        break;
                    case 21:
                    case 23:
                        vPos = new Vector3(0.2800351f, -0.1365503f, -10f);
                        break;
                    case 22:
                    case 24:
                        vPos = new Vector3(0.2800351f, 0.2080296f, -10f);
                        break;
                }
                break;
            case 3:
                switch (nLevel) {
                    case 1:
                    case 11:
                        vPos = new Vector3(-0.3133408f, -0.3133408f, -10f);
                        break;
                    case 2:
                    case 12:
                        vPos = new Vector3(-0.05427041f, -0.3133408f, -10f);
                        break;
                    case 3:
                    case 13:
                        vPos = new Vector3(0.1758605f, -0.3133408f, -10f);
                        break;
                    case 4:
                    case 14:
                        vPos = new Vector3(-0.1844551f, -0.1394852f, -10f);
                        break;
                    case 5:
                    case 15:
                        vPos = new Vector3(0.03701089f, -0.1394852f, -10f);
                        break;
                    case 6:
                    case 16:
                        vPos = new Vector3(-0.2565013f, 0.03327002f, -10f);
                        break;
                    case 7:
                    case 17:
                        vPos = new Vector3(-0.05427041f, 0.03327002f, -10f);
                        break;
                    case 8:
                    case 18:
                        vPos = new Vector3(0.1758605f, 0.03327002f, -10f);
                        break;
                    case 9:
                    case 19:
                        vPos = new Vector3(-0.1663239f, 0.2033846f, -10f);
                        break;
                    case 10:
                    case 20:
                        vPos = new Vector3(0.01864646f, 0.2033846f, -10f);
                        break;
                    case 21:
                    case 23:
                        vPos = new Vector3(0.2515446f, -0.1394852f, -10f);
                        break;
                    case 22:
                    case 24:
                        vPos = new Vector3(0.1704049f, 0.2033846f, -10f);
                        break;
                }
                break;
            case 4:
                switch (nLevel) {
                    case 1:
                    case 11:
                        vPos = new Vector3(-0.2113766f, -0.3271635f, -10f);
                        break;
                    case 2:
                    case 12:
                        vPos = new Vector3(-0.02335893f, -0.3271635f, -10f);
                        break;
                    case 3:
                    case 13:
                        vPos = new Vector3(0.1907105f, -0.3271635f, -10f);
                        break;
                    case 4:
                    case 14:
                        vPos = new Vector3(-0.1531484f, -0.1747696f, -10f);
                        break;
                    case 5:
                    case 15:
                        vPos = new Vector3(0.045f, -0.1747696f, -10f);
                        break;
                    case 6:
                    case 16:
                        vPos = new Vector3(-0.225f, -0.02822712f, -10f);
                        break;
                    case 7:
                    case 17:
                        vPos = new Vector3(-0.045f, -0.02822712f, -10f);
                        break;
                    case 8:
                    case 18:
                        vPos = new Vector3(0.1546335f, -0.02822712f, -10f);
                        break;
                    // In theme 4 the top row differs between the floors: 9 and 10 are placed apart
                    // from 19 and 20, and 22 apart from 24.
                    case 9:
                        vPos = new Vector3(-0.1531484f, 0.1238365f, -10f);
                        break;
                    case 10:
                        vPos = new Vector3(0.045f, 0.1238365f, -10f);
                        break;
                    case 19:
                        vPos = new Vector3(-0.1969599f, 0.1238365f, -10f);
                        break;
                    case 20:
                        vPos = new Vector3(-0.01896101f, 0.1238365f, -10f);
                        break;
                    case 21:
                    case 23:
                        vPos = new Vector3(0.2552857f, -0.1747696f, -10f);
                        break;
                    case 22:
                        vPos = new Vector3(0.2210475f, 0.1238365f, -10f);
                        break;
                    case 24:
                        vPos = new Vector3(0.1272662f, 0.1238365f, -10f);
                        break;
                }
                break;

        }

        return vPos;
    }

    /// <summary>
    /// Underworld doors form four rows of three, numbered from the bottom row up (1–3, 4–6, 7–9,
    /// 10–12), which matches the ±3 steps of up and down navigation.
    /// </summary>
    private Vector3 GetDoorPositionUnderWorld(int nTheme, int nLevel) {
        Vector3 vPos = Vector3.zero;

        switch (nTheme) {
            case 5:
                switch (nLevel) {
                    case 1:
                        vPos = new Vector3(-0.2657307f, -0.32466292f, -10f);
                        break;
                    case 2:
                        vPos = new Vector3(-0.03f, -0.32466292f, -10f);
                        break;
                    case 3:
                        vPos = new Vector3(0.180316f, -0.32466292f, -10f);
                        break;
                    case 4:
                        vPos = new Vector3(-0.1876092f, -0.15175469f, -10f);
                        break;
                    case 5:
                        vPos = new Vector3(0.03541848f, -0.15175469f, -10f);
                        break;
                    case 6:
                        vPos = new Vector3(0.2538659f, -0.15175469f, -10f);
                        break;
                    case 7:
                        vPos = new Vector3(-0.2657307f, 0.021589052f, -10f);
                        break;
                    case 8:
                        vPos = new Vector3(-0.03f, 0.021589052f, -10f);
                        break;
                    case 9:
                        vPos = new Vector3(0.180316f, 0.021589052f, -10f);
                        break;
                    case 10:
                        vPos = new Vector3(-0.1876092f, 0.1934831f, -10f);
                        break;
                    case 11:
                        vPos = new Vector3(0.03541848f, 0.1934831f, -10f);
                        break;
                    case 12:
                        vPos = new Vector3(0.2538659f, 0.1934831f, -10f);
                        break;
                }
                break;
            case 6:
                switch (nLevel) {
                    case 1:
                        vPos = new Vector3(-0.2608508f, -0.3099031f, -10f);
                        break;
                    case 2:
                        vPos = new Vector3(-0.03287786f, -0.3099031f, -10f);
                        break;
                    case 3:
                        vPos = new Vector3(0.1760251f, -0.3099031f, -10f);
                        break;
                    case 4:
                        vPos = new Vector3(-0.2009559f, -0.1369949f, -10f);
                        break;
                    case 5:
                        vPos = new Vector3(0.04856052f, -0.1369949f, -10f);
                        break;
                    case 6:
                        vPos = new Vector3(0.2744632f, -0.1369949f, -10f);
                        break;
                    case 7:
                        vPos = new Vector3(-0.2783478f, 0.03438705f, -10f);
                        break;
                    case 8:
                        vPos = new Vector3(-0.02768899f, 0.03438705f, -10f);
                        break;
                    case 9:
                        vPos = new Vector3(0.1799503f, 0.03438705f, -10f);
                        break;
                    case 10:
                        vPos = new Vector3(-0.1742491f, 0.2082428f, -10f);
                        break;
                    case 11:
                        vPos = new Vector3(0.05088579f, 0.2082428f, -10f);
                        break;
                    case 12:
                        vPos = new Vector3(0.2881931f, 0.2082428f, -10f);
                        break;
                }
                break;
            case 7:
                switch (nLevel) {
                    case 1:
                        vPos = new Vector3(-0.2589986f, -0.3138267f, -10f);
                        break;
                    case 2:
                        vPos = new Vector3(-0.05f, -0.3138267f, -10f);
                        break;
                    case 3:
                        vPos = new Vector3(0.16f, -0.3138267f, -10f);
                        break;
                    case 4:
                        vPos = new Vector3(-0.1951361f, -0.1409185f, -10f);
                        break;
                    case 5:
                        vPos = new Vector3(0.03147355f, -0.1409185f, -10f);
                        break;
                    case 6:
                        vPos = new Vector3(0.2288778f, -0.1409185f, -10f);
                        break;
                    case 7:
                        vPos = new Vector3(-0.2589986f, 0.03242525f, -10f);
                        break;
                    case 8:
                        vPos = new Vector3(-0.05f, 0.03242525f, -10f);
                        break;
                    case 9:
                        vPos = new Vector3(0.16f, 0.03242525f, -10f);
                        break;
                    case 10:
                        vPos = new Vector3(-0.1951361f, 0.2043193f, -10f);
                        break;
                    case 11:
                        vPos = new Vector3(0.03147355f, 0.2043193f, -10f);
                        break;
                    case 12:
                        vPos = new Vector3(0.2288778f, 0.2043193f, -10f);
                        break;
                }
                break;
            case 8:
                switch (nLevel) {
                    case 1:
                        vPos = new Vector3(-0.2206895f, -0.327373f, -10f);
                        break;
                    case 2:
                        vPos = new Vector3(-0.03f, -0.327373f, -10f);
                        break;
                    case 3:
                        vPos = new Vector3(0.1718282f, -0.327373f, -10f);
                        break;
                    case 4:
                        vPos = new Vector3(-0.1547818f, -0.1761387f, -10f);
                        break;
                    case 5:
                        vPos = new Vector3(0.05238892f, -0.1761387f, -10f);
                        break;
                    case 6:
                        vPos = new Vector3(0.2521774f, -0.1761387f, -10f);
                        break;
                    case 7:
                        vPos = new Vector3(-0.2456955f, -0.02565214f, -10f);
                        break;
                    case 8:
                        vPos = new Vector3(-0.04943221f, -0.02565214f, -10f);
                        break;
                    case 9:
                        vPos = new Vector3(0.1556952f, -0.02565214f, -10f);
                        break;
                    case 10:
                        vPos = new Vector3(-0.1612582f, 0.1243965f, -10f);
                        break;
                    case 11:
                        vPos = new Vector3(0.04886924f, 0.1243965f, -10f);
                        break;
                    case 12:
                        vPos = new Vector3(0.233087f, 0.1243965f, -10f);
                        break;
                }
                break;
        }

        return vPos;
    }

    /// <summary>
    /// Steps the pad highlight one door back. Underworld levels go down by one, but never below 1.
    /// On normal floors left walks the reading order 1, 2, 3, 4, 5, 21, 6, 7, 8, 9, 10, 22 (upper
    /// floor: 11–15, 23, 16–20, 24) and stops at its start.
    /// </summary>
    private void _SelectDoorLeft() {
        // clear highlight.
        UpdateDoorHighLight(GameContext.GetInstance.ThemeLevel, m_nSelectDoorLevel, false);
        
        if (GameContext.GetInstance.IsUnderWorld) {
            m_nSelectDoorLevel--;
            if (m_nSelectDoorLevel < 1) {
                m_nSelectDoorLevel = 1;
            }
        }
        else {
            // Doors 1 and 11 begin their floor's order, so the highlight stays.
            if (m_nSelectDoorLevel == 1 || m_nSelectDoorLevel == 11) {
            }
            else {
                // From a story door back to the level before it: 21 goes to (21 - 20) × 5 = 5, 22
                // to 10, 23 to 15 and 24 to 20.
                if (m_nSelectDoorLevel > 20) {
                    m_nSelectDoorLevel = (m_nSelectDoorLevel - 20) * 5;
                }
                else {
                    // The first door of an upper row steps back to the story door before it: 6
                    // goes to 20 + 6 / 5 = 21 and 16 to 23. Doors 1 and 11 never reach here.
                    if (m_nSelectDoorLevel % 5 == 1) {
                        m_nSelectDoorLevel = 20 + m_nSelectDoorLevel / 5;
                    }
                    else {
                        // Any other door simply decreases by one. The clamps keep it on the
                        // current floor.
                        m_nSelectDoorLevel--;
                        switch (m_nCurrentLayer) {
                            case 0:
                                if (m_nSelectDoorLevel < 1) {
                                    m_nSelectDoorLevel = 1;
                                }
                                break;
                            case 1:
                                if (m_nSelectDoorLevel < 11) {
                                    m_nSelectDoorLevel = 11;
                                }
                                break;
                        }
                    }
                }
            }
        }

        gc.Audio.PlaySound("snd_UI_btnHover");

        // set highlight.
        UpdateDoorHighLight(GameContext.GetInstance.ThemeLevel, m_nSelectDoorLevel, true);
    }

    /// <summary>
    /// Steps the pad highlight one door forward in the same reading order as _SelectDoorLeft.
    /// Underworld levels rise by one but stop at 12. Doors 22 and 24 end their floor's order and
    /// stay.
    /// </summary>
    private void _SelectDoorRight() {
        // clear highlight.
        UpdateDoorHighLight(GameContext.GetInstance.ThemeLevel, m_nSelectDoorLevel, false);

        if (GameContext.GetInstance.IsUnderWorld) {
            m_nSelectDoorLevel++;
            if (m_nSelectDoorLevel > 12) {
                m_nSelectDoorLevel = 12;
            }
        }
        else {
            // Story doors 21 and 23 lead on to the next row's first door: (21 - 20) × 5 + 1 = 6
            // and (23 - 20) × 5 + 1 = 16.
            if (m_nSelectDoorLevel == 21 || m_nSelectDoorLevel == 23) {
                m_nSelectDoorLevel = (m_nSelectDoorLevel - 20) * 5 + 1;
            }
            else {
                // Every fifth level leads to its story door: 5 goes to 21, 10 to 22, 15 to 23 and
                // 20 to 24.
                if (m_nSelectDoorLevel <= 20 && m_nSelectDoorLevel % 5 == 0) {
                    m_nSelectDoorLevel = 20 + m_nSelectDoorLevel / 5;
                }
                else {
                    if (m_nSelectDoorLevel == 22 || m_nSelectDoorLevel == 24) {
                        // pass
                    }
                    else {
                        // Any other door rises by one, clamped to the last numbered door of the
                        // current floor, 10 or 20.
                        m_nSelectDoorLevel++;
                        switch (m_nCurrentLayer) {
                            case 0:
                                if (m_nSelectDoorLevel > 10) {
                                    m_nSelectDoorLevel = 10;
                                }
                                break;
                            case 1:
                                if (m_nSelectDoorLevel > 20) {
                                    m_nSelectDoorLevel = 20;
                                }
                                break;
                        }
                    }
                }
            }
        }

        gc.Audio.PlaySound("snd_UI_btnHover");

        // set highlight.
        UpdateDoorHighLight(GameContext.GetInstance.ThemeLevel, m_nSelectDoorLevel, true);
    }

    /// <summary>
    /// Moves the highlight to the door above, following the board's rows of three and two.
    /// Underworld levels jump three ahead only while the result stays within 12.
    /// </summary>
    private void _SelectDoorUp() {
        // clear highlight.
        UpdateDoorHighLight(GameContext.GetInstance.ThemeLevel, m_nSelectDoorLevel, false);

        if (GameContext.GetInstance.IsUnderWorld) {
            if (m_nSelectDoorLevel + 3 <= 12) {
                m_nSelectDoorLevel += 3;
            }
        }
        else {
            // Lower floor moves: 3 goes to 21, 21 to 8, 8 to 22; 4 and 5 go to 6 and 7. The upper
            // floor mirrors this with 13, 23, 18, 24, 14 and 15.
            switch (m_nSelectDoorLevel) {
                case 21:
                    m_nSelectDoorLevel = 8;
                    break;
                case 23:
                    m_nSelectDoorLevel = 18;
                    break;
                case 3:
                    m_nSelectDoorLevel = 21;
                    break;
                case 8:
                    m_nSelectDoorLevel = 22;
                    break;
                case 13:
                    m_nSelectDoorLevel = 23;
                    break;
                case 18:
                    m_nSelectDoorLevel = 24;
                    break;
                case 14:
                case 15:
                case 4:
                case 5:
                    m_nSelectDoorLevel += 2;
                    break;
                default:
                    // The default step of three is taken only while it stays on this floor: on
                    // floor 0, 1 goes to 4 and 7 to 10, but 9 would become 12 > 10 and so stays.
                    if (m_nSelectDoorLevel + 3 <= (m_nCurrentLayer + 1) * 10) {
                        m_nSelectDoorLevel += 3;
                    }
                    break;
            }
        }

        gc.Audio.PlaySound("snd_UI_btnHover");

        // set highlight.
        UpdateDoorHighLight(GameContext.GetInstance.ThemeLevel, m_nSelectDoorLevel, true);
    }

    /// <summary>
    /// Moves the highlight to the door below; it mirrors _SelectDoorUp. Underworld levels step back
    /// three only while the result stays at least 1.
    /// </summary>
    private void _SelectDoorDown() {
        // clear highlight.
        UpdateDoorHighLight(GameContext.GetInstance.ThemeLevel, m_nSelectDoorLevel, false);

        if (GameContext.GetInstance.IsUnderWorld) {
            if (m_nSelectDoorLevel - 3 >= 1) {
                m_nSelectDoorLevel -= 3;
            }
        }
        else {
            // Story doors drop back to the row below them: 21 to 3, 22 to 8, 23 to 13 and 24 to
            // 18. 8 goes to 21 and 18 to 23, while 6, 7, 16 and 17 move down two onto the short
            // row.
            switch (m_nSelectDoorLevel) {
                case 21:
                    m_nSelectDoorLevel = 3;
                    break;
                case 22:
                    m_nSelectDoorLevel = 8;
                    break;
                case 23:
                    m_nSelectDoorLevel = 13;
                    break;
                case 24:
                    m_nSelectDoorLevel = 18;
                    break;
                case 8:
                    m_nSelectDoorLevel = 21;
                    break;
                case 18:
                    m_nSelectDoorLevel = 23;
                    break;
                case 6:
                case 7:
                case 16:
                case 17:
                    m_nSelectDoorLevel -= 2;
                    break;
                default:
                    // The default step of three stops at the floor's first row: on floor 1, 14
                    // goes to 11 but 12 would give 9 < 11 and so stays.
                    if (m_nSelectDoorLevel - 3 >= m_nCurrentLayer * 10 + 1) {
                        m_nSelectDoorLevel -= 3;
                    }
                    break;
            }
        }

        gc.Audio.PlaySound("snd_UI_btnHover");

        // set highlight.
        UpdateDoorHighLight(GameContext.GetInstance.ThemeLevel, m_nSelectDoorLevel, true);
    }

    /// <summary>
    /// Opens the highlighted door unless its saved stage lock is set, in which case a bump sound
    /// plays. It uses the theme in GameContext.ThemeLevel, and OnSelectLevel still checks the input
    /// gate.
    /// </summary>
    private void _SelectDoor() {
        SaveDataManager sdm = SaveDataManager.GetInstance;
        if (sdm.GetLockedStage(gc.ThemeLevel, this.m_nSelectDoorLevel)) {
            gc.Audio.PlaySound("snd_Anne_bumpWall");
        }
        else {
            OnSelectLevel(GameContext.GetInstance.ThemeLevel, m_nSelectDoorLevel);
        }
    }
}
