/*
 * Base graph of rooms: a keyed set of nodes, each with four directional links, plus a depth-first
 * reachability test over those links. Subclasses fill the links in BuildGraph, and
 * IsConnectionRooms sees only the links present at call time.
 */
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>Room表meで使用する起点のノード情報（共通）</summary>
public abstract class RoomGraph {

	/// <summary>ノード間の連結を構築する（Override必須）</summary>
	public abstract void BuildGraph();

	protected SimpeNodeRoom roomList = new SimpeNodeRoom();//ノード集合

	protected RoomGraph(){
	}

	//ノード情報をリセットで使おう

	public void SetRoomList() {

		roomList.Clear();

		// ルームオブジェクトを取得
		RoomManager roomManager = RoomManager.GetInstance;

		foreach( Room room in roomManager._pool.Values ) {
			// KeyedCollection throws on a second node with the same room id, so pool ids must be
			// unique.
			roomList.Add( new NodeRoom( room.id ) );
		}
	}

	/// 2つのルームが連結しているかどうかを判定するメソッド
	/// roomA を（起点）、roomB （対象）とする
	public bool IsConnectionRooms(int roomA, int roomB) {

		// 訪問フラグの初期化
		foreach (NodeRoom room in roomList) {
			// VisitNode relies on these flags to stop revisiting nodes, so flags left over from an
			// earlier search must be cleared first.
			room.visitFlag = false;
		}

		// Throws KeyNotFoundException when roomA has no node; roomA equal to roomB returns true at
		// once.
		NodeRoom startNode = roomList[roomA];

		if (VisitNode(startNode, roomB)) {
			return true;
		}
		return false;
	}

	protected bool VisitNode(NodeRoom nodeRoom, int destinationNode) {

		if (nodeRoom == null) {
			return false;
		}

		//訪問済みであった場合,戻る
		if (nodeRoom.visitFlag) {
			return false;
		}
		else {

			//探索対象が自身だった場合は終了
			if (nodeRoom.roomID == destinationNode) {
				return true;
			}
			//訪問フラグを立て、連結している配列を順次探索する
			else {

				// The node is marked before recursing, so a cycle from A to B and back ends.
				// Recursion depth can reach the number of rooms.
				nodeRoom.visitFlag = true;

				for (int i = 0; i < 4; i++) {
					if (VisitNode(nodeRoom.linkRoom[i] , destinationNode)) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// ノードで使われるキーを持ったコレクションを作成（重複はしない）
	/// </summary>
	public class SimpeNodeRoom : KeyedCollection<int , NodeRoom> {

		public SimpeNodeRoom() {
		}

		protected override int GetKeyForItem(NodeRoom room) {
			return room.roomID;
		}
	}

	///<summary>ゲーム内オブジェクトの情報格納</summary>
	public class NodeRoom {

		public readonly int roomID;//部屋オブジェクトのRoomID
		public NodeRoom[] linkRoom = new NodeRoom[4];//リンクする配列[ indexは（RoomMoveDirection）で指定 ]
		public bool visitFlag;//訪問フラグ

		public NodeRoom(int id) {
			roomID = id;
		}

		/// <summary>エッジで使われるリンク配列の情報リセット</summary>
		public void ClearLink() {
			for (int i = 0; i < 4; i++) {
				linkRoom[i] = null;
			}
		}
	}
}
