using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The in-game map frame. At a stage end (ClearStage, FailedStage) and on RestartStage the rooms
/// slide back out in a SlideRooms slide order, each to its side, then are removed from the
/// RoomManager and destroyed, and the frame shrinks back to one room. A clear or a failure then
/// hands over to InGameUIPanelManager.EndStage(isClear); a restart only empties the field, which
/// GameField.ReadyToResetGame waits for before building the stage again.
/// </summary>
public class BackGroundArt : MapTestFrame
{
	private readonly float FRAME_SECOND = 0.03333f;	// slide wait frames, as Room counts them
	private readonly float SLIDE_TIME = 2.1f;		// Room.BackArrangeRoom: 0.1 s pause + 2 s move

	public void ClearStage()
	{
		StartCoroutine(CloseStage(true, true));
	}

	public void FailedStage()
	{
		StartCoroutine(CloseStage(true, false));
	}

	public void RestartStage()
	{
		StartCoroutine(CloseStage(false, false));
	}

	IEnumerator CloseStage(bool bEndStage, bool bIsClear)
	{
		GameContext gc = GameContext.GetInstance;
		RoomManager rm = RoomManager.GetInstance;
		int nWidth = gc.stage.Width;
		int nArrangeType;
		SildeData[] slides = gc.slideRooms.GetSlide(nWidth, gc.stage.Height, out nArrangeType);

		List<Room> rooms = new List<Room>(rm._pool.Values);
		int nWaitFrame = 0;
		foreach (SildeData slide in slides) {
			Room room = rm.GetRoom((slide.roomNumber - 1) % nWidth, (slide.roomNumber - 1) / nWidth);
			if (room != null) {
				room.BackPosition(slide.slideDirection, nWaitFrame);
			}
			nWaitFrame += slide.waitFrame;
		}
		float fTime = nWaitFrame * FRAME_SECOND + SLIDE_TIME;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", m_vRoomScale, "time", fTime, "easetype", iTween.EaseType.easeInQuad));
		yield return new WaitForSeconds(fTime);

		foreach (Room room in rooms) {
			rm.Unregister(room.id);
			Destroy(room.transform.root.gameObject);
		}

		if (bEndStage) {
			FindObjectOfType<InGameUIPanelManager>().EndStage(bIsClear);
		}
	}
}
