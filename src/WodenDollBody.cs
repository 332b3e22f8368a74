using UnityEngine;

/// <summary>
/// A part of the broken wooden doll lying in a room; it remembers the room it was put in.
/// </summary>
public class WodenDollParts : MonoBehaviour
{
	public int roomID;

	public void Init(int id, int x, int y)
	{
		roomID = id;
	}
}

/// <summary>
/// The doll's body. It counts the parts lying in the room it is in; resetRoom asks for a recount
/// once the rooms are at rest again.
/// </summary>
public class WodenDollBody : MonoBehaviour
{
	public bool resetRoom;
	int partCount;

	public int GetPartCount()
	{
		return partCount;
	}

	public void IdentifyOtherPartsInRoom()
	{
		partCount = 0;
		Room room = transform.root.GetComponentInChildren<Room>();
		if (room == null)
			return;
		foreach (WodenDollParts part in FindObjectsOfType<WodenDollParts>())
		{
			if (part.roomID == room.id)
				partCount++;
		}
	}

	void Start()
	{
		IdentifyOtherPartsInRoom();
	}

	void Update()
	{
		if (resetRoom)
		{
			resetRoom = false;
			IdentifyOtherPartsInRoom();
		}
	}
}
