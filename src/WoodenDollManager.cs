/*
 * Keeps the list of wooden doll objects and moves them in step with changes of the focused room.
 * OnCheckAnnMovement compares the focused room with the previous one. It queues a horizontal or
 * vertical move, or, in call and costume-teleport states, sets the doll in the new room to attack.
 * UpdateWoodenDolls drains that queue so every doll moves the same way, updates each doll and
 * removes dead ones. The other methods find a doll by room grid position, reparent dolls while
 * rooms move or swap, and kill the doll in a bombed room.
 */
using UnityEngine;
using System.Collections.Generic;

public class WoodenDollManager {
	private ObjectFactory  m_objFactory;
	private GameContext gc = GameContext.GetInstance;
	private Room m_PrevAnnRoom;
	private Room m_CurrAnnRoom;
	/// <summary>
	/// Pending moves, each with an axis and a signed distance. OnCheckAnnMovement pushes them and
	/// OnProcessAnnMovement drains them.
	/// </summary>
	private DollMoveQueue<AnnMovementData> m_queueAnnMovement = new DollMoveQueue<AnnMovementData>();
	
	/// <summary>
	/// Dolls in creation order. _RemoveDeadDoll and DestoryAllWoodenDoll take entries out.
	/// </summary>
	public List<GameObject> m_listWoodenDolls = new List<GameObject>();	
	
	protected ObjectFactory WoodenDollFactory {
		get {
			if(m_objFactory == null) {
				GameObject goWoodenDollFactory = GameObject.Find("ObjectFactory");
				if(goWoodenDollFactory != null) {
					m_objFactory = goWoodenDollFactory.GetComponent<ObjectFactory>();
				}
			}
			return m_objFactory;
		}
	}
	
	public void CreateWoodenDoll(Transform transParent, Vector3 vOffset)
	{
		GameObject goDoll = WoodenDollFactory.CreateWodenDoll(transParent.position);
		if(goDoll != null) {
			WoodenDoll doll = goDoll.GetComponent<WoodenDoll>();
			doll.OnReset();
			doll.OnAttachToRoom(transParent);
			
			doll.isAssembled = true;
			
			goDoll.transform.parent = transParent;
			goDoll.transform.localPosition = vOffset;
			
			// Inserting at Count appends, so the list keeps creation order.
			m_listWoodenDolls.Insert(m_listWoodenDolls.Count, goDoll);
		}
	}
	
	public void DestoryAllWoodenDoll()
	{
		foreach(GameObject goWoodenDoll in m_listWoodenDolls) {
			Object.Destroy(goWoodenDoll);
		}		
		m_listWoodenDolls.Clear();
	}
	
	public bool IsRoomHaveDoll(int roomPosX, int roomPosY)
	{
		RoomManager rm = RoomManager.GetInstance;
		// A grid position with no room never counts as having a doll.
		if(rm.GetRoom(roomPosX, roomPosY) == null) {
			return false;
		}
		
		WoodenDoll doll = GetRoomDoll(roomPosX, roomPosY);
		if(doll != null) {
			return true;
		}
		
		return false;
	}
	
	public WoodenDoll GetRoomDoll(int nRoomPosX, int nRoomPosY)
	{
		// Returns the first live doll whose current room is at the given grid position; dolls
		// without a room are skipped.
		foreach(GameObject goDoll in m_listWoodenDolls) {
			WoodenDoll doll = goDoll.GetComponent<WoodenDoll>();
			if(doll != null && doll.IsLive()) {
				if(doll.CurrRoom != null) {				
					if(doll.CurrRoom.positionX == nRoomPosX && doll.CurrRoom.positionY == nRoomPosY) {					
						return doll;
					}
				}
			}
		}		
		
		return null;
	}
	
	public bool IsDollAttack()
	{
		foreach(GameObject goDoll in m_listWoodenDolls) {
			WoodenDoll doll = goDoll.GetComponent<WoodenDoll>();
			if(doll != null && doll.IsLive()) {
				if(doll.CurrState == WoodenDollState.WoodenDollState_Attack) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	public void SetRoomDollMoveStart(int roomPosX, int roomPosY, Transform tranParent)
	{		
		// Only the first live matching doll is parented to the moving transform so it travels with
		// the room; SetRoomDollMoveEnd unparents it.
		foreach(GameObject goDoll in m_listWoodenDolls) {
			WoodenDoll doll = goDoll.GetComponent<WoodenDoll>();
			if(doll!=null && doll.IsLive()) {				
				if(doll.CurrRoom != null) {					
					if(doll.CurrRoom.positionX == roomPosX && doll.CurrRoom.positionY == roomPosY) {
						doll.transform.parent = tranParent;
						break;	
					}
				}
			}
		}			
	}
	
	public void SetRoomDollMoveEnd(int roomPosX, int roomPosY)
	{
		foreach(GameObject goDoll in m_listWoodenDolls) {
			WoodenDoll doll = goDoll.GetComponent<WoodenDoll>();
			if(doll!=null && doll.IsLive()) {	
				if(doll.CurrRoom != null) {
					if(doll.CurrRoom.positionX == roomPosX && doll.CurrRoom.positionY == roomPosY) {
						doll.transform.parent = null;
						break;	
					}
				}
			}
		}		
	}
	
	public bool IsWoodenDollLive()
	{
		// Counts every listed doll, including dead ones that _RemoveDeadDoll has not yet removed.
		if(m_listWoodenDolls.Count > 0) {
			return true;
		}
		
		return false;
	}
	
	public bool IsRoomDollDead(int roomPosX, int roomPosY)
	{
		// Unlike GetRoomDoll, this ignores IsLive, so a dead doll still in the list is found. An
		// empty room gives false.
		foreach(GameObject goDoll in m_listWoodenDolls) {
			WoodenDoll doll = goDoll.GetComponent<WoodenDoll>();
			if(doll != null) {
				if(doll.CurrRoom !=null) {
					if(doll.CurrRoom.positionX == roomPosX && doll.CurrRoom.positionY == roomPosY) {					
						return doll.IsDead();
					}
				}
			}
		}		
		
		return false;
	}
	
	public bool IsWoodenDollStartInitialAnimation(int roomPosX, int roomPosY)
	{
		foreach(GameObject goDoll in m_listWoodenDolls) {
			WoodenDoll doll = goDoll.GetComponent<WoodenDoll>();
			if(doll != null) {
				if(doll.CurrRoom != null) {
					if(doll.CurrRoom.positionX == roomPosX && doll.CurrRoom.positionY == roomPosY) {			
						if(doll.CurrState == WoodenDollState.WoodenDollState_Init) {
							return true;
						}
					}
				}
			}	
		}
		
		return false;
	}
		
	// Update.
	public void UpdateWoodenDolls()
	{
		// With no dolls, queued moves stay in the queue.
		if(m_listWoodenDolls.Count <= 0) {
			return;
		}
		
		// Moves are applied before OnUpdate, and dead dolls are removed only after their last
		// update in this frame.
		OnProcessAnnMovement();
		
		foreach(GameObject goDoll in m_listWoodenDolls) {
			WoodenDoll doll = goDoll.GetComponent<WoodenDoll>();
			if(doll != null) {
				doll.OnUpdate();
			}
		}
		
		_RemoveDeadDoll();
	}
		
	public void OnClearAnnMovement()
	{
		RoomManager rm = RoomManager.GetInstance;
		// Both fields point at the current focus, so the next check sees no change and queues
		// nothing.
		m_CurrAnnRoom = rm.GetFocusRoom();
		m_PrevAnnRoom = m_CurrAnnRoom;
		
		m_queueAnnMovement.Clear();
	}
	
	public void OnCheckAnnMovement()
	{
		GameContext gameContext = GameContext.GetInstance;
		
		if(gameContext.stage == null) {
			return;
		}
		
		if(m_listWoodenDolls.Count <= 0) {
			return;
		}
		
		RoomManager rm = RoomManager.GetInstance;
		Room currFocusRoom = rm.GetFocusRoom();		
		// The first check only records the focused room, because a move needs a previous room.
		if(m_CurrAnnRoom == null) {
			m_PrevAnnRoom = currFocusRoom;
			m_CurrAnnRoom = currFocusRoom;
			return;
		} 
			
		m_PrevAnnRoom = m_CurrAnnRoom;
		m_CurrAnnRoom = currFocusRoom;

		if(gameContext.stage != null) {		
			// Both room fields are already updated, so the returns below drop this room change
			// instead of queuing it. In call and teleport states a live doll in the new room
			// attacks, and closet states do nothing.
			Character mainCharacter = gameContext.stage.mainCharacter.GetComponent<Character>();
			
			switch(mainCharacter.State)
			{
			case CharacterState.CallPutUp:				
			case CharacterState.CallTeleport:			
			case CharacterState.CallPutDown:	
			case CharacterState.UseCostumeTeleportStart:	
			case CharacterState.UseCostumeTeleport:	
			case CharacterState.UseCostumeTeleportEnd:
				WoodenDoll woodenDoll = GetRoomDoll(m_CurrAnnRoom.positionX, m_CurrAnnRoom.positionY);
				if(woodenDoll != null) {			
					woodenDoll.OnChangeState(WoodenDollState.WoodenDollState_Attack);
				}
				return;
			case CharacterState.ClosetEnter:
			case CharacterState.ClosetFX:
			case CharacterState.ClosetLeave:
				return;
			default:
				break;
			}
		}
		
		// A change in x takes precedence over y. Going from (2,3) to (1,3) pushes a horizontal
		// move of -1, and a diagonal change queues only its x part.
		if(m_PrevAnnRoom != null && m_CurrAnnRoom != null) {
			if(m_PrevAnnRoom.positionX != m_CurrAnnRoom.positionX) {
				AnnMovementData moveData = new AnnMovementData();
				moveData.MoveType = AnnMoveType.AnnMove_Horizen;
				moveData.MoveDirection = m_CurrAnnRoom.positionX - m_PrevAnnRoom.positionX;
				
				m_queueAnnMovement.Push(moveData);
			}else if(m_PrevAnnRoom.positionY != m_CurrAnnRoom.positionY ) {
				AnnMovementData moveData = new AnnMovementData();
				moveData.MoveType = AnnMoveType.AnnMove_Vertical;
				moveData.MoveDirection = m_CurrAnnRoom.positionY - m_PrevAnnRoom.positionY;
				
				m_queueAnnMovement.Push(moveData);
			}
		}		
	}
	
	public void OnProcessAnnMovement()
	{
		if(m_queueAnnMovement.Count <= 0) {
			return;
		}
		
		// The loop ends when Pop returns null, so one call applies every queued move, each to
		// every doll.
		AnnMovementData moveData = m_queueAnnMovement.Pop();
		while(moveData != null)
		{
			foreach(GameObject goDoll in m_listWoodenDolls) {
				if(goDoll != null) {
					WoodenDoll doll = goDoll.GetComponent<WoodenDoll>();
					if(doll != null) {
						Debug.Log("@W currRoom : " + doll.CurrRoom + " state : " + doll.CurrState + " live : " + doll.IsLive());
						
						// 방정보를 못받은 상태이면 리셋해줘서 방정보 다시 받아오게 한다; 
						if(doll.CurrRoom == null) {
							doll.OnReset();
						}
												
						// 앤이 이동하는 중에 방안에 인형이 있다면, 공격 상태로 바꿔 준다.
						if(doll.CurrRoom != null) {
							if(doll.CurrRoom.positionX == m_CurrAnnRoom.positionX &&
								doll.CurrRoom.positionY == m_CurrAnnRoom.positionY) {
								
								if(doll.IsLive()) {
									doll.OnChangeState(WoodenDollState.WoodenDollState_Attack);
									// The attacker stays; the other dolls still get this move.
									continue;
								}
							}	
						}
						
						Debug.Log(moveData.MoveType + " : " + moveData.MoveDirection);
						// Only the sign is used. On x a negative value moves left and zero or more
						// moves right; on y a negative value moves down, otherwise up.
						switch(moveData.MoveType)
						{
						case AnnMoveType.AnnMove_Horizen:
							if(moveData.MoveDirection < 0) {
								doll.OnMoveLeft();
							}else {
								doll.OnMoveRight();
							}							
							break;							
						 case AnnMoveType.AnnMove_Vertical:
							if(moveData.MoveDirection < 0) {
								doll.OnMoveDown();
							}else {
								doll.OnMoveUp();
							}						
							break;
						}
					}
				}
			}
			
			moveData = m_queueAnnMovement.Pop();
		}		
	}
	
	public void OnResetWoodenDolls()
	{
		// The queue is cleared first so moves left over from before the reset are not applied to
		// the reset dolls.
		OnClearAnnMovement();
		
		foreach(GameObject goDoll in m_listWoodenDolls) {
			if(goDoll != null) {
				WoodenDoll doll = goDoll.GetComponent<WoodenDoll>();
				if(doll != null) {
					doll.OnReset();
				}
			}
		}
	}
	
	public void AttachDollToRoom(int nRoomPosX, int nRoomPosY, Transform transParent)
	{
		foreach(GameObject goDoll in m_listWoodenDolls) {
			WoodenDoll doll = goDoll.GetComponent<WoodenDoll>();
			if(doll != null) {
				if(doll.CurrRoom != null) {
					if(doll.CurrRoom.positionX == nRoomPosX && doll.CurrRoom.positionY == nRoomPosY) {
						// Every doll in that room is attached, not just the first, whether it is
						// alive or not.
						doll.OnAttachToRoom(transParent);
					}
				}
			}
		}
	}
	
	public void DetachDollToRoom(int nRoomPosX, int nRoomPosY)
	{
		foreach(GameObject goDoll in m_listWoodenDolls) {
			WoodenDoll doll = goDoll.GetComponent<WoodenDoll>();
			if(doll != null) {
				if(doll.CurrRoom != null) {
					if(doll.CurrRoom.positionX == nRoomPosX && doll.CurrRoom.positionY == nRoomPosY) {
						doll.OnDetachToRoom();
					}
				}
				
			}
		}
	}
	
	public void OnBombExplosion(int nRoomPosX, int nRoomPosY)
	{
		// Only a live doll can be killed here; it is destroyed on the next UpdateWoodenDolls.
		WoodenDoll doll = GetRoomDoll(nRoomPosX, nRoomPosY);
		if(doll != null) {
			doll.OnChangeState(WoodenDollState.WoodenDollState_Dead);
		}
	}
	
	public void OnRoomSwapByCloset(Room room1, Room room2)
	{		
		// doll exchange
		WoodenDoll doll1 = GetRoomDoll(room1.positionX, room1.positionY);
		WoodenDoll doll2 = GetRoomDoll(room2.positionX, room2.positionY);
		// Both dolls are found before either is reattached, and each one goes to the other room's
		// transform.
		if(doll1 != null) {
			doll1.OnAttachToRoom(room2.transform);
		}
		
		if(doll2 != null) {
			doll2.OnAttachToRoom(room1.transform);
		}
	}
		
	void _RemoveDeadDoll()
	{
		for(int i=0; i<m_listWoodenDolls.Count; i++) {
			GameObject goDoll = m_listWoodenDolls[i];
			
			if(goDoll != null) {
				WoodenDoll doll = goDoll.GetComponent<WoodenDoll>();
				if(doll != null) {
					if(doll.CurrState == WoodenDollState.WoodenDollState_Dead) {
						Object.Destroy(goDoll);
						m_listWoodenDolls.Remove(goDoll);
						// Stepping i back after Remove makes the next pass check the element that
						// moved into slot i.
						i--;					
					}
				}
			}
		}		
	}
}
