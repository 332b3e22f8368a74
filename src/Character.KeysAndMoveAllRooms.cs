using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class Character
{
    /// <summary>
    /// Key numbers as IsGetKey takes them and Key.KeyType holds them.
    /// </summary>
    public static class _getKey
    {
        public const int GOLD = 0;
        public const int SILVER = 1;
        public const int BRONZE = 2;
    }

    /// <summary>
    /// SCIENTIST: every room that can moves one cell in the direction. The rooms in front go first,
    /// so a room behind finds the cell ahead already freed; the next room waits until the one just
    /// started has left its cell (the heroine's room first walks her to its centre).
    /// </summary>
    IEnumerator MoveAllRooms(RoomMoveDirection dir)
    {
        List<Room> rooms = new List<Room>(RoomManager.GetInstance._pool.Values);
        rooms.Sort((a, b) => Lead(b, dir) - Lead(a, dir));
        bool moved = false;
        foreach (Room room in rooms)
        {
            int x = room.positionX, y = room.positionY;
            if (room.MoveRoomEvent(dir, true))
            {
                moved = true;
                while (room.positionX == x && room.positionY == y)
                    yield return null;
            }
        }
        // Nothing moved (the heroine was busy): the arrows Stage hid come back.
        if (!moved)
            GameContext.GetInstance.stage.ShowScientistArrow(true);
    }

    static int Lead(Room room, RoomMoveDirection dir)
    {
        switch (dir)
        {
            case RoomMoveDirection.RIGHT: return room.positionX;
            case RoomMoveDirection.LEFT: return -room.positionX;
            case RoomMoveDirection.UP: return room.positionY;
            case RoomMoveDirection.DOWN: return -room.positionY;
        }
        return 0;
    }
}
