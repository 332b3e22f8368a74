using UnityEngine;
using System.Collections;

/// <summary>
/// One scripted event. EventManager calls the handler named by eventName each frame while the event may fire
/// (its predecessor cleared); the handler checks its trigger and, once it happened, steps the actions in order.
/// eventStart: the trigger happened; isEvent and isEventClear: every action has finished.
/// </summary>
public class RoomsEvent
{
	public int eventIndex;
	public string eventName = "";
	public int prevEventNum = -1;			// event that must be clear first (-1: none)
	public int prevActionNum = -1;			// onDialogFinished: that event's action whose lines must have ended
	public int targetRoomID;				// onAnneMoved: event id of the room to reach (0: any)
	public Vector2 goalPos = new Vector2(-1f, -1f);	// onAnneMoved: grid cell to reach (-1: any)
	public string objType;					// onObjectUse: object name (null: any)
	public IAPItem iapItemType = IAPItem.NoItem;	// onItemUse: item (NoItem: any)
	public int iapItemUseOrder;				// onItemUse: fires on this use of the item
	public int eventPartsNum;				// onDollCombine: doll parts needed
	public bool isAfterDialog;
	public bool eventStart;
	public bool isEvent;
	public bool isEventClear;
	public Room2Action[] actions = new Room2Action[1];

	private bool armed;						// room-move flags raised before the event could fire are dropped
	private int usedCount;

	public void onAnneMoved()
	{
		Character ann = GameContext.GetInstance.stage.mainCharacter;
		Room room = RoomManager.GetInstance.GetFocusRoom();
		if (eventStart || (ann.State == CharacterState.Move && IsTarget(room)))
		{
			Play();
		}
	}

	public void OnObjectUse(string obj)
	{
		if (eventStart || (obj != null && (objType == null || objType == obj)))
		{
			Play();
		}
	}

	public void OnRoomMoved()
	{
		GameContext gc = GameContext.GetInstance;
		if (!eventStart)
		{
			bool moved = armed && gc.EventOnOff;
			armed = true;
			gc.EventOnOff = false;
			if (!moved) return;
		}
		Play();
	}

	public void OnRoomMoveSelf()
	{
		GameContext gc = GameContext.GetInstance;
		if (!eventStart)
		{
			bool turned = armed && gc.AnnRotateRoom;
			armed = true;
			gc.AnnRotateRoom = false;
			if (!turned) return;
		}
		Play();
	}

	// EventManager has already seen the tap on the lamp (isEvent).
	public void OnLampUse()
	{
		Play();
	}

	public IEnumerator OnDollCombine(int partCount)
	{
		if (eventStart || partCount < eventPartsNum) yield break;
		isEvent = true;						// no second start from EventManager
		while (!Play()) yield return null;
	}

	public void OnDollDead()
	{
		if (eventStart || GameObject.Find("Gear").GetComponent<EventManager>().IsWoodenDollDead)
		{
			Play();
		}
	}

	// Called while the talk bubble is idle.
	public void OnDialogFinished(Room2LevelEvent level, int prevEvent, int prevAction)
	{
		if (!eventStart && prevEvent >= 0 && prevAction >= 0)
		{
			Room2Action a = level.events[prevEvent].actions[prevAction];
			if (a != null && a.loopCount <= a.loopState) return;
		}
		if (Play()) isAfterDialog = false;
	}

	// Called every frame while GameContext.iapEventStart is raised; the use is taken here.
	public void onItemUse(IAPItem item, int count)
	{
		GameContext gc = GameContext.GetInstance;
		if (!eventStart)
		{
			gc.iapEventStart = false;
			if (iapItemType != IAPItem.NoItem && item != iapItemType) return;
			usedCount += count;
			if (usedCount < iapItemUseOrder) return;
		}
		gc.iapEventStart = !Play();			// kept raised so the actions go on running
	}

	private bool IsTarget(Room room)
	{
		if (room == null) return false;
		if (targetRoomID > 0) return room.eventID == targetRoomID;
		return goalPos.x < 0f || (room.positionX == (int)goalPos.x && room.positionY == (int)goalPos.y);
	}

	// One step: runs the actions in order up to the first one still busy; true once all have finished.
	private bool Play()
	{
		eventStart = true;
		foreach (Room2Action action in actions)
		{
			if (action != null && !action.Run()) return false;
		}
		isEvent = true;
		isEventClear = true;
		return true;
	}
}
