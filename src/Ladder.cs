/*
 * Marks a room object as a ladder by setting its object type.
 */
using UnityEngine;

public class Ladder : RoomObject {
	
	protected override void Awake() 
	{
		base.Awake();
		objcectType = ObjectType.Ladder;
	}	
}
