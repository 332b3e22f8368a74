/*
 * Builds a room adjacency graph from the stage grid and uses it to choose a ladder for a route
 * between two rooms. The constructor fills roomList with one node per pooled room. BuildGraph must
 * run before FindLadder, because FindLadder only walks links that BuildGraph made. Those links
 * reflect the grid, walls and ladders as they were at the last BuildGraph call.
 */
using UnityEngine;

public class AutoPathGraph : RoomGraph {

	public AutoPathGraph() {
		// ノード情報のリスト作成
		SetRoomList();
	}

	public override void BuildGraph() {

		RoomManager roomManager = RoomManager.GetInstance;

		foreach ( NodeRoom node in roomList ) {
			// Old links are cleared first so that none from an earlier layout survive.
			node.ClearLink();
		}

		GameContext gc = GameContext.GetInstance;

		foreach (NodeRoom node in roomList) {
			// roomList is keyed by room id, so roomList[roomIndex] below looks up the node for the
			// id stored in that grid cell, not a list position.
			Room graphRoom = roomManager[node.roomID];
			Room connectRoom = null;

			int x = graphRoom.positionX;
			int y = graphRoom.positionY;

			// 上の部屋と連結するかどうか判定
			if( y < gc.stage.Height - 1 ) {
				int roomIndex = gc.stage.rooms[x , y + 1];
				connectRoom = roomManager[roomIndex];
				// A vertical link needs a ladder in the lower room of the pair, and Gold or Crack
				// on either facing wall blocks any link. Both directions test the same walls and
				// the same ladder, so links come in pairs: with passable walls, rooms at (2,3) and
				// (2,4) link up and down exactly when (2,3) holds a ladder.
				if( connectRoom != null &&
				   graphRoom.GetWallType( RoomConstants.UP ) != RoomWallType.Gold &&
				   graphRoom.GetWallType( RoomConstants.UP ) != RoomWallType.Crack &&
				   connectRoom.GetWallType( RoomConstants.DOWN ) != RoomWallType.Gold &&
				   connectRoom.GetWallType( RoomConstants.DOWN ) != RoomWallType.Crack &&
				   graphRoom.GetRoomObject(RoomObject.ObjectType.Ladder) != null) {
					node.linkRoom[RoomConstants.UP] = roomList[roomIndex];
				}
			}

			// 右の部屋と連結するかどうか判定
			if( x < gc.stage.Width - 1 ) {
				int roomIndex = gc.stage.rooms[x + 1 , y];
				connectRoom = roomManager[roomIndex];
				if( connectRoom != null &&
				   graphRoom.GetWallType( RoomConstants.RIGHT ) != RoomWallType.Gold &&
				   graphRoom.GetWallType( RoomConstants.RIGHT ) != RoomWallType.Crack &&
				   connectRoom.GetWallType( RoomConstants.LEFT ) != RoomWallType.Gold &&
				   connectRoom.GetWallType( RoomConstants.LEFT ) != RoomWallType.Crack) {
					node.linkRoom[RoomConstants.RIGHT] = roomList[roomIndex];
				}
			}

			// 下の部屋と連結するかどうか判定
			if( y > 0 ) {
				int roomIndex = gc.stage.rooms[x , y - 1];
				connectRoom = roomManager[roomIndex];
				if( connectRoom != null &&
				   graphRoom.GetWallType( RoomConstants.DOWN ) != RoomWallType.Gold &&
				   graphRoom.GetWallType( RoomConstants.DOWN ) != RoomWallType.Crack &&
				   connectRoom.GetWallType( RoomConstants.UP ) != RoomWallType.Gold &&
				   connectRoom.GetWallType( RoomConstants.UP ) != RoomWallType.Crack &&
				   connectRoom.GetRoomObject(RoomObject.ObjectType.Ladder) != null) {
					node.linkRoom[RoomConstants.DOWN] = roomList[roomIndex];
				}
			}

			// 左の部屋と連結するかどうか判定
			if( x > 0 ) {
				int roomIndex = gc.stage.rooms[x - 1 , y];
				connectRoom = roomManager[roomIndex];
				if( connectRoom != null &&
				   graphRoom.GetWallType( RoomConstants.LEFT ) != RoomWallType.Gold &&
				   graphRoom.GetWallType( RoomConstants.LEFT ) != RoomWallType.Crack &&
				   connectRoom.GetWallType( RoomConstants.RIGHT ) != RoomWallType.Gold &&
				   connectRoom.GetWallType( RoomConstants.RIGHT ) != RoomWallType.Crack) {
					node.linkRoom[RoomConstants.LEFT] = roomList[roomIndex];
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

		// Equal columns count as RIGHT, though the walk below then does not run at all.
		int findDirection_X = (int)RoomMoveDirection.RIGHT;

		if( startRoom.positionX <= endRoom.positionX ) {
			findDirection_X = (int)RoomMoveDirection.RIGHT;
		} else if( startRoom.positionX > endRoom.positionX ) {
			findDirection_X = (int)RoomMoveDirection.LEFT;
		}

		// 上方向
		if( startRoom.positionY < endRoom.positionY ) {

			// Walks along horizontal links to the end column and keeps the ladder of the first
			// room with an UP link. BuildGraph gives a room an UP link only when it holds a
			// ladder, so GetRoomObject finds one here.
			Room room = roomManager[pointNode.roomID];

			while( room.positionX != endRoom.positionX ) {

				// ラダーを取得するまでに通過する部屋の上下どちらにラダーを配置するかは決定済みなので、
				//	通過する順にラダー情報を取得して上にラダーが配置されている部屋のラダー情報を返す
				if( pointNode.linkRoom[(int)RoomMoveDirection.UP] != null &&
				   ladder == null ) {
					ladder = room.GetRoomObject(RoomObject.ObjectType.Ladder).GetComponent<Ladder>();
				}

				// 一マス進む
				pointNode = pointNode.linkRoom[findDirection_X];

				// A missing link leaves pointNode null, so the end-column step is skipped and the
				// ladder found so far, or null, is returned.
				if( pointNode != null ) {
					room = roomManager[pointNode.roomID];
				} else {
					break;
				}
			}

			// 目的room
			if( pointNode != null) {
				// A ladder in the end-column room replaces the earlier find, whether or not that
				// room has an UP link. For example, with start (0,0), end (2,1) and an UP link
				// only at (1,0), the result is the ladder of (1,0) unless (2,0) holds one.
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
					// Going down, the ladder belongs to the room below, which matches BuildGraph's
					// rule for DOWN links.
					Room belowRoom = roomManager[pointNode.linkRoom[(int)RoomMoveDirection.DOWN].roomID];
					ladder = belowRoom.GetRoomObject(RoomObject.ObjectType.Ladder).GetComponent<Ladder>();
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

		// Start and end in the same row give null without any walk.
		return ladder;
	}
}
