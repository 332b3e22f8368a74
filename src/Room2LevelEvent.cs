using UnityEngine;

/// <summary>
/// The scripted events of one level (levelIndex = theme * 100 + stage), filled by EventManager.SetEvent.
/// The parser writes into events[0] right away and grows the array on "EventEnd", so it starts with one slot
/// and always ends with one spare.
/// </summary>
public class Room2LevelEvent
{
	public int levelIndex;
	public RoomsEvent[] events = new RoomsEvent[1];
}
