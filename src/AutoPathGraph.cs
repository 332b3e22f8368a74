using UnityEngine;

public class AutoPathGraph : RoomGraph {

	public AutoPathGraph() {
		// ノード情報のリスト作成
		SetRoomList();
	}

	public override void BuildGraph() {

		RoomManager roomManager = RoomManager.GetInstance;

		// All links are cleared before rebuilding so a link from an earlier layout never survives
		// a room move.
		foreach ( NodeRoom node in roomList ) {
			node.ClearLink();
		}

		GameContext instance = GameContext.GetInstance;

		foreach (NodeRoom node in roomList) {
			Room graphRoom = roomManager[node.roomID];
			Room connectRoom = null;

			int width = graphRoom.positionX;
			int height = graphRoom.positionY;

			// 上の部屋と連結するかどうか判定
			if( height < instance.stage.Height - 1 ) {
				int roomIndex = instance.stage.rooms[width , height + 1];
				connectRoom = roomManager[roomIndex];
				// An upward link needs a ladder in this room, and a downward link needs a ladder
				// in the room below, so the same ladder serves both directions of one vertical
				// pair.
				if( connectRoom != null &&
				   graphRoom.GetWallType( 0 ) != RoomWallType.Gold &&
				   graphRoom.GetWallType( 0 ) != RoomWallType.Crack &&
				   connectRoom.GetWallType( 2 ) != RoomWallType.Gold &&
				   connectRoom.GetWallType( 2 ) != RoomWallType.Crack &&
				   graphRoom.GetRoomObject(RoomObject.ObjectType.Ladder) != null) {
					// roomList is indexed by room id here, so the id read from the stage grid must
					// match a node's roomID.
					node.linkRoom[0] = roomList[roomIndex];
				}
			}

			// 右の部屋と連結するかどうか判定
			if( width < instance.stage.Width - 1 ) {
				int roomIndex = instance.stage.rooms[width + 1 , height];
				connectRoom = roomManager[roomIndex];
				// Side links need no ladder; only a Gold or Crack wall on either facing side
				// blocks them.
				if( connectRoom != null &&
				   graphRoom.GetWallType( 1 ) != RoomWallType.Gold &&
				   graphRoom.GetWallType( 1 ) != RoomWallType.Crack &&
				   connectRoom.GetWallType( 3 ) != RoomWallType.Gold &&
				   connectRoom.GetWallType( 3 ) != RoomWallType.Crack) {
					node.linkRoom[1] = roomList[roomIndex];
				}
			}

			// 下の部屋と連結するかどうか判定
			if( height > 0 ) {
				int roomIndex = instance.stage.rooms[width , height - 1];
				connectRoom = roomManager[roomIndex];
				if( connectRoom != null &&
				   graphRoom.GetWallType( 2 ) != RoomWallType.Gold &&
				   graphRoom.GetWallType( 2 ) != RoomWallType.Crack &&
				   connectRoom.GetWallType( 0 ) != RoomWallType.Gold &&
				   connectRoom.GetWallType( 0 ) != RoomWallType.Crack &&
				   connectRoom.GetRoomObject(RoomObject.ObjectType.Ladder) != null) {
					node.linkRoom[2] = roomList[roomIndex];
				}
			}

			// 左の部屋と連結するかどうか判定
			if( width > 0 ) {
				int roomIndex = instance.stage.rooms[width - 1 , height];
				connectRoom = roomManager[roomIndex];
				if( connectRoom != null &&
				   graphRoom.GetWallType( 3 ) != RoomWallType.Gold &&
				   graphRoom.GetWallType( 3 ) != RoomWallType.Crack &&
				   connectRoom.GetWallType( 1 ) != RoomWallType.Gold &&
				   connectRoom.GetWallType( 1 ) != RoomWallType.Crack) {
					node.linkRoom[3] = roomList[roomIndex];
				}
			}
		}
	}

	/// <summary>ルート構成に使う梯子を探す</summary>
	/// <returns>梯子情報</returns>
	/// <param name="startRoom">検索起点となるroom</param>
	/// <param name="endRoom">終点になる部屋</param>
	public Ladder FindLadder( Room startRoom, Room endRoom ) {

		RoomManager roomManager = RoomManager.GetInstance;

		NodeRoom pointNode = roomList[startRoom.id];
		Ladder ladder = null;

		// Rooms in the same column fall under the RIGHT walk, but the while loop does not run for
		// them.
		int findDirection_X = (int)RoomMoveDirection.RIGHT;

		// The walk only moves horizontally toward the end column and never vertically.
		if( startRoom.positionX <= endRoom.positionX ) {
			findDirection_X = (int)RoomMoveDirection.RIGHT;
		} else if( startRoom.positionX > endRoom.positionX ) {
			findDirection_X = (int)RoomMoveDirection.LEFT;
		}

		// 上方向
		if( startRoom.positionY < endRoom.positionY ) {

			// Going up, the first room passed that has an up link supplies the ladder; later rooms
			// are ignored because ladder is already set.
			Room room = roomManager[pointNode.roomID];

			while( room.positionX != endRoom.positionX ) {

				// ラダーを取得するまでに通過する部屋の上下どちらにラダーを配置するかは決定済みなので、
				//	通過する順にラダー情報を取得して上にラダーが配置されている部屋のラダー情報を返す
				if( pointNode.linkRoom[(int)RoomMoveDirection.UP] != null &&
				   ladder == null ) {
					// An up link is only built when this room has a ladder, so GetRoomObject is
					// not null here.
					ladder = room.GetRoomObject(RoomObject.ObjectType.Ladder).GetComponent<Ladder>();
				}

				// 一マス進む
				pointNode = pointNode.linkRoom[findDirection_X];

				if( pointNode != null ) {
					room = roomManager[pointNode.roomID];
				} else {
					// A gap in the horizontal walk stops it early, leaving pointNode null so the
					// end-column check below is skipped.
					break;
				}
			}

			// 目的room
			if( pointNode != null) {
				// When the end column is reached, its own ladder, if any, replaces one found on
				// the way.
				room = roomManager[pointNode.roomID];

				GameObject ladderObj = room.GetRoomObject(RoomObject.ObjectType.Ladder);

				if(ladderObj != null) {
					ladder = ladderObj.GetComponent<Ladder>();
				}
			}

			return ladder;
		}
		// 下方向
		else if( startRoom.positionY > endRoom.positionY ) {

			Room room = roomManager[pointNode.roomID];

			while( room.positionX != endRoom.positionX ) {

				// ラダーを取得するまでに通過する部屋の上下どちらにラダーを配置するかは決定済みなので、
				// 通過する順に下の部屋のラダー情報を取得する
				if( pointNode.linkRoom[(int)RoomMoveDirection.DOWN] != null &&
				   ladder == null ) {
					// Going down, the ladder belongs to the room below, since BuildGraph required
					// the ladder there for a down link.
					Room topRoom = roomManager[pointNode.linkRoom[(int)RoomMoveDirection.DOWN].roomID];
					ladder = topRoom.GetRoomObject(RoomObject.ObjectType.Ladder).GetComponent<Ladder>();
				}

				// 一マス進む
				pointNode = pointNode.linkRoom[findDirection_X];

				if( pointNode != null ) {
					room = roomManager[pointNode.roomID];
				} else {
					break;
				}
			}

			// 目的room
			if( pointNode != null && pointNode.linkRoom[(int)RoomMoveDirection.DOWN] != null ) {
				room = roomManager[pointNode.linkRoom[(int)RoomMoveDirection.DOWN].roomID];

				GameObject ladderObj = room.GetRoomObject(RoomObject.ObjectType.Ladder);

				if(ladderObj != null) {
					ladder = ladderObj.GetComponent<Ladder>();
				}
			}

			return ladder;
		}

		// Rooms in the same row give no ladder and return null.
		return ladder;
	}
}
