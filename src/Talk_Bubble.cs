using UnityEngine;

/// <summary>
/// The speech bubble over the heroine ("talk_bubble", with a UIPanel, the text in a UILabel child). Shows one
/// line at a time for a given time; a new line replaces the current one.
/// </summary>
public class Talk_Bubble : MonoBehaviour
{
	public bool itemUseEvent;			// the line shown is an item-use prompt, not a scripted dialog

	private UILabel label;
	private float remainTime;

	void Awake()
	{
		label = GetComponentInChildren<UILabel>();
		HideLine();
	}

	public void ShowLine(string text, float time)
	{
		label.text = text.Trim();
		label.enabled = true;
		remainTime = time;
	}

	void Update()
	{
		if (!label.enabled) return;
		remainTime -= Time.deltaTime;
		if (remainTime <= 0f)
		{
			HideLine();
		}
	}

	private void HideLine()
	{
		itemUseEvent = false;
		label.text = "";
		label.enabled = false;
	}

	// True when no scripted line is showing.
	public bool GetDialogFinished()
	{
		return !label.enabled || itemUseEvent;
	}

	// Off while paused: the bubble is hidden and its line's time stands still.
	public void SetBubbleActive(bool active)
	{
		enabled = active;
		GetComponent<UIPanel>().enabled = active;
	}
}
