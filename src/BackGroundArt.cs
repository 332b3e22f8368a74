using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The in-game map frame. At a stage end or restart the rooms slide out in a SlideRooms order and
/// are destroyed while the frame shrinks back to one room; a clear or failure then goes on to
/// InGameUIPanelManager.EndStage.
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
