/*
 * A marionette enemy driven by a state machine. OnChangeState gates each transition through
 * IsEnableChangeState and runs entry actions in OnStateEnter; OnUpdate runs the per-update handler
 * of the current state. Moves are requested through OnMoveLeft, OnMoveRight, OnMoveUp and
 * OnMoveDown, which check the step against grid bounds, walls and other dolls, queue an entry and
 * switch to Move. The Move handler pops one entry at a time and tweens the doll into the next
 * room. OnMoving reparents it on arrival and pushes the doll behind it, and OnMoveEnd picks the
 * next state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//-----------------------------------------------------------------------------
public class WoodenDoll : Enemy {
	//-----------------------------------------------------------------------------
	// 맴버 변수
	//-----------------------------------------------------------------------------
	// 상태
	bool m_bIsNowMoving = false;
	WoodenDollState m_ePrevState;
	WoodenDollState m_eCurrState;
	/// <summary>
	/// Pending moves; OnMoveEnd re-enters Move while entries remain, and OnReset empties the queue.
	/// </summary>
	DollMoveQueue<WoodenDollMoveEntry> m_queueMovement = new DollMoveQueue<WoodenDollMoveEntry>();

	/// <summary>
	/// The room that the last IsEnableMove check leads to; callers read it right after the check
	/// and then clear it.
	/// </summary>
	Room m_NextRoom = null;
	Room m_CurrRoom = null;
	Room m_PrevRoom = null;

	/// <summary>
	/// The doll in the room behind this one along the current move; it is pushed the same way once
	/// this doll enters its next room. It is null when there is no such doll.
	/// </summary>
	WoodenDoll m_FollowMeDoll = null;

	/// <summary>
	/// The entry whose tween is running; it is null between moves, and OnMoving ends the move when
	/// it finds it null.
	/// </summary>
	WoodenDollMoveEntry m_CurrMoveEntry = null;

	GameContext gc;

	/// <summary>
	/// When this is set before Start, the initial UnKnown state is skipped.
	/// </summary>
	public bool isAssembled;

	//-----------------------------------------------------------------------------
	// 프로퍼티
	//-----------------------------------------------------------------------------
	public WoodenDollState CurrState
	{
		get { return m_eCurrState; }
	}
	public Room CurrRoom
	{
		get { return m_CurrRoom; }
	}

	//-----------------------------------------------------------------------------
	// Unity
	//-----------------------------------------------------------------------------
	void Awake() {
		base.Awake ();

		gc = GameContext.GetInstance;

		ObjectFactory factory = GameObject.Find("ObjectFactory").GetComponent<ObjectFactory>();
		if (factory != null) {
			factory.RemoveLightParts(gameObject);
		}
	}
	IEnumerator Start () {
		base.Start ();

		//---------------------------------------------------------------------
		// 캐릭터 컨트롤러
		//---------------------------------------------------------------------
		controller = GetComponent<CharacterController>();

		//---------------------------------------------------------------------
		// 애니메이션
		//---------------------------------------------------------------------
		myAnimation = GetComponentInChildren<Animation>();

		if (myAnimation != null) {
			myAnimation["walk"].speed = 2.0f;
			myAnimation["up_move"].speed = 2.0f;
			myAnimation["down_move"].speed = 2.0f;
			myAnimation["walk_stop"].speed = 2.0f;
			myAnimation["stop"].speed	= 3.0f;
		}

		// UnKnown makes IsMovable false, so an unassembled doll ignores move requests until its
		// state is changed elsewhere.
		if( !isAssembled ) {
			OnChangeState(WoodenDollState.WoodenDollState_UnKnown);
		}

		yield return 0;	
	}

	void Update () {
		base.Update ();
	}

	/// <summary>
	/// State handlers run through this call; Update itself only calls the base class.
	/// </summary>
	public void OnUpdate() {
		OnStateUpdate();
	}

	//-----------------------------------------------------------------------------
	// 리셋
	//-----------------------------------------------------------------------------
	public void OnReset() {
		// IDLE 상태는 현재 방 부여
		m_CurrRoom = GetBelongToRoom();

		// 엔트리 이동 취소
		OnMoveEnd();

		// 이동 큐 클리어
		m_queueMovement.Clear();

		// This is refused while in Attack, Faint, Sleep or Dead, so a reset neither wakes nor
		// revives the doll.
		OnChangeState(WoodenDollState.WoodenDollState_Idle);
	}

	//-----------------------------------------------------------------------------
	// 상태 변경
	//-----------------------------------------------------------------------------
	/**
	 * 상태 변경
	 */
	public void OnChangeState(WoodenDollState eNextState) {
		// A refused transition leaves the state unchanged and runs no entry action.
		if( !IsEnableChangeState(eNextState) ) {
			return;
		}
	
		OnStateLeave();

		m_ePrevState = m_eCurrState;
		m_eCurrState = eNextState;

		OnStateEnter();
	}

	/// <summary>
	/// The rules depend on the current state: Attack may only go to Dead, Faint and Sleep only to
	/// Awake, and Dead to nothing. Every other state may go anywhere, including to itself, as Move
	/// does when more entries are queued.
	/// </summary>
	private bool IsEnableChangeState(WoodenDollState eNextState)
	{
		switch(m_eCurrState)
		{
			case WoodenDollState.WoodenDollState_Attack:
			{
				if (eNextState == WoodenDollState.WoodenDollState_Dead) {
				} else {
					return false;
				}
			} break;

			case WoodenDollState.WoodenDollState_Faint:
			case WoodenDollState.WoodenDollState_Sleep:
			{
				if (eNextState != WoodenDollState.WoodenDollState_Awake) {
					return false;
				}
			} break;
			case WoodenDollState.WoodenDollState_Dead:
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Idle and Move have no entry action; Move work starts on the next OnUpdate.
	/// </summary>
	private void OnStateEnter()
	{
		switch(m_eCurrState)
		{
			case WoodenDollState.WoodenDollState_Dead:
			{
				OnDead();
			} break;

			case WoodenDollState.WoodenDollState_Attack:
			{
				OnAttack();
			} break;
			
			case WoodenDollState.WoodenDollState_Faint:
			{
				OnFaint();
			} break;
			
			case WoodenDollState.WoodenDollState_Sleep:
			{
				OnSleep();
			} break;
			
			case WoodenDollState.WoodenDollState_Awake:
			{
				OnAwake();
			} break;
		}
	}

	/// <summary>
	/// Sleep, Attack and Dead have no per-update handler here.
	/// </summary>
	private void OnStateUpdate()
	{
		switch(m_eCurrState)
		{
			case WoodenDollState.WoodenDollState_Idle:
			{
				OnIdle();
			} break;

			case WoodenDollState.WoodenDollState_Faint:
			{
				OnFainting();
			} break;

			case WoodenDollState.WoodenDollState_Awake:
			{
				OnAwaking();
			} break;

			case WoodenDollState.WoodenDollState_Move:
			{
				OnMove();
			} break;
		}
	}

	private void OnStateLeave()
	{

	}

	//-----------------------------------------------------------------------------
		// 상태 체크
	//-----------------------------------------------------------------------------
	public bool IsLive()
	{
		switch(m_eCurrState)
		{
			case WoodenDollState.WoodenDollState_Dead: return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Sleep, Idle, Awake and Move allow moves; UnKnown, Attack, Faint and Dead block them.
	/// </summary>
	public bool IsMovable()
	{
		switch(m_eCurrState)
		{
			case WoodenDollState.WoodenDollState_UnKnown:
			case WoodenDollState.WoodenDollState_Attack:
			case WoodenDollState.WoodenDollState_Faint:
			case WoodenDollState.WoodenDollState_Dead:
				return false;
		}
		
		return true;
	}
	
	public bool IsDead()
	{
		return !IsLive();
	}

	//-----------------------------------------------------------------------------
	// Idle 상태
	//-----------------------------------------------------------------------------
	private void OnIdle() {

		// The doll turns back to face +Z whenever its forward vector differs from that, and again
		// each time the idle clip has to be restarted.
		if (myTransform.forward != new Vector3(0, 0, 1)) {
			iTween.RotateTo (gameObject, Vector3.zero, 0.3f);
		}

		if (!myAnimation.IsPlaying("idle")) {
			iTween.RotateTo (gameObject, Vector3.zero, 0.3f);

			myAnimation.Rewind("idle");
			myAnimation.CrossFade("idle");
		}

		// Gas in the current room's ventilator knocks an idle doll out.
		if (m_CurrRoom != null) {
			Ventilator vent = m_CurrRoom.GetComponentInChildren<Ventilator>();
			if (vent != null) {
				if (vent.IsExistGas) {
					OnChangeState(WoodenDollState.WoodenDollState_Faint);
				}
			}
		}
	}
	
	//-----------------------------------------------------------------------------
	// Faint 상태
	//-----------------------------------------------------------------------------
	private void OnFaint() {

		gc.Audio.PlaySound("snd_Doll_faint");

		// The faint clip is restarted from its start at normal speed unless it is already playing.
		if (!myAnimation.IsPlaying("faint")) {
			iTween.RotateTo (gameObject, Vector3.zero, 0.3f);
		
			myAnimation["faint"].time = 0.0f;
			myAnimation["faint"].speed = 1.0f;
			myAnimation.CrossFade("faint");
		}
	}
	
	private void OnFainting() {

		// Within 0.1 seconds of the clip's end the doll falls asleep; for example, a 2 second clip
		// switches at 1.9. The gas check below still runs in the same update and can move Sleep
		// straight to Awake.
		if (myAnimation["faint"].time >= myAnimation["faint"].length - 0.1f) {
			OnChangeState(WoodenDollState.WoodenDollState_Sleep);
		}

		if (m_CurrRoom != null) {
			Ventilator vent = m_CurrRoom.GetComponentInChildren<Ventilator>();

			if (vent != null) {
				if (!vent.IsExistGas) {
					gc.Audio.PlaySound("snd_Doll_ignite");
					OnChangeState(WoodenDollState.WoodenDollState_Awake);
				}
			}
		}
	}
	
	//-----------------------------------------------------------------------------
	// Sleep 상태
	//-----------------------------------------------------------------------------
	private void OnSleep() {
		// Sleep has no per-update handler, so this check happens once, on entering Sleep.
		if (m_CurrRoom != null) {
			Ventilator vent = m_CurrRoom.GetComponentInChildren<Ventilator>();

			if (vent != null) {
				if (!vent.IsExistGas) {
					OnChangeState(WoodenDollState.WoodenDollState_Awake);
				}
			}
		}
	}

	//-----------------------------------------------------------------------------
	// awake 상태
	//-----------------------------------------------------------------------------
	private void OnAwake() {
		// Awakening plays the faint clip backwards, from its end when it is not playing, or from
		// its current time when fainting is interrupted.
		if (!myAnimation.IsPlaying("faint")) {
			iTween.RotateTo (gameObject, Vector3.zero, 0.3f);

			myAnimation["faint"].time = myAnimation["faint"].length;
			myAnimation["faint"].speed = -1.0f;
			myAnimation.CrossFade("faint");
		} else {
			// Still fainting: the clip turns back from where it is.
			myAnimation["faint"].speed = -1.0f;
		}
	}
	
	private void OnAwaking() {
		// The reversed clip counts down, and at 0.1 seconds or less the doll is back to Idle.
		if (myAnimation["faint"].time <= 0.1f) {
			OnChangeState(WoodenDollState.WoodenDollState_Idle);
		}
	}

	//-----------------------------------------------------------------------------
	// 공격 상태
	//-----------------------------------------------------------------------------
	private void OnAttack() {
		// Removing every iTween component at once drops any pending OnMoving or OnMoveEnd
		// callback, so no move code runs after the attack.
		var tweens = gameObject.GetComponents<iTween>();
		foreach (var tween in tweens) {
			DestroyImmediate(tween);
		}

		GameContext gc = GameContext.GetInstance;
		if (gc.stage != null) {
			Character mainCharacter = gc.stage.mainCharacter;
			if (mainCharacter != null) {
				mainCharacter.SetBlackenAnnDelay ();
				mainCharacter.AcrossMarionette ();
			}
		}

		// Attack always ends in Dead at once, the one transition Attack allows.
		OnChangeState(WoodenDollState.WoodenDollState_Dead);
	}

	//-----------------------------------------------------------------------------
	// 사망 처리
	//-----------------------------------------------------------------------------
	private void OnDead() {
		Vector3 vFxPosition = myTransform.position;
		// The explosion effect spawns 8.25 units above the doll, and the camera shakes 3 units on
		// X and Y for 0.6 seconds.
		vFxPosition.y = myTransform.position.y + 8.25f;
		fxFactory.CreateExplodeToMarionetteEffect(vFxPosition);
		gc.Audio.PlaySound("snd_BombBox_explode");
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("amount", new Vector3(3, 3, 0), "time", 0.6f));
		m_CurrRoom = GetBelongToRoom();
		// The doll is snapped into the room it stands in before the death is reported to the event
		// manager and the play log.
		OnAttachToRoom(m_CurrRoom.transform);
		
		var gear = GameObject.Find("Gear");
		if (gear != null) {
			var event_manager = gear.GetComponent<EventManager>();
			if (event_manager != null) {
				event_manager.IsWoodenDollDead = true;
			}
		}

		gc.playLog.DestroyMarionette ();
	}

	//-----------------------------------------------------------------------------
	// 인형 움직임 - 주의하세요;
	//-----------------------------------------------------------------------------
	public bool IsEnableMove(eWoodenDollMoveType moveType, int nDirection, bool bIsNotUpdateNextRoom = false) {
		// 상태 체크
		if( IsDead() ) {
			return false;
		}
		if( !IsMovable() ) {
			return false;
		}

		// Checks one step of one room from the current room and, as a side effect, stores the
		// target in m_NextRoom for the caller. nDirection is -1 or 1; any other value passes the
		// bounds test but fails the wall switch below.
		RoomManager roomManager = RoomManager.GetInstance;

		GameContext gc = GameContext.GetInstance;

		// 현재 방
		if (m_CurrRoom == null) {
			m_CurrRoom = GetBelongToRoom();

			if (m_CurrRoom == null) {
				return false;
			}
		}

		// 이동
		int nPosX = m_CurrRoom.positionX;
		int nPosY = m_CurrRoom.positionY;
		switch (moveType)
		{
		case eWoodenDollMoveType.WoodenDollMove_Horizen:
		{
			// Horizontal steps change only X, and vertical ones only Y. For example, from (2,3) a
			// left step gives X 1, which is valid when the stage is at least 2 wide; from (0,3) it
			// gives -1 and fails.
			nPosX = m_CurrRoom.positionX + nDirection;

			if (nPosX < 0 || nPosX >= gc.stage.Width) {
				return false;
			}
		} break;

		case eWoodenDollMoveType.WoodenDollMove_Vertical:
		{
			nPosY = m_CurrRoom.positionY + nDirection;
			
			if (nPosY < 0 || nPosY >= gc.stage.Height) {
				return false;
			}
		} break;
		}

		// 다음 방
		if( !bIsNotUpdateNextRoom || m_NextRoom == null )
		{
			// The room is looked up unless bIsNotUpdateNextRoom is true and a room is already
			// stored; in that case the stored room is kept.
			int nKey = gc.stage.rooms[nPosX, nPosY];
			Room nextRoom = roomManager[nKey];
			if( nextRoom == null ) {
				return false;
			}
			
			m_NextRoom = nextRoom;
		}
		
		// 다음 방의 벽 체크
		switch(moveType)
		{
		// A step is blocked if either facing wall is not None. Wall 1 is the side crossed toward
		// larger X and wall 3 toward smaller X; wall 0 is toward larger Y and wall 2 toward
		// smaller Y. Each step therefore checks the current room's exit side and the next room's
		// opposite side.
		case eWoodenDollMoveType.WoodenDollMove_Horizen:
		{
			switch(nDirection)
			{
			case -1:
			{
				if (m_CurrRoom.GetWallType(3) != RoomWallType.None || m_NextRoom.GetWallType(1) != RoomWallType.None)
				{
					return false;
				}
			} break;

			case  1:
			{
				if (m_CurrRoom.GetWallType(1) != RoomWallType.None || m_NextRoom.GetWallType(3) != RoomWallType.None)
				{
					return false;
				}
			} break;

			default: return false;
			}
		} break;
		
		case eWoodenDollMoveType.WoodenDollMove_Vertical:
		{
			switch(nDirection)
			{
			case -1:
			{
				if (m_CurrRoom.GetWallType(2) != RoomWallType.None || m_NextRoom.GetWallType(0) != RoomWallType.None)
				{
					return false;
				}
			} break;
			
			case  1:
			{
				if (m_CurrRoom.GetWallType(0) != RoomWallType.None || m_NextRoom.GetWallType(2) != RoomWallType.None)
				{
					return false;
				}
			} break;
			
			default: return false;
			}
		} break;
		}

		return true;
	}

	private void OnMove(eWoodenDollMoveType moveType, int nDirection) {
		// 무빙 가능 여부
		if (IsEnableMove(moveType, nDirection)) {
			// 다음 방 부여
			Room nextRoom = m_NextRoom;

			// 이미 방에 인형이 있으면 안돼요.
			if (IsRoomHaveDoll(nextRoom.positionX, nextRoom.positionY)) {
				return;
			}
			
			// 이동 엔트리 생성
			WoodenDollMoveEntry moveEntry = new WoodenDollMoveEntry();
			// Only a step that passed IsEnableMove and found the target room free is queued. The
			// entry keeps the room found now, but the Move handler checks the step again when it
			// pops it.
			moveEntry.MoveType		= moveType;
			moveEntry.MoveDistance	= nDirection;
			moveEntry.NextRoom		= m_NextRoom;
			
			// 큐에 넣기
			m_queueMovement.Push(moveEntry);

			// 다음 방 클리어
			m_NextRoom = null;
			
			// 이동 상태 변경
			OnChangeState(WoodenDollState.WoodenDollState_Move);
		}
	}

	/// <summary>
	/// With no stage, no room counts as holding a doll.
	/// </summary>
	private bool IsRoomHaveDoll(int nPosX, int nPosY) {
		GameContext gc = GameContext.GetInstance;
		if (gc.stage != null) {
			return gc.stage.IsRoomHaveDoll(nPosX, nPosY);
		}

		return false;
	}

	/// <summary>
	/// Each request re-reads the doll's room first, so checks start from where it stands now. Up is
	/// +1 in Y and down is -1.
	/// </summary>
	public void OnMoveLeft() {
		m_CurrRoom = GetBelongToRoom();
		OnMove(eWoodenDollMoveType.WoodenDollMove_Horizen, -1);
	}
	public void OnMoveRight() {
		m_CurrRoom = GetBelongToRoom();
		OnMove(eWoodenDollMoveType.WoodenDollMove_Horizen,  1);
	}
	
	public void OnMoveUp() {
		m_CurrRoom = GetBelongToRoom();
		OnMove(eWoodenDollMoveType.WoodenDollMove_Vertical, 1);
	}
	public void OnMoveDown() {
		m_CurrRoom = GetBelongToRoom();
		OnMove(eWoodenDollMoveType.WoodenDollMove_Vertical, -1);
	}

	private void OnMove() {
		// Runs each update while in Move. At most one entry is started at a time, and nothing new
		// begins while a tween is running.
		if (m_queueMovement.Count <= 0) {
			// The last entry was blocked and dropped: the move ends where the doll stands.
			if (!m_bIsNowMoving) {
				OnMoveEnd();
			}
			return;
		}

		if(m_bIsNowMoving) {
			return;
		}

		// A popped entry that fails its second check or finds its room taken is discarded. The
		// state stays Move, and the next update tries the next entry or ends the move.
		WoodenDollMoveEntry entry = m_queueMovement.Pop();
		switch(entry.MoveType)
		{
		case eWoodenDollMoveType.WoodenDollMove_Horizen:
		{
			// 무빙 가능 여부
			if (!IsEnableMove(eWoodenDollMoveType.WoodenDollMove_Horizen, entry.MoveDistance))
			{
				return;
			}

			// 방 업데이트
			entry.NextRoom = m_NextRoom;
			m_NextRoom = null;

			// 이미 방에 인형이 있으면 안돼요.
			if (IsRoomHaveDoll(entry.NextRoom.positionX, entry.NextRoom.positionY)) {
				return;
			}

			// 나를 따라다닐 인형 구하기
			m_FollowMeDoll = FindFollowMeDoll(entry);

			if (!myAnimation.IsPlaying("walk")) {
				myAnimation.Rewind("walk");
				myAnimation.CrossFade("walk");
			}

			// 방향
			float fAngle = -90.0f;
			if (entry.MoveDistance == -1) {
				fAngle = 90.0f;
			}

			// 도착 위치 구함
			Vector3 vCurrPosition = entry.NextRoom.transform.position - gameObject.transform.position;
			vCurrPosition.y = 0;

			m_CurrMoveEntry = entry;

			Vector3 vMovePos = gameObject.transform.position + vCurrPosition;
			
			iTween.RotateTo (gameObject, iTween.Hash ("rotation", new Vector3(0, fAngle, 0), "time", 0.3f) );
			// The tween calls OnMoving every frame and OnMoveEnd when it finishes after 0.5
			// seconds.
			iTween.MoveTo(gameObject, iTween.Hash("position", vMovePos, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", "OnMoving", "oncomplete", "OnMoveEnd")); 

			m_bIsNowMoving = true;
		} break;
		
		case eWoodenDollMoveType.WoodenDollMove_Vertical:
		{
			// 무빙 가능 여부
			if (!IsEnableMove(eWoodenDollMoveType.WoodenDollMove_Vertical, entry.MoveDistance))
			{
				return;
			}

			// 방 업데이트
			entry.NextRoom = m_NextRoom;
			m_NextRoom = null;

			// 이미 방에 인형이 있으면 안돼요.
			if (IsRoomHaveDoll(entry.NextRoom.positionX, entry.NextRoom.positionY)) {
				return;
			}

			// 나를 따라다닐 인형 구하기
			m_FollowMeDoll = FindFollowMeDoll(entry);

			// Up and down each queue their end clip after the move clip, and neither is restarted
			// while either of its clips is still playing.
			switch(entry.MoveDistance)
			{
			case -1:
			{
				if (!myAnimation.IsPlaying("down_move") && !myAnimation.IsPlaying("down_move_end")) {
					myAnimation.Rewind("down_move");
					myAnimation.CrossFade("down_move");
					myAnimation.CrossFadeQueued("down_move_end");
				}
			} break;

			case  1:
			{
				if (!myAnimation.IsPlaying("up_move") && !myAnimation.IsPlaying("up_move_end")) {
					myAnimation.Rewind("up_move");
					myAnimation.CrossFade("up_move");
					myAnimation.CrossFadeQueued("up_move_end");
				}
			} break;
			}

			// 도착 위치 구함
			Vector3 vCurrPosition = entry.NextRoom.transform.position - m_CurrRoom.transform.position;
			vCurrPosition.x = 0;

			m_CurrMoveEntry = entry;
			
			Vector3 vMovePos = gameObject.transform.position + vCurrPosition;
			
			iTween.RotateTo (gameObject, iTween.Hash ("rotation", new Vector3(0, 0, 0), "time", 0.3f) );
			iTween.MoveTo(gameObject, iTween.Hash("position", vMovePos, "time", 0.35f, "easetype", iTween.EaseType.linear, "onupdate", "OnMoving", "oncomplete", "OnMoveEnd"));
			m_bIsNowMoving = true;
		} break;
		}
	}

	/// <summary>
	/// Finds the doll in the room opposite the move direction, the room this doll is leaving
	/// behind. For example, a doll at (2,3) stepping right looks in (1,3), and stepping up it looks
	/// in (2,2). It returns null when that room or doll is absent.
	/// </summary>
	private WoodenDoll FindFollowMeDoll(WoodenDollMoveEntry MoveEntry)
	{
		WoodenDoll FollowMeDoll = null;

		switch(MoveEntry.MoveType)
		{
		case eWoodenDollMoveType.WoodenDollMove_Horizen:
		{
			switch(MoveEntry.MoveDistance)
			{
			case -1:
				{
					Room RightRoom = RoomManager.GetInstance.GetRoom(m_CurrRoom.positionX + 1, m_CurrRoom.positionY);
					if (RightRoom != null)
					{
						FollowMeDoll = GameContext.GetInstance.stage.GetRoomDoll(RightRoom.positionX, RightRoom.positionY);
					}
				} break;
			
			case  1:
				{
					Room LeftRoom = RoomManager.GetInstance.GetRoom(m_CurrRoom.positionX - 1, m_CurrRoom.positionY);
					if (LeftRoom != null)
					{
						FollowMeDoll = GameContext.GetInstance.stage.GetRoomDoll(LeftRoom.positionX, LeftRoom.positionY);
					}
				} break;
			}
		} break;
		
		case eWoodenDollMoveType.WoodenDollMove_Vertical:
		{
			switch(MoveEntry.MoveDistance)
			{
			case -1:
				{
					Room UpRoom = RoomManager.GetInstance.GetRoom(m_CurrRoom.positionX, m_CurrRoom.positionY + 1);
					if (UpRoom != null)
					{
						FollowMeDoll = GameContext.GetInstance.stage.GetRoomDoll(UpRoom.positionX, UpRoom.positionY);
					}
				} break;
			
			case  1:
				{
					Room DownRoom = RoomManager.GetInstance.GetRoom(m_CurrRoom.positionX, m_CurrRoom.positionY - 1);
					if (DownRoom != null)
					{
						FollowMeDoll = GameContext.GetInstance.stage.GetRoomDoll(DownRoom.positionX, DownRoom.positionY);
					}
				} break;
			}
		} break;
		}

		return FollowMeDoll;
	}

	private void OnMoving() {

		// Each frame the room the doll stands in is read again and the last one is kept, so a room
		// change can be noticed.
		m_PrevRoom = m_CurrRoom;
		m_CurrRoom = GetBelongToRoom();

		if (m_CurrMoveEntry == null) {
			OnMoveEnd();
			return;
		}

		// While the doll is between rooms the lookup can come back empty. The target room stands
		// in, so the axis test below treats the doll as arrived.
		if (m_CurrRoom == null) {
			m_CurrRoom = m_CurrMoveEntry.NextRoom;

			if (m_CurrRoom == null) {
				OnMoveEnd();
				return;
			}
		}

			// If the doll is not yet in the target column (horizontal) or row (vertical), the step
			// is checked again against the stored target. The move stops if a wall or a doll now
			// blocks it.
			if ((m_CurrMoveEntry.MoveType == eWoodenDollMoveType.WoodenDollMove_Horizen 
			     && m_CurrRoom.positionX != m_CurrMoveEntry.NextRoom.positionX)
			    || (m_CurrMoveEntry.MoveType == eWoodenDollMoveType.WoodenDollMove_Vertical
			    && m_CurrRoom.positionY != m_CurrMoveEntry.NextRoom.positionY)) {

				if (!IsEnableMove(m_CurrMoveEntry.MoveType, m_CurrMoveEntry.MoveDistance, true)) {
					OnMoveEnd();
					return;
				}
				
				if (IsRoomHaveDoll(m_CurrMoveEntry.NextRoom.positionX, m_CurrMoveEntry.NextRoom.positionY)) {
					OnMoveEnd();
					return;
				}
			} else if (m_PrevRoom != null) {

				// On the first frame in a new room, the doll is reparented and the follower is
				// told to step the same way, into the room this doll has left. That doll then does
				// the same for the one behind it, so a line of dolls moves as a chain.
				if (m_PrevRoom.positionX != m_CurrRoom.positionX || m_PrevRoom.positionY != m_CurrRoom.positionY ) {

					gameObject.transform.parent = m_CurrRoom.transform;


					if (m_FollowMeDoll != null) {
						switch(m_CurrMoveEntry.MoveType) {
						case eWoodenDollMoveType.WoodenDollMove_Horizen: {
							switch(m_CurrMoveEntry.MoveDistance)
							{
							case -1:
								m_FollowMeDoll.OnMoveLeft();
								break;
								
							case  1:
								m_FollowMeDoll.OnMoveRight();
								break;
							}
						} break;
							
						case eWoodenDollMoveType.WoodenDollMove_Vertical: {
							switch(m_CurrMoveEntry.MoveDistance)
							{
							case -1:
								m_FollowMeDoll.OnMoveDown();
								break;
								
							case  1:
								m_FollowMeDoll.OnMoveUp();
								break;
							}
						} break;
						}
					}
				}
			}
	}

	private void OnMoveEnd()
	{
		// Does nothing while the rooms are not all in place; state, moving flag and tween are left
		// as they are.
		if (!gc.isAllRoomInPlace) {
			return;
		}

		// Stops every tween on the doll, then snaps it into the room it stands in.
		iTween.Stop (gameObject);

		m_PrevRoom = null;
		m_CurrRoom = GetBelongToRoom();


		if (m_CurrRoom != null) {
			OnAttachToRoom(m_CurrRoom.transform);
		}

		m_CurrMoveEntry = null;
		m_FollowMeDoll = null;

		m_bIsNowMoving = false;

		// The next state is chosen by priority: being in the focus room's position gives Attack,
		// gas gives Faint, queued entries give Move, and otherwise Idle.
		if (IsMeetAnn()) {
			OnChangeState(WoodenDollState.WoodenDollState_Attack);
		} else if (IsInGasRoom()) {
			OnChangeState(WoodenDollState.WoodenDollState_Faint);
		} else if (m_queueMovement.Count > 0) {
			OnChangeState(WoodenDollState.WoodenDollState_Move);
		} else {
			OnChangeState(WoodenDollState.WoodenDollState_Idle);
		}
	}
	
	/// <summary>
	/// True when the doll's grid position equals that of the room manager's focus room.
	/// </summary>
	private bool IsMeetAnn()
	{
		bool bResult = false;

		// 현재 방에 앤이 있는지
		if( m_CurrRoom != null )
		{
			RoomManager roomManager = RoomManager.GetInstance;
			Room AnnRoom = roomManager.GetFocusRoom();
			
			if( AnnRoom != null )
			{
				if (m_CurrRoom.positionX == AnnRoom.positionX && m_CurrRoom.positionY == AnnRoom.positionY) {
					bResult = true;
				}
			}
		}

		return bResult;
	}

	/// <summary>
	/// False when there is no current room or it has no ventilator.
	/// </summary>
	private bool IsInGasRoom()
	{
		bool bResult = false;

		// 환기구 상태
		if( m_CurrRoom != null )
		{
			Ventilator vent = m_CurrRoom.GetComponentInChildren<Ventilator>();
			if( vent != null )
			{
				bResult = vent.IsExistGas;
			}
		}
	
		return bResult;
	}


	public void OnAttachToRoom(Transform transRoom)
	{
		gameObject.transform.parent = transRoom;
		if (gameObject.transform.parent != null) {
			// The world position set first is replaced by local (0,-8,0), which puts the doll 8
			// units below the room's origin in the room's space.
			gameObject.transform.position = gameObject.transform.parent.position;
			gameObject.transform.localPosition = new Vector3(0, -8, 0);
			
			m_CurrRoom = transRoom.gameObject.GetComponent<Room>();
		}
	}

	/// <summary>
	/// Snaps the doll to the same spot in its current room, then unparents it; clearing the parent
	/// keeps the world position.
	/// </summary>
	public void OnDetachToRoom()
	{
		if (gameObject.transform.parent != null) {
			gameObject.transform.position = gameObject.transform.parent.position;
			gameObject.transform.localPosition = new Vector3(0, -8, 0);
		}

		gameObject.transform.parent = null;
	}

}
