/// <summary>
/// Wall and link indexes of a room: 0 up, 1 right, 2 down, 3 left. Opposite sides differ by 2.
/// </summary>
public static class RoomConstants
{
	public const int UP = 0;
	public const int RIGHT = 1;
	public const int DOWN = 2;
	public const int LEFT = 3;
}

/// <summary>
/// A room move. The value is the RoomConstants side it moves towards (also the link index of
/// AutoPathGraph); the names are passed on as animation and iTween arguments, so they stay upper case.
/// </summary>
public enum RoomMoveDirection
{
	UP = 0,
	RIGHT = 1,
	DOWN = 2,
	LEFT = 3,
	BACK
}

/// <summary>
/// A room side as the map files store it (Int32). 1~3 are wall prefabs picked by type + side*3;
/// 4~7 are doors whose lock is type - 5 (-1 none, 0 gold, 1 silver, 2 bronze). Wall is the open
/// side, the same stored value as None: a ladder passes only through it.
/// </summary>
public enum RoomWallType
{
	None = 0,
	Wall = 0,
	Gold = 1,
	Crack = 2,
	Collapse = 3,
	Door = 4,
	DoorGold = 5,
	DoorSilver = 6,
	DoorBronze = 7
}
