using UnityEngine;
using System.Collections.Generic;

public class RoomManager {
	private Room foucusRoom = null;
	/// <summary>
	/// Register pre-increments this counter, so the first id handed out is 1; ClearRoom resets it
	/// to 0, so ids start again at 1 after a clear.
	/// </summary>
	private int next_id = 0;
	private object lockThis = new object();
	public SortedDictionary<int, Room> _pool = new SortedDictionary<int, Room>();
	
	/// <summary>
	/// Private so that no code outside the class can call new RoomManager(); callers use
	/// GetInstance instead.
	/// </summary>
	private RoomManager(){}
	
	public static RoomManager GetInstance{
		get { return Singleton<RoomManager>.GetInstance; }
	}
	
	public int Register(Room newRoom)
	{
		int id = 0;
		
		lock(lockThis){
			//次のIDを取得
			id = ++next_id;
			
			//新しくRoomを登録
			_pool[id] = newRoom;
		}
			
		return id;
	}
	
	public void Unregister(int _id)
	{
		lock(lockThis){
			// An unknown id is ignored, because SortedDictionary.Remove returns false instead of
			// throwing.
			_pool.Remove(_id);
		}
	}
	
	public Room this[int _id]
	{
		get {
			Room target = null;
			// TryGetValue leaves target null for an unknown id, so this indexer returns null
			// rather than throwing.
			_pool.TryGetValue(_id, out target);

			return target;
		}
	}
	
	
	
	public void SetfocusRoom(Room room){
		// The previously focused room is told it lost focus before the reference is replaced;
		// passing null just clears the focus.
		if(foucusRoom != null){
			foucusRoom.OffFocus();	
		}
		
		foucusRoom = room;
		
		GameContext gc = GameContext.GetInstance;
		gc.AnnRotateRoom = false;
		
		if(gc.stage != null){
			gc.stage.OnCheckAnnMovement();
		}
	}
	
	public Room GetFocusRoom(){
		return foucusRoom;
	}
	
	public int GetRoomCount(){
		return _pool.Count;
	}
	
	//座標からRoomがあるか
	public bool isExistRoom(int nPosX, int nPosY){
		if(GetRoom (nPosX, nPosY) != null){
			return true;	
		}
		
		return false;
	}
	
	//該当する座標のRoomを返す
	public Room GetRoom(int nPosX, int nPosY){
		
		Room target = null;
		
		// The loop does not stop at a match, so if two rooms share coordinates the one with the
		// highest id wins.
		foreach(Room room in _pool.Values){
			if(room.positionX == nPosX && room.positionY == nPosY){
				target = room;	
			}
		}
		
		return target;
	}
	
	//位置情報のRoomを取得
	public Room GetRoom(Vector3 vPos)
	{	
		// Rooms are checked in ascending id order, and the first whose collider bounds contain the
		// point is returned.
		foreach(Room room in _pool.Values){
			
			Bounds b = room.collider.bounds;
			
			if(b.Contains(vPos)){
				return room;	
			}
		}
		
		//見つからない場合は、Nullを返す。
		return null;
	}
	
	public void SwapRoomPosition(int roomid1, int roomid2){

		// Both ids must be registered, or the dictionary indexer throws; for example, rooms at
		// (0,1) and (2,3) end at (2,3) and (0,1).
		int nHoldPosx = _pool[roomid1].positionX;
		int nHoldPosy = _pool[roomid1].positionY;
		
		_pool[roomid1].SetRoomPosition(_pool[roomid2].positionX, _pool[roomid2].positionY);
		_pool[roomid2].SetRoomPosition(nHoldPosx, nHoldPosy);
		
		GameContext gc = GameContext.GetInstance;
		if(gc.stage != null){
			gc.stage.OnRoomSwapByCloset(_pool[roomid1], _pool[roomid2]);
			gc.stage.OnClearAnnMovement();
		}
		
		_pool[roomid2].FocusThisRoom();
		
		//バリア剥がす
		SetRoomsBarreirWall(false);
	}
	
	//Romm删除
	public void ClearRoom()
	{
		foreach(Room r in _pool.Values)
		{
			if(r != null)
			{
				GameObject.Destroy (r.gameObject);
			}
		}
		
		_pool.Clear();
		next_id = 0;
	}
	
	public Vector3 GetRoomPosition(int nPosX, int nPosY){
		
		Vector3 vTarget = Vector3.zero;
		foreach(Room room in _pool.Values){
			if(room.positionX == nPosX && room.positionY == nPosY){
				return room.transform.position;	
			}
		}
		
		// A missing room yields Vector3.zero, which looks the same as a room placed at the world
		// origin.
		return vTarget;
	}
	
	//各Roomの壁を切り替える
	public void SetRoomsBarreirWall(bool allBlock){
		
		foreach(Room room in GetInstance._pool.Values){
			room.SetBarrierWall(allBlock);	
		}
	}
	
	public void SetRoomArrowChanage(int arrowType){
		
		foreach(Room room in GetInstance._pool.Values){
			room.SetArrowType(arrowType);	
		}
	}

	public int GetCorrectRoomCount(){
		int count = 0;
		foreach(Room room in _pool.Values){
			if(room.IsGaolPositioon)
			{
				count++;	
			}
		}
		
		return count;
	}
	
	public float GetCorrectRoomRate(){
		int correctCount = GetCorrectRoomCount();
		
		// Three goal rooms out of four gives 0.75; with an empty pool this is 0f/0f, which is NaN.
		return (float)correctCount / (float)_pool.Count;
	}
	
	//EventIdからRoomを取得
	public Room GetEventRoom(int eventid){
		foreach(Room room in _pool.Values){
			if(room.eventID == eventid){
				return room;	
			}
		}
		
		return null;
	}
	
	public Room GetExitRoom(){
		foreach(Room room in _pool.Values)
		{
			if(room.GetRoomObject(RoomObject.ObjectType.Exit) != null)
			{
				return room;	
			}
		}
		
		return null;
	}

    /// <summary>
    /// Lets code write if (manager), which is true whenever the reference is not null.
    /// </summary>
    public static implicit operator bool(RoomManager manager) {
        return !(null == manager);
    }

}
