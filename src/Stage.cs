/*
 * Builds and runs one puzzle stage. Init loads a MapTemplate and a background render camera, and
 * SetGameData resets the game context. SetGameData then calls CreateRooms, which places the
 * template's rooms on a grid in slide order, spawns the hero in the start room and records each
 * room id in the rooms array. During play, the platform input handler turns clicks, touches, keys
 * and controller buttons into character moves, room arrows and costume item use, using raycasts.
 * The onEvent flag blocks touch and left-click input from SetEvent until EventInStage finds every
 * pooled room at rest. Costume state (item count, pending effect, engineer selector, scientist and
 * engineer arrows) is built by OnStageStart and removed by OnStageEnd.
 */
using UnityEngine;

/// <summary>
/// Inherits the doll calls used below, such as DestoryAllWoodenDoll, OnResetWoodenDolls,
/// UpdateWoodenDolls and OnCheckAnnMovement, from WoodenDollManager.
/// </summary>
public class Stage : WoodenDollManager
{
	/// <summary>
	/// World position of grid cell (0,0). CreateRooms recomputes it from Width and Height so that
	/// the whole grid is centred on the origin.
	/// </summary>
	public Vector3 startPosition = Vector3.zero;
    /// <summary>
    /// Looked up once in the constructor. Engineer input moves this selector to choose the room
    /// that arrows and the D-pad act on, and OnStageEnd resets it.
    /// </summary>
    private EngineerRoomSelector m_RoomSelector;

    /// <summary>
    /// Cached GameContext. Several methods fetch it again before use, and some declare a local with
    /// the same name that hides this field.
    /// </summary>
    private GameContext gc;
    /// <summary>
    /// Created by CreateRooms in the start room and parented to that room's object. DestroyUnit
    /// destroys and clears it, and most input paths call into it without a null check.
    /// </summary>
    public Character mainCharacter;
    public GameObject dollBody;
    /// <summary>
    /// Filled as the out value of slideRooms.GetSlide inside CreateRooms.
    /// </summary>
    public int roomArrangType; // it determines about the Room Arragement
    /// <summary>
    /// Indexed [x, y] with x below Width and y below Height, and holds the Room id placed at each
    /// cell. Cells without a room keep the int default of 0. The neighbour checks in the highlight
    /// helpers read ids from here and pass them to RoomManager's indexer.
    /// </summary>
    public int[,] rooms; // map's 2Darray, it means all rooms consists of the map
    /// <summary>
    /// Cleared by ReviveWodenDoll when the body object is destroyed.
    /// </summary>
    public bool dollActivate; // true == the doll body appeared

    /// <summary> Current Object Factory </summary>
    private ObjectFactory _objectFactory;
    /// <summary>
    /// Lets OnStageStart notice a second start with no end in between and run OnStageEnd first, so
    /// the costume arrows are removed before they are built again.
    /// </summary>
    private bool m_bIsStageStart;

    // UI Information
    protected RoomCounter uiCounter;
    /// <summary>
    /// Set by Init. Width, Height and GetMapCostume guard against null, but most other methods read
    /// it directly and need Init to have run.
    /// </summary>
    protected MapTemplate mapTemplate;
    /// <summary>
    /// Assigned by SetInputForPlatform. It stays null on the two console platform values.
    /// </summary>
    protected RoomsPlayInput HandleInput;
	
	/// <summary>
	/// Looked up by name each time it is needed, so it holds whatever the last lookup found.
	/// </summary>
	private GameObject objTalkBubble;
    /// <summary>
    /// Four world-space arrow clones that ShowScientistArrow creates on first use.
    /// RemoveScientistArrow destroys and clears them, so the next show makes new ones.
    /// </summary>
    private GameObject objScientistArrowLeft;
    private GameObject objScientistArrowRight;
    private GameObject objScientistArrowUp;
    private GameObject objScientistArrowDown;

	/// <summary>
	/// The object whose guide was last shown through ToggleRoomObjectGuide. The ShowHighLightAll
	/// helpers skip it when turning highlights on, so the hovered object keeps its own state.
	/// </summary>
	private GameObject m_objFocusedRoomObject;
    /// <summary>
    /// Set once ShowUseItemBalloon has placed the bubble. While it is set, HideUseItemBalloon does
    /// nothing unless forced, and SetItemToImageBubble leaves the image button where it is.
    /// </summary>
    private bool bIsShowUseItemBalloon;
    /// <summary>
    /// True while a costume effect waits for its target. HandleInput_ClickLeft uses the next click
    /// only for that target, and mouse-move highlighting is skipped. A right click clears it.
    /// </summary>
    public bool bIsActiveCostumeEffect;
    /// <summary>
    /// The last phone passed to ShowHighLightPhone, whether it was being shown or hidden. The
    /// controller's right trigger uses it as the phone to call.
    /// </summary>
    private Phone focusedPhone;


    /// <summary>
    /// Set by SetEvent and cleared by SetGameData and by EventInStage once the rooms are at rest.
    /// Touch and left-click input are ignored while it is set.
    /// </summary>
    private bool onEvent;
    /// <summary>
    /// Needs a scene object named RoomSelector that carries an EngineerRoomSelector, because
    /// GetComponent is called on the Find result without a null check. The pause flag is cleared
    /// here, and the input handler is chosen once.
    /// </summary>
    public Stage()
    {
        gc = GameContext.GetInstance;
        gc.IsPause = false;
        SetInputForPlatform();

        // Add Counter
        GameObject defaultCounter = GameObject.Find("counter");
        // The counter is optional. When no object named counter exists, SetEvent never counts
        // moves down and never reports the limit as reached.
        if (defaultCounter != null)
        {
            uiCounter = defaultCounter.GetComponent<RoomCounter>();
        }
        
        m_RoomSelector = GameObject.Find("RoomSelector").GetComponent<EngineerRoomSelector>();
    }

    /// <summary>
    /// Returns 0 until Init has loaded a template, so CreateRooms run before Init would build an
    /// empty grid.
    /// </summary>
    public int Width { 
        get { return mapTemplate == null ? 0 : mapTemplate.Width; }
    }
    public int Height
    {
        get { return mapTemplate == null ? 0 : mapTemplate.Height; }
    }

    /// <summary>
    /// Step 0 sums the three condition counts, steps 1 to 3 return one count each, and any other
    /// step returns 0. For example, counts of 10, 7 and 5 give 22 for step 0 and 7 for step 2.
    /// </summary>
    public int GetLimitMoveCount(int step = 0)
    {
        int retValue = 0;
        switch (step)
        {
            case 0:
                retValue = mapTemplate.getPuzzleCondtionCount1 + mapTemplate.getPuzzleCondtionCount2 + mapTemplate.getPuzzleCondtionCount3;
                break;
            case 1:
                retValue = mapTemplate.getPuzzleCondtionCount1;
                break;
            case 2:
                retValue = mapTemplate.getPuzzleCondtionCount2;
                break;
            case 3:
                retValue = mapTemplate.getPuzzleCondtionCount3;
                break;
        }

        return retValue;
    }

    /// <summary>
    /// Needs Init to have set mapTemplate and the render camera first. It resets the in-game
    /// context, clears any event lock and then builds all rooms.
    /// </summary>
    public void SetGameData()
    {
        gc = GameContext.GetInstance;
        gc.InitIngame();


        // Copied before CreateRooms because CreateHero reads gc.WearsCostume to dress the hero.
        gc.WearsCostume = mapTemplate.Costume;

        Debug.Log("SetGameData called");
        onEvent = false;
        CreateRooms();
    }

    public bool GetEvent()
    {
        return onEvent;
    }

    /// <summary>
    /// Locks input until EventInStage releases it. Only eventType 1 counts as a room move. It adds
    /// one to the score's move count and takes one off the counter, and returns false when
    /// MinusCount returns true; every other case returns true.
    /// </summary>
    public bool SetEvent(int eventType)
    {
        // Set before the counter check, so the lock holds even when the method returns false.
        onEvent = true;

        // Correction of Counter
        if (eventType == 1 && uiCounter != null)
        {
            gc = GameContext.GetInstance;
            gc.GameScore.IncreaseRoomMoveCount();

            if (uiCounter.MinusCount())
            {
                return false;
            }
        }

        return true;

    }

    /// <summary>
    /// Does nothing while no doll body exists. The body's parent must be a room transform, because
    /// its GameObject is read without a null check.
    /// </summary>
    public void ReviveWodenDoll()
    {
        if (dollBody != null)
        {
            Transform roomTransform = dollBody.transform.parent;
            Room focusedByDollBody = roomTransform.gameObject.GetComponent<Room>();
            if (focusedByDollBody != null)
            {
                focusedByDollBody.setWodenDollComplete();
            }
            // The body is detached before Destroy. Destroy only takes effect at the end of the
            // frame, so unparenting takes the body out of the room's hierarchy at once.
            dollBody.transform.parent = null;
            Object.Destroy(dollBody);
            dollBody = null;
            dollActivate = false;
            gc = GameContext.GetInstance;
            gc.Audio.PlaySound("snd_Doll_rise");
            
			// The focused room's Room component and the character are enabled again so that play
			// resumes after the doll rises.
			Room focusedRoom = RoomManager.GetInstance.GetFocusRoom();
			focusedRoom.GetComponent<Room>().enabled = true;
			gc.stage.mainCharacter.enabled = true;
        }
    }

    /// <summary>
    /// Units go first and the RoomManager's rooms are cleared after them.
    /// </summary>
    public void DestoryObjectInStage()
    {
        DestroyUnit();
        RoomManager rm = RoomManager.GetInstance;
        rm.ClearRoom();
    }

    /// <summary>
    /// Destroys the hero and the doll body if they exist and clears both references, then removes
    /// every wooden doll through the base class.
    /// </summary>
    public void DestroyUnit()
    {
        if (mainCharacter != null)
        {
            Object.Destroy(mainCharacter.gameObject);
            mainCharacter = null;
        }
        if (dollBody != null)
        {
            Object.Destroy(dollBody);
            dollBody = null;
        }
        DestoryAllWoodenDoll();
    }

    /// <summary>
    /// Empty in this class. It is virtual so that a subclass can supply per-frame work.
    /// </summary>
    public virtual void Update(float delta)
    {
    }

    // 동적으로 오브젝트를 생성해주는 Object Factory
    protected ObjectFactory objectFactory
    {
	    get
	    {
		    // Searches for an object named ObjectFactory only while no factory is cached. If none
		    // is found, the property returns null and searches again on the next access.
		    if ( _objectFactory == null ) {
			    GameObject go = GameObject.Find("ObjectFactory");
			    if ( go != null ) _objectFactory = go.GetComponent<ObjectFactory>();
		    }
		    return _objectFactory;
	    }
    }

    /// <summary> The main UI camera. </summary>
    private Camera uiCam;
    protected Camera uiCamera
    {
        get
        {
            if (uiCam == null)
            {
                // Found once with FindObjectOfType and cached. The bubble checks use its clip
                // range as the ray length.
                uiCam = Object.FindObjectOfType<UICamera>().camera;
            }

            return uiCam;
        }
    }
    
    /// <summary>
    /// MapTemplate에서 해당 테마와 스테이지 번호를 가진 맵의 데이터를 로드해 옴,
    /// </summary>
    /// <param name="theme">테마</param>
    /// <param name="stage">스테이지</param>
    protected virtual void Init(int theme, int stage)
    {
        // Loads the template for the theme and stage numbers. The background id it carries then
        // selects which render camera prefab to instantiate.
        mapTemplate = new MapTemplate(theme, stage, 1);
        mapTemplate.LoadStage();

        gc = GameContext.GetInstance;
        SetRederTextureCamera(gc.ThemeLevel, mapTemplate.backGrooundImageID);
    }

    private GameObject renderCamera;
    
    /// <summary>
    /// Removes the clones of both camera prefabs for this theme, numbered 1 and 2, then loads the
    /// one picked by backgroundSubID plus one. For example, theme 2 with background 0 loads the
    /// resource Camera(2-1).
    /// </summary>
    protected void SetRederTextureCamera(int themeLevel, int backgroundSubID)
    {
        for (int i = 1; i <= 2; i++)                    // 백그라운드 + 버프 보드
        {
            // Unity adds "(Clone)" to the name of objects made by Instantiate, so this matches
            // copies made by an earlier call.
            renderCamera = GameObject.Find("Camera(" + themeLevel + "-" + i + ")(Clone)");
            if (renderCamera != null)
            {
                // DestroyImmediate removes the old clone at once, so it cannot be found or
                // rendered next to the new one in the same frame.
                GameObject.DestroyImmediate(renderCamera);
                renderCamera = null;
            }
        }
        // Each loop pass either finds nothing or destroys the clone and clears the field, so the
        // field is null here and a new camera is always loaded when the resource exists.
        if (renderCamera == null)
        {
            string RenderCameraName = "Camera(" + themeLevel + "-" + (backgroundSubID+1) + ")";
            Object loadResource = Resources.Load(RenderCameraName);
            if (loadResource != null)
            {
                renderCamera = Object.Instantiate(loadResource) as GameObject;                
            }
        }
    }
    
    /// <summary>
    /// MapTemplate을 통해 string으로 표시된 방들을 생성
    /// </summary>
    protected void CreateRooms()
    {
        bIsShowUseItemBalloon = false;
        bIsActiveCostumeEffect = false;

        gc = GameContext.GetInstance;

        // Centres the grid on the origin. With Width 3, x is minus ROOMWIDTH times one, so columns
        // 0, 1 and 2 sit at minus ROOMWIDTH, 0 and plus ROOMWIDTH.
        startPosition = new Vector3(-Room.ROOMWIDTH / 2f * (Width - 1), -Room.ROOMHEIGHT / 2f * (Height - 1), 0);

        rooms = new int[Width, Height];

        Room newRoom = null;
        DataRoom[] gettingRooms = mapTemplate.GetRooms();

        DataRoom[,] roomsByCell = new DataRoom[Width, Height];
        // Indexes template rooms by their start cell so that the slide order below can look each
        // one up by grid position.
        foreach (DataRoom eachRoom in gettingRooms)
        {
            roomsByCell[eachRoom.GetStartPoint().x, eachRoom.GetStartPoint().y] = eachRoom;
        }
        // The slide list sets the order in which rooms appear and each room's slide direction and
        // wait frames. It also fills roomArrangType.
        SildeData[] allRooms = gc.slideRooms.GetSlide(Width, Height, out roomArrangType);
        // Instantiate all Rooms (Locate object at the map);
        int allFrame = 0;

        Texture imgBg = null;
        // Needs SetRederTextureCamera to have instantiated a camera carrying RenderCamera; its
        // image becomes every room's background.
        imgBg = renderCamera.GetComponent<RenderCamera>().image;
        int lastRoomNumber = 0;
        // The first pass only counts slide entries that land on a cell holding a room, so the
        // second pass can recognise the last room created.
        foreach (SildeData eachSildedRoom in allRooms) // ordered Slide Room
        {
            int positionX = (eachSildedRoom.roomNumber - 1) % Width;
            int positionY = (eachSildedRoom.roomNumber - 1) / Width;
            DataRoom gettingRoom = roomsByCell[positionX, positionY];
            if (gettingRoom != null)
            {
                lastRoomNumber++;
            }
        }
        int nRoomNumber = 0;
        foreach (SildeData eachSildedRoom in allRooms) // ordered Slide Room
        {
            // Slide numbers start at 1 and run row by row. With Width 4, number 6 gives x = 5 % 4
            // = 1 and y = 5 / 4 = 1.
            int positionX = (eachSildedRoom.roomNumber - 1) % Width;
            int positionY = (eachSildedRoom.roomNumber - 1) / Width;
            DataRoom gettingRoom = roomsByCell[positionX, positionY];
            if (gettingRoom != null)
            {
                nRoomNumber++;
                // Goes through the objectFactory property, which caches _objectFactory. CreateHero
                // below reads that field directly and relies on this call having run first in the
                // same pass.
                GameObject oneRoom = objectFactory.CreateRoom(
                            startPosition +
                            new Vector3(gettingRoom.GetStartPoint().x * Room.ROOMWIDTH,
                                        gettingRoom.GetStartPoint().y * Room.ROOMHEIGHT));
                newRoom = oneRoom.GetComponentInChildren<Room>();
                // Only the last room created gets true. For example, if 12 slide entries hold 9
                // rooms, the 9th room created gets true and the others false.
                if (nRoomNumber == lastRoomNumber)
                {
                    newRoom.InitRoomPosition(gettingRoom.GetStartPoint().x, gettingRoom.GetStartPoint().y, eachSildedRoom.slideDirection,
                                                allFrame, true);
                }
                else
                {
                    newRoom.InitRoomPosition(gettingRoom.GetStartPoint().x, gettingRoom.GetStartPoint().y, eachSildedRoom.slideDirection,
                                                allFrame, false);
                }
                // Each room receives the shared background image plus the map's background start
                // point and its own goal point.
                newRoom.SetBgImage(imgBg, 
                    mapTemplate.GetMapBG_StartPoint(),
                    gettingRoom.GetGoalPoint());
                // The four wall values are read by index 0 to 3 and cast to RoomWallType. The same
                // 0 to 3 range is scanned later when crack walls show dust.
                newRoom.SetWallType((RoomWallType)gettingRoom.GetWall()[0], (RoomWallType)gettingRoom.GetWall()[1],
                                    (RoomWallType)gettingRoom.GetWall()[2], (RoomWallType)gettingRoom.GetWall()[3]);
                DataObject[] objectsInRoom = gettingRoom.GetGeneralObject();
                foreach (DataObject eachObject in objectsInRoom)
                {
                    newRoom.SetRoomObejct(eachObject);
                }

                // woodenDoll Setting
                int[] getPartNumbers = gettingRoom.PartsnumbersOfDoll;
                // Each listed doll part is placed in the room. If the template marks the doll as
                // whole, the room is then set complete.
                foreach (int eachPartsNumber in getPartNumbers)
                {
                    newRoom.setWodenDoll(eachPartsNumber);
                }
                if (gettingRoom.WoodenDoll == true)
                {
                    newRoom.setWodenDollComplete();
                }

                // Turns the start cell back into the 1-based room number used by the template. For
                // example, cell (1,1) with Width 4 gives 1 * 4 + 1 + 1 = 6.
                int onlyNumberOfRoom = gettingRoom.GetStartPoint().y * Width + gettingRoom.GetStartPoint().x + 1; // search from 1

                if (mapTemplate.startRoomId == onlyNumberOfRoom)
                {
                    // The hero is parented to the start room's object and that room takes focus.
                    mainCharacter =
                        _objectFactory.CreateHero(oneRoom.transform.position, gc.WearsCostume, false).GetComponent<Character>();
                    mainCharacter.transform.parent = oneRoom.transform;
                    newRoom.FocusThisRoom();
                }
                if (mapTemplate.exitRoomId == onlyNumberOfRoom)
                {
                    newRoom.SetExitDoor();
                }
                // Rooms with the BETIED attribute get a chain lock.
                if (gettingRoom.GetAttribute() == DataRoom.ROOM_ATTRIBUTE.BETIED)
                {
                    newRoom.SetChainLock();
                }
                // REQ, IAP PHONE x position
                newRoom.iapPhoneX = gettingRoom.GetIAP_PhonePostion();
                newRoom.SetEventID(gettingRoom.GetEventRoomID());

                // Stores the id in the cell taken from the slide number, which is the same cell as
                // the template start point because roomsByCell was indexed by that start point.
                rooms[positionX, positionY] = newRoom.id;
            }
            // Every slide entry adds its wait frames, including entries for empty cells. Each room
            // is therefore started with the total of all earlier entries, not counting its own.
            allFrame += eachSildedRoom.waitFrame;
        }
        // roomBarfier(Wall), setting
        RoomManager rm = RoomManager.GetInstance;
        // Barrier walls are set off once all rooms exist.
        rm.SetRoomsBarreirWall(false);
        //////////////////////////////////////////////////////////////////
        GameObject bgFrame = GameObject.FindGameObjectWithTag("BackGround");
        // The map test stage uses its own frame component. Both frames get the grid size and the
        // total wait frames divided by 30f.
        if (gc.stage is MapTestField)
        {
            bgFrame.GetComponent<MapTestFrame>().SetFrameSize(Width, Height, (allFrame / 30f));
        }
        else
        {
            bgFrame.GetComponent<BackGroundArt>().SetFrameSize(Width, Height, (allFrame / 30f));
        }
        //////////////////////////////////////////////////////////////////
    }

    /// <summary>
    /// Only the phone and bomb costumes have an item count. They restore it to the template default
    /// and refresh the panel; other costumes leave the count unchanged.
    /// </summary>
    public void OnResetItemUseCount()
    {
        switch (mapTemplate.Costume)
        {
            case HeroCostume.HIGHSCHOOLGIRL:        // 색이 있는 휴대폰
            case HeroCostume.MILITARYGIRL:          // 폭탄
                m_nItemUseEnableCount = mapTemplate.DefaultItemUseCount;
                UpdateItemUsePanel();
                break;
        }
    }

    /// <summary>
    /// Needs rooms to exist, because the engineer arrows are built from the room pool. It also
    /// needs scene objects named pause and ItemUsePanel for the costumes that use them. The call to
    /// SetStageStartCnt is made on every start, including a restart.
    /// </summary>
    public void OnStageStart()
    {
        if (m_bIsStageStart)
        {
            OnStageEnd();
        }
        m_bIsStageStart = true;        

        // When the costume is scientist, this first call creates the four scientist arrows and
        // leaves them hidden.
        ShowScientistArrow(false);                              // init이 되고 활성화

        // The selector is off by default and only the engineer case turns it back on.
        m_RoomSelector.OnSetUseRoomSelector(false);

        InGamePauseButton pauseButton = GameObject.Find("pause").GetComponent<InGamePauseButton>();
        pauseButton.SetEnable(true);

        Debug.Log("STAGE START!!!!!!!");
        switch (mapTemplate.Costume)
        {
            case HeroCostume.HIGHSCHOOLGIRL:        // 색이 있는 휴대폰
            case HeroCostume.MILITARYGIRL:          // 폭탄
                m_nItemUseEnableCount = mapTemplate.DefaultItemUseCount;
                UpdateItemUsePanel();
                break;
            
            // Every pooled room gets its four engineer arrows, hidden. The selector is then
            // enabled, moved by zero so that it settles on its current room, and all engineer
            // arrows are hidden again.
            case HeroCostume.ENGINEER:      CreateEngineerArrow();
                                            m_RoomSelector.OnSetUseRoomSelector(true);
                                            m_RoomSelector.OnMove(0, 0);
                                            ShowEngineerArrow(false);
                                            break;

            case HeroCostume.SCIENTIST:     ShowScientistArrow(false);
                                            break;
        }

        // Counts, dolls and the character's movement check are reset after the costume setup,
        // whichever costume the map uses.
        OnResetItemUseCount();
        OnResetWoodenDolls();
        OnCheckAnnMovement();

        GameContext gc = GameContext.GetInstance;
        SaveDataManager sdm = SaveDataManager.GetInstance;
        // Records the stage start in the save data, using the theme and stage numbers from
        // GameContext.
        sdm.PlayData.OnStartStage(gc.ThemeLevel, gc.stageLevel);
        sdm.SetStageStartCnt(gc.ThemeLevel, gc.stageLevel);
    }

    /// <summary>
    /// Hides the costume arrows and resets the room selector. It then destroys all costume arrows
    /// and the scientist arrows, so OnStageStart can build them again.
    /// </summary>
    public void OnStageEnd()
    {
        Debug.Log("STAGE END!!!!!!!");

        if (GetMapCostume() == HeroCostume.ENGINEER)
        {
            ShowEngineerArrow(false);
        }
        if (GetMapCostume() == HeroCostume.SCIENTIST)
        {
            ShowScientistArrow(false);
        }
        m_RoomSelector.OnReset();
        RemoveEngineerArrow();
        RemoveScientistArrow();

        m_bIsStageStart = false;

    }

    /// <summary>
    /// Returns DEFAULT before Init, so the costume switches can run safely before a template
    /// exists.
    /// </summary>
    public HeroCostume GetMapCostume()
    {
        return ((mapTemplate == null) ? HeroCostume.DEFAULT : mapTemplate.Costume);
    }
    // check Exit Room and If able to Clear, inputSetting
    /// <summary>
    /// Event 중에 이벤트 처리 
    /// </summary>
    protected void EventInStage()
    {
        // The lock holds while any pooled room is still moving or rotating, or while the static
        // Room.isSwap is set. With an empty pool, the lock is released at once.
        if (onEvent)
        {
            RoomManager rm = RoomManager.GetInstance;

            bool ableMove = true;
            foreach (Room each in rm._pool.Values)
            {
                if (each.isMove || each.isRotate || Room.isSwap)
                {
                    ableMove = false;
                    break;
                }
            }
            if (ableMove)
            {
                // Before the lock is released, the doll body is told to reset its room, and
                // barrier walls are switched off.
                if (dollBody != null)
                {
                    WodenDollBody dollFocusedBody = dollBody.transform.GetComponentInChildren<WodenDollBody>();
                    if(dollFocusedBody != null)
                        dollFocusedBody.resetRoom = true;
                }
                onEvent = false;
                rm.SetRoomsBarreirWall(false);
            }
        }
    }
    /// <summary>
    /// 캐릭터 플레이 관련된 입력을 처리.
    /// </summary>
    protected void HandleInput_Touch()
    {
        // Only one touch at a time is handled. Two or more touches, or an active event lock, leave
        // the frame without any effect.
        if (onEvent)
        {
            return;
        }

        if (Input.touches.Length != 1)
        {
            return;
        }

        // A mask with only the touchObject layer set, so these raycasts can hit only interactive
        // room objects.
        int hitLayer = 1 << LayerMask.NameToLayer("touchObject");
        RaycastHit hit = new RaycastHit();
        Ray ray;
        Touch one = Input.GetTouch(0);

        if (one.phase == TouchPhase.Began)
        {
            // 입력 시작시 말풍선 object를 클릭했다면, 반환
            Ray uiRay = this.uiCamera.ScreenPointToRay(one.position);
            RaycastHit uiHit;

            // A touch that starts on a speech bubble in the UI3 layer is left to the UI. The ray
            // length is the UI camera's far clip distance minus its near clip distance.
            if (Physics.Raycast(uiRay, out uiHit, this.uiCamera.farClipPlane - this.uiCamera.nearClipPlane, 1 << LayerMask.NameToLayer("UI3")) &&
                uiHit.transform.tag.Equals("Bubble"))
            {
                return;
            }

            // Touch down highlights the object under the finger, if there is one. While the finger
            // is held still, the highlight follows it or is cleared.
            ray = Camera.main.ScreenPointToRay(one.position);
            if (Physics.Raycast(ray, out hit, 200, hitLayer))
            {
                RoomObject focusObject = hit.transform.gameObject.GetComponent<RoomObject>();
                mainCharacter.SetHighlightedObject(focusObject);
            }
        }
        else if (one.phase == TouchPhase.Stationary)
        {
            ray = Camera.main.ScreenPointToRay(one.position);
            if (Physics.Raycast(ray, out hit, 200, hitLayer))
            {
                RoomObject focusObject = hit.transform.gameObject.GetComponent<RoomObject>();
                mainCharacter.SetHighlightedObject(focusObject);
            }
            else
            {
                mainCharacter.SetHighlightedObject(null);
            }
        }
        else if (one.phase == TouchPhase.Ended)	// touch end
        {
            // 입력 종료시 말풍선 object를 클릭했다면, 반환
            Ray uiRay = this.uiCamera.ScreenPointToRay(one.position);
            RaycastHit uiHit;

            if (Physics.Raycast(uiRay, out uiHit, this.uiCamera.farClipPlane - this.uiCamera.nearClipPlane, 1 << LayerMask.NameToLayer("UI3")) &&
                uiHit.transform.tag.Equals("Bubble"))
            {
                return;
            }

            // touch하면 hit된 방 좌표를 캐릭터 입력 처리함수를 호출해줌
            ray = Camera.main.ScreenPointToRay(one.position);
            // On release, the first ray can hit any layer. When it hits a room, a second ray
            // restricted to touchObject decides whether an object in that room is passed to
            // TouchRoom as well.
            if (Physics.Raycast(ray, out hit, 200))
            {
				Room focusedRoom = hit.transform.GetComponent<Room>();
				if(focusedRoom != null)	// 방에 클릭되면 발생
				{
					RaycastHit objectHit;
					if(Physics.Raycast(ray, out objectHit, 200, hitLayer))
					{
						// Room 내 물체에 호출;
						mainCharacter.TouchRoom(hit.point, focusedRoom, objectHit.transform.gameObject);
					}
					else
					{
						// Room 에 호출;
						mainCharacter.TouchRoom(hit.point, focusedRoom);
					}
				}
                else if (hit.collider.tag == "Wall")	// 맵 이동 화살표 이외 화살표가 클릭 되면 발생
                {
					mainCharacter.TouchRoom(hit.point, focusedRoom);
                }
                else
                {
                    // A hit that is neither a room nor a wall stops the character and triggers the
                    // arrow, if the hit object is a RoomUIArrow. A miss only stops the character.
                    mainCharacter.StopMove();
					RoomUIArrow arrow = hit.transform.GetComponent<RoomUIArrow>();
					if(arrow != null)
					{
						arrow.RoomArrow();
					}
                }
            }
            else
            {
				mainCharacter.StopMove();
            }
        }

    }

    protected void HandleInput_PC()
    {
        // Exactly one branch runs each frame: a left click, then a right click or the left trigger
        // release, and otherwise hover handling. Keys and the wooden dolls are updated every call.
        if (Input.GetMouseButtonDown(0))
        {
            HandleInput_ClickLeft(Input.mousePosition);
        }
        else if (Input.GetMouseButtonDown(1) || XBoxController.GetInstance.IsKeyUp_LeftTrigger())
        {
            HandleInput_ClickRight(Input.mousePosition);
        }
        else
        {
            HandleInput_MouseMove(Input.mousePosition);
        }

        HandleInput_Keys();

        UpdateWoodenDolls();
    }

    private void HandleInput_Keys()
    {
        // Space or a right-stick release tries the map costume's effect. OnUseCostumeEffect itself
        // rejects the request when no item uses are left.
        if (Input.GetKeyUp(KeyCode.Space) || XBoxController.GetInstance.IsKeyUp_RightStick())
        {
            OnUseCostumeEffect(mapTemplate.Costume);
        }

        // The arrow keys and the four face buttons press the matching move arrow. Their effect
        // depends on the costume, as OnJoysticClickArrow shows.
        if (XBoxController.GetInstance.IsKeyDown_A() || Input.GetKeyDown(KeyCode.DownArrow))
        {
            OnJoysticClickArrow(RoomUIArrow.TYPEARROW.MOVE_DOWN);
        }
        if (XBoxController.GetInstance.IsKeyDown_B() || Input.GetKeyDown(KeyCode.RightArrow))
        {
            OnJoysticClickArrow(RoomUIArrow.TYPEARROW.MOVE_RIGHT);
        }
        if (XBoxController.GetInstance.IsKeyDown_X() || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            OnJoysticClickArrow(RoomUIArrow.TYPEARROW.MOVE_LEFT);
        }
        if (XBoxController.GetInstance.IsKeyDown_Y() || Input.GetKeyDown(KeyCode.UpArrow))
        {
            OnJoysticClickArrow(RoomUIArrow.TYPEARROW.MOVE_UP);
        }

        // The shoulder buttons only send rotate arrows. The scientist branch of
        // OnJoysticClickArrow ignores rotate arrows.
        if (XBoxController.GetInstance.IsKeyUp_LB())
        {
            OnJoysticClickArrow(RoomUIArrow.TYPEARROW.ROTATE_LEFT);
        }
        if (XBoxController.GetInstance.IsKeyUp_RB())
        {
            OnJoysticClickArrow(RoomUIArrow.TYPEARROW.ROTATE_RIGHT);
        }

        // Left Alt held while P is released teleports the character to the exit room's position.
        if (	// Development Test
			Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyUp(KeyCode.P))
		{
			RoomManager rm = RoomManager.GetInstance;
			Room exit = rm.GetExitRoom();
			mainCharacter.Teleport(exit.transform.position);
		}
    }

    private void OnJoysticClickArrow(RoomUIArrow.TYPEARROW eArrowType)
    {
        // For the engineer, the arrow acts on the selected room, not on the room the character is
        // in. It is refused when nothing is selected or the selection is that same room.
        if (mapTemplate.Costume == HeroCostume.ENGINEER)
        {
            Room focusedRoom = m_RoomSelector.GetFocusedRoom();
            if (focusedRoom == null || RoomManager.GetInstance.GetFocusRoom() == focusedRoom)
            {
                Debug.Log("currently in that room, cannot move the Room");
                return;
            }

            RoomUIArrow[] arrows = focusedRoom.GetComponentsInChildren<RoomUIArrow>();
            foreach (RoomUIArrow arrow in arrows)
            {
                // The arrow only fires when the selected room allows that move. The selector is
                // moved in the same direction before the arrow's RoomArrow runs.
                if (arrow.arrowType == eArrowType && focusedRoom.CheckAvailableMove(eArrowType))
                {
                    _EngineerSelectRooom(eArrowType);
                    arrow.RoomArrow();
                }
            }
        }
        else if (mapTemplate.Costume == HeroCostume.SCIENTIST)
        {
            // The scientist arrows move every room at once. A direction is used only if some
            // pooled room can move that way, and rotate types leave arrowObj null, so nothing
            // happens.
            GameObject arrowObj = null;
            switch (eArrowType)
            {
                case RoomUIArrow.TYPEARROW.MOVE_LEFT:
                    if (!_CheckScientistArrowEnable(RoomMoveDirection.LEFT)) return;
                    arrowObj = objScientistArrowLeft;
                    break;
                case RoomUIArrow.TYPEARROW.MOVE_RIGHT:
                    if (!_CheckScientistArrowEnable(RoomMoveDirection.RIGHT)) return;
                    arrowObj = objScientistArrowRight;
                    break;
                case RoomUIArrow.TYPEARROW.MOVE_UP:
                    if (!_CheckScientistArrowEnable(RoomMoveDirection.UP)) return;
                    arrowObj = objScientistArrowUp;
                    break;
                case RoomUIArrow.TYPEARROW.MOVE_DOWN:
                    if (!_CheckScientistArrowEnable(RoomMoveDirection.DOWN)) return;
                    arrowObj = objScientistArrowDown;
                    break;
            }

            if (arrowObj != null)
            {
                RoomUIArrow arrow = arrowObj.GetComponent<RoomUIArrow>();
                arrow.RoomArrow();
            }
        }
        else
        {
            // For the other costumes, every arrow of that type under the focused room is
            // triggered, including rotate arrows.
            Room focusedRoom = RoomManager.GetInstance.GetFocusRoom();
            if (focusedRoom == null) return;

            RoomUIArrow[] arrows = focusedRoom.GetComponentsInChildren<RoomUIArrow>();
            foreach (RoomUIArrow arrow in arrows)
            {
                if (arrow.arrowType == eArrowType)
                    arrow.RoomArrow();
            }
        }
    }

    private void HandleInput_ClickLeft(Vector3 clickPosition)
    {
        // Does nothing while a room event is active.
        if (onEvent) return;

        Ray ray = Camera.main.ScreenPointToRay(clickPosition);
        RaycastHit hit = new RaycastHit();
        int hitLayer = 1 << LayerMask.NameToLayer("touchObject");

        // While a costume effect is waiting, this click is used only to pick its target and the
        // method always returns after this block. A miss leaves the effect waiting.
        if (bIsActiveCostumeEffect)     // COSTUME Equip로 인해 대기 중인 상태임.....
        {
            if (mapTemplate.Costume == HeroCostume.HIGHSCHOOLGIRL)
            {
                if (Physics.Raycast(ray, out hit, 200, hitLayer)) // 라인 캐스팅으로 정육면체 개체 클릭하고..
                {
                    Phone targetPhone = hit.transform.GetComponent<Phone>();
                    if (targetPhone != null && mainCharacter != null)
                    {
                        // The phone is used only when both a Phone and the character exist and the
                        // character accepts the target. On success the item is spent.
                        if (mainCharacter.OnUseCostumeEffectCellPhone(targetPhone))
                        {
                            bIsActiveCostumeEffect = false;
                            OnUseSuccessCostumeItem();

                            // This stops the phone ring loop that OnUseCostumeEffect started on
                            // the character, along with any other coroutine the character is
                            // running.
                            mainCharacter.StopAllCoroutines();

                            // IAP, empty''
                            ItemUsePanel itemPanel = GameObject.Find("ItemUsePanel").GetComponent<ItemUsePanel>();
                            // OnUseSuccessCostumeItem has just set IsEnableUse back to true
                            // through UpdateItemUsePanel, so the panel is turned off again here
                            // after a phone use.
                            if (itemPanel != null)
                            {
                                itemPanel.IsEnableUse = false;
                            }
                        }
                    }
                }
            }
            else if (mapTemplate.Costume == HeroCostume.SCIENTIST)
            {
                // The scientist's waiting effect is used up by clicking any RoomUIArrow, on any
                // layer.
                if (Physics.Raycast(ray, out hit, 200))
                {
                    RoomUIArrow arrow = hit.transform.GetComponent<RoomUIArrow>();
                    if (arrow != null)
                    {
                        arrow.RoomArrow();
                        bIsActiveCostumeEffect = false;
                    }
                }
            }

            return;
        }

		// 마우스 위치에 배치된 Ray의 끝인 UI카메라에서 객체가 찍힌다면, 반환
        Ray uiRay = this.uiCamera.ScreenPointToRay(clickPosition);
        RaycastHit uiHit;

        // A click that lands on a speech bubble in the UI3 layer is left to the UI and does not
        // move the character.
        if (Physics.Raycast(uiRay, out uiHit, this.uiCamera.farClipPlane - this.uiCamera.nearClipPlane, 1 << LayerMask.NameToLayer("UI3")) &&
            uiHit.transform.tag.Equals("Bubble"))
        {
            return;
        }

        // Camera
        if (Physics.Raycast(ray, out hit, 200) && mainCharacter != null)
        {
	        Room focusedRoom = hit.transform.GetComponent<Room>();
	        if (focusedRoom != null)
	        {
	            // Bomb and cell phone pickups count as a click on the room floor, so the character
	            // walks there and is not given the item as a target.
	            if (Physics.Raycast(ray, out hit, 200, hitLayer))
	            {
                    if (hit.collider.tag == "MapItem_Bomb" || hit.collider.tag == "MapItem_CellPhone")
                    {
                        mainCharacter.TouchRoom(hit.point, focusedRoom);
                    }
                    else
                    {
                    	mainCharacter.TouchRoom(hit.point, focusedRoom, hit.transform.gameObject);
                    }
					bIsActiveCostumeEffect = false;
	            }
	            else
	            {
	                mainCharacter.TouchRoom(hit.point, focusedRoom);
	            }
	        }
	        else if (hit.collider.tag == "Wall") // 벽을 클릭하면 아무것도 하지 않음
	        {
	        }
            else if (hit.collider.tag == "MapItem_Bomb")    // bomb를 클릭 했다면(캐릭터 이동 방의 경우)
            {
                // When the clicked collider is a map item rather than a room, the item reports the
                // room it sits in, and that room is passed to TouchRoom.
                MapItem_Bomb getBomb = hit.transform.GetComponent<MapItem_Bomb>();
			    mainCharacter.TouchRoom(hit.point, getBomb.GetRoom());
            }
            else if (hit.collider.tag == "MapItem_CellPhone")   // 전화기를 클릭 했다면(캐릭터 이동 방의 경우)
            {
                MapItem_CellPhone getPhone = hit.transform.GetComponent<MapItem_CellPhone>();
			    mainCharacter.TouchRoom(hit.point, getPhone.GetRoom());
            }
	        else
	        {
	            // Any other hit stops the character, and it presses the hit object if it is a
	            // RoomUIArrow. A click with no hit also stops the character.
	            mainCharacter.StopMove();
				RoomUIArrow arrow = hit.transform.GetComponent<RoomUIArrow>();
				if(arrow != null)
				{
					arrow.RoomArrow();
				}
	        }
        }
        else
        {
			mainCharacter.StopMove();
        }
        	
    }
	/// <summary>
	/// COSTUME별 스킬 사용가능표시 및 COSTUME Effect를 사용.
	/// </summary>
    public void OnUseCostumeEffect(HeroCostume costume)
    {
        // Rejected when no uses are left, so the count never starts an effect at zero.
        if (m_nItemUseEnableCount <= 0) return;

        switch (costume)
        {
            case HeroCostume.HIGHSCHOOLGIRL:    // 색이 있는 휴대폰
                // With a controller, only the phone at phoneSelectIndex is highlighted, and the
                // D-pad then cycles the selection. Without one, all phones are highlighted with
                // the finger marker.
                if (XBoxController.GetInstance.IsEnableController())
                {
                    Phone[] phones = Object.FindObjectsOfType<Phone>();
                    focusedPhone = phones[phoneSelectIndex];
                    ShowHighLightPhone(focusedPhone, true, true);
                }
                else
                {
                    ShowHighLightAllPhones(true, true);
                }

                // The phone effect waits for a target. Focus-room arrows are hidden and the lamp
                // hint is shown until a phone is chosen or a right click cancels.
                bIsActiveCostumeEffect = true;
                GameContext.GetInstance.Audio.PlaySound("snd_Phone_pick");

                ShowFocusRoomArrows(false);
                ShowLampText();
				// Started by name on the character. Both a successful use and a right click stop
				// it through StopAllCoroutines.
				mainCharacter.StartCoroutine("PlayPhoneRingLoop");
                break;

            case HeroCostume.MILITARYGIRL:      // 폭탄
                // The bomb is used at once. It needs a character and no IAP item in use, and it is
                // spent only if UseInappItemBomb returns true.
                if (mainCharacter != null && 
                    GameContext.GetInstance.usedIapItem == IAPItem.NoItem &&
                    mainCharacter.UseInappItemBomb())
                {
                    OnUseSuccessCostumeItem();
                }
                break;
        }
    }
    
	/// <summary>
	/// When a room settles into place, the same restoring work runs as at the end of a move.
	/// </summary>
	public void OnRoomFit()
	{
        OnRoomMoveEnd();
	}
    
	/// <summary>
	/// Costume arrows are hidden and the focused room cannot rotate while rooms move. OnRoomMoveEnd
	/// shows the arrows again and lets the room recheck rotation.
	/// </summary>
	public void OnRoomMoveStart()
	{
		switch (GetMapCostume())
		{
			case HeroCostume.ENGINEER:  ShowEngineerArrow(false);
				break;
			case HeroCostume.SCIENTIST: ShowScientistArrow(false);
				break;
		}
        RoomManager rm = RoomManager.GetInstance;
        Room focusRoom = rm.GetFocusRoom();
        if (focusRoom != null)
        {
            focusRoom.isPossibleRotation = false;
        }
	}

	public void OnRoomMoveEnd()
	{
		switch (GetMapCostume())
		{
			case HeroCostume.ENGINEER:  ShowEngineerArrow(true);
				break;
			case HeroCostume.SCIENTIST: ShowScientistArrow(true);
				break;
		}
        RoomManager rm = RoomManager.GetInstance;
        Room focusRoom = rm.GetFocusRoom();
        if (focusRoom != null)
        {
            focusRoom.OnCheckIsEnableRotate();
        }
	}


    /// <summary>
    /// Shows or hides only the arrows of the room RoomManager reports as focused. It does nothing
    /// when there is none.
    /// </summary>
    private void ShowFocusRoomArrows(bool bIsShow)
    {
        RoomManager rm = RoomManager.GetInstance;
        Room focusRoom = rm.GetFocusRoom();
        if (focusRoom != null)
        {
            focusRoom.SetEnableArrows(bIsShow);
        }
    }

    /// <summary>
    /// Builds a one-off dialog for the actor Lamp, using text entry 17 of the in-game list. The
    /// bubble is marked as an item-use event before the dialog is shown for 3 seconds.
    /// </summary>
    private void ShowLampText()
    {
        Room2Action r2a = new Room2Action();
        r2a.actor = "Lamp";
        r2a.scriptContent = GameContext.GetInstance.UIText.GetText(UITextData.LIST.INGAME, 17);
        objTalkBubble = GameObject.Find("talk_bubble");
        if (objTalkBubble != null)
        {
            Talk_Bubble bubble = GameObject.Find("talk_bubble").GetComponent<Talk_Bubble>();
            if (bubble != null)
            {
                bubble.itemUseEvent = true;
            }
        }
        r2a.ShowDialog("Lamp", 0, 3.0f);
    }

    /// <summary>
    /// Does nothing when no talk bubble exists in the scene.
    /// </summary>
    public void SetTalkBubbleActive(bool _value)//켜져 있다면 끈다
    {
        objTalkBubble = GameObject.Find("talk_bubble");
        if (objTalkBubble != null)
        {
            objTalkBubble.GetComponent<Talk_Bubble>().SetBubbleActive(_value);
        }
    }

    /// <summary>
    /// Clones the scene template named Arrow_ plus the given direction, then tints it. It returns
    /// null when the template is missing, and the callers check for that.
    /// </summary>
    private GameObject InstantiateRoomArrow(string strObjectName, Color cColor, Vector3 vPosision)
    {
        string objName = "Arrow_";
        GameObject objArrow = InstantiateGameObject(objName + strObjectName, vPosision);
        if (objArrow != null)
        {
            ChangeArrowColor(objArrow, cColor);
        }
        return objArrow;
    }
    /// <summary>
    /// The clone keeps the template's rotation and takes the given position.
    /// </summary>
    private GameObject InstantiateGameObject(string strObjectName, Vector3 vPosision)
    {
        GameObject objArrow = GameObject.Find(strObjectName);
        if (objArrow == null)
        {
            return null;
        }
        return Object.Instantiate(objArrow, vPosision, objArrow.transform.rotation) as GameObject;
    }

    private void ChangeArrowColor(GameObject objArrow, Color cColor)
    {
        if (objArrow == null)
        {
            return;
        }
        Renderer[] renderers = objArrow.GetComponentsInChildren<Renderer>();
        foreach (Renderer eachChild in renderers)
        {
            // Renderer.material gives each renderer its own material instance, so the template and
            // other clones keep their colour.
            eachChild.material.color = cColor;
        }
    }

    /// <summary>
    /// Engineer maps only. Every pooled room gets four arrows, which start hidden.
    /// </summary>
    public void CreateEngineerArrow()
    {
        if (mapTemplate.Costume != HeroCostume.ENGINEER) return;

        RoomManager rm = RoomManager.GetInstance;
        foreach (Room room in rm._pool.Values)
        {
            CreateEngineerArrow(room);
            room.ShowEngineerArrow(false);
        }
    }

    /// <summary>
    /// Four arrows are placed 10 units left, right, above and below the room centre, and 5 units
    /// lower in z. They are parented to the room so they move with it.
    /// </summary>
    public void CreateEngineerArrow( Room room )
	{
        if (room == null) return; 

        float fRoomSense = 10.0f;
        Vector3 vPos = room.transform.position;
        float z = vPos.z - 5;
        GameObject objLeft = InstantiateRoomArrow("Left", new Color(1.0f, 0.8f, 0.0f), new Vector3(vPos.x - fRoomSense, vPos.y, z));
        if (objLeft != null)
        {
            objLeft.transform.parent = room.transform;
            objLeft.SetActive(true);
        }
        GameObject objRight = InstantiateRoomArrow("Right", new Color(1.0f, 0.8f, 0.0f), new Vector3(vPos.x + fRoomSense, vPos.y, z));
        if (objRight != null)
        {
            objRight.transform.parent = room.transform;
            objRight.SetActive(true);
        }
        GameObject objUp = InstantiateRoomArrow("Up", new Color(1.0f, 0.8f, 0.0f), new Vector3(vPos.x, vPos.y + fRoomSense, z));
        if (objUp != null)
        {
            objUp.transform.parent = room.transform;
            objUp.SetActive(true);
        }
        GameObject objDown = InstantiateRoomArrow("Down", new Color(1.0f, 0.8f, 0.0f), new Vector3(vPos.x, vPos.y - fRoomSense, z));
        if (objDown != null)
        {
            objDown.transform.parent = room.transform;
            objDown.SetActive(true);
        }
    }

    /// <summary>
    /// Engineer maps only. The show or hide is passed to every pooled room.
    /// </summary>
    public void ShowEngineerArrow( bool bIsShow )
	{
        if (mapTemplate.Costume != HeroCostume.ENGINEER) return;

        RoomManager rm = RoomManager.GetInstance;
		foreach (Room room in rm._pool.Values)
        {
            room.ShowEngineerArrow(bIsShow);
        }
	}

	/// <summary>
	/// Runs for any costume and removes only arrows that report IsCostumeArrow.
	/// </summary>
	public void RemoveEngineerArrow()
	{
        RoomManager rm = RoomManager.GetInstance;
        foreach (Room each in rm._pool.Values)
        {
			RoomUIArrow[] arrows = each.GetComponentsInChildren<RoomUIArrow>();
            foreach (RoomUIArrow arrow in arrows)
            {
				if (arrow.IsCostumeArrow())
				{
                	// Detached first because Destroy is deferred. The arrow leaves the room's
                	// hierarchy at once.
                	arrow.transform.parent = null;
                	Object.Destroy(arrow.gameObject);
				}
            }
        }
	}

    /// <summary>
    /// Scientist maps only. The character's ScientistGear follows the show flag, and each arrow is
    /// shown only when requested and when some room can move that way.
    /// </summary>
    public void ShowScientistArrow( bool bIsShow )
	{
        if (GetMapCostume() != HeroCostume.SCIENTIST) return;


        Character character = GameContext.GetInstance.stage.mainCharacter;
        if (character != null)
        {
            character.ScientistGear = bIsShow;
        }

        // The arrows sit 9 units per column and row from the centre, with tighter spacing for some
        // sizes. Width 4 and Height 3 give 36 and 27. Width 5 gives 40, Width 6 gives 45, and
        // Height 4 gives 32.
        float fPosXOffset = Width * 9;
	    float fPosYOffset = Height * 9;
        switch (Width)
        {
            case 5:
                fPosXOffset = Width * 8;
                break;
            case 6:
                fPosXOffset = Width * 7.5f;
                break;
        }

        switch (Height)
        {
           case 4:     fPosYOffset = Height * 8;           break;
        }


        Color cColor = new Color(0.2f, 0.2f, 0.2f);
        // Created on first use at z -20 in world space, without a parent, and reused on later
        // calls until RemoveScientistArrow clears them.
        if (objScientistArrowLeft == null)
        {
            objScientistArrowLeft = InstantiateRoomArrow("Left", cColor, new Vector3(-fPosXOffset, 0, -20));
        }
        objScientistArrowLeft.SetActive(bIsShow && _CheckScientistArrowEnable(RoomMoveDirection.LEFT));

        if (objScientistArrowRight == null)
        {
            objScientistArrowRight = InstantiateRoomArrow("Right", cColor, new Vector3(fPosXOffset, 0, -20));
        }
        objScientistArrowRight.SetActive(bIsShow && _CheckScientistArrowEnable(RoomMoveDirection.RIGHT));

        if (objScientistArrowUp == null)
        {
            objScientistArrowUp = InstantiateRoomArrow("Up", cColor, new Vector3(0, fPosYOffset, -20));
        }
        objScientistArrowUp.SetActive(bIsShow && _CheckScientistArrowEnable(RoomMoveDirection.UP));
        
        if (objScientistArrowDown == null)
        {
            objScientistArrowDown = InstantiateRoomArrow("Down", cColor, new Vector3(0, -fPosYOffset, -20));
        }
        objScientistArrowDown.SetActive(bIsShow && _CheckScientistArrowEnable(RoomMoveDirection.DOWN));
	}

    /// <summary>
    /// Returns true as soon as any pooled room can move in that direction, and false for an empty
    /// pool.
    /// </summary>
    private bool _CheckScientistArrowEnable(RoomMoveDirection eMoveDir)
    {
        RoomManager rm = RoomManager.GetInstance;
        foreach (Room each in rm._pool.Values)
        {
            if (each.CheckAvailableMove(eMoveDir)) return true;
        }
        return false;
    }

	/// <summary>
	/// Each arrow is destroyed and its field cleared, so ShowScientistArrow makes it again later.
	/// </summary>
	public void RemoveScientistArrow()
	{
		if ( objScientistArrowLeft != null )
		{
            Object.Destroy(objScientistArrowLeft);
            objScientistArrowLeft = null;
		}
		if ( objScientistArrowRight != null )
		{
            Object.Destroy(objScientistArrowRight);
            objScientistArrowRight = null;
		}
		if ( objScientistArrowUp != null )
		{
            Object.Destroy(objScientistArrowUp);
            objScientistArrowUp = null;
		}
		if ( objScientistArrowDown != null )
		{
            Object.Destroy(objScientistArrowDown);
            objScientistArrowDown = null;
		}

	}

	/// <summary>
	/// Sends the show flag to whichever arrow set the map costume uses. Other costumes do nothing.
	/// </summary>
	public void ShowCostumeArrows(bool bIsShow)
	{
		switch(mapTemplate.Costume)
		{
                case HeroCostume.ENGINEER:          ShowEngineerArrow(bIsShow);
                    break;

                case HeroCostume.SCIENTIST:         ShowScientistArrow(bIsShow);
                    break;
		}

	}

    /// <summary>
    /// Scientist arrows are hidden before the character starts the move. Nothing happens when no
    /// character exists.
    /// </summary>
    public void MoveAllRoom(RoomMoveDirection roomMoveDir)
    {
        // scientist에서 사용됨.
        if (mainCharacter != null)
        {
            ShowScientistArrow(false);
            mainCharacter.MoveAllRoom(roomMoveDir);
        }
    }

    /// <summary>
    /// Cancels whatever the player was doing. It stops movement and the character's coroutines,
    /// clears phone highlights and the waiting effect, forces the item balloon off and restores the
    /// focused room's arrows. No item use is spent.
    /// </summary>
    private void HandleInput_ClickRight(Vector3 clickPosition)
    {
        // mouse right
		mainCharacter.StopMove();
		mainCharacter.StopAllCoroutines();
        ShowHighLightAllPhones(false);
        HideUseItemBalloon(true);
        ShowFocusRoomArrows(true);
        bIsShowUseItemBalloon = false;
        bIsActiveCostumeEffect = false;
    }

	/// <summary>
	/// Ignored while paused. Passing null while an object has focus hides that object's guide and
	/// clears the focus. A single object may carry several of the component types checked below,
	/// and each gets its own highlight.
	/// </summary>
	public void ToggleRoomObjectGuide(GameObject objRoomObject, bool bIsShow)
	{
        if (gc.IsPause) { return; }

        if( objRoomObject == null && m_objFocusedRoomObject != null )
		{
			ToggleRoomObjectGuide(m_objFocusedRoomObject, false);
			m_objFocusedRoomObject = null;
			return;
		}

	    Phone focusedPhone = objRoomObject.GetComponent<Phone>();
	    if (focusedPhone != null)
	    {
	        ShowHighLightPhone(focusedPhone, bIsShow);
	    }
	    Closet focusedCloset = objRoomObject.GetComponent<Closet>();
	    if (focusedCloset != null)
	    {
	        ShowHighLightCloset(focusedCloset, bIsShow);
	    }
	    Bomb focusedBomb = objRoomObject.GetComponent<Bomb>();
	    if (focusedBomb != null)
	    {
	        ShowHighLightBomb(focusedBomb, bIsShow);
	    }
	    Magnetic focusedMagnetic = objRoomObject.GetComponent<Magnetic>();
	    if (focusedMagnetic != null)
	    {
	        ShowHighLightMagnetic(focusedMagnetic, bIsShow);
	    }
	    VentilatorSwitch focusedSwitch = objRoomObject.GetComponent<VentilatorSwitch>();
	    if (focusedSwitch != null)
	    {
	        ShowHighLightVentilatorSwitch(focusedSwitch, bIsShow);
	    }


		// Focus is recorded only when showing. Hiding an object leaves m_objFocusedRoomObject in
		// place.
		if (bIsShow)
		{
			m_objFocusedRoomObject = objRoomObject;
		}

	}
    /// <summary>
    /// Skipped while a costume effect waits for its target. The hover ray reuses the UI camera's
    /// clip range as its length, although it comes from the main camera.
    /// </summary>
    private void HandleInput_MouseMove(Vector3 vMousePosition)
    {
        if (bIsActiveCostumeEffect)
        {
            return;
        }

        Ray ray = Camera.main.ScreenPointToRay(vMousePosition);
        RaycastHit hit;
        // Hovering a touchObject shows its guide, except while art assets are being recorded.
        // Moving off every such object clears phone, closet, bomb, magnet, mirror and ventilator
        // switch highlights.
        if (Physics.Raycast(ray, out hit, uiCamera.farClipPlane - uiCamera.nearClipPlane, 1 << LayerMask.NameToLayer("touchObject")))
        {
			// Highlight;
			GameObject hitObject = hit.transform.gameObject;
			if (hitObject != null && !GameContextWorker.isRecordingArtAsset)	// 예외..를 막기 위함.
			{
				ToggleRoomObjectGuide(hitObject, true);
			}
        }
		else
        {
            //전화기, 옷장
            ShowHighLightAllPhones(false);
            ShowHighLightAllClosets(false);
            ShowHighLightAllBomb(false);
            ShowHighLightAllMagnetic(false);
            ShowHighLightAllMirror(false);
            ShowHighLightAllVentilatorSwitch(false);
        }

        ray = Camera.main.ScreenPointToRay(vMousePosition);
        switch (mapTemplate.Costume)
        {
            case HeroCostume.HIGHSCHOOLGIRL:
            case HeroCostume.MILITARYGIRL:
                RaycastHit imageHit;
                // For the phone and bomb costumes, the item image button lights up only when the
                // Default-layer ray hits an object named ImageButton. Otherwise it goes back to
                // green, or gray when no uses remain.
                if (Physics.Raycast(ray, out imageHit, 200, (1 << LayerMask.NameToLayer("Default"))))
                {
                    // 그리고 그 오브젝트의 이름이 ImageButton인지 검사
                    if (imageHit.collider.gameObject.name == "ImageButton")
                    {
                        ShowHighLightImageButton(imageHit.collider.gameObject, mapTemplate.Costume);
                    }
                    else
                    {
                        // 그렇지 않으면 OFF
                        HideHighLightImageButton(imageHit.collider.gameObject, mapTemplate.Costume);
                    }
                }
                else
                {
                    GameObject imageButton = GameObject.Find("ImageButton");
                    HideHighLightImageButton(imageButton, mapTemplate.Costume);
                }
                break;
        }

        // Every RoomUIArrow in the scene refreshes its highlight after each mouse move.
        UpdateRoomArrows();
    }

    private void UpdateRoomArrows()
    {
        RoomUIArrow[] arrows = Object.FindObjectsOfType<RoomUIArrow>();
        foreach (RoomUIArrow arrow in arrows)
        {
            arrow.UpdateHighlight();
        }
    }

    public bool IsActiveCostumeEffect
    {
        get { return bIsActiveCostumeEffect; }
    }

    /// <summary>
    /// Costumes without an item leave the balloon alone. For the others, the balloon is skipped
    /// while an effect waits, or when the focused room holds an InappBomb and a character exists.
    /// </summary>
    private void ShowUseItemBalloon(GameObject annObject, HeroCostume costume)
    {
        switch (costume)
        {
            case HeroCostume.DEFAULT:
            case HeroCostume.ENGINEER:
            case HeroCostume.SCIENTIST:
            case HeroCostume.MARINE:
            case HeroCostume.SPECIALAGENT:
                break;
            default:
                if (bIsActiveCostumeEffect) return;
                if (mainCharacter != null)
                {
                    RoomManager rm = RoomManager.GetInstance;
                    Room focusRoom = rm.GetFocusRoom();
                    if (focusRoom.GetComponentInChildren<InappBomb>() != null) return;
                }

                GameObject imageBubble = GameObject.Find("Image_Bubble");
                if (imageBubble != null)
                {
                    // The world position is set first and then overridden by the target's local
                    // position plus (2, 8, -10). The balloon therefore ends up offset from the
                    // target in its own parent space.
                    imageBubble.transform.position = annObject.transform.position;
                    imageBubble.transform.localPosition = annObject.transform.localPosition + new Vector3(2, 8, -10);
                    ResizeImageBubble(imageBubble);
                    SetItemToImageBubble(imageBubble, mapTemplate.Costume);
                    SetItemUseCountToImageBubble(imageBubble, m_nItemUseEnableCount);
                    bIsShowUseItemBalloon = true;
                }
                break;
        }
    }

    /// <summary>
    /// Lays the nine named background pieces on a 3 by 3 grid spaced 5 units apart and scales each
    /// by 0.4. For example, Bg_RightTop goes to (10, 10, 0).
    /// </summary>
    private void ResizeImageBubble(GameObject imageBubble)
    {
        Transform[] childrens = imageBubble.GetComponentsInChildren<Transform>();
        float childWidth = 5;
        float childDepth = 0.4f;
        float childHeight = 0.4f;
        float childBubbleDepth = 0.4f;
        foreach (Transform child in childrens)
        {
            switch (child.name)
            {
                case "Bg_LeftBottom":   child.transform.localPosition = new Vector3(0, 0, 0);
                                        child.transform.localScale = new Vector3(childDepth, childHeight, childBubbleDepth);
                                        break;
                case "Bg_LeftMiddle":   child.transform.localPosition = new Vector3(0, childWidth, 0);
                                        child.transform.localScale = new Vector3(childDepth, childHeight, childBubbleDepth);
                                        break;
                case "Bg_LeftTop":      child.transform.localPosition = new Vector3(0, childWidth * 2, 0);
                                        child.transform.localScale = new Vector3(childDepth, childHeight, childBubbleDepth);
                                        break;
                case "Bg_CenterBottom": child.transform.localPosition = new Vector3(childWidth, 0, 0);
                                        child.transform.localScale = new Vector3(childDepth, childHeight, childBubbleDepth);
                                        break;
                case "Bg_Center":       child.transform.localPosition = new Vector3(childWidth, childWidth, 0);
                                        child.transform.localScale = new Vector3(childDepth, childHeight, childBubbleDepth);
                                        break;
                case "Bg_CenterTop":    child.transform.localPosition = new Vector3(childWidth, childWidth * 2, 0);
                                        child.transform.localScale = new Vector3(childDepth, childHeight, childBubbleDepth);
                                        break;
                case "Bg_RightBottom":  child.transform.localPosition = new Vector3(childWidth * 2, 0, 0);
                                        child.transform.localScale = new Vector3(childDepth, childHeight, childBubbleDepth);
                                        break;
                case "Bg_RightMiddle":  child.transform.localPosition = new Vector3(childWidth * 2, childWidth, 0);
                                        child.transform.localScale = new Vector3(childDepth, childHeight, childBubbleDepth);
                                        break;
                case "Bg_RightTop":     child.transform.localPosition = new Vector3(childWidth * 2, childWidth * 2, 0);
                                        child.transform.localScale = new Vector3(childDepth, childHeight, childBubbleDepth);
                                        break;
            }
        }
    }

    /// <summary>
    /// Reparents the scene's ImageButton into the bubble and sets its sprite to match the costume.
    /// </summary>
    private void SetItemToImageBubble(GameObject imageBubble, HeroCostume costume)
    {
        if (costume == HeroCostume.DEFAULT) return;
        // Only the first placement moves the button. Later calls return here because
        // ShowUseItemBalloon sets the flag after this method runs.
        if (bIsShowUseItemBalloon) return;

        GameObject objImageButton = GameObject.Find("ImageButton");
        if (objImageButton == null) return;
        objImageButton.transform.parent = imageBubble.transform;
        objImageButton.transform.localPosition = new Vector3(7.5f, 8.5f, -1);
        objImageButton.transform.localScale = new Vector3(10, 10, 1);
        UISprite uiSprite = objImageButton.GetComponent<UISprite>();
        if (uiSprite == null) return;

        // Green means at least one use remains, gray means none. Costumes other than phone and
        // bomb keep the sprite unchanged.
        bool bIsEnableUse = true;
        if (m_nItemUseEnableCount <= 0) bIsEnableUse = false;

        switch (costume)
        {
            case HeroCostume.HIGHSCHOOLGIRL:
                uiSprite.spriteName = "item_inGreen_phone";
                if(!bIsEnableUse) uiSprite.spriteName = "item_inGray_phone";
                break;
                case HeroCostume.MILITARYGIRL:
                    uiSprite.spriteName = "item_inGreen_bomb";
                    if (!bIsEnableUse) uiSprite.spriteName = "item_inGray_bomb";
                    break;
            default:
                return;
        }

    }

    /// <summary>
    /// The bubble's first UILabel child shows the remaining use count.
    /// </summary>
    private void SetItemUseCountToImageBubble(GameObject imageBubble, int nRemainItemUseCount)
    {
        if (imageBubble == null) return;
        UILabel uiLabel = imageBubble.GetComponentInChildren<UILabel>();
        if (uiLabel != null)
        {
            uiLabel.text = nRemainItemUseCount.ToString();
        }
    }

    /// <summary>
    /// Without force, the balloon is hidden only while it is not marked as shown.
    /// </summary>
    private void HideUseItemBalloon(bool _force = false)
    {
        if (!bIsShowUseItemBalloon || _force)
        {
            GameObject imageBubble = GameObject.Find("Image_Bubble");
            if (imageBubble != null)
            {
                imageBubble.transform.parent = null;
                // After unparenting, localPosition is a world position, so the bubble is parked at
                // x 100.
                imageBubble.transform.localPosition = new Vector3(100, 0, 0);
            }
        }
    }

    /// <summary>
    /// Yellow marks the hovered item button. It is not shown when no uses remain, and the sprite
    /// keeps its green or gray state.
    /// </summary>
    private void ShowHighLightImageButton(GameObject imageButton, HeroCostume costume)
    {
        if (imageButton == null) return;

        UISprite uiSprite = imageButton.GetComponent<UISprite>();
        if (uiSprite == null)
        {
            return;
        }

        if (m_nItemUseEnableCount <= 0) return;

        switch (costume)
        {
            case HeroCostume.HIGHSCHOOLGIRL:
                uiSprite.spriteName = "item_inYellow_phone";
                break;
            case HeroCostume.MILITARYGIRL:
                uiSprite.spriteName = "item_inYellow_bomb";
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Puts the button back to green, or to gray when the count is 0 or below, for the phone and
    /// bomb costumes.
    /// </summary>
    private void HideHighLightImageButton(GameObject imageButton, HeroCostume costume)
    {
        if (imageButton == null) { return; }

        UISprite uiSprite = imageButton.GetComponent<UISprite>();
        if (uiSprite == null)
        {
            return;
        }

        bool bIsEnableUse = true;
        if (m_nItemUseEnableCount <= 0) bIsEnableUse = false;

        switch (costume)
        {
            case HeroCostume.HIGHSCHOOLGIRL:
                uiSprite.spriteName = "item_inGreen_phone";
                if (!bIsEnableUse) uiSprite.spriteName = "item_inGray_phone";
                break;
            case HeroCostume.MILITARYGIRL:
                uiSprite.spriteName = "item_inGreen_bomb";
                if (!bIsEnableUse) uiSprite.spriteName = "item_inGray_bomb";
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// The call highlights the phone, and its receive phone is highlighted to the same state.
    /// </summary>
    private void ShowHighLightPhone(Phone focusPhone, bool bIsShow, bool bIsShowFinger = false)
    {
        if (focusPhone != null)
        {
            focusPhone.OnShowHighlight(bIsShow, bIsShowFinger);
			// Updated on hide as well as show. After ShowHighLightAllPhones, this holds the last
			// phone visited.
			focusedPhone = focusPhone;
            // 착신 전화기 하이라이팅
            Phone receivePhone = focusPhone.GetReceivePhone();
            if (receivePhone != null) { receivePhone.OnShowHighlight(bIsShow, bIsShowFinger); }
        }

    }

    /// <summary>
    /// Visits every Phone in the scene in the order FindObjectsOfType returns them.
    /// </summary>
    public void ShowHighLightAllPhones(bool bIsShow, bool bIsShowFinger = false)
    {
        Phone[] phones = Object.FindObjectsOfType<Phone>();
        foreach (Phone phone in phones)
        {
			ShowHighLightPhone(phone, bIsShow, bIsShowFinger);
        }
    }

    private void ShowHighLightCloset(Closet focusCloset, bool bIsShow)
    {
        if (focusCloset != null)
        {
            focusCloset.OnShowHighlight(bIsShow);
            
			Closet linkedCloset = focusCloset.GetLinkedCloset();
            if (linkedCloset != null)
            {
                linkedCloset.OnShowHighlight(bIsShow);
            }
        }
    }

    /// <summary>
    /// When showing, the focused closet and the closet linked to it are skipped. When hiding, every
    /// closet is cleared, some of them twice.
    /// </summary>
    private void ShowHighLightAllClosets(bool bIsShow)
    {
		Closet focusedCloset = null;
		if(m_objFocusedRoomObject != null)
		{
			focusedCloset = m_objFocusedRoomObject.GetComponentInChildren<Closet>();
		}

		Closet[] closets = Object.FindObjectsOfType<Closet>();
        foreach (Closet closet in closets)
        {
			if(focusedCloset != null)
			{
				if(closet != focusedCloset && closet != focusedCloset.GetLinkedCloset())
				{
                	ShowHighLightCloset(closet, bIsShow);
				}
			}
			else
			{
            	ShowHighLightCloset(closet, bIsShow);
			}
            
			if(!bIsShow)
			{
            	ShowHighLightCloset(closet, bIsShow);
			}
        }
    }

    private void ShowHighLightBomb(Bomb focusBomb, bool bIsShow)
    {
        if (focusBomb != null)
        {
            focusBomb.OnShowHighlight(bIsShow);
        }
    }

    /// <summary>
    /// When showing, the focused bomb is skipped. When hiding, all bombs are cleared.
    /// </summary>
    private void ShowHighLightAllBomb(bool bIsShow)
    {
        Bomb[] bombs = Object.FindObjectsOfType<Bomb>();
        foreach (Bomb bomb in bombs)
        {
            if (m_objFocusedRoomObject == null || m_objFocusedRoomObject != bomb.gameObject || !bIsShow)
            {
                ShowHighLightBomb(bomb, bIsShow);
            }
        }
    }

    /// <summary>
    /// Shows dust on every Crack wall of the bomb's room, walls 0 to 3. Each in-bounds neighbour
    /// then shows dust on the wall facing that room if it is a Crack. Lookups go through the
    /// stage's rooms grid.
    /// </summary>
    private void ShowHighLightDestroyWall(Bomb focusBomb, bool bIsShow)
    {
        if (focusBomb != null)
        {
            Room bombMovedRoom = focusBomb.GetBombRoom();//이사갈 방
			
			// 이사가는 방 철문 쪽은 무조건 Show
			for (int i = 0; i <= 3; i++)
            {
                if (bombMovedRoom.GetWallType(i) == RoomWallType.Crack)
                {
                    bombMovedRoom.ShowDustEffectOnWall(i);
                }
            }
            int currentX = bombMovedRoom.positionX;//원래방의 x좌표
            int currentY = bombMovedRoom.positionY;//원래방의 y좌표
            
            GameContext gc = GameContext.GetInstance;
            RoomManager rm = RoomManager.GetInstance;

            // Up means y plus one. A room in the top row, y equal to Height minus 1, has no up
            // neighbour and is skipped.
            if (currentY + 1 < Height)
            {
                // Up Room
                Room upRoom = rm[gc.stage.rooms[currentX, currentY + 1]];
                if (upRoom != null && upRoom.GetWallType(RoomConstants.DOWN) == RoomWallType.Crack)
                {
                    upRoom.ShowDustEffectOnWall(RoomConstants.DOWN);
                }
            }
            if (currentY - 1 >= 0)
            {
                // Down Room
                Room downRoom = rm[gc.stage.rooms[currentX, currentY - 1]];
                if (downRoom != null && downRoom.GetWallType(RoomConstants.UP) == RoomWallType.Crack)
                {
                    downRoom.ShowDustEffectOnWall(RoomConstants.UP);
                }
            }
            if (currentX - 1 >= 0)
            {
                // Left Room
                Room leftRoom = rm[gc.stage.rooms[currentX - 1, currentY]];
                if (leftRoom != null && leftRoom.GetWallType(RoomConstants.RIGHT) == RoomWallType.Crack)
                {
                    leftRoom.ShowDustEffectOnWall(RoomConstants.RIGHT);
                }
            }
            if (currentX + 1 < Width)
            {
                // Right Room
                Room rightRoom = rm[gc.stage.rooms[currentX + 1, currentY]];
                if (rightRoom != null && rightRoom.GetWallType(RoomConstants.LEFT) == RoomWallType.Crack)
                {
                    rightRoom.ShowDustEffectOnWall(RoomConstants.LEFT);
                }
            }
        }
    }

    private void ShowHighLightMagnetic(Magnetic focusMagnetic, bool bIsShow)
    {
        if (focusMagnetic != null)
        {
            focusMagnetic.OnShowHighlight(bIsShow);
        }
    }

    /// <summary>
    /// When showing, the focused magnet is skipped. When hiding, all magnets are cleared.
    /// </summary>
    private void ShowHighLightAllMagnetic(bool bIsShow)
    {
        Magnetic[] magnetics = Object.FindObjectsOfType<Magnetic>();
        foreach (Magnetic magnetic in magnetics)
        {
            if (m_objFocusedRoomObject == null || m_objFocusedRoomObject != magnetic.gameObject)
            {
                ShowHighLightMagnetic(magnetic, bIsShow);
            }
            if (!bIsShow)
            {
                ShowHighLightMagnetic(magnetic, bIsShow);
            }
        }
    }

    /// <summary>
    /// Shows both the push and the pull arrows around the room that holds the magnet.
    /// </summary>
    private void ShowHighLightMagneticForce(Magnetic focusMagnetic, bool bIsShow)
    {
        Room magneticRoom = focusMagnetic.GetMagneticRoom();

        int roomPosX = magneticRoom.positionX;
        int roomPosY = magneticRoom.positionY;

        ShowHighLightMagneticForcePush(roomPosX, roomPosY, bIsShow);
        ShowHighLightMagneticForcePull(roomPosX, roomPosY, bIsShow);
    }

    /// <summary>
    /// Push: for each direction with two in-bounds cells, a room next to the magnet gets an arrow
    /// pointing away when the cell beyond it is empty. With Height 3, a magnet at y 0 checks y 1
    /// and y 2. The four flags follow the order up, down, left, right.
    /// </summary>
    private void ShowHighLightMagneticForcePush(int roomPosX, int roomPosY, bool bIsShow)
    {
        GameContext gc = GameContext.GetInstance;
        RoomManager rm = RoomManager.GetInstance;

        int gameWidth = gc.stage.Width;
        int gameHeight = gc.stage.Height;

        // up
        if (roomPosY + 2 < gameHeight)
        {
            Room magneticTarget = rm[gc.stage.rooms[roomPosX, roomPosY + 1]];
            if (magneticTarget != null)
            {
                Room beyondRoom = rm[gc.stage.rooms[roomPosX, roomPosY + 2]];
                if (beyondRoom == null)
                {
                    magneticTarget.SetShowRoomMoveArrow(bIsShow, true, false, false, false);
                }
            }
        }
        // down
        if (roomPosY - 2 >= 0)
        {
            Room magneticTarget = rm[gc.stage.rooms[roomPosX, roomPosY - 1]];
            if (magneticTarget != null)
            {
                Room beyondRoom = rm[gc.stage.rooms[roomPosX, roomPosY - 2]];
                if (beyondRoom == null)
                {
                    magneticTarget.SetShowRoomMoveArrow(bIsShow, false, true, false, false);
                }
            }
        }
        // left
        if (roomPosX - 2 >= 0)
        {
            Room magneticTarget = rm[gc.stage.rooms[roomPosX - 1, roomPosY]];
            if (magneticTarget != null)
            {
                Room beyondRoom = rm[gc.stage.rooms[roomPosX - 2, roomPosY]];
                if (beyondRoom == null)
                {
                    magneticTarget.SetShowRoomMoveArrow(bIsShow, false, false, true, false);
                }
            }
        }
        // right
        if (roomPosX + 2 < gameWidth)
        {
            Room magneticTarget = rm[gc.stage.rooms[roomPosX + 1, roomPosY]];
            if (magneticTarget != null)
            {
                Room beyondRoom = rm[gc.stage.rooms[roomPosX + 2, roomPosY]];
                if (beyondRoom == null)
                {
                    magneticTarget.SetShowRoomMoveArrow(bIsShow, false, false, false, true);
                }
            }
        }
    }

    /// <summary>
    /// Pull: a room two cells away gets an arrow pointing toward the magnet when the cell between
    /// is empty. For example, a room at y + 2 gets a down arrow.
    /// </summary>
    private void ShowHighLightMagneticForcePull(int roomPosX, int roomPosY, bool bIsShow)
    {
        GameContext gc = GameContext.GetInstance;
        RoomManager rm = RoomManager.GetInstance;

        int gameWidth = gc.stage.Width;
        int gameHeight = gc.stage.Height;

        // up
        if (roomPosY + 2 < gameHeight)
        {
            Room magneticTarget = rm[gc.stage.rooms[roomPosX, roomPosY + 2]];
            if (magneticTarget != null)
            {
                Room betweenRoom = rm[gc.stage.rooms[roomPosX, roomPosY + 1]];
                if (betweenRoom == null)
                {
                    magneticTarget.SetShowRoomMoveArrow(bIsShow, false, true, false, false);
                }
            }
        }
        // down
        if (roomPosY - 2 >= 0)
        {
            Room magneticTarget = rm[gc.stage.rooms[roomPosX, roomPosY - 2]];
            if (magneticTarget != null)
            {
                Room betweenRoom = rm[gc.stage.rooms[roomPosX, roomPosY - 1]];
                if (betweenRoom == null)
                {
                    magneticTarget.SetShowRoomMoveArrow(bIsShow, true, false, false, false);
                }
            }
        }
        // left
        if (roomPosX - 2 >= 0)
        {
            Room magneticTarget = rm[gc.stage.rooms[roomPosX - 2, roomPosY]];
            if (magneticTarget != null)
            {
                Room betweenRoom = rm[gc.stage.rooms[roomPosX - 1, roomPosY]];
                if (betweenRoom == null)
                {
                    magneticTarget.SetShowRoomMoveArrow(bIsShow, false, false, false, true);
                }
            }
        }
        // right
        if (roomPosX + 2 < gameWidth)
        {
            Room magneticTarget = rm[gc.stage.rooms[roomPosX + 2, roomPosY]];
            if (magneticTarget != null)
            {
                Room betweenRoom = rm[gc.stage.rooms[roomPosX + 1, roomPosY]];
                if (betweenRoom == null)
                {
                    magneticTarget.SetShowRoomMoveArrow(bIsShow, false, false, true, false);
                }
            }
        }
    }

    /// <summary>
    /// Clears the push and pull arrows around every Magnetic in the scene.
    /// </summary>
    private void ShowHighLightAllMagneticForce(bool bIsShow)
    {
        Magnetic[] magnetics = Object.FindObjectsOfType<Magnetic>();
        foreach (Magnetic magnetic in magnetics)
        {
            ShowHighLightMagneticForce(magnetic, false);
        }
    }

    private void ShowHighLightMirror(Mirror focusMirror, bool bIsShow)
    {
        if (focusMirror != null)
        {
            focusMirror.OnShowHighlight(bIsShow);
        }
    }

    private void ShowHighLightAllMirror(bool bIsShow)
    {
        Mirror[] mirrors = Object.FindObjectsOfType<Mirror>();
        foreach (Mirror mirror in mirrors)
        {
            if (m_objFocusedRoomObject == null || m_objFocusedRoomObject != mirror.gameObject)
            {
                ShowHighLightMirror(mirror, bIsShow);
            }

            if (!bIsShow)
            {
                ShowHighLightMirror(mirror, bIsShow);
            }
        }
    }

    /// <summary>
    /// Stops if the mirror has no room or no linked mirror. Otherwise the same four arrow flags go
    /// to the mirror's room and to the linked mirror's room.
    /// </summary>
    private void ShowHighLightMirrorForce(Mirror focusMirror, bool bIsShow)
    {
        Room mirrorRoom = focusMirror.GetMirrorRoom();
        if (mirrorRoom == null) {return;}

        Mirror linkedMirror = focusMirror.GetLinkedMirror();
        if (linkedMirror == null) { return; }

        Room linkedRoom = linkedMirror.GetMirrorRoom();

        int roomPosX = mirrorRoom.positionX;
        int roomPosY = mirrorRoom.positionY;

        GameContext gc = GameContext.GetInstance;
        RoomManager rm = RoomManager.GetInstance;

        // A direction is shown when it lies inside the grid and either the room's move arrow is
        // already active that way or the neighbouring cell holds no room.
        bool bIsShowUp = false;
        if (roomPosY + 1 < gc.stage.Height)
        {
            bIsShowUp = mirrorRoom.IsMoveArrowActive(RoomConstants.UP);
            if (!bIsShowUp)
            {
                Room nextRoom = rm[gc.stage.rooms[roomPosX, roomPosY + 1]];
                if (nextRoom == null)
                {
                    bIsShowUp = true;
                }
            }
        }

        bool bIsShowDown = false;
        if (roomPosY - 1 >= 0)
        {
            bIsShowDown = mirrorRoom.IsMoveArrowActive(RoomConstants.DOWN);
            if (!bIsShowDown)
            {
                Room nextRoom = rm[gc.stage.rooms[roomPosX, roomPosY - 1]];
                if (nextRoom == null)
                {
                    bIsShowDown = true;
                }
            }
        }

        bool bIsShowLeft = false;
        if (roomPosX - 1 >= 0)
        {
            bIsShowLeft = mirrorRoom.IsMoveArrowActive(RoomConstants.LEFT);
            if (!bIsShowLeft)
            {
                Room nextRoom = rm[gc.stage.rooms[roomPosX - 1, roomPosY]];
                if (nextRoom == null)
                {
                    bIsShowLeft = true;
                }
            }
        }

        bool bIsShowRight = false;
        if (roomPosX + 1 < gc.stage.Width)
        {
            bIsShowRight = mirrorRoom.IsMoveArrowActive(RoomConstants.RIGHT);
            if (!bIsShowRight)
            {
                Room nextRoom = rm[gc.stage.rooms[roomPosX + 1, roomPosY]];
                if (nextRoom == null)
                {
                    bIsShowRight = true;
                }
            }
        }
        
        mirrorRoom.SetShowRoomMoveArrow(bIsShow, bIsShowUp, bIsShowDown, bIsShowLeft, bIsShowRight);
        linkedRoom.SetShowRoomMoveArrow(bIsShow, bIsShowUp, bIsShowDown, bIsShowLeft, bIsShowRight);
    }

    /// <summary>
    /// Clears the mirror arrows for every Mirror in the scene.
    /// </summary>
    private void ShowHighLightAllMirrorForce(bool bIsShow)
    {
        Mirror[] mirrors = Object.FindObjectsOfType<Mirror>();
        foreach (Mirror mirror in mirrors)
        {
            ShowHighLightMirrorForce(mirror, false);
        }
    }

    private void ShowHighLightVentilatorSwitch(VentilatorSwitch focusSwitch, bool bIsShow)
    {
        if (focusSwitch != null)
        {
            focusSwitch.OnShowHighlight(bIsShow);
        }
    }

    /// <summary>
    /// When showing, the focused switch is skipped. When hiding, all switches are cleared.
    /// </summary>
    private void ShowHighLightAllVentilatorSwitch(bool bIsShow)
    {
        VentilatorSwitch[] switches = Object.FindObjectsOfType<VentilatorSwitch>();
        foreach (VentilatorSwitch switcher in switches)
        {
            if (m_objFocusedRoomObject == null || m_objFocusedRoomObject != switcher.gameObject)
            {
                ShowHighLightVentilatorSwitch(switcher, bIsShow);
            }

            if (!bIsShow)
            {
                ShowHighLightVentilatorSwitch(switcher, bIsShow);
            }
        }
    }
    
    private void ShowHighLightCompass(Compass focusCompass, bool bIsShow)
    {
        if (focusCompass != null)
        {
            focusCompass.OnShowHighlight(bIsShow);            
        }
    }
    /// <summary>
    /// Unlike the other lists, this one has no focus skip, and every Compass takes the same state.
    /// </summary>
    private void ShowHighLightAllCompass(bool bIsShow)
    {
        Compass[] compasss = Object.FindObjectsOfType<Compass>();
        foreach (Compass compass in compasss)
        {
            ShowHighLightCompass(compass, bIsShow);
        }
    }

    /// <summary>
    /// Shows or hides the compass's room rotation arrows, not its own highlight.
    /// </summary>
    private void ShowHighLightCompassForce(Compass focusCompass, bool bIsShow)
    {
        if (focusCompass != null)
        {
            focusCompass.ShowRoomRotateArrow(bIsShow);
        }
    }
    
    private void ShowHighLightAllCompassForce(bool bIsShow)
    {
        Compass[] compasss = Object.FindObjectsOfType<Compass>();
        foreach (Compass compass in compasss)
        {
            ShowHighLightCompassForce(compass, bIsShow);
        }
    }

    /// <summary>
    /// Desktop editors, desktop players and any unlisted platform all use the PC handler.
    /// </summary>
    private void SetInputForPlatform()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                HandleInput = HandleInput_PC;
                break;
            // These two platform values leave HandleInput unassigned.
            case RuntimePlatform.PS3:
            case RuntimePlatform.XBOX360:
                break;
            default:
                HandleInput = HandleInput_PC;
                break;
        }
    }

    #region ENGINEER Costume
    /// <summary>
    /// Remaining uses of the costume item. It is raised by pickups, lowered by a successful use and
    /// never allowed below 0.
    /// </summary>
    private int m_nItemUseEnableCount = 0;              // 코스튬에 따른 사용 가능 횟수
    /// <summary>
    /// Index into FindObjectsOfType&lt;Phone&gt;() that controller selection cycles through.
    /// </summary>
    private int phoneSelectIndex = 0;

    public int ItemUseEnableCount 
    { 
        get { return m_nItemUseEnableCount; } 
        set { m_nItemUseEnableCount = value; } 
    }
    
    /// <summary>
    /// A pickup adds one use only when it matches the map costume: bombs for MILITARYGIRL, cell
    /// phones for HIGHSCHOOLGIRL.
    /// </summary>
    public void OnPickUpRoomItem(RoomObject.ObjectType objType)
    {
        switch (objType)
        {
            case RoomObject.ObjectType.MapItem_Bomb:       if (mapTemplate.Costume != HeroCostume.MILITARYGIRL) { return; }
                                                            ++m_nItemUseEnableCount;
                                                            UpdateItemUsePanel();
                                                            break;

            case RoomObject.ObjectType.MapItem_CellPhone:  if (mapTemplate.Costume != HeroCostume.HIGHSCHOOLGIRL) { return; }
                                                            ++m_nItemUseEnableCount;
                                                            UpdateItemUsePanel();
                                                            break;
        }
    }

    /// <summary>
    /// Spends one use and refreshes the panel. The focused room's arrows come back because
    /// OnUseCostumeEffect hid them for the phone costume.
    /// </summary>
    public void OnUseSuccessCostumeItem()
    {
        --m_nItemUseEnableCount;
        // Clamps the count so it never goes below 0. For example, 0 becomes -1 and is then reset
        // to 0.
        if (m_nItemUseEnableCount < 0)
        {
            m_nItemUseEnableCount = 0;
        }
        UpdateItemUsePanel();

        ShowFocusRoomArrows(true);
    }

    /// <summary>
    /// Needs a scene object named ItemUsePanel, because Find is not null-checked. The panel is
    /// marked usable before it redraws.
    /// </summary>
    private void UpdateItemUsePanel()
    {
        ItemUsePanel itemPanel = GameObject.Find("ItemUsePanel").GetComponent<ItemUsePanel>();
        if (itemPanel != null)
        {
            itemPanel.IsEnableUse = true;
            itemPanel.UpdatePanel();
        }
    }

    // Engineer
    public bool IsEngineerFocusedRoom(Room room)
    {
        // Asks the engineer room selector whether this room is its current choice.
        return m_RoomSelector.IsFocusedRoom(room);
    }

    #endregion

    /// <summary>
    /// Does nothing before the game starts or while paused. The engineer's D-pad moves the room
    /// selection, and the schoolgirl's D-pad and right trigger choose and call a phone while the
    /// effect waits.
    /// </summary>
    public void Update_XBoxController()
    {
        if (!(GameContext.GetInstance.isGameStart) || GameContext.GetInstance.IsPause)
        {
            return;
        }

        if (GetMapCostume() == HeroCostume.ENGINEER)
        {
            if (XBoxController.GetInstance.IsKeyUp_DPadLeft())
            {
                _EngineerSelectRooom(RoomUIArrow.TYPEARROW.MOVE_LEFT);
            }
            if (XBoxController.GetInstance.IsKeyUp_DPadRight())
            {
                _EngineerSelectRooom(RoomUIArrow.TYPEARROW.MOVE_RIGHT);
            }
            if (XBoxController.GetInstance.IsKeyUp_DPadUp())
            {
                _EngineerSelectRooom(RoomUIArrow.TYPEARROW.MOVE_UP);
            }
            if (XBoxController.GetInstance.IsKeyUp_DPadDown())
            {
                _EngineerSelectRooom(RoomUIArrow.TYPEARROW.MOVE_DOWN);
            }
        }
        else if (GetMapCostume() == HeroCostume.HIGHSCHOOLGIRL)
        {
            if (XBoxController.GetInstance.IsKeyUp_DPadLeft() && bIsActiveCostumeEffect)
            {
                _SchoolgirlSelectPhone(RoomUIArrow.TYPEARROW.MOVE_LEFT);
            }
            if (XBoxController.GetInstance.IsKeyUp_DPadRight() && bIsActiveCostumeEffect)
            {
                _SchoolgirlSelectPhone(RoomUIArrow.TYPEARROW.MOVE_RIGHT);
            }

            // The && order means the character is asked to use focusedPhone only when the trigger
            // is released and an effect is waiting.
            if (XBoxController.GetInstance.IsKeyUp_RightTrigger() && bIsActiveCostumeEffect && mainCharacter.OnUseCostumeEffectCellPhone(focusedPhone))
            {
                bIsActiveCostumeEffect = false;
                OnUseSuccessCostumeItem();

                mainCharacter.StopAllCoroutines();

                // IAP, empty''
                ItemUsePanel itemPanel = GameObject.Find("ItemUsePanel").GetComponent<ItemUsePanel>();
                if (itemPanel != null)
                {
                    itemPanel.IsEnableUse = false;
                }
            }
        }
    }

    /// <summary>
    /// All phone highlights are cleared first, then the next phone in the direction is highlighted
    /// with the finger and becomes focusedPhone.
    /// </summary>
    private void _SchoolgirlSelectPhone(RoomUIArrow.TYPEARROW eMoveDir)
    {

        Phone[] phones = Object.FindObjectsOfType<Phone>();
        ShowHighLightAllPhones(false);

        switch (eMoveDir)
		{
			case RoomUIArrow.TYPEARROW.MOVE_LEFT:
			    phoneSelectIndex--;
			    if (phoneSelectIndex < 0)
			    {
			        // Wraps left: from index 0, the selection moves to the last phone.
			        phoneSelectIndex = phones.Length - 1;
			    }
				ShowHighLightPhone(phones[phoneSelectIndex], true, true);
			    break;

			case RoomUIArrow.TYPEARROW.MOVE_RIGHT:
			    phoneSelectIndex++;
			    if (phoneSelectIndex >= phones.Length)
			    {
			        // Wraps right: with 3 phones, index 2 moves to 3, and 3 % 3 gives 0.
			        phoneSelectIndex = phoneSelectIndex % phones.Length;
			    }
                ShowHighLightPhone(phones[phoneSelectIndex], true, true);
				break;
		}
    }

    /// <summary>
    /// The highlight is taken off the old selection before the selector moves and is put on the new
    /// one after.
    /// </summary>
    private void _EngineerSelectRooom(RoomUIArrow.TYPEARROW eMoveDir)
    {
        ShowEngineerArrowHighLight(false);

        switch (eMoveDir)
		{
			case RoomUIArrow.TYPEARROW.MOVE_LEFT:	m_RoomSelector.OnMoveLeft();
				break;

			case RoomUIArrow.TYPEARROW.MOVE_RIGHT:	m_RoomSelector.OnMoveRight();
				break;

			case RoomUIArrow.TYPEARROW.MOVE_UP:		m_RoomSelector.OnMoveUp();
				break;

			case RoomUIArrow.TYPEARROW.MOVE_DOWN:	m_RoomSelector.OnMoveDown();
				break;
		}
        ShowEngineerArrowHighLight(true);
    }


    /// <summary>
    /// Does nothing when the selector has no room.
    /// </summary>
    public void ShowEngineerArrowHighLight(bool bIsShow)
    {
        Room focusedRoom = m_RoomSelector.GetFocusedRoom();
        if (focusedRoom != null)
        {
            focusedRoom.ShowEngineerArrowHighLight(bIsShow);
        }
    }

    /// <summary>
    /// Unlike Width and Height, these read mapTemplate directly and need Init to have run first.
    /// </summary>
    public int GetMapWidth()
    {
        return mapTemplate.Width;
    }

    public int GetMapHeight()
    {
        return mapTemplate.Height;
    }

    /// <summary>
    /// Lets a stage be tested directly in a condition, giving false for null or destroyed.
    /// </summary>
    public static implicit operator bool(Stage s)
    {
        return !(s == null);
    }

    /// <summary>
    /// Parameterless signature that HandleInput_PC matches. SetInputForPlatform assigns it.
    /// </summary>
    protected delegate void RoomsPlayInput();
}
