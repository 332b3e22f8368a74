/*
 * Drives one room of a sliding-room puzzle grid. Awake registers the room with RoomManager to get
 * its id, and the room writes that id into GameContext.stage.rooms, where 0 marks an empty cell.
 * It builds four walls and its objects through ObjectFactory, and moves, shakes and spins itself
 * with iTween. A move runs MoveRoomEvent or MoveRoomObject, then CheckAvailableMove, PreMove and
 * MoveRoom; iTween then calls StartMove and EndMove by name, and EndMove runs CheckRoomFit to
 * compare the cell with goalPoint. A rotation runs RotateStep, which triggers StartRotate and
 * EndRotate, while LateUpdate fades the wall materials. Each frame, Update recomputes which arrows
 * show from focus, character state and costume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//
// Room.cs
//
public class Room : MonoBehaviour
{
    #region public fields
    /// <summary>
    /// World units per grid cell. A room at cell (x, y) sits at stage.startPosition + (x * 17, y *
    /// 19), so cell (2, 1) is offset by (34, 19).
    /// </summary>
    public static readonly float ROOMWIDTH = 17.0f;				// 방의 가로 길이  
    public static readonly float ROOMHEIGHT = 19.0f;			// 방의 세로 길이  
    // 게임 힌트
    public GameHint gameHint = new GameHint();

    public RoomControlArrow roomArrow;    
	/// <summary>
	/// SetBarrierWall switches these four barrier objects: each is shown at a grid edge or beside
	/// an empty cell, and hidden beside an occupied cell.
	/// </summary>
	public GameObject leftBarrierlWall;		// 방의 장애물 좌
	public GameObject rightBarrierWall;		// 방의 장애물 우
	public GameObject upBarrierWall;		// 방의 장애물 상
	public GameObject downBarrierWall;		// 방의 장애물 하
    /// <summary>
    /// Both renderers share one texture window, set in SetBgImage. Their "_saturation" float is set
    /// to 0 when the room is in place and to 1 otherwise.
    /// </summary>
    public MeshRenderer backGroundMeshRender;
    public MeshRenderer exitBGMeshRender;

    public int id { get { return _id; } }

    /// <summary>
    /// NORMAL is implicitly 0, so the values run 0 to 3. MoveRoom treats only MAGNET differently,
    /// with its own ease and sound; every other value takes the default move.
    /// </summary>
    public enum MoveType
    {
        NORMAL,         // 정상적으로 발생된 방
        MAGNET = 1,     // 자석
        MIRROR,         // 거울
        REMOTECONTROL   // 리모콘
    };

    public int eventID { get { return eventid; } }
	/// <summary>
	/// Grid column and row, not pixels. SetRoomPosition, InitRoomPosition and MoveRoom keep them in
	/// step with the id written into gc.stage.rooms.
	/// </summary>
	public int positionX;					// 방의 해상도상 X축위치
	public int positionY;					// 방의 해상도상 Y축 위치
	/// <summary>
	/// Set by FocusThisRoom and cleared by OffFocus. It gates whether this room shows arrows and
	/// whether PreMove and Rotate carry or recentre the main character.
	/// </summary>
	public bool onFocus;					// 이 방이 포커스를 받았는가?
	/// <summary>
	/// Raised by MoveRoomEvent and MoveRoom and lowered in EndMove. While it is set,
	/// ShowEngineerArrow keeps the costume arrows hidden.
	/// </summary>
	public bool isMove;						// 이동중인가?
	/// <summary>
	/// Rotate raises this only for the focused room, RotateStep raises it for any room, and
	/// RotateStep lowers it once its animation sequence ends.
	/// </summary>
	public bool isRotate;					// 회전중인가?
    public RoomMoveDirection moveDirection;
    public float iapPhoneX;
    public static bool isSwap;
    /// <summary>
    /// Set only by MoveRoomEvent and cleared at the end of EndMove. Rooms moved through
    /// MoveRoomObject leave it false, so under the ENGINEER costume they do not pass their move on
    /// to a linked mirror room.
    /// </summary>
    public bool isInitialRoom;
    /// <summary>
    /// Made true by a Compass object or by OnCheckIsEnableRotate finding a Compass child. StartMove
    /// clears it for the length of a move, and SetActiveArrow requires it before showing the rotate
    /// arrow.
    /// </summary>
    public bool isPossibleRotation;
    #endregion

    #region private fields	
    /// <summary>
    /// Master switch for the move arrows. When SetShowRoomMoveArrow turns it off, all four
    /// direction flags are forced off as well.
    /// </summary>
    private bool IsShowMoveArrow;					// 캐릭터가 있는 방인가?
	private bool IsShowArrowUp;						// 위쪽 방향 화살표 활성 상태 여부
	private bool IsShowArrowDown;					// 아래쪽 방향 화살표ㅏ활성 상태 여부
	private bool IsShowArrowLeft;					// 좌쪽 방화살표 활성 상태 여부
	private bool IsShowArrowRight;					// 우측 방향 화살표 활성 상태 여부
    /// <summary>
    /// The grid cell where this room belongs. CheckRoomFit and SetBgImage compare it with positionX
    /// and positionY; it stays (0, 0) until the POINT overload of SetBgImage sets it.
    /// </summary>
    public POINT goalPoint = POINT.zero;

    /// <summary>
    /// True while walls and objects are shown. WallAndObjectHidden flips it, and SetActiveArrow
    /// hides every arrow while it is false.
    /// </summary>
    private bool helpView = true;                    // 방벽, 퍼즐 감추기 
    /// <summary>
    /// Both arrays are indexed by RoomConstants.UP, RIGHT, DOWN and LEFT. A wallObject slot is null
    /// where the factory made no object or the wall was destroyed.
    /// </summary>
    private RoomWallType[] wall = new RoomWallType[4];		// 벽의 타입 상/우/하/좌
    private GameObject[] wallObject = new GameObject[4];	// 벽의 인스턴스

    /// <summary>
    /// Keyed by object type, so a room holds at most one object of each type. Adding a type that is
    /// already present makes Dictionary.Add throw.
    /// </summary>
    private Dictionary<RoomObject.ObjectType, GameObject> roomObjects = new Dictionary<RoomObject.ObjectType, GameObject>();    //방의 오브젝트
    private ObjectFactory _objectFactory;
    private FXFactory _fxFactory;
    /// <summary>
    /// One frame at about 30 fps. Frame counts are multiplied by it, so 6 frames gives a delay of
    /// about 0.2 s.
    /// </summary>
    private readonly float frameSecond = 0.03333f;
    private bool isGoalPosition;
    /// <summary>
    /// Shared by every room. Each arrival tween adds one when it starts and removes one when it
    /// ends, and the room that brings it back to 0 unparents the main character.
    /// </summary>
    private static int arrangeRoomCount = 0;
    private int _id;
    /// <summary>
    /// Off-screen start offsets for the arrival animation: ±85 on x and ±60 on y. The sign depends
    /// on the direction of entry.
    /// </summary>
    private Vector2 createRoomPostion = new Vector2(85.0f, 60.0f);
    /// <summary>
    /// While this is false, Update returns at once and no arrow is refreshed.
    /// </summary>
    private bool m_bIsEnableArrow = true;
    /// <summary>
    /// LateUpdate calls RoomWallColorChange every frame while the flag is set. A state of 1 raises
    /// the wall blend and -1 lowers it; RoomWallColorChange clears the flag when a limit is
    /// reached.
    /// </summary>
    private bool isWallColorChange;
    private int wallColorState;
    private Transform myTransform;
    /// <summary>
    /// Filled when a Mirror object is added. It is used for the halo on focus changes and to pass
    /// moves to a linked mirror room.
    /// </summary>
    private Mirror myMirror;
    /// <summary>
    /// A non-null lock stops moves in CheckAvailableMove, stops wall swapping in StartRotate and
    /// stops arrow refresh in Update. Vibrate also plays the lock's shake animation.
    /// </summary>
    private GameObject chainLock;
    /// <summary>
    /// Zero means no event id has been set yet; see SetEventID.
    /// </summary>
    private int eventid;
    #endregion
    #region public methods
    /// <summary>
    /// Holds the result of the most recent CheckRoomFit, not a fresh comparison.
    /// </summary>
    public bool IsGaolPositioon { get { return isGoalPosition; } }

    public void SetEnableArrows(bool bIsEnable)
    {
        // Turning arrows off hides the arrow buttons at once. Turning them on calls Update
        // directly, so the arrows are rebuilt in this same frame rather than on the next one.
        m_bIsEnableArrow = bIsEnable;
        if (m_bIsEnableArrow == false)
        {
            roomArrow.OffArrowButton();
        }
	else
	{
	    Update();
	}
    }

    // 이방의 상하좌우 위치변경을 만드는 함수
    public void SetRoomPosition(int x, int y)
    {
        GameContext gc = GameContext.GetInstance;
        // Writes this id into the new cell but leaves whatever the previous cell held untouched.
        gc.stage.rooms[x, y] = _id;
        positionX = x;
        positionY = y;
        Transform t = this.transform;

        // Snaps to the cell's world position without animation and keeps the current z.
        t.position = new Vector3(gc.stage.startPosition.x + positionX * ROOMWIDTH, gc.stage.startPosition.y + positionY * ROOMHEIGHT, t.position.z);
    }

    public void InitRoomPosition(int x, int y, string dir, int waitFrame, bool lastRoom = false)
    {
        // Places the room off-screen on the side it will enter from, then schedules ArrangeRoom to
        // slide it into cell (x, y).
        GameContext gc = GameContext.GetInstance;
        gc.stage.rooms[x, y] = _id;
        positionX = x; positionY = y;
        float distance = 0.0f;
        // dir names the direction of travel. "U" starts at y = -60, below the grid, and moves up;
        // "R" starts at x = -85 and moves right; "D" and "L" start at +60 and +85. Any other
        // string leaves the current position unchanged and the distance at 0.
        switch (dir)
        {
            case "U":
                transform.position = new Vector3(gc.stage.startPosition.x + positionX * ROOMWIDTH, -createRoomPostion.y, gc.stage.startPosition.z);
                // For "U" with startPosition.y = -10 and positionY = 2, the distance is -10 + 38 +
                // 60 = 88.
                distance = gc.stage.startPosition.y + positionY * ROOMHEIGHT + createRoomPostion.y;
                break;
            case "R":
                transform.position = new Vector3(-createRoomPostion.x, gc.stage.startPosition.y + positionY * ROOMHEIGHT, gc.stage.startPosition.z);
                distance = gc.stage.startPosition.x + positionX * ROOMWIDTH + createRoomPostion.x;
                break;
            case "D":
                transform.position = new Vector3(gc.stage.startPosition.x + positionX * ROOMWIDTH, createRoomPostion.y, gc.stage.startPosition.z);
                distance = createRoomPostion.y - gc.stage.startPosition.y - positionY * ROOMHEIGHT;
                break;
            case "L":
                transform.position = new Vector3(createRoomPostion.x, gc.stage.startPosition.y + positionY * ROOMHEIGHT, gc.stage.startPosition.z);
                distance = createRoomPostion.x - gc.stage.startPosition.x - positionX * ROOMWIDTH;
                break;
            default:
                break;
        }
        // The distance is scaled by 20 and passed as ArrangeRoom's moveTime argument.
        distance *= 20.0f;
        // The start delay is waitFrame frames; for example, waitFrame 12 gives 0.4 s.
        StartCoroutine(ArrangeRoom(dir, (frameSecond * waitFrame), distance, lastRoom));
    }

    public void BackPosition(string dir, float waitTime)
    {
        // waitTime is counted in frames, like InitRoomPosition's waitFrame, so 3 gives about 0.1
        // s. BackArrangeRoom then sends the room back off-screen.
        StartCoroutine(BackArrangeRoom(dir, (frameSecond * waitTime), 1.0f));
    }

    #region ArrangeStage
    // 방이 본인의 자리에 정확히 있는지 확인
    public void CheckRoomFit(bool onlyShowEffect = false)
    {
        RoomManager rm = RoomManager.GetInstance;
        GameContext gc = GameContext.GetInstance;

        // The room fits only when its grid cell equals goalPoint. A fitting room spawns
        // RoomEffects[4] five units toward the camera and has its backgrounds desaturated to 0;
        // any other room is reset to full saturation of 1.
        if (goalPoint.x == this.positionX && goalPoint.y == this.positionY)
        {
            isGoalPosition = true;
            MonoBehaviour.Instantiate(fxFactory.RoomEffects[4], new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z - 5.0f), Quaternion.identity);
            // With onlyShowEffect the visual is replayed but the fit sound is skipped.
            if (onlyShowEffect == false)
            {
                gc.Audio.PlaySound("snd_ROOM_fit");
            }

            this.backGroundMeshRender.material.SetFloat("_saturation", 0.0f);
            this.exitBGMeshRender.material.SetFloat("_saturation", 0.0f);
        }
        else
        {
            isGoalPosition = false;
            this.backGroundMeshRender.material.SetFloat("_saturation", 1.0f);
            this.exitBGMeshRender.material.SetFloat("_saturation", 1.0f);
        }

        //All Room Fit
        if (onlyShowEffect) return;

        // Goes through every pooled room's stored isGoalPosition and stops at the first one not in
        // place, so each room is judged by its own latest CheckRoomFit.
        foreach (Room room in rm._pool.Values)
        {
            if (!room.isGoalPosition)
            {
                return;
            }
        }
        print("All Rooms in place");
        gc.Audio.PlaySound("snd_ROOM_fitAll");
        gc.stage.OnRoomFit();        
        // Once all rooms fit, stage.OnRoomFit runs and each room replays its fit effect. The
        // replay passes true, which returns before this loop, so the calls never recurse again.
        foreach (Room room in rm._pool.Values)
        {
            room.CheckRoomFit(true);
        }        
    }
    #endregion
    #region Set Room Data
    // 방의 각방향 벽과 문의 타입을 셋팅한다.
    public void SetWallType(RoomWallType up, RoomWallType right, RoomWallType down, RoomWallType left)
	{
		// Stores the types only; Start builds the wall objects from this array. The array must
		// therefore be set before Start runs to shape the initial walls.
		wall[RoomConstants.UP] = up;
		wall[RoomConstants.RIGHT] = right;
		wall[RoomConstants.DOWN] = down;
		wall[RoomConstants.LEFT] = left;
	}

	//우든 인형 생성
	public void setWodenDoll(int type)
	{
		//주인공 초기화의 경우
        if (type == 0) return;

        // The factory part index is type - 1, so type 1 makes part 0. Type 2 also makes part 6 as
        // stage.dollBody under this room's root, and the new part is parented under that body.
        GameObject doll = objectFactory.CreateWodenDollParts(transform.position, type - 1);
        //주인공의 경우....  우든인형 몸통 처리
        if (type == 2)
        {
            GameContext gc = GameContext.GetInstance;
            gc.stage.dollBody = objectFactory.CreateWodenDollParts(transform.position, 6);
            gc.stage.dollBody.transform.parent = this.transform.root;
            doll.transform.parent = gc.stage.dollBody.transform;
        }
        else
        {
            doll.transform.parent = this.transform.root;
        }
        // The part records which room id and grid cell it started in.
        doll.GetComponent<WodenDollParts>().Init(_id, positionX, positionY);
    }

	//우든인형 전달 완료
    public void setWodenDollComplete()
	{
		// The doll is placed 8 units below the room's centre; nothing happens when no stage is
		// loaded.
		GameContext gc = GameContext.GetInstance;
		if (gc.stage != null)
			gc.stage.CreateWoodenDoll(transform, new Vector3(0.0f, -8.0f, 0.0f));
	}

    //방의 이미지 처리
    public void SetBgImage(Texture image, float offset_x, float offset_y)
    {
        // The atlas is cut into 6 columns and 4 rows over a vertical window of 3040 texels that
        // starts 1056 texels up a 4096 texture; 1056 + 3040 = 4096.
        backGroundMeshRender.material.mainTexture = image;
        float ratio = 3040 / 4096.0f;
        // Each tile spans 1/6 ≈ 0.1667 in u and 0.7422 / 4 ≈ 0.1855 in v.
        backGroundMeshRender.material.SetTextureScale("_MainTex", new Vector2(1.0f / 6.0f, ratio / 4.0f));
        Vector2 scale = backGroundMeshRender.material.GetTextureScale("_MainTex");

        var voffset = 1056 / 4096.0f;
        // Tile (2, 1) lands at offset (0.3333, 0.1855 + 0.2578 = 0.4434).
        backGroundMeshRender.material.SetTextureOffset("_MainTex",
            new Vector2(scale.x * offset_x, scale.y * offset_y + voffset));

        // 골 위치 가이드가 없어서 색상을 강제로 흑/백 거린해줌.
        if (goalPoint.x != this.positionX || goalPoint.y != this.positionY)
        {
            // Only rooms out of place are forced to full colour here; rooms already on their goal
            // are left for CheckRoomFit to set.
            this.backGroundMeshRender.material.SetFloat("_saturation", 1.0f);
        }

        // The exit background uses the same tile, so the hole shows the matching slice of the
        // picture.
        exitBGMeshRender.material.mainTexture = image;
        exitBGMeshRender.material.SetTextureScale("_MainTex", new Vector2(1.0f / 6.0f, ratio / 4.0f));

        exitBGMeshRender.material.SetTextureOffset("_MainTex",
            new Vector2(scale.x * offset_x, scale.y * offset_y + voffset));

        // 골 위치 가이드가 없어서 색상을 강제로 흑/백 거린해줌.
        if (goalPoint.x != this.positionX || goalPoint.y != this.positionY)
        {
            this.exitBGMeshRender.material.SetFloat("_saturation", 1.0f);
        }
    }
    
    public void SetBgImage(Texture image, POINT mapStandardPoint, POINT mapGaolPoint)
    {
        // goalPoint is set first so the saturation checks in the other overload use the new goal.
        // The tile is standard + goal: standard (1, 0) and goal (2, 3) give tile (3, 3) and offset
        // (0.5, 0.8145).
        goalPoint = mapGaolPoint;
        SetBgImage(image, mapStandardPoint.x + mapGaolPoint.x, mapStandardPoint.y + mapGaolPoint.y);
    }

    //Exit door 생성
    public void SetExitDoor()
	{
        // The exit is parented to the room's root, not to the room itself. A second call throws
        // because the Exit key already exists.
        GameObject go = objectFactory.CreateRoomObject(RoomObject.ObjectType.Exit, transform.position, 0, false);
        go.transform.parent = this.transform.root;
		roomObjects.Add(RoomObject.ObjectType.Exit, go);
		
		//방에 구멍 만들기
		RoomMainBG roomBg = transform.GetComponentInChildren<RoomMainBG>();
		// The background component is asked to show its exit variant.
		roomBg.SetExitBG();
	}

    //자물쇠 생성
    public void SetChainLock()
    {
        // From this point the room counts as locked; see the chainLock field.
        chainLock = objectFactory.CreateRoomChainLock(this.transform);
    }

    public void SetBarrierWall(bool forceBarrier = false)
    {
        // Each barrier is hidden only when its neighbour cell lies inside the grid and holds a
        // nonzero id; forceBarrier shows all four. A room at x = Width - 1 always shows its right
        // barrier, and up means +y.
        GameContext gc = GameContext.GetInstance;
        // right
        if (this.positionX + 1 < gc.stage.Width && gc.stage.rooms[this.positionX + 1, this.positionY] != 0 && forceBarrier == false)
        {
            this.rightBarrierWall.SetActive(false);
        }
        else
        {
            this.rightBarrierWall.SetActive(true);
        }
        // left
        if (this.positionX > 0 && gc.stage.rooms[this.positionX - 1, this.positionY] != 0 && forceBarrier == false)
        {
            this.leftBarrierlWall.SetActive(false);
        }
        else
        {
            this.leftBarrierlWall.SetActive(true);
        }
        // up
        if (this.positionY + 1 < gc.stage.Height && gc.stage.rooms[this.positionX, this.positionY + 1] != 0 && forceBarrier == false)
        {
            this.upBarrierWall.SetActive(false);
        }
        else
        {
            this.upBarrierWall.SetActive(true);
        }
        // down
        if (this.positionY > 0 && gc.stage.rooms[this.positionX, this.positionY - 1] != 0 && forceBarrier == false)
        {
            downBarrierWall.SetActive(false);
        }
        else
        {
            downBarrierWall.SetActive(true);
        }
    }
    // 방에 네개의 벽을 만든다.
    public void SetWall(int[] wallType)
	{
		// Reads at least four entries from wallType and writes only the wall objects; the wall[]
		// type array is not updated here.
		for (int i = 0; i < 4; i++)
		{
			//벽들을 생성한다.
			wallObject[i] = objectFactory.CreateRoomWall(i, (RoomWallType)wallType[i], transform.position);
            if (wallObject[i] != null)
            {
                // Walls are parented to the root's "Main" child, the same transform RotateStep
                // spins, so the walls turn along with it.
                wallObject[i].transform.parent = transform.root.Find("Main");
            }
		}
	}

	public GameObject GetWall(int wallDir)
	{
		// May return null where no wall object exists.
		return wallObject[wallDir];
	}

	// 벽에 충돌시 연출
	public void ShowDustEffectOnWall(int wallDir)
	{
		// The dust spawns at the struck wall's midpoint, half a room from the centre and 10 units
		// toward the camera. Right uses effect 0, left 1, up 2 and down 3, the same mapping as
		// ArrangeEndMove and EndMove.
		switch (wallDir)
		{
			case RoomConstants.UP:
				MonoBehaviour.Instantiate(fxFactory.RoomEffects[2], new Vector3(this.transform.position.x, this.transform.position.y + ROOMHEIGHT / 2, this.transform.position.z - 10f), Quaternion.identity);
				break;
			case RoomConstants.RIGHT:
				MonoBehaviour.Instantiate(fxFactory.RoomEffects[0], new Vector3(this.transform.position.x + ROOMWIDTH / 2, this.transform.position.y, this.transform.position.z - 10f), Quaternion.identity);				
				break;
			case RoomConstants.DOWN:
				MonoBehaviour.Instantiate(fxFactory.RoomEffects[3], new Vector3(this.transform.position.x, this.transform.position.y - ROOMHEIGHT / 2, this.transform.position.z - 10f), Quaternion.identity);
				break;
			case RoomConstants.LEFT:
				MonoBehaviour.Instantiate(fxFactory.RoomEffects[1], new Vector3(this.transform.position.x - ROOMWIDTH / 2, this.transform.position.y, this.transform.position.z - 10f), Quaternion.identity);
				break;
		}
	}

    public void SetShowRoomMoveArrow(bool bIsShow, bool bIsShowUp, bool bIsShowDown, bool bIsShowLeft, bool bIsShowRight)
    {
        // When showing, the caller's four direction flags are stored and then immediately replaced
        // by _UpdateMovableFlags, so only free neighbour cells end up shown.
        IsShowMoveArrow = bIsShow;

        if (IsShowMoveArrow == false)
        {
            IsShowArrowUp = false;
            IsShowArrowDown = false;
            IsShowArrowLeft = false;
            IsShowArrowRight = false;
        }
        else
        {
            IsShowArrowUp = bIsShowUp;
            IsShowArrowDown = bIsShowDown;
            IsShowArrowLeft = bIsShowLeft;
            IsShowArrowRight = bIsShowRight;

            _UpdateMovableFlags();
        }
    }

    public void ShowRoomMoveArrow()
    {
        if (IsShowMoveArrow)
        {
            // ArrowMoveOnOff takes its flags in the order up, right, down, left.
            roomArrow.ArrowMoveOnOff(IsShowArrowUp, IsShowArrowRight, IsShowArrowDown, IsShowArrowLeft);

            if (GameContext.GetInstance.stage != null)
            {
                // The ENGINEER and SCIENTIST costumes switch the ordinary arrows straight back
                // off; only the engineer then shows its costume arrows.
                switch(GameContext.GetInstance.stage.GetMapCostume())
                {
                    case HeroCostume.ENGINEER:
                        roomArrow.ArrowMoveOnOff(false, false, false, false);
                        this.ShowEngineerArrow(true);
                        break;
                    case HeroCostume.SCIENTIST:
                        roomArrow.ArrowMoveOnOff(false, false, false, false);
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            roomArrow.ArrowMoveOnOff(false, false, false, false);
        }
    }

    public void ShowRoomRotateArrow(bool bIsShow)
    {
        roomArrow.ArrowRotateOnOff(bIsShow);
    }

    public bool IsMoveArrowActive(int moveDir)
    {
        return roomArrow.IsArrowActive(moveDir);
    }

    public void SetArrowType(int setType)
    {
        roomArrow.ArrowMoveChangeShape(setType);
    }

    #region roomObject
    //룸 오브젝트 2개이상 들어간다.
    public void SetRoomObejct(DataObject setObject)
	{
		// A null object or an ID of 0 means the slot is empty.
		if (setObject == null || setObject.ID == 0)
		{
			return;
		}

        GameObject go = null;
        // The object sits PositionX units to the side of the room's centre, at the room's height.
        Vector3 objectPosition = transform.position + new Vector3(setObject.PositionX, 0.0f, 0.0f);
        int subType = 0; ;
        // The saved ID is split into an object type and a subType for the factory.
        RoomObject.ObjectType objType = ObjectIDInSaveLoadData.ConvertDataIDToType(setObject.ID, out subType);
        go = objectFactory.CreateRoomObject(objType, objectPosition, subType);   
        // A compass enables rotation, a mirror keeps a back-reference to this room, and a bomb
        // attaches to the room; other types need no extra setup.
        switch (objType)
		{
			case RoomObject.ObjectType.Compass:
                isPossibleRotation = true;
				break;
			case RoomObject.ObjectType.Mirror:
				{
					myMirror = go.GetComponent<Mirror>();
					myMirror.SetRoom(this);
				}
				break;			
            case RoomObject.ObjectType.MapItem_Bomb:
                MapItem_Bomb bomb = go.GetComponent<MapItem_Bomb>();
                bomb.OnAttachRoom(this);
                break;
        }               
		// Every created object must carry a RoomObject component, or this line throws.
		go.GetComponent<RoomObject>().SetRoom(this);

		// A second object of the same type makes Add throw.
		roomObjects.Add(objType, go);
	}
	    
    public GameObject GetRoomObject(RoomObject.ObjectType findObectType)
    {
        GameObject go = null;
        // Leaves go null when no object of that type is present.
        roomObjects.TryGetValue(findObectType, out go);
        return go;
    }

    public GameObject[] GetRoomObjects()
    {
        // The array is filled in the dictionary's enumeration order, not by type.
        GameObject[] objects = new GameObject[roomObjects.Count];
        int i = 0;
        foreach(GameObject item in roomObjects.Values)
        {
            objects[i++] = item;
        }
        return objects;
    }
    #endregion
    //각 방향의 벽 타입을 가져온다
    public RoomWallType GetWallType(int direction)
    {
        // direction must be 0 to 3, the array's size.
        return wall[direction];
    }

	public void SetEventID(int eid)
	{
		// The first nonzero value sticks and later calls only log. Passing 0 leaves the id unset,
		// so a later call is still accepted.
		if (eventid == 0)
		{
			eventid = eid;
		}
		else
		{
			Debug.Log("Second Call : event id setting");
		}
	}

    public bool IsExistChainLock()
    {
        if (chainLock != null)
            return true;

        return false;
    }


    public void EventeRotateRooms(int rotateDir)
    {
        // Rotate may first walk the character to the centre before the compass turns the rooms.
        StartCoroutine(Rotate(rotateDir));
    }
    //방을 회전시킨다
    public void RotateRoom(int rotateDir, bool myRoom)
    {
        GameContext gc = GameContext.GetInstance;
        Character ann = gc.stage.mainCharacter;

        // When myRoom is true, RotateStep carries the main character with the room during the
        // depth moves.
        StartCoroutine(RotateStep(rotateDir, myRoom));
    }

    // 방의 이동 애니메이션을 시작하면 벽을 회전시킨다.
    public void StartRotate(string dir)
    {
        // iTween calls this by name when RotateStep's spin starts, with dir "1" or "-1". A locked
        // room returns before any wall is swapped or effect spawned.
        if (chainLock != null)
        {
            return;
        }
        //회전한 방향으로 벽들의 간격을 바꾸어준다.
        RoomWallType oldUp = wall[RoomConstants.UP];
        RoomWallType oldRight = wall[RoomConstants.RIGHT];
        RoomWallType oldDown = wall[RoomConstants.DOWN];
        RoomWallType oldLeft = wall[RoomConstants.LEFT];

        GameObject oldUpObject = wallObject[RoomConstants.UP];
        GameObject oldRightObject = wallObject[RoomConstants.RIGHT];
        GameObject oldDownObject = wallObject[RoomConstants.DOWN];
        GameObject oldLeftObject = wallObject[RoomConstants.LEFT];
        GameContext gc = GameContext.GetInstance;
        Character ann = gc.stage.mainCharacter;

        // The character's tween is paused here and resumed in EndRotate, but only the focused room
        // resumes it.
        gc.EventOnOff = true;
        iTween.Pause(ann.gameObject);
        if (onFocus)
        {
            ann.PlayAnimationCompassStand();
        }
        GameObject rotateEffect = Instantiate(fxFactory.RoomEffects[6], new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z + 2), Quaternion.identity) as GameObject;

        // Direction "1" shifts each wall one side: old left goes to up, up to right, right to down
        // and down to left. A door on top therefore ends up on the right.
        if (dir == "1")
        {
            wall[RoomConstants.UP] = oldLeft;
            wall[RoomConstants.RIGHT] = oldUp;
            wall[RoomConstants.DOWN] = oldRight;
            wall[RoomConstants.LEFT] = oldDown;
            // Each existing wall object is destroyed and rebuilt on its new side, and renderers
            // named "wall_" get RoomWalls[1].
            if (oldUpObject != null)
            {
                Destroy(oldUpObject);
                wallObject[RoomConstants.RIGHT] = objectFactory.CreateRoomWall(RoomConstants.RIGHT, wall[RoomConstants.RIGHT], this.transform.position);
                wallObject[RoomConstants.RIGHT].transform.parent = transform.root.Find("Main");
                //방향벽시 문을 Crash문으로 변경
                var renderers = wallObject[RoomConstants.RIGHT].GetComponentsInChildren<Renderer>();
                foreach (var r in renderers)
                {
                    if (r.name.StartsWith("wall_"))
                    {
                        r.material = fxFactory.RoomWalls[1];
                    }
                }
                // The UP slot is emptied here because only the old-left block, which runs last,
                // refills it.
                wallObject[RoomConstants.UP] = null;
            }
            if (oldRightObject != null)
            {
                Destroy(oldRightObject);
                wallObject[RoomConstants.DOWN] = objectFactory.CreateRoomWall(RoomConstants.DOWN, wall[RoomConstants.DOWN], this.transform.position);
                wallObject[RoomConstants.DOWN].transform.parent = transform.root.Find("Main");
                //방향벽시 문을 Crash문으로 변경
                var renderers = wallObject[RoomConstants.DOWN].GetComponentsInChildren<Renderer>();
                foreach (var r in renderers)
                {
                    if (r.name.StartsWith("wall_"))
                    {
                        r.material = fxFactory.RoomWalls[1];
                    }
                }
            }
            if (oldDownObject != null)
            {
                Destroy(oldDownObject);
                wallObject[RoomConstants.LEFT] = objectFactory.CreateRoomWall(RoomConstants.LEFT, wall[RoomConstants.LEFT], this.transform.position);
                wallObject[RoomConstants.LEFT].transform.parent = transform.root.Find("Main");
                //방향벽시 문을 Crash문으로 변경
                var renderers = wallObject[RoomConstants.LEFT].GetComponentsInChildren<Renderer>();
                foreach (var r in renderers)
                {
                    if (r.name.StartsWith("wall_"))
                    {
                        r.material = fxFactory.RoomWalls[1];
                    }
                }
            }
            if (oldLeftObject != null)
            {
                Destroy(oldLeftObject);
                wallObject[RoomConstants.UP] = objectFactory.CreateRoomWall(RoomConstants.UP, wall[RoomConstants.UP], this.transform.position);
                wallObject[RoomConstants.UP].transform.parent = transform.root.Find("Main");
                //방향벽시 문을 Crash문으로 변경
                var renderers = wallObject[RoomConstants.UP].GetComponentsInChildren<Renderer>();
                foreach (var r in renderers)
                {
                    if (r.name.StartsWith("wall_"))
                    {
                        r.material = fxFactory.RoomWalls[1];
                    }
                }
            }
        }
        else if (dir == "-1")
        {
            // Direction "-1" is the reverse shift: old right goes to up, down to right, left to
            // down and up to left.
            wall[RoomConstants.UP] = oldRight;
            wall[RoomConstants.RIGHT] = oldDown;
            wall[RoomConstants.DOWN] = oldLeft;
            wall[RoomConstants.LEFT] = oldUp;

            // The rotation effect's texture is mirrored on x (scale -1).
            Material objMat = rotateEffect.GetComponentInChildren<Renderer>().material;
            objMat.SetTextureScale("_MainTex", new Vector2(-1.0f, 1.0f));

            if (oldUpObject != null)
            {
                Destroy(oldUpObject);
                wallObject[RoomConstants.LEFT] = objectFactory.CreateRoomWall(RoomConstants.LEFT, wall[RoomConstants.LEFT], this.transform.position);
                wallObject[RoomConstants.LEFT].transform.parent = transform.root.Find("Main");
                //방향벽시 문을 Crash문으로 변경
                var renderers = wallObject[RoomConstants.LEFT].GetComponentsInChildren<Renderer>();
                foreach (var r in renderers)
                {
                    if (r.name.StartsWith("wall_"))
                    {
                        r.material = fxFactory.RoomWalls[1];
                    }
                }
                // The UP slot is cleared before the old-right block below refills it, so the order
                // of these blocks matters.
                wallObject[RoomConstants.UP] = null;
            }
            if (oldRightObject != null)
            {
                Destroy(oldRightObject);
                wallObject[RoomConstants.UP] = objectFactory.CreateRoomWall(RoomConstants.UP, wall[RoomConstants.UP], this.transform.position);
                wallObject[RoomConstants.UP].transform.parent = transform.root.Find("Main");
                //방향벽시 문을 Crash문으로 변경
                var renderers = wallObject[RoomConstants.UP].GetComponentsInChildren<Renderer>();
                foreach (var r in renderers)
                {
                    if (r.name.StartsWith("wall_"))
                    {
                        r.material = fxFactory.RoomWalls[1];
                    }
                }
            }
            if (oldDownObject != null)
            {
                Destroy(oldDownObject);
                wallObject[RoomConstants.RIGHT] = objectFactory.CreateRoomWall(RoomConstants.RIGHT, wall[RoomConstants.RIGHT], this.transform.position);
                wallObject[RoomConstants.RIGHT].transform.parent = transform.root.Find("Main");
                //방향벽시 문을 Crash문으로 변경
                var renderers = wallObject[RoomConstants.RIGHT].GetComponentsInChildren<Renderer>();
                foreach (var r in renderers)
                {
                    if (r.name.StartsWith("wall_"))
                    {
                        r.material = fxFactory.RoomWalls[1];
                    }
                }
            }
            if (oldLeftObject != null)
            {
                Destroy(oldLeftObject);
                wallObject[RoomConstants.DOWN] = objectFactory.CreateRoomWall(RoomConstants.DOWN, wall[RoomConstants.DOWN], this.transform.position);
                wallObject[RoomConstants.DOWN].transform.parent = transform.root.Find("Main");
                //방향벽시 문을 Crash문으로 변경
                var renderers = wallObject[RoomConstants.DOWN].GetComponentsInChildren<Renderer>();
                foreach (var r in renderers)
                {
                    if (r.name.StartsWith("wall_"))
                    {
                        r.material = fxFactory.RoomWalls[1];
                    }
                }
            }
        }
        // After the swap, every "wall_hot" renderer starts at _blend 1, the level
        // RoomWallColorChange raises or lowers.
        foreach (var o in wallObject)
        {
            if (o != null)
            {
                var renderers = o.GetComponentsInChildren<Renderer>();
                foreach (var r in renderers)
                {
                    if (r.name.StartsWith("wall_hot"))
                    {
                        r.material.SetFloat("_blend", 1.0f);
                    }
                }
            }
        }
    }

    // 방의 이동 애니메이션이 끝나면 동일하게 벽을 회전시킨다.
    public void EndRotate()
    {
        // Resumes the character tween paused in StartRotate, but only for the focused room.
        if (onFocus == true)
        {
            GameContext gc = GameContext.GetInstance;
            Character ann = gc.stage.mainCharacter;
            iTween.Resume(ann.gameObject);
        }
    }

    // 주인공이 문을 통과시 방이 슬라이드 하듯이 한칸 움직이는걸 리턴해준다	
    public bool MoveRoomEvent(RoomMoveDirection direction, bool checkMove = false)
    {
        GameContext gc = GameContext.GetInstance;
        // With checkMove false, both the space check and the character-state check are skipped.
        if (checkMove)
        {
            if (!CheckAvailableMove(direction))
            {
                return false;
            }

            // The move is allowed only while the character is Idle, Browse, Move, FeelAha or Stop.
            if (gc.stage.mainCharacter.State != CharacterState.Idle &&
                    gc.stage.mainCharacter.State != CharacterState.Browse &&
                    gc.stage.mainCharacter.State != CharacterState.Move &&
                    gc.stage.mainCharacter.State != CharacterState.FeelAha &&
                    gc.stage.mainCharacter.State != CharacterState.Stop)
            {
                return false;
            }
        }
        
        // Marks this room as the one the player moved, which EndMove uses for mirror linking.
        isInitialRoom = true;
        isMove = true;
        
        StartCoroutine(PreMove(direction));
        return true;
    }

    // 특정 오브젝트에 의해 방이 움직일때 호출 함수
    public bool MoveRoomObject(RoomMoveDirection direction, MoveType operatedObject = MoveType.NORMAL)
    {
        // A blocked move shakes the room and returns false.
        if (!CheckAvailableMove(direction))
        {
            Vibrate(direction);
            return false;
        } 
        GameContext gc = GameContext.GetInstance;
        RoomManager roomManager = RoomManager.GetInstance;     

        Room focusRoom = roomManager.GetFocusRoom();
        // The focused room goes through PreMove so the character is handled. If it has no main
        // character nothing moves, yet the method still returns true; any other room moves
        // straight away.
        if (focusRoom.id == this.id)
        {
            if (gc.stage.mainCharacter != null)
            {
                print("Move Character Room");
                StartCoroutine(PreMove(direction));
            }
        }
        else
        {
            print("Move ROom");
            MoveRoom(direction, operatedObject);
        }
        return true;
    }

    public bool CheckAvailableMove(RoomUIArrow.TYPEARROW eArrowType)
    {
        // Maps the four move arrow types onto directions; any other arrow type counts as not
        // movable.
        switch (eArrowType)
        {
            case RoomUIArrow.TYPEARROW.MOVE_LEFT:
                return CheckAvailableMove(RoomMoveDirection.LEFT);
            case RoomUIArrow.TYPEARROW.MOVE_RIGHT:
                return CheckAvailableMove(RoomMoveDirection.RIGHT);
            case RoomUIArrow.TYPEARROW.MOVE_UP:
                return CheckAvailableMove(RoomMoveDirection.UP);
            case RoomUIArrow.TYPEARROW.MOVE_DOWN:
                return CheckAvailableMove(RoomMoveDirection.DOWN);
            default:
                return false;
        }
    }

    public bool CheckAvailableMove(RoomMoveDirection direction)
    {
        // A chain lock blocks every direction.
        if (chainLock != null)
        {
            return false;
        }
        RoomManager rm = RoomManager.GetInstance;
        GameContext gc = GameContext.GetInstance;
        // A move is refused at the grid edge or when the target cell already holds a room; with
        // Height 4 and positionY 3, UP is refused. An unknown direction falls through and returns
        // true.
        switch (direction)
        {
            case RoomMoveDirection.LEFT:
                //움직이는 방향의 칸이 비어잇는지 확인
                if (positionX == 0 ||
                    rm.isExistRoom(positionX - 1, positionY))
                {
                    return false;
                }
                break;
            case RoomMoveDirection.RIGHT:
                if (positionX == gc.stage.Width - 1 ||
                    rm.isExistRoom(positionX + 1, positionY))
                {
                    return false;
                }
                break;
            case RoomMoveDirection.UP:
                if (positionY == gc.stage.Height - 1 ||
                    rm.isExistRoom(positionX, positionY + 1))
                {
                    return false;
                }
                break;
            case RoomMoveDirection.DOWN:
                //움직이는 방향의 칸이 비어잇는지 확인
                if (positionY == 0 ||
                    rm.isExistRoom(positionX, positionY - 1))
                {
                    return false;
                }
                break;
            default:
                break;
        }
        return true;
    }

    // 방을 한칸 이동시킨다
    private bool MoveRoom(RoomMoveDirection direction, MoveType operatedObject = MoveType.NORMAL)
    {
        GameContext gc = GameContext.GetInstance;
        // Clears the old cell and fills the new one before animating. This assumes
        // CheckAvailableMove has passed, because the new indices must fall inside the grid.
        gc.stage.rooms[positionX, positionY] = 0;
        moveDirection = direction;
        switch (direction)
        {
            case RoomMoveDirection.LEFT:
                positionX = positionX - 1;
                break;
            case RoomMoveDirection.RIGHT:
                positionX = positionX + 1;
                break;
            case RoomMoveDirection.UP:
                positionY = positionY + 1;
                break;
            case RoomMoveDirection.DOWN:
                positionY = positionY - 1;
                break;
            default:
                break;
        }
        gc.stage.rooms[positionX, positionY] = _id;
        gc.playLog.MoveRoom();
        // The event flag is raised for the length of the move.
        gc.EventOnOff = true;
        isMove = true;
        Character ann = gc.stage.mainCharacter;
        ann.RemoteGear = false;

        // The target is the new cell's world position.
        Vector3 targetPosition = gc.stage.startPosition + new Vector3(positionX * ROOMWIDTH, positionY * ROOMHEIGHT, 0.0f);
        iTween.EaseType easeType = iTween.EaseType.easeOutExpo;
        // MAGNET uses easeInOutCirc with its own sound; every other type uses easeOutExpo.
        switch (operatedObject)
        {
            case MoveType.MAGNET:
                easeType = iTween.EaseType.easeInOutCirc;
                gc.Audio.PlaySound("snd_ROOM_move_magnet");
                break;
            default:
                gc.Audio.PlaySound("snd_ROOM_move");
                break;
        }
        // iTween sends StartMove and EndMove to this object with the direction's name, such as
        // "RIGHT", which is the string EndMove switches on.
        iTween.MoveTo(this.gameObject, iTween.Hash("position", targetPosition, "time", 0.7f, "easeType", easeType.ToString(),
            "onstart", "StartMove", "onstartparams", moveDirection.ToString(),
            "oncomplete", "EndMove", "oncompleteparams", moveDirection.ToString()));
        return true;
    }

    // 이동할 수 없을때 방을 흔든다
    public void Vibrate(RoomMoveDirection movDir)
    {
        // A locked room plays the lock's shake clip. The clip names mirror left and right: LEFT
        // plays "lock_s_R".
        if (chainLock != null)
        {
            Animation lockAnimation = chainLock.GetComponentInChildren<Animation>();
            // A lock without an Animation returns early, so the room itself is not shaken.
            if (lockAnimation == null)
            {
                return;
            }
            string clipName = null;
            switch (movDir)
            {
                case RoomMoveDirection.LEFT:
                    clipName = "lock_s_R";
                    break;
                case RoomMoveDirection.RIGHT:
                    clipName = "lock_s_L";
                    break;
                case RoomMoveDirection.UP:
                    clipName = "lock_s_up";
                    break;
                case RoomMoveDirection.DOWN:
                    clipName = "lock_s_down";
                    break;
            }
            if (clipName != null)
            {
                // Rewinding restarts the clip even if it is playing; "idle_loop" is queued to
                // follow it.
                lockAnimation.Rewind(clipName);
                lockAnimation.CrossFade(clipName);
                lockAnimation.CrossFadeQueued("idle_loop");
            }
        }
        // The room wobbles about x and y by 10 for 0.3 s.
        iTween.ShakeRotation(this.gameObject, iTween.Hash("x", 10.0f, "y", 10.0f, "time", 0.3f));
    }

    public void FocusThisRoom()
    {
        // The manager is told first; the mirror halo follows this room's focus.
        RoomManager.GetInstance.SetfocusRoom(this);
        onFocus = true;
        if (myMirror != null)
        {
            myMirror.TurnHaloEffect(true);
        }
    }

    public void OffFocus()
    {
        onFocus = false;
        if (myMirror != null)
        {
            myMirror.TurnHaloEffect(false);
        }
    }

    // 금간 벽이 충격을 받으면 부서진다
    public bool BeDamagedWall(int wallDir)
    {
        // Only a Crack wall with a live object breaks. It uses effect 9 + wallDir, so the four
        // directions use four entries from 9, placed at the room plus the prefab's own offset, and
        // the slot then becomes None.
        if (wall[wallDir] == RoomWallType.Crack && wallObject[wallDir] != null)
        {
            Destroy(wallObject[wallDir]);
            wallObject[wallDir] = null;
            var effect = fxFactory.RoomEffects[9 + wallDir];
            MonoBehaviour.Instantiate(effect, this.transform.position + effect.transform.position, Quaternion.identity);
            GameContext.GetInstance.playLog.DestoryWall();
            wall[wallDir] = RoomWallType.None;
            return true;
        }
        return false;
    }

    public bool DestroyWall(GameObject wallObj)
    {
        // Finds the wall by reference and removes it whatever its type. Up and down walls use
        // effect 14, left and right use 15; the method returns false if the object is not one of
        // this room's walls.
        for (int i = 0; i < 4; i++)
        {
            if (wallObject[i] == wallObj)
            {
                int effectIndex = (i == RoomConstants.UP || i == RoomConstants.DOWN) ? 14 : 15;
                MonoBehaviour.Instantiate(fxFactory.RoomEffects[effectIndex], wallObject[i].transform.position + fxFactory.RoomEffects[effectIndex].transform.position, Quaternion.identity);
                Destroy(wallObject[i]);
                wallObject[i] = null;
                wall[i] = RoomWallType.None;
                return true;
            }
        }
        return false;
    }

    // 폭탄 폭발시 방 안의 주인공 처리
    public void BeDamagedUnit()
    {
        GameContext gc = GameContext.GetInstance;
        // A radius of 8.5, half the room width of 17, checks whether the character is inside this
        // room.
        if (Physics.CheckSphere(this.transform.position, 8.5f, 1 << LayerMask.NameToLayer("character")))
        {
            Character ann = gc.stage.mainCharacter;
            ann.Explosion();
        }
        if (gc.stage != null)
        {
            gc.stage.OnBombExplosion(positionX, positionY);
        }
    }

    public void OccurMagneticField()
    {
        GameContext gc = GameContext.GetInstance;
        gc.stage.SetEvent(2);
    }

    public void RemoveRoomObject(RoomObject.ObjectType objType)
    {
        // Only unregisters the object; the GameObject itself is not destroyed here.
        roomObjects.Remove(objType);
    }

    // 방의 벽과 오브젝트를 감추거나 보여준다
    public void WallAndObjectHidden(bool isView)
    {
        helpView = isView;
        Vector3 offset;
        // Dolls and objects are moved by relative z offsets, -600 when showing and +600 when
        // hiding, so calls must alternate: two hides in a row push them 1200 away. Walls and the
        // lock use SetActive instead.
        if (helpView)
        {
            offset = new Vector3(0.0f, 0.0f, -600.0f);
        }
        else
        {
            offset = new Vector3(0.0f, 0.0f, 600.0f);
        }

        GameContext gc = GameContext.GetInstance;
        // The stage's shared doll body is moved as well, not just the dolls under this room.
        if (gc.stage.dollBody != null)
        {
            gc.stage.dollBody.transform.localPosition += offset;
        }

        WodenDollParts[] dollParts = this.transform.GetComponentsInChildren<WodenDollParts>();
        foreach (WodenDollParts part in dollParts)
        {
            part.transform.localPosition += offset;
        }

        foreach (GameObject o in wallObject)
        {
            if (o != null)
            {
                o.SetActive(helpView);
            }
        }

        foreach (GameObject item in roomObjects.Values)
        {
            if (item != null)
            {
                item.transform.localPosition += offset;
            }
        }

        if (chainLock != null)
        {
            chainLock.SetActive(helpView);
        }
    }

    public bool SetIAPPhone()
    {
        // The phone is placed iapPhoneX units to the side of the room's centre.
        Vector3 phonePosition = this.transform.position + new Vector3(iapPhoneX, 0.0f, 0.0f);
        CellPhone phone = objectFactory.CreateCellPhone(phonePosition, false).GetComponent<CellPhone>();
        phone.SetRoom(this);
        return true;
    }
    #endregion
    #endregion

    #region private methods
    protected ObjectFactory objectFactory
    {
        get
        {
            // Looked up once by scene object name and cached. If the object is missing, the result
            // is null and the lookup is tried again on the next access.
            if (_objectFactory == null)
            {
                GameObject preFabObjectFactory = GameObject.Find("ObjectFactory");
                if (preFabObjectFactory != null)
                {
                    _objectFactory = preFabObjectFactory.GetComponent<ObjectFactory>();
                }
            }
            return _objectFactory;
        }
    }

    protected FXFactory fxFactory
    {
        get
        {
            // Same lazy lookup as objectFactory, using the "FXFactory" object.
            if (_fxFactory == null)
            {
                GameObject preFabFXFactory = GameObject.Find("FXFactory");
                if (preFabFXFactory != null)
                {
                    _fxFactory = preFabFXFactory.GetComponent<FXFactory>();
                }
            }
            return _fxFactory;
        }
    }

    void Awake()
	{ 
		//방 해상도 등록 후 ID 발급
		_id = RoomManager.GetInstance.Register(this);		
        // The id must be set before anything else, because the name and every grid write use it.
        myTransform = this.transform;
		name = "Room" + _id;

        //벽 리스트의 초기화
        wallObject = new GameObject[4];
    }

	void Start()
	{
		//벽과 출구 만들기
		for (int i = 0; i < 4; i++)
		{
			//벽생성
			wallObject[i] = objectFactory.CreateRoomWall( i, wall[i], transform.position);
            // Walls are built from wall[], which SetWallType fills before Start runs.
            if (wallObject[i] != null)
            {
                wallObject[i].transform.parent = transform.root.Find("Main");
            }
        }

        // Every room starts with its move arrows hidden; Update turns them on once the room has
        // focus and the game has started.
        IsShowMoveArrow = false;
        IsShowArrowLeft = false;
        IsShowArrowRight = false;
        IsShowArrowUp = false;
        IsShowArrowDown = false;

        ShowRoomMoveArrow();
        ShowRoomRotateArrow(false);

        // A Compass child decides the initial rotation ability.
        OnCheckIsEnableRotate();
    }

    void _UpdateMovableFlags()
    {
        GameContext gameCtx = GameContext.GetInstance;
        // Without a stage no move is possible, so every arrow is off.
        if (gameCtx.stage == null)
        {
            IsShowArrowUp = false;
            IsShowArrowRight = false;
            IsShowArrowDown = false;
            IsShowArrowLeft = false;
            return;
        }
        // User can move room to up
        IsShowArrowUp = CheckAvailableMove(RoomMoveDirection.UP);

        // User can move room to right
        IsShowArrowRight = CheckAvailableMove(RoomMoveDirection.RIGHT);

        // User can move room to down
        IsShowArrowDown = CheckAvailableMove(RoomMoveDirection.DOWN);

        // User can move room to left
        IsShowArrowLeft = CheckAvailableMove(RoomMoveDirection.LEFT);        
    }

    void Update()
	{
        // Arrows are refreshed only while enabled and for rooms without a chain lock.
        if (m_bIsEnableArrow == false)
            return;

        if (chainLock == null)
		{
			GameContext gc = GameContext.GetInstance;
			Character ann = null;
            if (gc.stage != null)
            {
                ann = gc.stage.mainCharacter;
            }
			if (ann == null)
			{
				return;
			}
            // While RemoteGear is set, SetActiveArrow is skipped, but the current flags are still
            // shown below.
            if (ann.RemoteGear == true)
            {
            }
			else
			{
                if (GameContext.GetInstance.stage != null)
                {
                    switch (GameContext.GetInstance.stage.GetMapCostume())
                    {
                        case HeroCostume.ENGINEER:
                            _CheckRoomArrowEngineer();
                            break;
                        case HeroCostume.SCIENTIST:
                            _CheckRoomArrowScientist();
                            break;
                        default:
                            break;
                    }                    
                }
				// This runs after the costume checks and sets the move and rotate arrows again, so
				// its result is what shows for the frame.
				this.SetActiveArrow();
            }

            if (IsShowMoveArrow)
            {
                ShowRoomMoveArrow();
            }
        }
    }

    void _CheckRoomArrowEngineer()
    {
        // For the focused room during play, ordinary move arrows are hidden, and the rotate arrow
        // is shown when a compass is present.
        if (GameContext.GetInstance.isGameStart == true && GameContext.GetInstance.IsPause == false && this.onFocus)
        {
            this.SetShowRoomMoveArrow(false, false, false, false, false);
            if (GetRoomObject(RoomObject.ObjectType.Compass) != null)
            {
                this.ShowRoomRotateArrow(true);
            }
        }
    }

    void _CheckRoomArrowScientist()
    {
        // Same steps as the engineer check; the costumes differ only in ShowRoomMoveArrow.
        if (GameContext.GetInstance.isGameStart == true && GameContext.GetInstance.IsPause == false && this.onFocus)
        {
            this.SetShowRoomMoveArrow(false, false, false, false, false);
            if (GetRoomObject(RoomObject.ObjectType.Compass) != null)
            {
                ShowRoomRotateArrow(true);
            }
        }
    }

    void LateUpdate()
    {
        if (isWallColorChange)
        {
            // Steps the wall blend once per frame after Update.
            RoomWallColorChange(wallColorState);
        }
    }

    void OnDisable()
    {
        // Hides this room's move arrows when it is disabled.
        IsShowMoveArrow = false;
        ShowRoomMoveArrow();
    }

    private void ArrangeStartMove(string arg)
    {
        // The argument is ignored; only the shared count matters.
        ++arrangeRoomCount;
    }

    private void ArrangeEndMove(string arg)
    {
        GameContext gc = GameContext.GetInstance;
        gc.Audio.PlaySound("snd_ROOM_arrive");
        // arg is the dir letter from ArrangeRoom. The dust lands on the edge facing the direction
        // of travel ("R" on the right), and the camera shakes 1.5 along that axis for 0.3 s.
        switch (arg)
        {
            case "R":
                MonoBehaviour.Instantiate(fxFactory.RoomEffects[0], new Vector3(this.transform.position.x + ROOMWIDTH / 2.0f,
                this.transform.position.y, this.transform.position.z - 10f), Quaternion.identity);
                iTween.ShakePosition(Camera.main.transform.gameObject, iTween.Hash("x", 1.5f, "time", 0.3f));
                break;
            case "L":
                MonoBehaviour.Instantiate(fxFactory.RoomEffects[1], new Vector3(this.transform.position.x - ROOMWIDTH / 2.0f,
                this.transform.position.y, this.transform.position.z - 10f), Quaternion.identity);
                iTween.ShakePosition(Camera.main.transform.gameObject, iTween.Hash("x", 1.5f, "time", 0.3f));
                break;
            case "U":
                MonoBehaviour.Instantiate(fxFactory.RoomEffects[2], new Vector3(this.transform.position.x,
                this.transform.position.y + ROOMHEIGHT / 2.0f, this.transform.position.z - 10f), Quaternion.identity);
                iTween.ShakePosition(Camera.main.transform.gameObject, iTween.Hash("y", 1.5f, "time", 0.3f));
                break;
            case "D":
                MonoBehaviour.Instantiate(fxFactory.RoomEffects[3], new Vector3(this.transform.position.x,
                this.transform.position.y - ROOMHEIGHT / 2.0f, this.transform.position.z - 10f), Quaternion.identity);
                iTween.ShakePosition(Camera.main.transform.gameObject, iTween.Hash("y", 1.5f, "time", 0.3f));
                break;
            default:
                break;
        }
        --arrangeRoomCount;
        // When the last arriving room lands, the character is released from any room parent.
        if (arrangeRoomCount == 0)
        {
            gc.stage.mainCharacter.transform.parent = null;
        }
        this.CheckRoomFit();
    }

    IEnumerator ArrangeRoom(string dir, float waitTime, float moveTime, bool lastRoom)
    {
        // Waits the start delay from InitRoomPosition, then tweens over 2 s to the cell. Both
        // ArrangeStartMove and ArrangeEndMove are sent to this object.
        yield return new WaitForSeconds(waitTime);
        GameContext gc = GameContext.GetInstance;
        gc.Audio.PlaySound("snd_ROOM_move");
        iTween.MoveTo(this.gameObject, iTween.Hash(
            "position", gc.stage.startPosition + new Vector3(positionX * ROOMWIDTH, positionY * ROOMHEIGHT),
            "time", 2.0f, "onstart", "ArrangeStartMove", "onstartparams", "1",
            "oncomplete", "ArrangeEndMove", "oncompleteparams", dir));
        
        if (lastRoom == true)
        {
            // The 2 s Invoke matches the tween time, so the game starts as the last room lands.
            Invoke("OnAllRoomInPositionBegin", 2.0f);
            lastRoom = false;
        }
        yield return 0;
    }

    // 모든 방들이 자리 배치가 완료된 후에 호출된다. 스테이지 갱신 관련 마지막 연출 단계.
    void OnAllRoomInPositionBegin()
    {
        print("OnAllRoomInPositionBegin called");
        GameContext gc = GameContext.GetInstance;
        // isGameStart lets SetActiveArrow show arrows from now on. The character gets SetIdleState
        // if anything on it receives that message.
        gc.SetIsAllRoomInPlace(true);
        gc.isGameStart = true;
        if (gc.stage.mainCharacter != null)
        {
            gc.stage.mainCharacter.gameObject.SendMessage("SetIdleState", SendMessageOptions.DontRequireReceiver);
        }
    }

    IEnumerator BackArrangeRoom(string dir, float waitTime, float moveTime)
    {
        yield return new WaitForSeconds(waitTime);
        Vector3 backToPosition=Vector3.zero;
        // Sends the room back to the off-screen side it entered from in InitRoomPosition, keeping
        // the other coordinates. An unknown dir targets Vector3.zero.
        switch (dir)
        {
            case "R": 
                backToPosition = new Vector3(-createRoomPostion.x, this.transform.position.y, this.transform.position.z);
                break;
            case "L":
                backToPosition = new Vector3(createRoomPostion.x, this.transform.position.y, this.transform.position.z);
                break;
            case "U":
                backToPosition = new Vector3(this.transform.position.x, -createRoomPostion.y, this.transform.position.z);
                break;
            case "D":
                backToPosition = new Vector3(this.transform.position.x, createRoomPostion.y, this.transform.position.z);
                break;
            default:
                break;
        }
        yield return new WaitForSeconds(0.1f);

        iTween.MoveTo(this.gameObject, iTween.Hash("position", backToPosition, "time", 2.0f));
        GameContext gc = GameContext.GetInstance;
        gc.Audio.PlaySound("snd_ROOM_move");
        yield return 0;
    }

    private void SetActiveArrow()
    {
        // Only a focused, visible room shows arrows; every other room hides them.
        if(onFocus && helpView)
        {
            GameContext gc = GameContext.GetInstance;

            Character ann = gc.stage.mainCharacter;


            // 시작이 아직 안했으면
            if (gc.isGameStart == false)
            {
                return;
            }

            IsShowMoveArrow = true;

            // 정지, 시작시, 루트 고르기시  퇴장시 화살표가 보이지 않게됨.
            if (gc.stage.GetEvent() || gc.IsPause == true ||
                ann.State != CharacterState.Idle &&
                ann.State != CharacterState.Browse &&
                ann.State != CharacterState.Stop &&
                ann.State != CharacterState.LadderMiss)
            {
                IsShowArrowUp = false;
                IsShowArrowRight = false;
                IsShowArrowDown = false;
                IsShowArrowLeft = false;

                ShowRoomMoveArrow();
                roomArrow.ArrowRotateOnOff(false);
                // The character's idle timer is restarted while arrows are hidden.
                ann.ResetIdleTime();
            }
            else
            {
                _UpdateMovableFlags();
                ShowRoomMoveArrow();

                //앤이 시계회전을 못하는 경우 찾기 
                Door downDoor = null;
                if (wallObject[RoomConstants.DOWN] != null)
                {
                    downDoor = wallObject[RoomConstants.DOWN].GetComponent<Door>();
                }

                Door leftDoor = null;
                if (wallObject[RoomConstants.LEFT] != null)
                {
                    leftDoor = wallObject[RoomConstants.LEFT].GetComponent<Door>();
                }
                
                // The rotate arrow appears only with a compass and with no Door component on the
                // down or left wall.
                if (isPossibleRotation == true && downDoor == null && leftDoor == null)
                {
                    roomArrow.ArrowRotateOnOff(true);
                }
                else
                {
                    roomArrow.ArrowRotateOnOff(false);
                }                
            }
        }
        else
        {
            IsShowMoveArrow = false;

            ShowRoomMoveArrow();
            roomArrow.ArrowRotateOnOff(false);
        }
    }

    IEnumerator Rotate(int rotateDir)
    {
        GameContext gc = GameContext.GetInstance;
        if (onFocus == true)
        {
            isRotate = true;
            Character ann = gc.stage.mainCharacter;
            float adjustDistance = 3.7f;
            // The character counts as off centre at 3.7 or more either way. For example, at +5 the
            // index becomes LEFT and the character is walked back to the centre.
            float characterDistance = ann.transform.position.x - this.transform.position.x;
            int checkWallIndex = -1;
            //현재 방에서 LEFT,RIGHT에 간격이 생긴 경우 주인공이 진행 경로에 끼어 있는 것을 방지하기 위해서
            if (characterDistance >= adjustDistance)
            {
                checkWallIndex = RoomConstants.LEFT;
            }
            else if (characterDistance <= -adjustDistance)
            {
                checkWallIndex = RoomConstants.RIGHT;
            }
            // The wall index serves only as a flag that the character needs recentring.
            if (checkWallIndex != -1)
            {
                ann.TranslocatePosition(this.transform.position.x);

                // Waits until the character leaves the Move state, then another 0.2 s.
                while (ann.State == CharacterState.Move)
                {
                    //잠시 대기
                    yield return 0;
                }
                yield return new WaitForSeconds(0.2f);
            }
        }
        // The compass child performs the actual rotation of the rooms.
        Compass com = GetComponentInChildren<Compass>();
        if (com != null)
        {
            com.RotateCompassRooms(rotateDir);
        }
        yield return 0;
    }

    //회전시 벽의 색상 변경
    private void RoomWallColorChange(int state)
    {
        foreach (GameObject o in wallObject)
        {
            if (o != null)
            {
                Renderer[] renderers = o.GetComponentsInChildren<Renderer>();
                foreach (var r in renderers)
                {
                    if (r.name.StartsWith("wall"))
                    {
                        float blend = 0f;

                        // Each frame _blend changes by 0.08, so going from 0 to 2 takes about 25
                        // frames. The limit test uses the value read before the change, so the
                        // last step overshoots.
                        switch (state)
                        {
                            case 1: //Strong
                                // State 1 swaps in the hot material, RoomWalls[1], unless a
                                // wall_hot material is already on.
                                if (r.material.name.StartsWith("wall_hot") == false)
                                {
                                    r.material = fxFactory.RoomWalls[1];
                                }
                                blend = r.material.GetFloat("_blend");
                                r.material.SetFloat("_blend", (blend + 0.08f));
                                if (blend >= 2f)
                                {
                                    isWallColorChange = false;
                                }
                                break;
                            case -1: //Light     
                                blend = r.material.GetFloat("_blend");
                                r.material.SetFloat("_blend", (blend - 0.08f));
                                // State -1 ends once the blend reaches 0, restoring RoomWalls[0]
                                // and raising AnnRotateRoom. Any single renderer reaching its
                                // limit stops the whole fade.
                                if (blend <= 0f)
                                {
                                    isWallColorChange = false;
                                    r.material = fxFactory.RoomWalls[0];
                                    GameContext.GetInstance.AnnRotateRoom = true;
                                }
                                break;
                        }
                    }
                }
            }
        }
    }

    IEnumerator RotateStep(int rotateDir, bool myRoom)
    {
        //Room 회전하는 동안 진행하지 않음.
        if (this.onFocus == true)
        {
            // For the focused room, costume and room arrows stay off until the final step.
            GameContext.GetInstance.stage.ShowCostumeArrows(false);
            this.SetEnableArrows(false);
        }
        isRotate = true;
        Transform rotateTrans = transform.root.Find("Main");
        Character ann = GameContext.GetInstance.stage.mainCharacter;
        if (myRoom == true)
        {
            // When myRoom is true, the character is parented to the room so it follows the 12-unit
            // pull along z.
            ann.transform.parent = this.transform;
        }
        iTween.MoveTo(this.gameObject, iTween.Hash("z", (transform.position.z - 12), "time", 0.7f));        
        iTween.RotateTo(ann.gameObject, Vector3.zero, 0.5f);
        GameContext gc = GameContext.GetInstance;
        gc.Audio.PlaySound("snd_ROOM_move");
        isWallColorChange = true;
        wallColorState = 1;
        yield return new WaitForSeconds(0.35f);
        // The character is detached before the spin, so it does not turn with "Main".
        if (myRoom == true)
        {
            ann.transform.parent = null;
        }
        // rotateDir 1 gives -720°, two full turns, so "Main" ends facing as before. The quarter
        // turn comes from StartRotate swapping the wall sides.
        var rotateDegree = -rotateDir * 360f * 2f;
        iTween.RotateTo(rotateTrans.gameObject, iTween.Hash("z", rotateDegree, "time", 1.0f,
        "onstart", "StartRotate", "onstarttarget", this.gameObject, "onstartparams", rotateDir.ToString(),
        "oncomplete", "EndRotate", "oncompletetarget", this.gameObject, "oncompleteparams", "0",
        "easeType", iTween.EaseType.easeOutCirc));
        gc.Audio.PlaySound("snd_ROOM_rotate");

        //방에 키가 있을경우 빛 발생
        GameObject keyObject = null;
        if (roomObjects.TryGetValue(RoomObject.ObjectType.Key, out keyObject))
        {
            keyObject.GetComponent<Key>().SetKeyGlow();
        }

        yield return new WaitForSeconds(0.6f);

        // After 0.6 s the room returns along z, with the character attached again.
        iTween.MoveTo(this.gameObject, iTween.Hash("z", (transform.position.z + 12), "time", 1.0f));
        if (myRoom == true)
        {
            ann.transform.parent = this.transform;
        }
        gc.Audio.PlaySound("snd_ROOM_move");

        yield return new WaitForSeconds(0.6f);

        if (myRoom == true)
        {
            // The character is released and set to z -2.
            ann.transform.parent = null;
            ann.transform.position = new Vector3(ann.transform.position.x, ann.transform.position.y, -2.0f);
        }
        isRotate = false;
        // The wall blend fades back, and the material is restored when the fade ends.
        isWallColorChange = true;
        wallColorState = -1;        
        gc.Audio.PlaySound("snd_ROOM_arrive");
        MonoBehaviour.Instantiate(fxFactory.RoomEffects[8], this.transform.position,
        Quaternion.identity);
        yield return 0;
        // Arrows come back one frame after the sequence ends.
        if (this.onFocus == true)
        {
            GameContext.GetInstance.stage.ShowCostumeArrows(true);
            this.SetEnableArrows(true);
        }
    }

    IEnumerator PreMove(RoomMoveDirection direction)
    {
        print("onFocus : " + onFocus + " , " + RoomManager.GetInstance.GetFocusRoom());
        if (onFocus)
        {
            GameContext gc = GameContext.GetInstance;
            Character ann = gc.stage.mainCharacter;            
            // The character is parented to the room's root and carried along by the move.
            gc.stage.mainCharacter.transform.parent = this.transform.root;            
            float adjustDistance = 3.7f;
            float characterDistance = ann.transform.position.x - this.transform.position.x;            
            bool isAdjust = false;

            // Off centre by 3.7 or more, the character rides the move only when it stands on the
            // trailing side and that wall is solid, neither Collapse nor None. Otherwise it walks
            // to the centre first.
            if (Mathf.Abs(characterDistance) >= adjustDistance)
            {
                if (direction == RoomMoveDirection.RIGHT)
                {
                    if (ann.transform.position.x < this.transform.position.x)
                    {
                        if (wall[RoomConstants.LEFT] != RoomWallType.Collapse && wall[RoomConstants.LEFT] != RoomWallType.None)
                        {
                            isAdjust = true;
                        }
                    }
                }
                else if (direction == RoomMoveDirection.LEFT)
                {
                    if (ann.transform.position.x > this.transform.position.x)
                    {
                        if (wall[RoomConstants.RIGHT] != RoomWallType.Collapse && wall[RoomConstants.RIGHT] != RoomWallType.None)
                        {
                            isAdjust = true;
                        }
                    }
                }
                
                if (!isAdjust)
                {
                    ann.TranslocatePosition(this.transform.position.x);
                    while (ann.State == CharacterState.Move)
                    {
                        yield return 0;
                    }
                    yield return new WaitForSeconds(0.2f);
                }
            }
            ann.PlayAnimationInertia(direction.ToString(), isAdjust);
        }
        // Runs for focused and unfocused rooms alike; every barrier wall is recomputed one frame
        // later.
        this.MoveRoom(direction);
        
        yield return 0;
        RoomManager roomManager = RoomManager.GetInstance;
        roomManager.SetRoomsBarreirWall(false);
    }

    private void StartMove(string arg)
    {
        GameContext gc = GameContext.GetInstance;
        if (gc.stage != null)
        {
            // Rotation is blocked for the length of the move.
            gc.stage.OnRoomMoveStart();
            isPossibleRotation = false;
            if (gc.stage.GetMapCostume() == HeroCostume.ENGINEER)
            {
                ShowEngineerArrow(false);
            }
            // MoveRoom has already updated positionX and positionY, so dolls attach using the
            // destination cell.
            gc.stage.AttachDollToRoom(positionX, positionY, this.transform);
            SaveDataManager saveDataManager = SaveDataManager.GetInstance;
            saveDataManager.PlayData.OnRoomMove();
        }
    }

    private void EndMove(string arg)
    {
        isMove = false;
        GameContext gc = GameContext.GetInstance;
        gc.Audio.PlaySound("snd_ROOM_arrive");

        POINT directionDelta = new POINT(0, 0);
        // arg is the direction name from MoveRoom. The dust lands on the leading edge, and the
        // camera shakes along the axis of motion.
        switch (arg)
        {
            case "RIGHT":
                MonoBehaviour.Instantiate(fxFactory.RoomEffects[0], new Vector3(this.transform.position.x + ROOMWIDTH / 2.0f,
                this.transform.position.y, this.transform.position.z - 10f), Quaternion.identity);
                iTween.ShakePosition(Camera.main.transform.gameObject, iTween.Hash("x", 1.5f, "time", 0.3f));
                directionDelta.x = -1;
                break;
            case "LEFT":
                MonoBehaviour.Instantiate(fxFactory.RoomEffects[1], new Vector3(this.transform.position.x - ROOMWIDTH / 2.0f,
                this.transform.position.y, this.transform.position.z - 10f), Quaternion.identity);
                iTween.ShakePosition(Camera.main.transform.gameObject, iTween.Hash("x", 1.5f, "time", 0.3f));
                directionDelta.x = 1;
                break;
            case "UP":
                MonoBehaviour.Instantiate(fxFactory.RoomEffects[2], new Vector3(this.transform.position.x,
                this.transform.position.y + ROOMHEIGHT / 2.0f, this.transform.position.z - 10f), Quaternion.identity);
                iTween.ShakePosition(Camera.main.transform.gameObject, iTween.Hash("y", 1.5f, "time", 0.3f));
                directionDelta.y = -1;
                break;
            case "DOWN":
                MonoBehaviour.Instantiate(fxFactory.RoomEffects[3], new Vector3(this.transform.position.x,
                this.transform.position.y - ROOMHEIGHT / 2.0f, this.transform.position.z - 10f), Quaternion.identity);
                iTween.ShakePosition(Camera.main.transform.gameObject, iTween.Hash("y", 1.5f, "time", 0.3f));
                directionDelta.y = 1;
                break;
            default:
                break;
        }
        
        // Under the ENGINEER costume, only the room the player moved passes its move on to a
        // mirror. An unfocused room then shows its costume arrows again.
        if (gc.stage.GetMapCostume() == HeroCostume.ENGINEER)
        {
            if (isInitialRoom)
            {
                if (myMirror != null)
                    myMirror.MoveLinkMirrorRoom(this.moveDirection);
            }
            if (onFocus)
            {
                gc.stage.mainCharacter.transform.parent = null;
            }
            else
            {
                ShowEngineerArrow(true);
            }
        }
        else
        {
            // Under other costumes, only the focused room clears the character's movement and
            // links to a mirror.
            if (onFocus)
            {
                gc.stage.mainCharacter.transform.parent = null;
                gc.stage.OnClearAnnMovement();
               
                if (myMirror != null)
                    myMirror.MoveLinkMirrorRoom(this.moveDirection);
            }   
        }
        isInitialRoom = false;

        // Checks for a wooden doll within 7 units of the room centre.
        if (Physics.CheckSphere(transform.position, 7.0f, 1 << LayerMask.NameToLayer("wodenDoll")))
        {
            gc.stage.SetRoomDollMoveEnd(positionX, positionY);
        }

        this.CheckRoomFit();

        if (gc.stage != null)
        {
            gc.stage.OnRoomMoveEnd();
            // Restores the rotation ability cleared in StartMove when a compass is still a child
            // of the room.
            OnCheckIsEnableRotate();
            gc.stage.DetachDollToRoom(positionX, positionY);
        }
    }

    public void OnCheckIsEnableRotate()
    {
        // Rotation is allowed exactly when a Compass exists under this room.
        Compass com = gameObject.GetComponentInChildren<Compass>();
        if (com != null)
        {
            this.isPossibleRotation = true;
        }
        else
        {
            this.isPossibleRotation = false;
        }    
    }

    public void ShowEngineerArrow(bool bIsShow)
    {
        RoomUIArrow[] uiArrows = gameObject.GetComponentsInChildren<RoomUIArrow>();
        foreach (RoomUIArrow uiArrow in uiArrows)
        {
            if (uiArrow.IsCostumeArrow())
            {
                // A costume arrow is hidden at z -1000 and shown at z -5. It is shown only for an
                // unfocused, still room whose move in that arrow's direction is free; non-move
                // arrow types fail that check and stay hidden.
                float posZ = -1000.0f;

                if (bIsShow)
                {
                    if (this.onFocus == false && this.isMove == false)
                    {
                        if (CheckAvailableMove(uiArrow.arrowType))
                        {
                            posZ = -5.0f;
                        }
                    }
                }

                uiArrow.transform.position = new Vector3(uiArrow.transform.position.x, uiArrow.transform.position.y, posZ);
            }
        }
    }

    public void ShowEngineerArrowHighLight(bool bIsShow)
    {
        RoomUIArrow[] uiArrows = gameObject.GetComponentsInChildren<RoomUIArrow>();
        foreach (RoomUIArrow uiArrow in uiArrows)
        {
            // Only costume arrows are highlighted; the other arrows are left as they are.
            if (uiArrow.IsCostumeArrow())
            {
                uiArrow.ShowHighlight(bIsShow);
            }
        }
    }
    #endregion
}
