/// <summary>
/// The field of a magnet in a room, along the four sides: a room next to it is pushed one cell away
/// when the cell beyond is free, and a room two cells away is pulled next to it when the cell between
/// is free (the moves Stage highlights as the magnetic force).
/// </summary>
public class MagneticField
{
	static readonly RoomMoveDirection[] sides = { RoomMoveDirection.UP, RoomMoveDirection.RIGHT, RoomMoveDirection.DOWN, RoomMoveDirection.LEFT };
	static readonly int[] dx = { 0, 1, 0, -1 };
	static readonly int[] dy = { 1, 0, -1, 0 };

	public void OccurEffect(Room room)
	{
		room.OccurMagneticField();
		RoomManager rm = RoomManager.GetInstance;
		int x = room.positionX, y = room.positionY;
		for (int i = 0; i < 4; i++)
		{
			Room near = rm.GetRoom(x + dx[i], y + dy[i]);
			if (near != null)
			{
				if (near.CheckAvailableMove(sides[i]))
					near.MoveRoomObject(sides[i], Room.MoveType.MAGNET);
			}
			else
			{
				Room far = rm.GetRoom(x + 2 * dx[i], y + 2 * dy[i]);
				if (far != null)
					far.MoveRoomObject(sides[(i + 2) % 4], Room.MoveType.MAGNET);
			}
		}
	}
}
