/*
 * Drives the player character as a per-frame state machine built around _state. Update reads
 * controller input, then runs OnPreUpdate to decide transitions, DoAtion to perform the movement
 * or object action for the current state, and SetAnimaiton to start the matching animation.
 * TouchRoom is the single entry for touch and controller input: it sets the target x (movePointX),
 * the direction and the object to use, then switches to Move. When Movement arrives, OnPreUpdate
 * branches on the object's type into ladder, phone, closet, ventilator, bomb or magnet sequences.
 * Collision and trigger callbacks feed walls, doors, keys and pickups into the same fields, and
 * most sequences end in SetIdleState, which resets the target, the clicked object and the
 * rotation.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public partial class Character : MonoBehaviour
{
    public   SkinnedMeshRenderer[]  renderBody;
    public   SkinnedMeshRenderer[]  renderEye;
    public   SkinnedMeshRenderer    renderFace;
    public   SkinnedMeshRenderer[]  renderLamp;
    public   SkinnedMeshRenderer[]  renderLampGlass;
    /// <summary>
    /// Its material's shader is swapped by LampShaderChange, and the renderer is hidden for the
    /// middle of a phone teleport by CallTeleportEffect.
    /// </summary>
    public   Renderer               lampFX;

    /// <summary>
    /// Deactivated in Start unless GameContext.ThemeLevel is 4.
    /// </summary>
    public   GameObject breathFX;

    /// <summary>
    /// Finds the scene object named "FXFactory" on first use and caches its component. If the
    /// object does not exist the getter returns null and searches again on the next access.
    /// </summary>
    protected FXFactory fxFactory
    {
        get
        {
            if( null == _fxFactory )
            {
                GameObject oFX = GameObject.Find( "FXFactory" );
                if( null != oFX )
                    _fxFactory = oFX.GetComponent<FXFactory>();
            }

            return _fxFactory;
        }
    }
    FXFactory _fxFactory = null;

    /// <summary>
    /// Same lazy lookup as fxFactory, for the object named "ObjectFactory". UseInappItemBomb reads
    /// its InappObject array.
    /// </summary>
    protected ObjectFactory objFactory
    {
        get
        {
            if( null == _objFactory )
            {
                GameObject oObj = GameObject.Find( "ObjectFactory" );
                if( null != oObj )
                    _objFactory = oObj.GetComponent<ObjectFactory>();
            }
            
            return _objFactory;
        }
    }
    ObjectFactory _objFactory = null;


    /// <summary>
    /// When true, Update returns at once, so no input, state transition or animation is processed
    /// for this instance.
    /// </summary>
    public bool isDummy = false;

    RoomManager roomManager;
    GameContext gc;

    /// <summary>
    /// The room object whose controller guide is currently shown. UpdateRoomObjectHighLight
    /// maintains it and UseHighLightedRoomObject consumes it.
    /// </summary>
    RoomObject m_objNearest;
    /// <summary>
    /// Destination phone for the costume teleport. OnUseCostumeEffectCellPhone sets it and DoAtion
    /// reads it every frame in UseCostumeTeleport.
    /// </summary>
    Phone costumeTargetPhone;
    /// <summary>
    /// Seconds accumulated inside teleport effect steps 1 and 3. A value of exactly 0 marks the
    /// first frame of step 1, when the arrival effect is spawned.
    /// </summary>
    float waitCallTime;
    RoomObject highlightedObject;
    /// <summary>
    /// Seconds the idle animation has kept playing. At 8 the Idle branch of SetAnimaiton switches
    /// to Browse. Several interactions reset it to 0.
    /// </summary>
    float idleTime;
    /// <summary>
    /// Set when a ventilator interaction begins. UseVentilator flips it back after firing the
    /// switch, so the switch fires once per interaction.
    /// </summary>
    bool ventil;
    /// <summary>
    /// Door the character collided with, and the adjoining door found by raycast, if any. UseKey
    /// unlocks them and DoorOpen opens them, then clears both.
    /// </summary>
    Door door;
    Door nextDoor;
    Transform myTransform;
    Animation ani;
    /// <summary>
    /// Horizontal direction: -1, 0 or 1. Facing is derived as forward = -moveDirection * right, and
    /// the sign turns every arrival test into a single "has reached or passed" comparison.
    /// </summary>
    float moveDirection;
    /// <summary>
    /// Direction for which facing was last applied in the Move animation. TouchRoom uses it after a
    /// wall hit to tell whether a new target lies further the same way. Idle resets it to 0.
    /// </summary>
    float moveDirection_Pre;
    CharacterController controller;
    /// <summary>
    /// Target x for walking. SetIdleState resets it to the current x.
    /// </summary>
    float movePointX;
    /// <summary>
    /// Target y for a ladder climb: one Room.ROOMHEIGHT above or below the start.
    /// </summary>
    float movePointY;
    /// <summary>
    /// Object to use once the walk reaches movePointX. Null means a plain walk that ends in Idle.
    /// </summary>
    RoomObject clickedObject;
    /// <summary>
    /// 1 climbs up, -1 climbs down, 0 means no ladder. It multiplies the climb velocity and signs
    /// the ladder arrival test.
    /// </summary>
    float ladderUpDown;
    /// <summary>
    /// Progress through the teleport effect, 0 to 4. Step 4 tells OnPreUpdate the effect is done,
    /// and OnPreUpdate resets it to 0.
    /// </summary>
    int callEffectStep;
    /// <summary>
    /// Exit sequence progress: 1 while walking to the exit, 2 while the exit animation plays.
    /// </summary>
    int exitStep;
    /// <summary>
    /// In-app item progress: 0 while walking to the spot, 1 while the item acts, 2 while waiting
    /// for it to finish.
    /// </summary>
    int iapItemStep;
    /// <summary>
    /// OnChangeState does not update this. The animation code assigns it by hand to record which
    /// sequence already started its clip. For Die it marks that the death clip has begun.
    /// </summary>
    CharacterState _prevState;
    CharacterState _state;
    GameObject inappMagnet;
    bool iapMasterkey;
    bool iapBless;
    bool iapRemoteGear;
    bool iapScientistGear;
    public bool iapRemover;
    /// <summary>
    /// Set by wall and door collisions. TouchRoom then refuses to walk further in the previous
    /// direction. Cleared whenever a new move or idle starts.
    /// </summary>
    public bool dontMove;
    HeroEffect effect;
    bool inPoisonGasArea;
    int poisonGasAreaInterCount;

    /// <summary>
    /// Vector3.zero doubles as "not yet computed", so CallTeleportEffect looks up the receiving
    /// phone only once per call.
    /// </summary>
    Vector3 recvPhonePosition = Vector3.zero;
    /// <summary>
    /// Duration and delay of the iTween turn back to zero rotation. With both at 1, the character
    /// turns over one second after waiting one second.
    /// </summary>
    float turnTime = 1f;
    float turnDelay = 1f;
    Vector3 moveVector = Vector3.zero;
    /// <summary>
    /// Units per second. At 60 frames per second a walk advances 30/60 = 0.5 units per frame, and a
    /// ladder climb advances 0.25.
    /// </summary>
    float moveSpeed = 30f;
    float moveSpeed_ladder = 15f;
    /// <summary>
    /// -1 means the key is not held. Otherwise each field holds the matching _getKey constant,
    /// which IsGetKey compares and UseKey passes to Door.BeUnlocked.
    /// </summary>
    int keyGold = -1;
    int keySilver = -1;
    int keyBronze = -1;
    /// <summary>
    /// Selects which item sub-sequence OnPreUpdate, DoAtion and SetAnimaiton follow while the state
    /// is UseInAppItem. Any value without a case there sends the character back to Idle.
    /// </summary>
    IAPItem useInappItem = IAPItem.NoItem;
    /// <summary>
    /// Switched to "idle_shake" in Start when ThemeLevel is 4. Every return to idle plays this
    /// name.
    /// </summary>
    string idleAniName = "idle";

    public void MoveAllRoom(RoomMoveDirection roomMoveDir)
    {
        // StartCoroutine lets the room move run across several frames instead of finishing inside
        // this call.
        StartCoroutine(MoveAllRooms(roomMoveDir));
    }

    /// <summary>
    /// Only assigns _state, with no side effects. Other code detects state entry by checking
    /// _prevState or whether the state's clip is playing.
    /// </summary>
    void OnChangeState(CharacterState newState)
    {
        _state = newState;
        return;
    }

    /// <summary>
    /// Drops at most one bomb per focused room, and only in states that IsEnableUseItem allows. It
    /// flags the event on GameContext, spawns InappObject[2] at the room's position and records the
    /// item use. Returns true only when a bomb was placed.
    /// </summary>
    public bool UseInappItemBomb()
	{
		if(IsEnableUseItem())
		{
			RoomManager roomManager = RoomManager.GetInstance;
            Room objFocusRoom = roomManager.GetFocusRoom();

            // An InappBomb already inside the focus room blocks a second drop, and nothing is
            // recorded.
            if(objFocusRoom.GetComponentInChildren<InappBomb>() != null)
            {
                return false;
            }

			GameContext gc = GameContext.GetInstance;
			gc.iapEventStart = true;
			gc.usedIapItem = IAPItem.Bomb;

			gc.Audio.PlaySound( "snd_bomb_drop" );
			gc.Audio.PlaySound( "snd_bomb_fuzz" );

            Instantiate(objFactory.InappObject[2],
                        roomManager.GetFocusRoom().transform.position,
                        Quaternion.identity);

			SaveDataManager sd = SaveDataManager.GetInstance;
			sd.PlayData.OnUseItem();

            return true;
		}

        return false;
	}
    
    
    public CharacterState State
    {
        get 
        {
            return _state;
        }
    }

    public bool RemoteGear
    {
        get {return iapRemoteGear;}
        set {iapRemoteGear = value;}
    }

    public bool ScientistGear
    {
        get { return iapScientistGear; }
        set { iapScientistGear = value; }
    }


    /// <summary>
    /// true selects Shaders[1] and false selects Shaders[0] for the lamp material.
    /// </summary>
    public void LampShaderChange(bool onoff)
    {
        if( onoff )
            lampFX.material.shader = fxFactory.Shaders[1];
        else
            lampFX.material.shader = fxFactory.Shaders[0];
    }

    /// <summary>
    /// Returns true only when AcrossKey has stored the same constant in the field for that key
    /// type. Any other keyType returns false.
    /// </summary>
    public bool IsGetKey(int keyType)
    {
        if (keyType == _getKey.GOLD)
        {
            if (keyGold == _getKey.GOLD)
            {
                return true;
            }
        }
        else if (keyType == _getKey.SILVER)
        {
            if (keySilver == _getKey.SILVER)
            {
                return true;
            }
        }
        else if (keyType == _getKey.BRONZE)
        {
            if (keyBronze == _getKey.BRONZE)
            {
                return true;
            }
        }
        return false;
    }

    public void ResetIdleTime()
    {
        idleTime = 0;
    }

    /// <summary>
    /// Starts a walk to an absolute x and clears dontMove, so a walk blocked by a wall can resume.
    /// A target equal to the current x counts as -1. For example, from x=10 to 15 the direction is
    /// 1 and forward becomes -right.
    /// </summary>
    public void TranslocatePosition(float setPosition)
    {
        movePointX = setPosition;

        if(movePointX > myTransform.position.x)
        {
            moveDirection = 1;
        }
        else
        {
            moveDirection = -1;
        }
        myTransform.forward = -moveDirection * Vector3.right;

        OnChangeState(CharacterState.Move);
        
        dontMove = false;        
    }

    /// <summary>
    /// Walks by a relative offset without changing the state. Offsets within 3 units cancel the
    /// move: the direction becomes 0 and the target the current x. For example, -7 at x=20 gives
    /// direction -1 and target 13.
    /// </summary>
    public void AdjustPosition(float moveDistance)
    {

        if (Mathf.Abs(moveDistance) <= 3.0f)
        {
            moveDirection = 0;
            movePointX = myTransform.position.x;
            return;
        }

        if (moveDistance > 0.0f)
        {
            moveDirection = 1;
        }
        else if(moveDistance < 0.0f)
        {
            moveDirection = -1.0f;
        }
        myTransform.forward = -moveDirection * Vector3.right;
        movePointX = myTransform.position.x + moveDistance;
        dontMove = false;
    }

    /// <summary>
    /// Turns a tap on a room, and optionally an object in it, into a walk target, a ladder target
    /// or an interaction target. The controller code routes through here too. It is accepted only
    /// while not paused and in Idle, Move, Browse, Stop or LadderMiss.
    /// </summary>
    public void TouchRoom(Vector3 touchPoint, Room touchRoom,GameObject touchObject = null)
    {
        GameContext gc = GameContext.GetInstance;
        if (gc.IsPause)
        {
            return;
        }

        if (_state != CharacterState.Idle &&
            _state != CharacterState.Move &&
            _state != CharacterState.Browse &&
            _state != CharacterState.Stop &&
            _state != CharacterState.LadderMiss)
        {
            return;
        }

        if (_state == CharacterState.UseInAppItem)
        {
            return;
        }

        if (touchRoom == null)
        {
            return;
        }

        //UnHighlight everything when character has no plan to DoInteract,
        //else highlight the DoInteract object
        if (touchObject != null)
        {
            // The highlight follows the tapped object immediately. SetHighlightedObject ignores
            // objects outside the focus room.
            SetHighlightedObject(touchObject.GetComponent<RoomObject>());
        }
        else
        {
            SetHighlightedObject(null);
        }

        clickedObject = null;
        // Defaults to the tapped x. A ladder or object below replaces it with that object's x.
        movePointX = touchPoint.x;

        RoomManager roomManager = RoomManager.GetInstance;
        Room focusRoom = roomManager.GetFocusRoom();

        if (touchObject != null)
        {
            // Objects in a room on another row are not used as targets. Only the focus row's
            // objects can be interacted with directly.
            if (touchRoom.positionY == focusRoom.positionY)
            {
                clickedObject = touchObject.GetComponent<RoomObject>();
            }
        }

        int touchRoomPositionDirection = 0; //X axis Direction among -1 == left, 0 == center, 1 == right
        if (touchRoom.positionX < focusRoom.positionX)
        {
            touchRoomPositionDirection = -1;
        }
        else if (touchRoom.positionX > focusRoom.positionX)
        {
            touchRoomPositionDirection = 1;
        }

        GameObject touchLadder = null;

        // A tap one row away looks for a ladder. positionY + 1 is treated as up, matching the
        // rooms[x, y + 1] lookup used when the climb starts.
        if (touchRoom.positionY == focusRoom.positionY + 1)
        {
            ladderUpDown = 1f;
            touchLadder = GetLadderObject(touchRoomPositionDirection, focusRoom, touchRoom, ladderUpDown);
        }
        else if (touchRoom.positionY == focusRoom.positionY - 1)
        {
            ladderUpDown = -1f;
            touchLadder = GetLadderObject(touchRoomPositionDirection, focusRoom, touchRoom, ladderUpDown);
        }

        // A found ladder replaces any tapped object as the target. With no ladder, ladderUpDown
        // returns to 0 so a later arrival does not try to climb.
        if (touchLadder != null)
        {
            clickedObject = touchLadder.GetComponent<Ladder>();
        }
        else
        {
            ladderUpDown = 0;
        }

        if (clickedObject != null)
        {
            movePointX = clickedObject.transform.position.x;
        }

        // Recomputes the direction for the final target. An exactly equal x gives 0, which makes
        // the arrival test in OnPreUpdate succeed on the next frame.
        float distance = Mathf.Abs(movePointX - myTransform.position.x);
        if (movePointX > myTransform.position.x)
        {
            moveDirection = 1;
        }
        else if (movePointX < myTransform.position.x)
        {
            moveDirection = -1;
        }
        else
        {
            moveDirection = 0;
        }

        // A tap within 2 units of the character with nothing to use changes no state. movePointX
        // and moveDirection have already been updated above, though.
        if (distance < 2.0f && (touchObject == null && clickedObject == null))
        {
            //touch current position
            return;
        }

        if (dontMove)
        {
            // After a wall or door hit, a target further in the previous direction is refused. For
            // example, with moveDirection_Pre 1, x=10 and target 20, 10 < 20 holds, so the
            // character steps 5 units along its forward x instead and drops the target.
            if (myTransform.position.x * moveDirection_Pre < movePointX * moveDirection_Pre)
            {
                OnChangeState(CharacterState.LadderMiss);
                TranslocatePosition(transform.position.x + 5 * transform.forward.x);
                clickedObject = null;
                return;
            }
        }
        dontMove = false;

        OnChangeState(CharacterState.Move);


        // Costume and room-rotate arrows are hidden while walking. SetIdleState and StopMove show
        // them again.
        if (gc.stage != null)
        {

            if (gc.stage.GetMapCostume() == HeroCostume.ENGINEER)
            {
                gc.stage.ShowEngineerArrow(false);
            }
            if (gc.stage.GetMapCostume() == HeroCostume.SCIENTIST)
            {
                gc.stage.ShowScientistArrow(false);
            }
            if(focusRoom != null)
            {
                focusRoom.ShowRoomRotateArrow(false);
            }
        }

    }


    /// <summary>
    /// Returns the first Ladder object found in the row that must hold it. That is the focus row
    /// when going up and the touched row when going down. Columns are restricted by the direction
    /// to the touched room: only the focus column for 0, columns at or left of the focus for -1,
    /// columns at or right of it for 1. Returns null when no room qualifies.
    /// </summary>
    GameObject GetLadderObject(int targetRoomDirection, Room focusRoom, Room touchRoom, float ladderUpDown)
    {
        GameContext gc = GameContext.GetInstance;
        GameObject touchLadder = null;
        RoomManager roomManager = RoomManager.GetInstance;
        Room tempRoom = null;

        for (int i = 0; i < gc.stage.GetMapHeight(); i++)
        {
            if (targetRoomDirection == 0)
            {
                for (int j = 0; j < gc.stage.GetMapWidth(); ++j)
                {
                    if (j == focusRoom.positionX)
                    {
                        // stage.rooms holds room ids, and roomManager's indexer turns an id into a
                        // Room. Null cells are skipped.
                        tempRoom = roomManager[gc.stage.rooms[j, touchRoom.positionY]];
                        if (ladderUpDown == 1f)
                        {
                            tempRoom = roomManager[gc.stage.rooms[j, focusRoom.positionY]];
                        }
                        if (tempRoom == null)
                        {
                            continue;
                        }
                        if (tempRoom.GetRoomObject(RoomObject.ObjectType.Ladder) != null)
                        {
                            touchLadder = tempRoom.GetRoomObject(RoomObject.ObjectType.Ladder);
                            return touchLadder;
                        }
                    }
                }
            }
            else if (targetRoomDirection == -1)
            {
                // Scans right to left, so the column nearest the focus on the left side is checked
                // first.
                for (int j = gc.stage.GetMapWidth(); j >= 0; --j)
                {
                    if (j <= focusRoom.positionX)
                    {
                        tempRoom = roomManager[gc.stage.rooms[j, touchRoom.positionY]];
                        if (ladderUpDown == 1f)
                        {
                            tempRoom = roomManager[gc.stage.rooms[j, focusRoom.positionY]];
                        }
                        if (tempRoom == null)
                        {
                            continue;
                        }
                        if (tempRoom.GetRoomObject(RoomObject.ObjectType.Ladder) != null)
                        {
                            touchLadder = tempRoom.GetRoomObject(RoomObject.ObjectType.Ladder);
                            return touchLadder;
                        }
                    }
                }
            }
            else if (targetRoomDirection == 1)
            {
                // Scans left to right, skipping columns left of the focus, so the nearest column
                // on the right is checked first. For example, focus at column 2 and a touch at
                // column 4 one row up checks rooms[2, fy], then [3, fy], then [4, fy].
                for (int j = 0; j < gc.stage.GetMapWidth(); ++j)
                {
                    if (j >= focusRoom.positionX)
                    {
                        tempRoom = roomManager[gc.stage.rooms[j, touchRoom.positionY]];
                        if (ladderUpDown == 1f)
                        {
                            tempRoom = roomManager[gc.stage.rooms[j, focusRoom.positionY]];
                        }
                        if (tempRoom == null)
                        {
                            continue;
                        }
                        if (tempRoom.GetRoomObject(RoomObject.ObjectType.Ladder) != null)
                        {
                            touchLadder = tempRoom.GetRoomObject(RoomObject.ObjectType.Ladder);
                            return touchLadder;
                        }
                    }
                }
            }
        }

        return touchLadder;
    }

    /// <summary>
    /// Acts only while walking. It idles the character and shows the room-rotate arrow and the
    /// scientist arrow. SetIdleState covers the engineer arrow.
    /// </summary>
    public void StopMove()
    {
        if (_state == CharacterState.Move)
        {
            StopAction();

            RoomManager roomManager = RoomManager.GetInstance;
            Room objFocusRoom = roomManager.GetFocusRoom();
            if (objFocusRoom != null)
            {
                objFocusRoom.ShowRoomRotateArrow(true);
            }

            GameContext gc = GameContext.GetInstance;
            if (gc.stage != null)
            {
                if (gc.stage.GetMapCostume() == HeroCostume.SCIENTIST)
                {
                    gc.stage.ShowScientistArrow(true);
                }
            }
        }
    }

    /// <summary>
    /// Idles the character and clears the click highlight.
    /// </summary>
    public void StopAction()
    {
        SetIdleState();
        SetHighlightedObject(null);
    }

    /// <summary>
    /// Entering UseLamp makes SetAnimaiton loop "lamp_use". Turning it off goes through
    /// SetIdleState to reset the target and rotation.
    /// </summary>
    public void SetLampAnimation(bool onoff)
    {
        if (onoff)
        {
            OnChangeState(CharacterState.UseLamp);
        }
        else
        {
            SetIdleState();
        }
    }

    /// <summary>
    /// Places the character 8.25 below the target y, the same offset phone teleports use, keeping
    /// its own z. SetCharacterRoom then refocuses the room underneath, which can also start the
    /// exit walk.
    /// </summary>
    public void Teleport(Vector3 targetPostion)
    {
        //Set character position
        myTransform.position = new Vector3(targetPostion.x, targetPostion.y - 8.25f, myTransform.position.z);
        SetCharacterRoom();
    }

    /// <summary>
    /// Enters Die, which SetAnimaiton turns into the explosion clip and OnPreUpdate then into Dead,
    /// and records the death.
    /// </summary>
    public void EnterPosiongasArea()
    {
        OnChangeState(CharacterState.Die);
        SaveDataManager sd = SaveDataManager.GetInstance;
        sd.PlayData.OnAnnDead();
    }

    public void EscapePosiongasArea()
    {
        // The counter counts overlapping areas. The flag clears only when the last one is left,
        // that is when the count is 1 before the decrement.
        if (poisonGasAreaInterCount == 1)
        {
            inPoisonGasArea = false;
        }
        poisonGasAreaInterCount--;
    }

    public void AcrossMarionette()
    {
        // Removes running tweens, then snaps rotation to zero at time 0, so no turn competes with
        // the death animation.
        RemoveAllItweens();
        iTween.RotateTo(gameObject, Vector3.zero, 0);
        OnChangeState(CharacterState.Die);

        print("AcrossMarionette");

        SaveDataManager sd = SaveDataManager.GetInstance;
        sd.PlayData.OnAnnDead();
    }

    public void Explosion()
    {
        // Applies the blackened look at once. SetBlackenAnnDelay applies it after 0.2 s instead.
        fxFactory.SetBlackenAnn();
        OnChangeState(CharacterState.Die);

        print("Explosion");

        SaveDataManager sd = SaveDataManager.GetInstance;
        sd.PlayData.OnAnnDead();
    }

    /// <summary>
    /// Plays a short push animation for a room-move direction. UP and DOWN also force Idle. LEFT
    /// and RIGHT keep the state, and their wall variants use Play, which switches instantly instead
    /// of blending. Any other string does nothing.
    /// </summary>
    public void PlayAnimationInertia(string dir, bool closebyWall)
    {
        switch (dir)
        {
            case "UP":
                ani.Rewind("up_move");
                ani.CrossFade("up_move");
                OnChangeState(CharacterState.Idle);
                break;
            case "DOWN":
                ani.Rewind("down_move");
                ani.CrossFade("down_move");
                OnChangeState(CharacterState.Idle);
                break;
            case "RIGHT":
                if (closebyWall)
                {
                    ani.Rewind("R_move_wall");
                    ani.Play("R_move_wall");
                }
                else
                {
                    ani.Rewind("R_move");
                    ani.CrossFade("R_move");
                }
                break;
            case "LEFT":
                if (closebyWall)
                {
                    ani.Rewind("L_move_wall");
                    ani.Play("L_move_wall");
                }
                else
                {
                    ani.Rewind("L_move");
                    ani.CrossFade("L_move");
                }
                break;
            default:
                break;
        }
    }

    public void PlayAnimationCompassStand()
    {
        // Clears tweens so CompassJump's clip plays without a pending turn. SetAnimaiton returns
        // to Idle near the clip's end.
        RemoveAllItweens();
        OnChangeState(CharacterState.CompassJump);
    }


    void Awake() {
        // Cached in Awake so other objects' Start methods can already use the controller and
        // transform.
        controller = GetComponent<CharacterController>();
        gc = GameContext.GetInstance;
        myTransform = transform;
    }

    // Use this for initialization
    void Start()
    {
		ani = myTransform.GetComponentInChildren<Animation>();

		// Playback speed multipliers per clip. "ventilator_stand" is assigned twice, and the later
		// value of 1.7 is the one that applies.
		ani["ladder_start"].speed = 1.5f;
        ani["up_move"].speed = 2.8f;
        ani["down_move"].speed = 2.8f;
        ani["R_move"].speed = 2.3f;
        ani["L_move"].speed = 2.3f;
        ani["browse"].speed = 1.45f;
        ani["lamp_use"].speed = 1.0f;
        ani["ventilator_stand"].speed = 1.4f;
        ani["compass_stand"].speed = 1.4f;

        //cell phone
        ani["tel_start"].speed = 1.7f;
        ani["tel_end"].speed = 1.7f;

        ani["exit"].speed = 1.0f;
        ani["RevolvingDoor_start"].speed = 1.7f;
        ani["RevolvingDoor_end"].speed = 1.7f;

        ani["magnet"].speed = 1.7f;
        ani["ventilator_stand"].speed = 1.7f;

        effect = myTransform.GetComponentInChildren<HeroEffect>();
        gc = GameContext.GetInstance;
        roomManager = RoomManager.GetInstance;

        // Theme level 4 uses the shaking idle and keeps the breath effect. Every other theme hides
        // the breath effect.
        if( gc.ThemeLevel == 4 )
            idleAniName = "idle_shake";
        else
        {
            breathFX.SetActive( false );
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        if(isDummy)
        {
            return;
        }

        GameContext gc = GameContext.GetInstance;

        // Controller input is read only after the game has started, while the left trigger is not
        // held and while no room is moving.
        if (gc.isGameStart == true && XBoxController.GetInstance.IsKeyPress_LeftTrigger() == false)
        {
            if(IsAnyRoomMoving() == false)
            {
                Update_XBoxController();
            }
        }

        // The order matters. OnPreUpdate may switch the state, DoAtion then acts on the new state
        // in the same frame, and SetAnimaiton starts its clip last. For example, an idle set in
        // OnPreUpdate keeps DoAtion from running the old state's action.
        OnPreUpdate();
        DoAtion();
        SetAnimaiton();
    }

    /// <summary>
    /// Checks every pooled room and returns true if any has isMove set.
    /// </summary>
    bool IsAnyRoomMoving()
    {
        bool ret = false;
        foreach(Room r in roomManager._pool.Values)
        {
            if(r.isMove)
            {
                ret = true;
            }
        }

        return ret;
    }

    /// <summary>
    /// Maps the stick onto TouchRoom calls. It applies the same state gate as TouchRoom, and also
    /// blocks input during a costume effect and during Exit.
    /// </summary>
    void Update_XBoxController()
    {
        if (XBoxController.GetInstance.IsEnableController() == false)
        {
            return;
        }

        if (gc.stage.bIsActiveCostumeEffect == true)
        {
            return;
        }

        if (gc.IsPause)
        {
            return;
        }

        if (_state != CharacterState.Idle &&
            _state != CharacterState.Move &&
            _state != CharacterState.Browse &&
            _state != CharacterState.Stop &&
            _state != CharacterState.LadderMiss)
        {
            return;
        }

        if (_state == CharacterState.UseInAppItem)
        {
            return;
        }

        if (State == CharacterState.Exit)
        {
            return;
        }


        //Move
        float fMoveSpeedX = XBoxController.GetInstance.MoveSpeedHorizen;
        float fMoveSpeedY = XBoxController.GetInstance.MoveSpeedVertical;
        // A vertical push over 0.5 targets the room in the same column. Positive stick values
        // select positionY - 1 and negative ones positionY + 1. TouchRoom then searches that row
        // for a ladder.
        if(Mathf.Abs(fMoveSpeedY) > 0.5f)
        {
            RoomManager roomManager = RoomManager.GetInstance;
            Room objFocusRoom = roomManager.GetFocusRoom();
            Room objNeighborRoom = null;
            if(fMoveSpeedY > 0.0f)
            {
                objNeighborRoom = roomManager.GetRoom(objFocusRoom.positionX, objFocusRoom.positionY - 1);
            }
            else
            {
                objNeighborRoom = roomManager.GetRoom(objFocusRoom.positionX, objFocusRoom.positionY + 1);
            }

            if(objNeighborRoom != null)
            {
                TouchRoom(objNeighborRoom.transform.position, objNeighborRoom,null);
            }
        }
        else if(fMoveSpeedX != 0.0f && Mathf.Abs(fMoveSpeedX) > 0.1f)
        {
            Vector3 v3targetPos = gameObject.transform.position;
            // The horizontal stick value is added directly to the current x. For example, 0.8 at
            // x=10 taps x=10.8. A tap that close updates the target but stays under TouchRoom's
            // 2-unit threshold.
            v3targetPos.x += fMoveSpeedX;

            RoomManager roomManager = RoomManager.GetInstance;
            Room touchRoom = roomManager.GetRoom(v3targetPos);
            if(touchRoom != null)
            {
                TouchRoom(v3targetPos, touchRoom, null);
            }
        }




        //InteractionObject
        UpdateRoomObjectHighLight();
        if (XBoxController.GetInstance.IsKeyUp_RightTrigger() == true)
        {
            UseHighLightedRoomObject();
        }
    }

    /// <summary>
    /// Shows or hides the controller guide on an object that has a HighlightPlane child, on the
    /// object itself and on the stage. Null objects and objects without a plane are ignored.
    /// </summary>
    void _ShowRoomObjectXBoxGuide(RoomObject objRoomObject, bool bIsShow)
    {
        if(objRoomObject == null)
        {
            return;
        }

        HighlightPlane xboxButton = objRoomObject.GetComponentInChildren<HighlightPlane>();
        if(xboxButton != null)
        {
            xboxButton.renderer.enabled = bIsShow;
            objRoomObject.ShowXBoxGuide(bIsShow);

            GameContext.GetInstance.stage.ToggleRoomObjectGuide( objRoomObject.gameObject, bIsShow );
        }
    }

    void UpdateRoomObjectHighLight()
    {
        RoomManager roomManager = RoomManager.GetInstance;
        Room objFocusRoom = roomManager.GetFocusRoom();
        // With no focus room or a busy character, any shown guide is hidden and the selection is
        // dropped.
        if(objFocusRoom == null)
        {
            _ShowRoomObjectXBoxGuide(m_objNearest, false);
            m_objNearest = null;
            return;
        }

        if (IsEnableUseItem() == false)
        {
            _ShowRoomObjectXBoxGuide(m_objNearest, false);
            m_objNearest = null;
            return;
        }


        RoomObject[] arrRoomObjects = objFocusRoom.GetComponentsInChildren<RoomObject>();
        RoomObject objNearestRoomObject = null;
        // Starts at 9999 so any interactable object in the room becomes the first candidate. Only
        // the five listed types compete, compared by 3D distance.
        float fMinDistance = 9999f;
        foreach (RoomObject objRoomObject in arrRoomObjects)
        {
            switch (objRoomObject.GetObjectType())
            {
                case RoomObject.ObjectType.Phone:
                case RoomObject.ObjectType.Closet:
                case RoomObject.ObjectType.Magnetic:
                case RoomObject.ObjectType.Bomb:
                case RoomObject.ObjectType.VentilatorSwitch:
                    {
                        float fDistance = Vector3.Distance(objRoomObject.transform.position, gameObject.transform.position);
                        if (fDistance < fMinDistance)
                        {
                            fMinDistance = fDistance;
                            objNearestRoomObject = objRoomObject;
                        }
                    }
                    break;
            }
        }
        if (objNearestRoomObject == null)
        {
            _ShowRoomObjectXBoxGuide(m_objNearest, false);
            m_objNearest = null;
        }
        else if (m_objNearest != objNearestRoomObject)
        {
            _ShowRoomObjectXBoxGuide(m_objNearest, false);
            m_objNearest = objNearestRoomObject;

            _ShowRoomObjectXBoxGuide(m_objNearest, true);
        }
    }

    /// <summary>
    /// Uses the guided object as if it were tapped in the focus room. A bomb that is already
    /// exploding is skipped. The selection is cleared so UpdateRoomObjectHighLight picks again once
    /// the character is free.
    /// </summary>
    void UseHighLightedRoomObject()
    {
        if (m_objNearest != null)
        {
            if (m_objNearest.GetObjectType() == RoomObject.ObjectType.Bomb)
            {
                Bomb bomb = m_objNearest as Bomb;
                if(bomb.IsNowBombing == true)
                {
                    return;
                }
            }

            RoomManager roomManager = RoomManager.GetInstance;
            Room focusRoom = roomManager.GetFocusRoom();

            m_objNearest.ShowXBoxGuide(false);
            GameContext.GetInstance.stage.ToggleRoomObjectGuide(m_objNearest.gameObject, false);

            TouchRoom(m_objNearest.transform.position, focusRoom, m_objNearest.gameObject);
            m_objNearest = null;
        }
    }

    /// <summary>
    /// Receives collisions from CharacterController.Move during Movement. A wall stops the walk and
    /// drops the target. A door starts the unlock sequence. A doll's collider is disabled so the
    /// character passes through it.
    /// </summary>
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
		Collider other = hit.collider;

        if (other.tag == "Wall")
        {
            dontMove = true;
            // The hint dialog appears only for wall objects in theme 1 before stage level 6.
            if (other.gameObject.name.StartsWith("wall") && GameContext.GetInstance.stageLevel < 6 && GameContext.GetInstance.ThemeLevel == 1)
            {
                Room2Action InGameUISenario = new Room2Action();
                string showText = GameContext.GetInstance.UIText.GetText(UITextData.LIST.INGAME, 18);
                InGameUISenario.ShowDialogAnn(showText, 1.0f);
            }
            OnChangeState(CharacterState.Stop);
            clickedObject = null;
        }
        else if (other.tag == "Door")
        {
            dontMove = true;
			door = hit.collider.GetComponent<Door>();
			nextDoor = null;
			// Casts 2 units from the door along the walk direction. When exactly two colliders are
			// hit, the Door under the second hit becomes nextDoor and is unlocked and opened
			// together with the first.
			RaycastHit[] rayHits = Physics.RaycastAll(door.transform.position, Vector3.right * moveDirection, 2);
			if (rayHits.Length == 2)
			{
				nextDoor = rayHits[1].transform.GetComponentInChildren<Door>();
			}
            OnChangeState(CharacterState.DoorUnLock);
        }
        else if (other.tag == "Doll")
        {
            hit.collider.enabled = false;
        }
    }

    /// <summary>
    /// Pickups are ignored until the game starts. Each tag is checked on its own, and its handler
    /// tolerates a missing component.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        GameContext gc = GameContext.GetInstance;
        if (gc.isGameStart == false)
        {
            return;
        }

        if (other.tag == "Key")
        {
            AcrossKey(other.transform.GetComponent<Key>());
        }

        if (other.tag == "MapItem_Bomb")
        {
            AcrossMapItem_Bomb(other.transform.GetComponent<MapItem_Bomb>());
        }

        if (other.tag == "MapItem_CellPhone")
        {
            AcrossMapItem_CellPhone(other.transform.GetComponent<MapItem_CellPhone>());
        }

    }

    void OnDestroy()
    {
        // Detaches the talk bubble before the character goes away. It is shrunk to near zero and
        // its components are re-enabled so it can keep running on its own.
        Transform talkBubbleTransform = myTransform.Find("talk_bubble");

        if (talkBubbleTransform != null)
        {
            talkBubbleTransform.transform.localScale = new Vector3(0.000001f, 0.000001f, 0.000001f);
            talkBubbleTransform.transform.parent = null;
            talkBubbleTransform.GetComponent<Talk_Bubble>().enabled = true;
            talkBubbleTransform.GetComponent<UIPanel>().enabled = true;
        }
    }

    /// <summary>
    /// Casts from 10 units toward -z back along +z, 10 units long and limited to the "room" layer,
    /// to find the room behind the character. If that room differs from the focus room, it is
    /// focused and the move is counted. Entering an exit room starts the Exit sequence.
    /// </summary>
    void SetCharacterRoom()
    {
        Ray ray = new Ray(myTransform.position + new Vector3(0, 0, -10.0f), Vector3.forward);
        RaycastHit hit = new RaycastHit();

        if (Physics.Raycast(ray, out hit, 10.0f, 1 << LayerMask.NameToLayer("room")))
        {
            RoomManager roomManager = RoomManager.GetInstance;

            Room newFocusRoom = hit.transform.GetComponentInChildren<Room>();

            if (roomManager.GetFocusRoom().id != newFocusRoom.id)
            {
                newFocusRoom.FocusThisRoom();

                GameContext gc = GameContext.GetInstance;

                // Arrivals by phone teleport or closet swap are not counted as hero moves.
                if (_state != CharacterState.CallTeleport && _state != CharacterState.ClosetFX)
                {
                    gc.GameScore.IncreaseHeroMoveCount();
                }

                // Exit Room
                GameObject exitObject = newFocusRoom.GetRoomObject(RoomObject.ObjectType.Exit);

                if (exitObject != null)
                {
                    // A doll in the exit room blocks the exit, and the character keeps its current
                    // state.
                    if (gc.stage.IsRoomHaveDoll(newFocusRoom.positionX, newFocusRoom.positionY) == true)
                    {
                        return;
                    }

                    Exit exit = exitObject.GetComponent<Exit>();
                    exit.PlayExitDoorOpen();
                    // move to exit
                    clickedObject = exit;
                    movePointX = clickedObject.transform.position.x;
                    // exitStep 1 walks to the exit's x first. When the character is already
                    // exactly on it, step 2 starts the exit animation directly.
                    if (movePointX > myTransform.position.x)
                    {
                        exitStep = 1;
                        moveDirection = 1;
                    }
                    else if (movePointX < myTransform.position.x)
                    {
                        moveDirection = -1;
                        exitStep = 1;
                    }
                    else
                    {
                        moveDirection = 0;
                        exitStep = 2;
                    }
                    myTransform.forward = -moveDirection * Vector3.right;
                    OnChangeState(CharacterState.Exit);
                }
            }
        }
    }

    bool CheckExitRoom()
    {
        return true;
    }

    /// <summary>
    /// Keeps at most one click-highlighted object. Null clears it. A new object in the focus room
    /// replaces the old one only if it has a HighlightPlane. Reselecting the same object does
    /// nothing, and an object in another room clears the highlight.
    /// </summary>
    public void SetHighlightedObject(RoomObject selected)
    {
        if (selected == null)
        {
            if (highlightedObject != null)
            {
                HighlightPlane highlighter = highlightedObject.GetComponentInChildren<HighlightPlane>();
                highlighter.SetClickHighlight(false);
                highlightedObject = null;
            }
        }
        else
        {
            RoomManager rm = RoomManager.GetInstance;

            if (rm.GetFocusRoom().id == selected.GetMyRoomID())
            {
                if (highlightedObject != selected)
                {
                    HighlightPlane highlighterPrev = null;
                    if (highlightedObject != null)
                    {
                        highlighterPrev = highlightedObject.GetComponentInChildren<HighlightPlane>();
                        highlighterPrev.SetClickHighlight(false);
                    }
                    HighlightPlane highlighter = selected.GetComponentInChildren<HighlightPlane>();
                    if (highlighter != null)
                    {
                        highlightedObject = selected;
                        highlighter.SetClickHighlight(true);
                    }
                }
            }
            else //clean highlighted object because it's in different room
            {
                if (highlightedObject != null)
                {
                    HighlightPlane highlighter = highlightedObject.GetComponentInChildren<HighlightPlane>();
                    highlighter.SetClickHighlight(false);
                    highlightedObject = null;
                }
            }
        }
    }

    public void SetBlackenAnnDelay()
    {
        StartCoroutine(SetBlackenAnn());
    }

    /// <summary>
    /// Waits 0.2 s, then applies the blackened look through fxFactory.
    /// </summary>
    IEnumerator SetBlackenAnn()
    {
        yield return new WaitForSeconds(0.2f);
        fxFactory.SetBlackenAnn();
    }
    
    /// <summary>
    /// Starts a teleport to a chosen phone if no sequence blocks item use. OnPreUpdate, DoAtion and
    /// SetAnimaiton then run UseCostumeTeleportStart, UseCostumeTeleport and UseCostumeTeleportEnd.
    /// Returns whether the teleport started.
    /// </summary>
    public bool OnUseCostumeEffectCellPhone(Phone selectPhone)
    {
		if(IsEnableUseItem())
		{
            OnChangeState(CharacterState.UseCostumeTeleportStart);
            costumeTargetPhone = selectPhone;

            GameContext gc = GameContext.GetInstance;
            gc.Audio.PlaySound( "snd_Phone_teleport" );

			SaveDataManager sd = SaveDataManager.GetInstance;
			sd.PlayData.OnUseItem();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Rings, waits 3 s, then starts a fresh copy of itself by name and ends. The loop therefore
    /// continues until it is stopped by the name "PlayPhoneRingLoop".
    /// </summary>
    public IEnumerator PlayPhoneRingLoop()
    {
        GameContext gc = GameContext.GetInstance;
        gc.Audio.PlaySound( "snd_Phone_bell" );
        yield return new WaitForSeconds(3.0f);

        StartCoroutine("PlayPhoneRingLoop");

        yield return null;
    }

    /// <summary>
    /// Decides state transitions: arrival at targets, the end of clips, and completion flags set by
    /// DoAtion or other objects. It runs before DoAtion in each Update.
    /// </summary>
    void OnPreUpdate()
    {
        switch(_state)
        {
            case CharacterState.UseInAppItem:
            {
                GameContext gc = GameContext.GetInstance;
                switch(useInappItem)
                {
                    case IAPItem.Magnetic:
                    {
                        if(iapItemStep == 0)
                        {
                            // Same arrival test as Move. Once the walk reaches movePointX, the
                            // item starts acting in step 1.
                            float distance = moveSpeed * Time.deltaTime;
                            if (myTransform.position.x * moveDirection + distance >= movePointX * moveDirection)
                            {
                                iapItemStep = 1;
                            }
                        }
                        else if (iapItemStep == 1)
                        {
                            // The magnet moves to step 2 once its effect plays. It finishes when
                            // the stage reports no event, which flags the item event on
                            // GameContext.
                            if (inappMagnet.GetComponent<PotableMagnet>().IsPlayEffect())
                                iapItemStep = 2;
                        }
                        else if (iapItemStep == 2 && !gc.stage.GetEvent())
                        {
                            SetIdleState();
                            iapItemStep = 0;
                            gc.iapEventStart = true;
                            gc.usedIapItem = useInappItem;
                        }
                    }
                        break;
                    case IAPItem.RemoteGear:
                    {
                        if(iapItemStep == 0)
                        {
                            float distance = moveSpeed * Time.deltaTime;
                            if (myTransform.position.x * moveDirection + distance >= movePointX * moveDirection)
                            {
                                iapItemStep = 1;
                            }
                        }
                        else if(iapItemStep == 1)
                        {
                            // DoAtion sets iapRemoteGear to true in step 1. Step 2 waits until it
                            // becomes false again before idling. The Remover branch below works
                            // the same way with iapRemover.
                            if( iapRemoteGear == true )
                            {
                                iapItemStep = 2;
                            }
                        }
                        else if(iapItemStep == 2 && iapRemoteGear == false )
                        {
                            SetIdleState();
                            iapItemStep = 0;
                            gc.iapEventStart = true;
                            gc.usedIapItem = useInappItem;
                        }
                    }
                        break;
                    case IAPItem.Remover:
                    {
                        if (iapItemStep == 0)
                        {
                            float distance = moveSpeed * Time.deltaTime;
                            if (myTransform.position.x * moveDirection + distance >= movePointX * moveDirection)
                            {
                                iapItemStep = 1;
                            }
                        }
                        else if (iapItemStep == 1)
                        {
                            if( iapRemover == true )
                            {
                                iapItemStep = 2;
                            }
                        }
                        else if (iapItemStep == 2 && iapRemover == false)
                        {
                                SetIdleState();
                                iapItemStep = 0;
                                gc.iapEventStart = true;
                                gc.usedIapItem = useInappItem;
                        }
                    }
                        break;
                    default:
                        SetIdleState();
                        break;
                }
            }
                break;
			case CharacterState.Idle:
			case CharacterState.Stop:
                break;
		    case CharacterState.Move:
            {
                GameContext gc = GameContext.GetInstance;
                RoomManager roomManager = RoomManager.GetInstance;
                // Refocusing comes first because crossing into an exit room switches to Exit.
                // Returning then keeps the walk-arrival logic below from overriding that.
                SetCharacterRoom();

				if (_state == CharacterState.Exit)
				{
					return;
				}

                float nowpoint = myTransform.position.x;
                float targetpoint = movePointX;
                float distance = moveSpeed * Time.deltaTime;
                myTransform.forward = -moveDirection * Vector3.right;
                // The direction sign makes a single check cover both ways. For example, going
                // right from x=9.8 toward 10 with a 0.5 step gives 10.3 >= 10, so the character
                // arrives and snaps to 10. Going left from 10.3 gives -9.8 >= -10.
                if (nowpoint * moveDirection + distance >= targetpoint * moveDirection)
                {
                    myTransform.position = new Vector3(targetpoint, myTransform.position.y, myTransform.position.z);
                    movePointX = targetpoint;

                    if (clickedObject != null)
                    {
                        SetHighlightedObject(null);

                        switch (clickedObject.GetObjectType())
                        {
                            case RoomObject.ObjectType.Ladder:
                                Room targetRoom = null;
                                Room focusRoom = roomManager.GetFocusRoom();
                                // Climbing up needs a room above and matching wall types on both
                                // sides: targetRoom's wall 2 and the focus room's wall 0 must both
                                // be Wall. The climb target is then one ROOMHEIGHT up.
                                if (ladderUpDown == 1f)
                                {
                                    targetRoom = roomManager[gc.stage.rooms[focusRoom.positionX, focusRoom.positionY + 1]];
                                    // no room exist upper side. so stop character
                                    if (targetRoom == null)
                                    {
                                        // No room above: the hint dialog is shown and the
                                        // character idles instead of climbing.
                                        Room2Action InGameUISenario = new Room2Action();
                                        string showText = GameContext.GetInstance.UIText.GetText(UITextData.LIST.INGAME, 19);
                                        InGameUISenario.ShowDialogAnn(showText, 1.0f);
                                        SetIdleState();
                                        return;
                                    }
                                    else if (targetRoom.GetWallType(2) == RoomWallType.Wall && focusRoom.GetWallType(0) == RoomWallType.Wall)
                                    {
                                        OnChangeState(CharacterState.Ladder);
                                        movePointY = myTransform.position.y + Room.ROOMHEIGHT;
                                    }
                                }
                                else if (ladderUpDown == -1f)
                                {
                                    targetRoom = roomManager[gc.stage.rooms[focusRoom.positionX, focusRoom.positionY - 1]];
                                    if (targetRoom.GetWallType(0) == RoomWallType.Wall && focusRoom.GetWallType(2) == RoomWallType.Wall)
                                    {
                                        OnChangeState(CharacterState.Ladder);
                                        movePointY = myTransform.position.y - Room.ROOMHEIGHT;
                                    }
                                }

                                // When the wall check fails, the climb becomes a LadderMiss. The
                                // hint text appears only in theme 1 before stage level 6.
                                if (_state != CharacterState.Ladder)
                                {
                                    ladderUpDown = 0f;
                                    OnChangeState(CharacterState.LadderMiss);
                                    if (gc.stageLevel < 6 && gc.ThemeLevel == 1)
                                    {
                                        Room2Action InGameUISenario = new Room2Action();
                                        string showText = GameContext.GetInstance.UIText.GetText(UITextData.LIST.INGAME, 19);
                                        InGameUISenario.ShowDialogAnn(showText, 1.0f);
                                    }            
                                }
                                break;

                            case RoomObject.ObjectType.Phone:
                                if (clickedObject is Phone)
                                {
                                    Phone phone = clickedObject.GetComponent<Phone>();
                                    // A call starts only if the phone has a receiving phone.
                                    // Otherwise the busy sound plays and the character stops.
                                    if (phone.GetReceivePhone() != null)
                                    {
                                        OnChangeState(CharacterState.CallPutUp);
                                        gc.GameScore.IncreaseObjectCount();
                                    }
                                    else
                                    {
                                        OnChangeState(CharacterState.Stop);
                                        gc.Audio.PlaySound( "snd_Phone_busy" );
                                    }
                                }
                                break;

                            case RoomObject.ObjectType.Closet:

                                // Starts the closet sequence. Room.isSwap stays true until
                                // ClosetLeave's clip ends.
                                OnChangeState(CharacterState.ClosetEnter);
                                gc.stage.SetEvent(2);
                                gc.GameScore.IncreaseObjectCount();

                                Room.isSwap = true;

                                gc.Audio.PlaySound("snd_Wardrobe_curtain_close");

                                Closet c = clickedObject as Closet;
                                c.AppearBlind();

                                break;

                            case RoomObject.ObjectType.VentilatorSwitch:
                                OnChangeState(CharacterState.Ventilation);
                                gc.GameScore.IncreaseObjectCount();
                                ventil = true;
                                break;

                            case RoomObject.ObjectType.Bomb:
                                GameContext.GetInstance.AnnBombUse = true;
                                gc.GameScore.IncreaseObjectCount();
                                OnChangeState(CharacterState.ExplodeBomb);
                                break;

                            case RoomObject.ObjectType.Magnetic:
                                OnChangeState(CharacterState.Magnetic);
                                gc.GameScore.IncreaseObjectCount();
                                break;

                            default:
                                SetIdleState();
                                break;
                        }
                        // Any interaction restarts the idle timer, so Browse does not begin right
                        // after it.
                        idleTime = 0.0f;
                    }
                    else
                    {
                        SetIdleState();
                    }
                }
            }
                break;

            case CharacterState.DoorUnLock:
                break;
            
            case CharacterState.DoorOpen:
                // Checks the room beyond the door in the walk direction before the door tween
                // starts. Because DoAtion runs after this, idling here stops DoorOpen from running
                // in this frame.
                if (door != null && door.IsLock() == false || nextDoor != null && nextDoor.IsLock())
                {
                    GameContext gc = GameContext.GetInstance;
                    RoomManager roomManager = RoomManager.GetInstance;
                    Room focusRoom = roomManager.GetFocusRoom();

                    if (moveDirection > 0)
                    {
                        // Stops at the grid edge, at an empty cell (id 0), or when the neighbour's
                        // facing wall is Gold or Crack. For example, moving right from column 3 in
                        // a grid 4 wide fails 3 + 1 < 4 and idles.
                        if (focusRoom.positionX + 1 < gc.stage.Width)
                        {
                            int idIndex = gc.stage.rooms[focusRoom.positionX + 1, focusRoom.positionY];
                            if (idIndex != 0)
                            {
                                Room room = roomManager[idIndex];
                                if (room.GetWallType(3) == RoomWallType.Gold || room.GetWallType(3) == RoomWallType.Crack)
                                {
                                    SetIdleState();
                                }
                            }
                            else
                            {
                                SetIdleState();
                            }
                        }
                        else
                        {
                            SetIdleState();
                        }
                    }
                    else
                    {
                        if (focusRoom.positionX > 0)
                        {
                            int idIndex = gc.stage.rooms[focusRoom.positionX - 1, focusRoom.positionY];
                            if (idIndex != 0)
                            {
                                Room room = roomManager[idIndex];
                                if (room.GetWallType(1) == RoomWallType.Gold || room.GetWallType(1) == RoomWallType.Crack)
                                {
                                    SetIdleState();
                                }
                            }
                            else
                            {
                                SetIdleState();
                            }
                        }
                        else
                        {
                            SetIdleState();
                        }
                    }
                }
                break;

            case CharacterState.Magnetic:
                // The magnet clip is started by SetAnimaiton on the frame Magnetic is entered.
                // Once it stops playing, the sequence ends.
                if (!ani.IsPlaying("magnet"))
                {
                    SetIdleState();
                }
                break;

            case CharacterState.CallPutUp:
                if (!ani.IsPlaying("tel_start"))
                {
                    // The phone pickup clip has finished, so the teleport effect begins.
                    OnChangeState(CharacterState.CallTeleport);
                }
                break;

            case CharacterState.CallTeleport:
                // Step 4 means CallTeleportEffect has moved the character and waited. The counter
                // resets so the next call starts at step 0.
                if (callEffectStep == 4)
                {
                    OnChangeState(CharacterState.CallPutDown);
                    callEffectStep = 0;
                }
                break;

            case CharacterState.CallPutDown:
                if (!ani.IsPlaying("tel_end"))
                {
                    // A call from a cell phone destroys all cell phones after the hang-up clip.
                    CellPhone cp = clickedObject as CellPhone;
                    if (cp != null)
                    {
                        CellPhone.DestroyCellPhones();
                    }

                    SetIdleState();
                }
                break;
                
            case CharacterState.UseCostumeTeleportStart:
                if (!ani.IsPlaying("tel_start"))
                {
                    OnChangeState(CharacterState.UseCostumeTeleport);
                }
                break;
                
            case CharacterState.UseCostumeTeleport:
                if (callEffectStep == 4)
                {
                    OnChangeState(CharacterState.UseCostumeTeleportEnd);
                    callEffectStep = 0;

                    // Re-enables item use once the costume teleport has landed.
                    ItemUsePanel sc = GameObject.Find( "ItemUsePanel" ).GetComponent<ItemUsePanel>();
                    if( null != sc )
                        sc.IsEnableUse = true;
                }
                break;
                
            case CharacterState.UseCostumeTeleportEnd:
                if (!ani.IsPlaying("tel_end"))
                {
                    SetIdleState();
                }
                break;

            case CharacterState.ClosetEnter:
                // The closet entry clip has finished, so ClosetFX swaps the character in DoAtion.
                if (!ani.IsPlaying("RevolvingDoor_start"))
                {
                    OnChangeState(CharacterState.ClosetFX);
                }
                break;

            case CharacterState.ClosetLeave:
                if (!ani.IsPlaying("RevolvingDoor_end"))
                {
                    SetIdleState();
                    Room.isSwap = false;
                }
                break;

            case CharacterState.Ladder:
                float nowY = myTransform.position.y;
                float targetY = movePointY;
                float distanceY = moveSpeed_ladder * Time.deltaTime;

                // Same sign trick as walking, applied to y. For example, climbing up from y=0
                // toward ROOMHEIGHT ends on the frame when y plus the step reaches it. The
                // character then snaps, refocuses and turns back after turnDelay.
                if (nowY * ladderUpDown + distanceY >= targetY * ladderUpDown)
                {
                    myTransform.position = new Vector3(myTransform.position.x, targetY, myTransform.position.z);
                    SetCharacterRoom();

					if (_state == CharacterState.Exit)
					{
						return;
					}

                    SetIdleState();
                    iTween.RotateTo(gameObject, iTween.Hash("rotation", Vector3.up * 0, "time", turnTime, "delay", turnDelay));
                }
                break;

            case CharacterState.Ventilation:
                if (!ani.IsPlaying("ventilator_stand"))
                {
                    SetIdleState();
                }
                break;

            case CharacterState.Exit:
                // Step 1 ends on arrival at the exit's x. Step 2's clip is started by
                // SetAnimaiton, and Clear follows once it stops.
                if (exitStep == 1)
                {
                    float distance2 = moveSpeed * Time.deltaTime;
                    if (myTransform.position.x * moveDirection + distance2 >= movePointX * moveDirection)
                    {
                        // on the exit
                        exitStep = 2;
                    }
                }
                else if (exitStep == 2)
                {
                    if (!ani.IsPlaying("exit"))
                    {
                        OnChangeState(CharacterState.Clear);
                    }
                }
                break;

            case CharacterState.Die:
                // SetAnimaiton sets _prevState to Die when the explosion clip starts, so this
                // waits for that clip to begin and then end before entering Dead.
                if (_prevState == CharacterState.Die)
                {
                    if (!ani.IsPlaying("explosive"))
                    {
                        OnChangeState(CharacterState.Dead);
                    }
                }
                break;

            case CharacterState.Dead:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Performs the per-frame action of the current state: movement, ladder climbing, phone and
    /// closet animations on the target object, teleport steps, door handling and in-app item
    /// effects.
    /// </summary>
    void DoAtion()
    {
        switch (_state)
        {
            case CharacterState.Move:
                Movement();
                break;

            case CharacterState.Ladder:
                ClimbLadder();
                break;

            case CharacterState.CallPutUp:
                if (clickedObject != null)
                {
                    RoomObject ro = clickedObject.GetComponent<RoomObject>();
                    if (ro != null)
                    {
                        // The clicked phone's own receiver animation is driven every frame while
                        // the pickup runs.
                        IPhoneAnimtion phoneRoomObject = ro as IPhoneAnimtion;
                        phoneRoomObject.PlayAnimationPhoneOn();
                    }
                }
                break;

            case CharacterState.CallTeleport:
                CallTeleportEffect();
                break;

            case CharacterState.CallPutDown:
                if (clickedObject != null)
                {
                    RoomObject ro = clickedObject.GetComponent<RoomObject>();
                    if (ro != null)
                    {
                        IPhoneAnimtion phoneRoomObject = ro as IPhoneAnimtion;
                        phoneRoomObject.PlayAnimationPhoneOff();

                        GameContext gc = GameContext.GetInstance;
                        if (gc.stage != null)
                        {
                            gc.stage.OnClearAnnMovement();
                        }
                    }
                }
                break;
                
            case CharacterState.UseCostumeTeleportStart:
                break;
                
            case CharacterState.UseCostumeTeleport:
                Vector3 vPos = Vector3.zero;
                if (costumeTargetPhone != null)
                {
                    // Lands 8.25 below the chosen phone at the character's z, the same offset
                    // CallTeleport uses. A missing target ends the teleport in Idle.
                    vPos = new Vector3(costumeTargetPhone.transform.position.x, costumeTargetPhone.transform.position.y - 8.25f, transform.position.z);
                    CallTeleportEffect(vPos);
                }
                else
                {
                    SetIdleState();
                }
                break;
                
            case CharacterState.UseCostumeTeleportEnd:
                GameContext gc2 = GameContext.GetInstance;
                if (gc2.stage != null)
                {
                    gc2.stage.OnClearAnnMovement();
                }
                break;

            case CharacterState.ClosetEnter:
                // Drives the closet's opening animation on every frame of ClosetEnter.
                Closet closet = clickedObject.GetComponent<Closet>();
                closet.PlayClosetOpen();
                break;

            case CharacterState.ClosetFX:
                // ClosetSwap also switches to ClosetLeave, so ClosetFX lasts a single frame.
                ClosetSwap();
                break;

            case CharacterState.ClosetLeave:
                Closet closet2 = clickedObject.GetComponent<Closet>();
                closet2.PlayClosetClose();

                print( "ClosetLeave ATM" );

                GameContext gc1 = GameContext.GetInstance;
                if (gc1.stage != null)
                {
                    gc1.stage.OnClearAnnMovement();
                }
                break;
					
            case CharacterState.ExplodeBomb:
                ExplodeABomb();
                break;

            case CharacterState.DoorUnLock:
                UseKey();
                break;

            case CharacterState.DoorOpen:
                DoorOpen();
                break;

            case CharacterState.DoorMove:
                break;
                
            case CharacterState.Ventilation:
                UseVentilator();
                break;
                
            case CharacterState.Magnetic:
                UseMagnetic();
                break;

            case CharacterState.Exit:
                if (exitStep == 1)
                {
                    Movement();
                }
                else if (exitStep == 2)
                {
                    // After the exit clip starts, the character drifts along +z at 9.5 units per
                    // second.
                    myTransform.position += Vector3.forward * Time.deltaTime * 9.5f;
                }
                GameContext gc3 = GameContext.GetInstance;
                if (gc3.stage != null)
                {
                    gc3.stage.OnClearAnnMovement();
                }
                break;
            case CharacterState.Die:
            case CharacterState.UseLamp:
                break;
            case CharacterState.UseInAppItem:
                {
                    GameContext gc = GameContext.GetInstance;
                    switch (useInappItem)
                    {
                        case IAPItem.Magnetic:
                            if (iapItemStep == 0)
                            {
                                Movement();
                            }
                            else if (iapItemStep == 1)
                            {
                                // Step 1 turns the character to zero rotation over 0.3 s and
                                // applies the magnet to the focus room every frame until
                                // OnPreUpdate sees its effect.
                                iTween.RotateTo(transform.gameObject, Vector3.zero, 0.3f);
                                RoomManager roomManager = RoomManager.GetInstance;
                                inappMagnet.GetComponent<PotableMagnet>().MagneticField(roomManager.GetFocusRoom());
                            }
                            break;
                        case IAPItem.RemoteGear:
                            if (iapItemStep == 0)
                            {
                                Movement();
                            }
                            else if (iapItemStep == 1)
                            {
                                iTween.RotateTo(transform.gameObject, Vector3.zero, 0.3f);
                                RoomManager roomManager = RoomManager.GetInstance;
                                roomManager.SetRoomArrowChanage(1);
                                // Raising the flag is what OnPreUpdate's step 1 waits for.
                                iapRemoteGear = true;
                            }
                            break;
                        case IAPItem.Remover:
                            if (iapItemStep == 0)
                            {
                                Movement();
                            }
                            else if (iapItemStep == 1)
                            {
                                iTween.RotateTo(transform.gameObject, Vector3.zero, 0.3f);
                                RoomManager roomManager = RoomManager.GetInstance;
                                iapRemover = true;
                            }
                            break;
                        default:
                            SetIdleState();
                            break;
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Starts or maintains the clip for the current state. Most branches restart a clip only when
    /// it is not already playing, and several end a state when the clip is within 0.1 s of its
    /// length.
    /// </summary>
    void SetAnimaiton()
    {
        switch (_state)
        {
            case CharacterState.CompassJump:
                if (!ani.IsPlaying("compass_stand"))
                {
                    ani.Rewind("compass_stand");
                    ani.CrossFade("compass_stand");
                }
                // Returns to Idle 0.1 s before the compass clip ends. _prevState marks the jump so
                // the Idle branch does not schedule a turn while "compass_stand" still plays.
                if (ani["compass_stand"].time >= ani["compass_stand"].length - 0.1f)
                {
                    _prevState = CharacterState.CompassJump;
                    OnChangeState(CharacterState.Idle);
                }
                break;

            case CharacterState.Move:
                // Facing and tweens are reset only when the direction actually changes, and not
                // while the exit or ladder clip is still playing. A direction of 0 leaves the name
                // empty, which PlayAnimation ignores.
                if (moveDirection_Pre != moveDirection && !ani.IsPlaying("exit") && !ani.IsPlaying("ladder_start"))
                {
                    _prevState = _state;
                    RemoveAllItweens();
                    myTransform.forward = -moveDirection * Vector3.right;
                    moveDirection_Pre = moveDirection;
                }
                string aniName = string.Empty;
                
                if (moveDirection == 1)
                {
                    aniName = "walk_side_R";
                }
                else if (moveDirection == -1)
                {
                    aniName = "walk_side_L";
                }
                PlayAnimation(aniName);
                break;

            case CharacterState.Idle:
                // AnnBrowse is a one-shot request consumed here.
                if (GameContext.GetInstance.AnnBrowse) {
                    OnChangeState(CharacterState.Browse);
                    GameContext.GetInstance.AnnBrowse = false;
                } else if (!ani.IsPlaying(idleAniName))
                {
                    SetBlobShadow(true);

                    // The delayed turn back to zero rotation is skipped after sequences that set
                    // their own facing and while a push, stop or compass clip plays.
                    if (_prevState != CharacterState.Ladder && _prevState != CharacterState.ClosetEnter &&
                        _prevState != CharacterState.ClosetLeave && _prevState != CharacterState.CallPutDown &&
                        _prevState != CharacterState.CallPutUp && _prevState != CharacterState.Magnetic &&
                        _prevState != CharacterState.Ventilation &&
                        !ani.IsPlaying("up_move") && !ani.IsPlaying("down_move") && !(ani.IsPlaying("R_move")) &&
                        !(ani.IsPlaying("L_move")) && !ani.IsPlaying("stop") && !ani.IsPlaying("L_move_wall") && !ani.IsPlaying("R_move_wall") &&
                        !ani.IsPlaying("compass_stand"))
                    {
                        RemoveAllItweens();
                        iTween.RotateTo(gameObject, iTween.Hash("rotation", Vector3.up * 0, "time", turnTime, "delay", turnDelay));
                        _prevState = _state;
                    }

                    moveDirection_Pre = 0;

                    // The idle clip restarts only after all transitional clips have finished, so
                    // push, stop, miss and compass clips play out first.
                    if (!ani.IsPlaying("up_move") && !ani.IsPlaying("down_move") && !(ani.IsPlaying("R_move")) &&
                        !(ani.IsPlaying("L_move")) && !(ani.IsPlaying("L_move_wall")) && !(ani.IsPlaying("R_move_wall")) &&
                        !ani.IsPlaying("ladder_miss") && !ani.IsPlaying("stop") && !ani.IsPlaying("compass_stand") && !ani.IsPlaying("feel_aha"))
                    {
                        ani.Rewind(idleAniName);
                        ani.CrossFade(idleAniName);
                    }
                }
                else
                {
                    // Idle time counts only frames in which the idle clip is playing. For example,
                    // at 60 frames per second Browse begins after 480 such frames.
                    idleTime += Time.deltaTime;
                    if (idleTime >= 8f)
                    {
                        OnChangeState(CharacterState.Browse);
                    }
                }
                break;

            case CharacterState.Browse:
                if (!ani.IsPlaying("browse"))
                {
                    if (!ani.IsPlaying("up_move") && !ani.IsPlaying("down_move") && !(ani.IsPlaying("R_move")) &&
                        !(ani.IsPlaying("L_move")))
                    {
                        ani.Rewind("browse");
                        ani.CrossFade("browse");
                    }

                    // A push animation during Browse cancels it back to Idle.
                    if (ani.IsPlaying("up_move") || ani.IsPlaying("down_move") || ani.IsPlaying("R_move") ||
                        ani.IsPlaying("L_move"))
                    {
                        SetIdleState();
                    }
                }
                else
                {
                    if (ani["browse"].time >= ani["browse"].length - 0.1f)
                    {
                        SetIdleState();
                    }
                }
                break;
               
            case CharacterState.UseLamp:
                if (!ani.IsPlaying("lamp_use"))
                {
                    ani.Rewind("lamp_use");
                    ani.CrossFade("lamp_use");
                }
                break;

            case CharacterState.Ladder:
                if (!ani.IsPlaying("ladder_start"))
                {
                    RemoveAllItweens();
                    _prevState = _state;
                    myTransform.forward = -Camera.main.transform.forward;
                    // One clip serves both directions. Up plays it forward from time 0. Down plays
                    // it backward from its end by making the speed negative. The blob shadow is
                    // hidden during the climb.
                    if (ladderUpDown == 1f)
                    {
                        ani["ladder_start"].speed = Mathf.Abs(ani["ladder_start"].speed);
                        ani["ladder_start"].time = 0;
                    }
                    else
                    {
                        ani["ladder_start"].speed = Mathf.Abs(ani["ladder_start"].speed) * -1.0f;
                        ani["ladder_start"].time = ani["ladder_start"].length;
                    }
                    ani.CrossFade("ladder_start");
                    SetBlobShadow(false);
                    idleTime = 0.0f;
                }

                break;

            case CharacterState.DoorOpen:
                // Runs only on the frame UseKey enters DoorOpen. The next frame's DoAtion switches
                // to DoorMove before this method is reached.
                _prevState = _state;
                ani.Rewind("door_open_out");
                ani.CrossFade("door_open_out");
                break;

            case CharacterState.Magnetic:
                if (!ani.IsPlaying("magnet"))
                {
                    _prevState = _state;
                    RemoveAllItweens();
                    iTween.RotateTo(gameObject, Vector3.zero, 0);
                    ani.Rewind("magnet");
                    ani.CrossFade("magnet");
                }
                break;

            case CharacterState.CallPutUp:
                if (!ani.IsPlaying("tel_start"))
                {
                    _prevState = _state;
                    ani["tel_start"].time = 0;
                    RemoveAllItweens();
                    iTween.RotateTo(gameObject, Vector3.zero, 0);
                    ani.Rewind("tel_start");
                    ani.CrossFade("tel_start");
                }
                break;

            case CharacterState.CallTeleport:
                break;

            case CharacterState.CallPutDown:
                if (!ani.IsPlaying("tel_end"))
                {
                    _prevState = _state;
                    ani.Rewind("tel_end");
                    ani.CrossFade("tel_end");
                }
                break;
                
            case CharacterState.UseCostumeTeleportStart:
                if (!ani.IsPlaying("tel_start"))
                {
                    _prevState = _state;
                    ani["tel_start"].time = 0;
                    RemoveAllItweens();
                    iTween.RotateTo(gameObject, Vector3.zero, 0);
                    ani.Rewind("tel_start");
                    ani.CrossFade("tel_start");
                }
                break;
            case CharacterState.UseCostumeTeleport:
                break;
                
            case CharacterState.UseCostumeTeleportEnd:
                if (!ani.IsPlaying("tel_end"))
                {
                    _prevState = _state;
                    ani.Rewind("tel_end");
                    ani.CrossFade("tel_end");
                }
                break;

            case CharacterState.ClosetEnter:
                if (!ani.IsPlaying("RevolvingDoor_start"))
                {
                    _prevState = _state;
                    RemoveAllItweens();
                    // Rotation is reset first so the iTween turn always goes from 0 to 180 degrees
                    // over turnTime.
                    gameObject.transform.rotation = Quaternion.identity;
                    iTween.RotateTo(gameObject, iTween.Hash("rotation", Vector3.up * 180, "time", turnTime));
                    ani.Rewind("RevolvingDoor_start");
                    ani.CrossFade("RevolvingDoor_start");
                }
                break;

            case CharacterState.ClosetLeave:
                if (!ani.IsPlaying("RevolvingDoor_end"))
                {
                    _prevState = _state;
                    RemoveAllItweens();
                    ani.Rewind("RevolvingDoor_end");
                    ani.CrossFade("RevolvingDoor_end");
                }
                else
                {
                    // Keeps the character facing along the camera's forward while the closet exit
                    // clip plays.
                    if (myTransform.forward != Camera.main.transform.forward)
                    {
                        myTransform.forward = Camera.main.transform.forward;
                    }
                }
                break;

            case CharacterState.Ventilation:
                if (!ani.IsPlaying("ventilator_stand"))
                {
                    _prevState = _state;
                    RemoveAllItweens();
                    iTween.RotateTo(gameObject, Vector3.up * 0, 0);
                    ani.Rewind("ventilator_stand");
                    ani.CrossFade("ventilator_stand");
                }
                break;

            case CharacterState.Exit:
                if (exitStep == 1)
                {
                    string exitAni = string.Empty;
                    
                    if (moveDirection == 1)
                    {
                        exitAni = "walk_side_R";
                    }
                    else if (moveDirection == -1)
                    {
                        exitAni = "walk_side_L";
                    }
                    PlayAnimation(exitAni);
                }
                else if (exitStep == 2)
                {
                    // Starts the exit clip once, facing against the camera's forward. The talk
                    // bubble is detached and shrunk after 2 s, and the exit door closes.
                    if (!ani.IsPlaying("exit"))
                    {
                        RemoveAllItweens();
                        myTransform.forward = -Camera.main.transform.forward;
                        ani.Rewind("exit");
                        ani.CrossFade("exit");
                        idleTime = 0.0f;

                        if (gameObject.GetComponentInChildren<Talk_Bubble>() != null)
                        {
                            gameObject.GetComponentInChildren<Talk_Bubble>().transform.parent = null;
                            StartCoroutine(RemoveBubble());
                        }

                        Exit exit = clickedObject as Exit;
                        exit.PlayExitDoorClose();
                    }
                }
                break;

            case CharacterState.Die:
                // _prevState makes the sounds and the explosion clip start only once.
                // WrapMode.Once lets the clip end so OnPreUpdate can move to Dead.
                if (_prevState != CharacterState.Die)
                {
                    GameContext gc = GameContext.GetInstance;
                    gc.Audio.PlaySound( "snd_Bell" );
                    gc.Audio.PlaySound( "snd_Anne_die" );

                    ani["explosive"].wrapMode = WrapMode.Once;
                    ani.Rewind("explosive");
                    ani.CrossFade("explosive");
                    _prevState = CharacterState.Die;
                }
                break;

            case CharacterState.Stop:
                // Idles 0.1 s before the stop clip ends. The engineer arrow is shown again
                // whenever the clip is started.
                if (ani["stop"].time >= ani["stop"].length - 0.1f)
                {
                    SetIdleState();
                }
                if (!ani.IsPlaying("stop"))
                {
                    ani.CrossFade("stop");
                    if (GameContext.GetInstance.stage != null)
                    {
                        GameContext.GetInstance.stage.ShowEngineerArrow(true);
                    }
                }
                break;

            case CharacterState.LadderMiss:
                if (ani["ladder_miss"].time >= ani["ladder_miss"].length - 0.1f)
                {
                    SetIdleState();
                }
                if (!ani.IsPlaying("ladder_miss"))
                {
                    // Straightens the rotation over 0.3 s only when needed, and drops any target,
                    // so a miss never resumes the interaction.
                    if (myTransform.rotation != Quaternion.identity)
                    {
                        iTween.RotateTo(gameObject, Vector3.zero, 0.3f);
                    }
                    ani.Rewind("ladder_miss");
                    ani.CrossFade("ladder_miss");
                    clickedObject = null;
                }
                break;

            case CharacterState.FeelAha:
                if (ani["feel_aha"].time >= ani["feel_aha"].length - 0.1f)
                {
                    SetIdleState();
                }
                if (!ani.IsPlaying("feel_aha"))
                {
                    ani.Rewind("feel_aha");
                    ani.CrossFade("feel_aha");
                }
                break;
			case CharacterState.UseInAppItem:
			{
				switch(useInappItem)
				{
					case IAPItem.Magnetic:
					{
						// In the magnet sequence, step 1 shows the walking clip for the current
						// direction, and every other step shows idle.
						if(iapItemStep == 1)
						{
                            string exitAni = string.Empty;

                            if (moveDirection == 1)
                            {
                                exitAni = "walk_side_R";
                            }
                            else if (moveDirection == -1)
                            {
                                exitAni = "walk_side_L";
                            }
                            PlayAnimation(exitAni);
						}
						else
						{
							PlayAnimation(idleAniName);
						}
					}
						break;
					case IAPItem.Compass:
					case IAPItem.RemoteGear:
                    case IAPItem.Remover:
						{
							if (!ani.IsPlaying(idleAniName))
							{
								ani.Rewind(idleAniName);
								ani.CrossFade(idleAniName);
							}
						}
						break;
				}
			}
				break;
            default:
                break;
         }
    }

    /// <summary>
    /// Toggles only renderers named "ann_shadow_plane_blob" among this object's children.
    /// </summary>
    void SetBlobShadow(bool onoff)
    {
        Renderer[] rs = myTransform.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            if (r.name.Equals("ann_shadow_plane_blob"))
            {
                r.enabled = onoff;
            }
        }
    }

    IEnumerator RemoveBubble()
    {
        // The bubble is looked up by name when the coroutine starts, and shrunk over 0.3 s after a
        // 2 s wait.
        GameObject bub = GameObject.Find("talk_bubble");
        
        yield return new WaitForSeconds(2);

        iTween.ScaleTo(bub, iTween.Hash("scale", new Vector3(0.001f, 0.001f, 0.001f), "time", 0.3f, "easeType", iTween.EaseType.easeInQuint));
    }

    void RemoveAllItweens()
    {
        // Destroying every iTween component on this object stops running moves and turns, so a
        // newly started tween does not fight an old one.
        iTween[] itweens = gameObject.GetComponents<iTween>();
        foreach (iTween t in itweens)
        {
            Destroy(t);
        }
    }

    void UseVentilator()
    {
        VentilatorSwitch vs = clickedObject as VentilatorSwitch;
        if (!vs.ani.IsPlaying("ventilator_on") &&  vs != null)
        {
            // The switch fires once the stand clip passes 1/3.2 of its length while the switch's
            // own clip is not playing. For example, a 2 s clip fires after 0.625 s. Clearing
            // ventil prevents a second firing.
            if (ani["ventilator_stand"].time >= ani["ventilator_stand"].length / 3.2f)
            {
                if (!ventil)
                {
                    return;
                }
                
                vs.OnSwitch();
                vs.PlayVentilatorSwitchOn();
                ventil = !ventil;
            }
        }
        // Re-entering Ventilation every frame keeps the state and the idle timer unchanged until
        // OnPreUpdate sees the clip end.
        OnChangeState(CharacterState.Ventilation);
        idleTime = 0.0f;
    }

    void UseMagnetic()
    {
        // Fires when the magnet clip is not playing. That happens on the frame Magnetic is
        // entered, before SetAnimaiton starts the clip. At the clip's end, OnPreUpdate idles
        // before this runs.
        if (!ani.IsPlaying("magnet"))
        {
            Magnetic magnetic = clickedObject as Magnetic;
            if (magnetic != null)
            {
                magnetic.MagneticField();
            }
        }
    }

    void Movement()
    {
        // Moves along x only, through the CharacterController, so walls and doors raise
        // OnControllerColliderHit. For example, 30 * 1 * 0.016 moves 0.48 units.
        moveVector.x = moveSpeed * moveDirection * Time.deltaTime;
        moveVector.y = 0;
        controller.Move(moveVector);
    }

    void ClimbLadder()
    {
        moveVector.x = 0;
        // Moves along y at 15 units per second in the ladder's direction, again through the
        // controller.
        moveVector.y = moveSpeed_ladder * ladderUpDown * Time.deltaTime;
        controller.Move(moveVector);
    }

    /// <summary>
    /// Phone teleport in four timed steps. Step 0 finds the destination and spawns the departure
    /// effect. Step 1 spawns the arrival effect, waits 0.3 s and hides the lamp. Step 2 moves the
    /// character and refocuses. Step 3 waits 0.3 s, shows the lamp and reports completion with step
    /// 4.
    /// </summary>
    void CallTeleportEffect()
    {
        if (callEffectStep == 0)
        {
            if (recvPhonePosition == Vector3.zero)
            {
                recvPhonePosition = CallTeleport();
            }
            Instantiate(fxFactory.RoomObjectEffects[10], myTransform.position, Quaternion.identity);
            callEffectStep = 1;
        }
        else if (callEffectStep == 1)
        {
            if (waitCallTime == 0)
            {
                Instantiate(fxFactory.RoomObjectEffects[11], recvPhonePosition, Quaternion.identity);
            }

            waitCallTime += Time.deltaTime;
            if (waitCallTime >= 0.3f)
            {
                waitCallTime = 0;
                lampFX.enabled = false;
                callEffectStep = 2;
            }
        }
        else if (callEffectStep == 2)
        {
            myTransform.position = recvPhonePosition;
            // Because the state is CallTeleport, SetCharacterRoom does not count this as a hero
            // move.
            SetCharacterRoom();
            callEffectStep = 3;
        }
        else if (callEffectStep == 3)
        {
            waitCallTime += Time.deltaTime;
            if (waitCallTime >= 0.3f)
            {
                lampFX.enabled = true;
                recvPhonePosition = Vector3.zero;
                callEffectStep = 4;
                waitCallTime = 0;
            }
        }
    }

    /// <summary>
    /// Same four steps as the overload above, but the destination is supplied by the costume
    /// teleport instead of being found through the clicked phone.
    /// </summary>
    void CallTeleportEffect(Vector3 vTargetPosition)
    {
        if (callEffectStep == 0)
        {
            recvPhonePosition = vTargetPosition;
            Instantiate(fxFactory.RoomObjectEffects[10], myTransform.position, Quaternion.identity);
            callEffectStep = 1;
        }
        else if (callEffectStep == 1)
        {
            if (waitCallTime == 0)
            {
                Instantiate(fxFactory.RoomObjectEffects[11], recvPhonePosition, Quaternion.identity);
            }

            waitCallTime += Time.deltaTime;
            if (waitCallTime >= 0.3f)
            {
                waitCallTime = 0;
                lampFX.enabled = false;
                callEffectStep = 2;
            }
        }
        else if (callEffectStep == 2)
        {
            myTransform.position = recvPhonePosition;
            SetCharacterRoom();
            callEffectStep = 3;
        }
        else if (callEffectStep == 3)
        {
            waitCallTime += Time.deltaTime;
            if (waitCallTime >= 0.3f)
            {
                lampFX.enabled = true;
                recvPhonePosition = Vector3.zero;
                callEffectStep = 4;
                waitCallTime = 0;
            }
        }
    }

    /// <summary>
    /// Destination is 8.25 below the receiving phone, or below the cell phone the clicked cell
    /// phone calls, at the character's current z.
    /// </summary>
    Vector3 CallTeleport()
    {
        Phone phone = clickedObject.GetComponent<Phone>();
        Vector3 retPosition = Vector3.zero;
        if (phone != null)
        {

            Phone recvPhone = phone.GetReceivePhone();
            retPosition = new Vector3(recvPhone.transform.position.x, recvPhone.transform.position.y - 8.25f, myTransform.position.z);
        }
        else
        {
            CellPhone cp = clickedObject.GetComponent<CellPhone>();
            cp = cp.CallToAnotherCellPhone();
            retPosition = new Vector3(cp.transform.position.x, cp.transform.position.y - 8.25f, myTransform.position.z);
        }


        return retPosition;
    }

    void ClosetSwap()
    {
        print( "ATM closeSwap" );

        // Asks the closet to swap this character, plays the curtain sound and moves straight to
        // ClosetLeave in the same frame.
        Closet closet = clickedObject.GetComponent<Closet>();
        if (closet != null)
        {
            closet.SwapBooth(this);
        }

        GameContext gc = GameContext.GetInstance;
        gc.Audio.PlaySound("snd_Wardrobe_curtain_open");

        OnChangeState(CharacterState.ClosetLeave);
    }

    void AcrossKey(Key key)
    {
        if (key != null)
        {
            // Records the key's type constant in the matching field, which IsGetKey and UseKey
            // rely on, then lets the key handle its pickup.
            if (key.KeyType == _getKey.GOLD)
            {
                keyGold = _getKey.GOLD;
            }
            else if (key.KeyType == _getKey.SILVER)
            {
                keySilver = _getKey.SILVER;
            }
            else if (key.KeyType == _getKey.BRONZE)
            {
                keyBronze = _getKey.BRONZE;
            }
            key.PickUp();
        }
    }

    void AcrossMapItem_Bomb(MapItem_Bomb bomb)
    {
        if (bomb != null)
        {
            bomb.OnPickUp();
        }
    }

    void AcrossMapItem_CellPhone(MapItem_CellPhone cellPhone) {
        if (cellPhone != null) {
            cellPhone.OnPickUp();
        }
    }

    void ExplodeABomb()
    {
        // Triggers the clicked bomb and idles in the same frame, so ExplodeBomb lasts one frame.
        Bomb newBomb = clickedObject as Bomb;
        if (newBomb != null)
        {
            newBomb.ExplodeBomb();
        }
        SetIdleState();
    }

    void UseKey()
    {
        GameContext gc = GameContext.GetInstance;

        // All three key fields are offered to the door. Keys not held pass -1.
        door.BeUnlocked(keyGold);
        door.BeUnlocked(keySilver);
        door.BeUnlocked(keyBronze);

        // A door still locked shows the hint, plays the blocked sound and stops the character.
        if (door.IsLock())
        {
            Room2Action InGameUISenario = new Room2Action();
            string showText = gc.UIText.GetText(UITextData.LIST.INGAME, 20);
            InGameUISenario.ShowDialogAnn(showText, 1.0f);
            gc.Audio.PlaySound( "snd_Door_block" );
            OnChangeState(CharacterState.Stop);
            return;
        }

        if (nextDoor != null)
        {
            nextDoor.BeUnlocked(keyGold);
            nextDoor.BeUnlocked(keySilver);
            nextDoor.BeUnlocked(keyBronze);

            // A locked adjoining door idles the character. The check below then keeps the door
            // from opening.
            if (nextDoor.IsLock())
            {
                SetIdleState();
            }
        }

        // Only a state left unchanged by the checks above moves on to DoorOpen. The unlock sound
        // plays there.
        if (_state != CharacterState.Idle && _state != CharacterState.Stop && _state != CharacterState.LadderMiss)
        {
            OnChangeState(CharacterState.DoorOpen);
            gc.Audio.PlaySound( "snd_Door_unlock" );
        }
    }

    void DoorOpen()
    {
        // Opens the door or doors in the walk direction, then tweens the character 12 units along
        // x over 1.5 s. For example, with direction -1 at x=40 the character moves to 28. iTween
        // calls the start and complete handlers by name.
        door.DoorOpen((int)moveDirection);
		door = null;
        if (nextDoor != null)
        {
            nextDoor.DoorOpen((int)moveDirection);
            nextDoor = null;
        }
        OnChangeState(CharacterState.DoorMove);

        iTween.MoveTo(gameObject, iTween.Hash("position", myTransform.position + new Vector3(moveDirection * 12, 0, 0),
                                              "time", 1.5f,
                                              "easeType", iTween.EaseType.linear,
                                              "onstart", "DoorMoveStarted",
                                              "onstartparams", string.Empty,
                                              "oncomplete", "DoorMoveComplete",
                                              "oncompleteparams", string.Empty));
    }

    void DoorMoveStarted()
    {
        GameContext gc = GameContext.GetInstance;
        gc.Audio.PlaySound( "snd_Door_open" );
    }

    /// <summary>
    /// The tween has finished. The room is refocused, and the character idles unless that refocus
    /// or something else already set Exit or Die.
    /// </summary>
    void DoorMoveComplete()
    {
        GameContext gc = GameContext.GetInstance;
        gc.Audio.PlaySound( "snd_Door_close" );

        SetCharacterRoom();

        if (_state != CharacterState.Exit && _state != CharacterState.Die)
        {
            SetIdleState();
        }

    }

    /// <summary>
    /// Common return point of every sequence. It resets the target to the current x, drops the
    /// target object and dontMove, restarts the idle clip and schedules the turn to zero rotation.
    /// Costume arrows hidden during a walk are shown again.
    /// </summary>
    public void SetIdleState()
    {
        OnChangeState(CharacterState.Idle);
        idleTime = 0.0f;
        movePointX = myTransform.position.x;
        clickedObject = null;
        dontMove = false;

        PlayAnimation(idleAniName);

        RemoveAllItweens();
        iTween.RotateTo(gameObject, iTween.Hash("rotation", Vector3.up * 0, "time", turnTime, "delay", turnDelay));

        GameContext gc = GameContext.GetInstance;
        if (gc.stage != null)
        {

            if(gc.stage.GetMapCostume() == HeroCostume.ENGINEER)
            {
                gc.stage.ShowEngineerArrow(true);
            } 
            if (gc.stage.GetMapCostume() == HeroCostume.SCIENTIST)
            {
                gc.stage.ShowScientistArrow(true);
            }
        }
    }

    void PlayAnimation(string aniName)
    {
        if (aniName == string.Empty || aniName == null)
        {
            return;
        }
        
        if (ani == null)
        {
            return;
        }

        // A clip that is already playing is left alone, so this can be called every frame without
        // restarting it.
        if (!ani.IsPlaying(aniName))
        {
            ani.Rewind(aniName);
            ani.CrossFade(aniName);
        }
    }

    void PlayAnimation(AnimationClip playClip)
    {
        // Unlike the string overload, this always rewinds and restarts the clip.
        if (ani.clip.name != playClip.name)
        {
            ani.clip = playClip;
        }

        ani.Rewind(ani.clip.name);
        ani.CrossFade(ani.clip.name);
    }

    public bool IsEnableUseItem()
    {
        // Every listed state is a sequence that must not be interrupted and returns false. Any
        // other state, such as Idle, Move, Browse, Stop, UseLamp or FeelAha, returns true.
        switch (_state)
        {
            case CharacterState.Ladder:
            case CharacterState.CallPutUp:
            case CharacterState.CallTeleport:
            case CharacterState.CallPutDown:
            case CharacterState.ClosetEnter:
            case CharacterState.ClosetFX:
            case CharacterState.ClosetLeave:
            case CharacterState.ExplodeBomb:
            case CharacterState.DoorOpen:
            case CharacterState.DoorMove:
            case CharacterState.DoorUnLock:
            case CharacterState.Ventilation:
            case CharacterState.Magnetic:
            case CharacterState.Exit:
            case CharacterState.Die:
            case CharacterState.Clear:
            case CharacterState.Dead:
            case CharacterState.LadderMiss:
            case CharacterState.UseInAppItem:
            case CharacterState.CompassJump:
            case CharacterState.UseCostumeTeleportStart:
            case CharacterState.UseCostumeTeleport:
            case CharacterState.UseCostumeTeleportEnd:
                return false;
        }
        return true;
    }

    public void ChangeLayersRecursively(Transform trans, string name)
    {
        // Sets the layer on this transform, then recurses depth-first into every child.
        trans.gameObject.layer = LayerMask.NameToLayer(name);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, name);
        }
    }


    /// <summary>
    /// Fetched from the main camera on first access and cached after that.
    /// </summary>
    CameraControl cControl
    { 
        get 
        {
            if (_cc == null)
            {
                _cc = Camera.main.GetComponent<CameraControl>();
            }       
            return _cc;
        }
    }
    CameraControl _cc = null;
}
