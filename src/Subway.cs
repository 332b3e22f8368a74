/*
 * Subway stations share a static two-slot registry that fills as stations are placed and empties
 * as they are destroyed. TakeInSubway teleports a passenger only when both stations exist and the
 * destination is a different room on the same row. Its x position must also lie between the two
 * stations.
 */
using UnityEngine;

public class Subway : RoomObject {
	int id;

	static private int subwayCount = 0;
	static private Subway[] subway = new Subway[2];
	
	public bool TakeInSubway(Character passenger, Room destination)
	{
		if (passenger == null || destination == null)
			return false;

		if (subway [0] == null || subway [1] == null)
			return false;

		if((myRoom.id == destination.id) || (myRoom.positionY != destination.positionY))
			return false;
			
		RoomManager roomManager = RoomManager.GetInstance;
		// Whichever station has the smaller x sets the lower bound. For stations at x 1 and 4,
		// destinations at 1 to 4 pass, while 0 or 5 fail.
		if(roomManager[subway[0].GetMyRoomID()].positionX < roomManager[subway[1].GetMyRoomID()].positionX)
		{
			if(destination.positionX < roomManager[subway[0].GetMyRoomID()].positionX ||
			   destination.positionX > roomManager[subway[1].GetMyRoomID()].positionX)
			{
				return false;
			}
		} 
		else 
		{
			if(destination.positionX < roomManager[subway[1].GetMyRoomID()].positionX ||
			   destination.positionX > roomManager[subway[0].GetMyRoomID()].positionX)
			{
				return false;
			}
		}
			
		passenger.Teleport(destination.transform.position);
		return true;
	}
	
	public override void SetRoom (Room room)
	{
		base.SetRoom (room);
		// ids are 0 and 1, slot 0 first while it is free; a third registration while two exist is
		// out of the array's range.
		id = subway [0] == null ? 0 : subwayCount;
		subway [id] = this;
		subwayCount ++;
	}

	protected override void Awake () {
		base.Awake();
		objcectType = ObjectType.Subway;
	}

	protected void OnDestroy()
	{
		subwayCount --;
		subway[id] = null;
	}
}
