/*
 * Rotates together every room that holds a compass of the same compassType. On the first rotation
 * the ids of the matching rooms are collected and cached. The compass's own room turns at once,
 * and each matching room follows after its own 0.1 second wait. ShowRoomRotateArrow toggles arrows
 * on the own room and on the matching rooms, searching the pool again on each call instead of
 * using the cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Compass : RoomObject {
	
	public int compassType;
	public Color[] objectColors;
	private bool setOtherCompass;
	private List<int> otherCompassList = new List<int>();
	
	public void RotateCompassRooms(int rotateDir)
	{
		StartCoroutine(RotateSychornizeCompassRoom(rotateDir));	
	}
	
	IEnumerator RotateSychornizeCompassRoom(int rotateDir)
	{
		Room room = null;
		
		RoomManager rm = RoomManager.GetInstance;
		// The list is filled only once, so compasses that appear in other rooms later are not
		// included.
		if(setOtherCompass == false) {	
			SetOtherComapss();
		}

		GameContext gc = GameContext.GetInstance;
		gc.playLog.RotateRoom();
		// Only the compass's own room passes true as the second argument; the linked rooms pass
		// false.
		myRoom.RotateRoom(rotateDir,true);
		
		if(otherCompassList != null)
		{
			foreach(int roomID in otherCompassList)
			{
				// The wait comes before each linked room, so with two linked rooms they turn 0.1 s
				// and 0.2 s after the own room.
				yield return new WaitForSeconds(0.1f);
				room = rm[roomID];
				room.RotateRoom(rotateDir,false);
			}
		}
		yield return 0;
	}
	
	void SetOtherComapss()
	{
		RoomManager rm = RoomManager.GetInstance;
		
		foreach(Room otherRoom in rm._pool.Values)
		{
			if(otherRoom.id != myRoom.id)
			{
				Compass otherCompass = otherRoom.GetComponentInChildren<Compass>();
				if(otherCompass != null && otherCompass.compassType == compassType)
				{
					otherCompassList.Add(otherRoom.id);
				}
			}
		}
		setOtherCompass = true;
	}
	
	public void SetSubType(int type)
	{
		compassType = type;
		SkinnedMeshRenderer render1 = myTransform.Find("compass_ani/compass_LOD0").GetComponent<SkinnedMeshRenderer>();
		SkinnedMeshRenderer render2 = myTransform.Find("compass_ani/compass_LOD1").GetComponent<SkinnedMeshRenderer>();
		render1.material.SetColor("_Color", objectColors[compassType]);
		render2.material.SetColor("_Color", objectColors[compassType]);
	}
	
	protected override void Awake() 
	{
		base.Awake();
		objcectType = ObjectType.Compass;
	}

	void OnDestroy()
	{
	}
	
	public void OnShowHighlight(bool bIsShow)
	{
		HighlightPlane plane = GetComponentInChildren<HighlightPlane>();
		plane.SetGlowHighlight(bIsShow);
	}
	
	public Room GetRoom()
	{
		return myRoom;
	}
	
	public void  ShowRoomRotateArrow(bool bIsShow)
	{
		if(myRoom != null) {
			myRoom.ShowRoomRotateArrow(bIsShow);
		}
		
		// 연결된 방도 ON/OFF 시킨다.
		RoomManager rm = RoomManager.GetInstance;		
		foreach(Room otherRoom in rm._pool.Values)
		{
			if(otherRoom.id != myRoom.id)
			{
				Compass otherCompass = otherRoom.GetComponentInChildren<Compass>();
				if(otherCompass != null && otherCompass.compassType == compassType)
				{
					otherRoom.ShowRoomRotateArrow(bIsShow);
				}
			}
		}
	}
}
