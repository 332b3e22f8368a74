using UnityEngine;

/// <summary>
/// One action of a scripted event. name "Wait" waits time seconds; "Guide" shows its line and waits until the
/// heroine is in the target room (targetRoomID as room event id, else the grid cell guideTarget); any other name
/// ("Dialog") shows its line from dialog.txt in the talk bubble for time seconds and waits until it has ended.
/// The action runs 1 + loopState times. Also used alone to show a line (ShowDialog / ShowDialogAnn).
/// </summary>
public class Room2Action
{
	public string name;
	public string actor;				// who speaks: "Lamp" or "Ann"
	public string guideType;
	public Vector2 guideTarget = new Vector2(-1f, -1f);
	public string objType;
	public IAPItem iapItem = IAPItem.NoItem;
	public int targetRoomID;
	public int scriptIndex;
	public string scriptContent;
	public int loopState;				// extra runs
	public int loopCount;				// finished runs
	public float time = 2f;
	public string aniType;
	public bool isAction;				// the current run has begun
	public bool isTargetSelected;		// the guide's room has been reached

	private float endTime;

	// Steps the action; true once all its runs have finished.
	public bool Run()
	{
		while (loopCount <= loopState)
		{
			if (!isAction)
			{
				isAction = true;
				endTime = Time.time + time;
				if (name != "Wait" && scriptContent != null)
				{
					ShowDialog(actor, scriptIndex, time);
				}
			}
			if (!IsFinished()) return false;
			isAction = false;
			loopCount++;
		}
		return true;
	}

	private bool IsFinished()
	{
		if (name == "Wait") return Time.time >= endTime;
		if (name == "Guide")
		{
			Room room = RoomManager.GetInstance.GetFocusRoom();
			isTargetSelected = room != null && (targetRoomID > 0 ? room.eventID == targetRoomID
				: room.positionX == (int)guideTarget.x && room.positionY == (int)guideTarget.y);
			return isTargetSelected;
		}
		Talk_Bubble bubble = FindBubble();
		return bubble == null || bubble.GetDialogFinished();
	}

	// Shows scriptContent, or line index of dialog.txt when there is none, in the talk bubble for time seconds.
	public void ShowDialog(string actor, int index, float time)
	{
		this.actor = actor;
		if (scriptContent == null)
		{
			scriptIndex = index;
			scriptContent = GameContext.GetInstance.eventData.GetsSripts().Split('*')[index];
		}
		Talk_Bubble bubble = FindBubble();
		if (bubble != null)
		{
			bubble.ShowLine(scriptContent, time);
		}
	}

	// The heroine says text.
	public void ShowDialogAnn(string text, float time = 2f)
	{
		scriptContent = text;
		ShowDialog("Ann", scriptIndex, time);
	}

	private static Talk_Bubble FindBubble()
	{
		GameObject obj = GameObject.Find("talk_bubble");
		return (obj != null) ? obj.GetComponent<Talk_Bubble>() : null;
	}
}
