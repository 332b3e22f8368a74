/*
 * Drives one arrow button attached to a room. A click runs RoomArrow, which moves or rotates the
 * room, moves a room object under remote control, or hands costume arrows to the scientist or
 * engineer handler. Awake caches the arrow's room, highlight planes, visuals and collider, and
 * clones a gamepad button guide under the arrow. UpdateHighlight shows the highlight on mouse
 * hover or when forced by ShowHighlight. ChangeArrowform switches between the normal and remote
 * visuals and collider, and Update shows or hides the guide each frame from focus, costume and
 * gamepad state.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomUIArrow : MonoBehaviour
{
    private CameraControl _cc;
	private GameObject m_objXBoxGuide = null;
	private bool m_bIsShowHighLight = false;


    private CameraControl cControl
    {
        get
        {
            if (_cc == null) {
                _cc = Camera.mainCamera.GetComponent<CameraControl>();
            }
            return _cc;
        }
    }

    public enum TYPEARROW
    {
        MOVE_RIGHT = 0,
        MOVE_LEFT = 1,
        MOVE_UP = 2,
        MOVE_DOWN = 3,
        ROTATE_RIGHT = 4,
        ROTATE_LEFT = 5,
    }
    public RoomUIArrow.TYPEARROW arrowType;
	private Room _room;
	private Transform myTrans;
	/// <summary>
	/// Collider shape for the remote form; the normal shape is read from the collider in Awake.
	/// </summary>
	private Vector3 remoteColiderSize = new Vector3(10f, 7.5f, 1f);
	private Vector3 remoteColiderCenter = new Vector3(0f, 0.5f, 0);
	private BoxCollider myColider;

	List<Renderer> highlightplanes = new List<Renderer>();

	GameObject arrow1;
	GameObject arrow2;
	GameObject circle;
	Material normalMaterial;
	Material remoteMaterial;

	Vector3 normalColiderSize;
	Vector3 normalColiderCenter;

	/// <summary>
	/// Starts at 0, so the normal form is assumed at start and a first ChangeArrowform(0) does
	/// nothing.
	/// </summary>
	int currentType;

	public void RoomArrow()
	{
		GameContext gameContext = GameContext.GetInstance;

		if (gameContext.IsPause) {
			return;
		}

		//科学者、技術者の矢印押下時の処理
		if (this.IsCostumeArrow ()) {
			// Costume arrows always return below, even when SetEvent refuses, so the remote and
			// move logic never runs for them.
			if (gameContext.stage.SetEvent (1)) {
				//科学者
				if (gameContext.stage.GetMapCostume() == HeroCostume.SCIENTIST) 
				{
					this.OnClickScientistArrow ();
				}
				//技術者
				else if (gameContext.stage.GetMapCostume () == HeroCostume.ENGINEER) 
				{
					this.OnClickEngineerArrow ();
				}
			}
			return;
		}

		Character character = gameContext.stage.mainCharacter;

		if (character.RemoteGear)
		{
			// With the remote gear, move arrows move a room object instead of the room. Rotate
			// arrows only reach SetEvent and the guide reset below.
			gameContext.stage.SetEvent (2);
			switch (arrowType) {
			case TYPEARROW.MOVE_UP:
				_room.MoveRoomObject (RoomMoveDirection.UP, Room.MoveType.REMOTECONTROL);
				break;
			case TYPEARROW.MOVE_DOWN:
				_room.MoveRoomObject (RoomMoveDirection.DOWN, Room.MoveType.REMOTECONTROL);
				break;
			case TYPEARROW.MOVE_LEFT:
				_room.MoveRoomObject (RoomMoveDirection.LEFT, Room.MoveType.REMOTECONTROL);
				break;
			case TYPEARROW.MOVE_RIGHT:
				_room.MoveRoomObject (RoomMoveDirection.RIGHT, Room.MoveType.REMOTECONTROL);
				break;
			default:
				break;
			}

			// ガイドのアニメーションを止めるために処理
			RoomManager roomManager = RoomManager.GetInstance;
			roomManager.SetRoomArrowChanage(0);
		}
		else
		{
			switch (arrowType)
			{
				case TYPEARROW.MOVE_UP:
					// The move is checked first, so SetEvent is only called for a move that
					// CheckAvailableMove allows.
					if (_room.CheckAvailableMove(arrowType)) {
						if(gameContext.stage.SetEvent(1)) {
							_room.MoveRoomEvent(RoomMoveDirection.UP, false);
						}
					}
					break;
				case TYPEARROW.MOVE_DOWN:
					if (_room.CheckAvailableMove(arrowType)) {
						if(gameContext.stage.SetEvent(1)) {
							_room.MoveRoomEvent(RoomMoveDirection.DOWN, false);
						}
					}
					break;
				case TYPEARROW.MOVE_LEFT:
					if(_room.CheckAvailableMove(arrowType)) {
						if(gameContext.stage.SetEvent(1)) {
							_room.MoveRoomEvent(RoomMoveDirection.LEFT, false);
						}
					}
					break;
				case TYPEARROW.MOVE_RIGHT:
					if(_room.CheckAvailableMove(arrowType)) {
						if(gameContext.stage.SetEvent(1)) {
							_room.MoveRoomEvent(RoomMoveDirection.RIGHT, false);
						}
					}
					break;
				case TYPEARROW.ROTATE_RIGHT:
					//回転
					if(gameContext.stage.SetEvent( 1 )) {
						_room.EventeRotateRooms( 1 );
					}
					break;
				case TYPEARROW.ROTATE_LEFT:
					if(gameContext.stage.SetEvent( 1 )) {
						_room.EventeRotateRooms( -1 );
					}
					break;
				default:
					break;
			}
		}
	}		

	//! 科学者、技術者の矢印系かどうか
	public bool IsCostumeArrow() {
		
		// Matched by name: Unity adds "(Clone)" to instantiated objects, so only clones of these
		// four prefabs count, and renaming one changes which handler a click reaches.
		if( ( this.name == "Arrow_Left(Clone)") ||
		   ( this.name == "Arrow_Right(Clone)") ||
		   ( this.name == "Arrow_Up(Clone)") ||
		   ( this.name == "Arrow_Down(Clone)")) {
			return true;
		}

		return false;		
	}

    public void OnClickScientistArrow()
    {
        GameContext gameContext = GameContext.GetInstance;

        // Checked again because this public method can be called without going through RoomArrow's
        // pause check.
        if (gameContext.IsPause) {
            return;
        }

        Character character = gameContext.stage.mainCharacter;
        // 科学者の場合
        if (character.ScientistGear && gameContext.stage != null)
        {

            RoomMoveDirection direction = RoomMoveDirection.BACK;
			
			// Rotate arrows have no direction and return without moving anything.
			switch (arrowType) {
			case TYPEARROW.MOVE_UP:
				direction = RoomMoveDirection.UP;
				break;
			case TYPEARROW.MOVE_DOWN:
				direction = RoomMoveDirection.DOWN;
				break;
			case TYPEARROW.MOVE_LEFT:
				direction = RoomMoveDirection.LEFT;
				break;
			case TYPEARROW.MOVE_RIGHT:
				direction = RoomMoveDirection.RIGHT;
				break;
			default:
				return;
			}
			// The scientist moves every room at once, while the engineer handler below moves one
			// room.
			gameContext.stage.MoveAllRoom (direction);
		}
	}

	public void OnClickEngineerArrow() {

		RoomMoveDirection direction = RoomMoveDirection.BACK;

		switch (arrowType)
		{
		case TYPEARROW.MOVE_UP:
			direction = RoomMoveDirection.UP;
			break;
		case TYPEARROW.MOVE_DOWN:
			direction = RoomMoveDirection.DOWN;
			break;
		case TYPEARROW.MOVE_LEFT:
			direction = RoomMoveDirection.LEFT;
			break;
		case TYPEARROW.MOVE_RIGHT:
			direction = RoomMoveDirection.RIGHT;
			break;
		default:
			return;
		}
		{
			// The room comes from the arrow's parent rather than the cached _room. Any null step
			// means nothing moves, but the character is still stopped afterwards.
			var parent = this.transform.parent;

			if (parent != null)
			{
				var parentObject = parent.gameObject;

				if (parentObject != null)
				{
					var room = parentObject.GetComponent<Room>();

					if (room != null)
					{
						room.MoveRoomEvent(direction, true);
					}
				}
			}
		}

		//停止に
		GameContext.GetInstance.stage.mainCharacter.StopAction();
	}

	/// <summary>ハイライト更新</summary>
	public void UpdateHighlight()
	{
        //強制的にハイライトONにするかどうか
		if(m_bIsShowHighLight == true){
			// A forced highlight wins over hover detection until ShowHighlight(false) is called.
			SetHighlight(true);
		}
		else{
			//カメラとマウスの位置からRayの生成。
			Vector3 mouseTouchPosition = Input.mousePosition;
			Ray ray = Camera.main.ScreenPointToRay(mouseTouchPosition);
			RaycastHit hit = new RaycastHit();
			
			//コライダーのあたり判定
			if (Physics.Raycast(ray, out hit, 200)) {
				if(hit.collider.gameObject.GetInstanceID() == myColider.gameObject.GetInstanceID()) {
					//ハイライトセット
					SetHighlight(true);			
				}		
				else {
					SetHighlight(false);
				}
			}	
			else {
				SetHighlight(false);
			}
		}
	}

	
	/// <summary>ハイライト</summary>
	public void ShowHighlight(bool bIsShow){
		// The flag is kept so that later UpdateHighlight calls keep the highlight on; passing
		// false hands control back to mouse hover.
		m_bIsShowHighLight = bIsShow;
		SetHighlight(m_bIsShowHighLight);
	}

	public void SetHighlight(bool setFlag) {
		foreach(Renderer r in highlightplanes) {
			r.enabled = setFlag;
		}
	}

	public void ChangeArrowform(int formType) {

		// Any formType other than 0 selects the remote form, including values that log this error.
		// Only usable for move arrows, because Awake resolves arrow1, arrow2 and circle only for
		// them.
		if (formType >1) {
			Debug.LogError ("type is 0 or 1");
		}

		if (currentType == formType) {
			return;
		}

		currentType = formType;

		// Form 0 restores the collider shape saved in Awake; any other form switches to the remote
		// size and center.
		if (currentType == 0) {
			arrow1.SetActive(true);
			arrow2.SetActive(false);
			circle.renderer.material = normalMaterial;
			myColider.size = normalColiderSize;
			myColider.center = normalColiderCenter;
		}else {
			arrow1.SetActive(false);
			arrow2.SetActive(true);
			circle.renderer.material = remoteMaterial;
			myColider.size = remoteColiderSize;
			myColider.center = remoteColiderCenter;
		}
	}

    private void Awake()
    {
		myTrans = this.transform;
		// The first Room under the arrow's root object is the one that move and rotate clicks act
		// on.
		_room = myTrans.root.GetComponentInChildren<Room>();
		Renderer[] renderers = myTrans.GetComponentsInChildren<Renderer> ();
		foreach (Renderer r in renderers) {
			if(r.name == "highlightplane"){
				highlightplanes.Add(r);
				r.enabled = false;
			}
		}

		if (arrowType != TYPEARROW.ROTATE_LEFT && arrowType != TYPEARROW.ROTATE_RIGHT) {
			arrow1 = myTrans.Find ("arrow1").gameObject;
			arrow2 = myTrans.Find ("arrow2").gameObject;
			circle = myTrans.Find ("circle").gameObject;
			// Reading renderer.material gives the renderer its own material instance in Unity, and
			// OnDestroy destroys these.
			normalMaterial = arrow1.renderer.material;
			remoteMaterial = arrow2.renderer.material;
		}

		myColider = this.collider as BoxCollider;
		// Saved so that ChangeArrowform(0) can restore the collider after the remote form.
		normalColiderCenter = myColider.center;
		normalColiderSize = myColider.size;
        _InitXBoxGuide();
    }

    private void _InitXBoxGuide()
    {
        GameObject newGuideObj = null;
        switch (arrowType)
        {
        case TYPEARROW.MOVE_LEFT:
            newGuideObj = GameObject.Find("XBoxGuide_X");
            break;
        case TYPEARROW.MOVE_RIGHT:
            newGuideObj = GameObject.Find("XBoxGuide_B");
            break;
        case TYPEARROW.MOVE_UP:
            newGuideObj = GameObject.Find("XBoxGuide_Y");
            break;
        case TYPEARROW.MOVE_DOWN:
            newGuideObj = GameObject.Find("XBoxGuide_A");
            break;
        case TYPEARROW.ROTATE_LEFT:
            newGuideObj = GameObject.Find("XBoxGuide_LB");
            break;
        case TYPEARROW.ROTATE_RIGHT:
            newGuideObj = GameObject.Find("XBoxGuide_RB");
            break;
        }
        if (newGuideObj != null)
        {
            // The guide is a clone of a scene template found by name, placed above and in front of
            // the arrow, and hidden until Update shows it. If no template is found, the guide
            // stays null and Update skips it.
            m_objXBoxGuide = Instantiate(newGuideObj) as GameObject;
            if (m_objXBoxGuide != null)
            {
                m_objXBoxGuide.transform.parent = this.gameObject.transform;
                m_objXBoxGuide.transform.localPosition = new Vector3(0, 1, -1);
                m_objXBoxGuide.transform.rotation = Quaternion.Euler(0, 0, 0);
                m_objXBoxGuide.SetActive(false);
            }
        }
    }


	private void Update()
    {
        if (GameContext.GetInstance.stage == null)
        {
            return;
        }
		// While there is no stage, the game has not started or it is paused, the guide keeps its
		// last visibility.
		if(!GameContext.GetInstance.isGameStart || GameContext.GetInstance.IsPause) {
			return;
		}
        if (m_objXBoxGuide != null)
        {
            // The guide's parent is this arrow, so an inactive arrow hides its guide.
            if (m_objXBoxGuide.transform.parent != null && m_objXBoxGuide.transform.parent.gameObject.activeSelf)
            {
                if (IsCostumeArrow())
                {
                    switch (GameContext.GetInstance.stage.GetMapCostume())
                    {
                    case HeroCostume.ENGINEER:
                        {
                            // For the engineer, the guide shows only on the room the stage marks
                            // as focused and only with a gamepad connected. An arrow without a
                            // parent leaves the guide as it was.
                            if (this.gameObject.transform.parent != null)
                            {
                                Room room = this.gameObject.transform.parent.gameObject.GetComponent<Room>();
                                if (GameContext.GetInstance.stage.IsEngineerFocusedRoom(room))
                                {
                                    m_objXBoxGuide.SetActive(GameContext.GetInstance.IsGamePadConnected);
                                }
                                else {
                                    m_objXBoxGuide.SetActive(false);
                                }

                            }
                        }
                        break;
                    case HeroCostume.SCIENTIST:
                        m_objXBoxGuide.SetActive(GameContext.GetInstance.IsGamePadConnected);
                        break;
                    default:
                        m_objXBoxGuide.SetActive(false);
                        break;
                    }
                }
                else if (RoomManager.GetInstance.GetFocusRoom() == _room)
                {
                    m_objXBoxGuide.SetActive(GameContext.GetInstance.IsGamePadConnected);
                }
                else
                {
                    m_objXBoxGuide.SetActive(false);
                }
            }
            else
            {
                m_objXBoxGuide.SetActive(false);
            }
        }
    }

	private void OnDestroy(){
		Destroy(normalMaterial);
		Destroy(remoteMaterial);
		normalMaterial = null;
		remoteMaterial = null;
	}

}
