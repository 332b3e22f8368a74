/// <summary>
/// A bomb blast in a room: it breaks the cracked walls of the room and the cracked walls facing it
/// in the four rooms around, then hurts what is inside the room (the heroine, a doll).
/// </summary>
public class Explosion
{
	static readonly int[] dx = { 0, 1, 0, -1 };	// by RoomConstants side: up is +y
	static readonly int[] dy = { 1, 0, -1, 0 };

	public void Explode(Room room)
	{
		RoomManager rm = RoomManager.GetInstance;
		for (int side = 0; side < 4; side++)
		{
			room.BeDamagedWall(side);
			Room next = rm.GetRoom(room.positionX + dx[side], room.positionY + dy[side]);
			if (next != null)
				next.BeDamagedWall((side + 2) % 4);
		}
		room.BeDamagedUnit();
	}
}
