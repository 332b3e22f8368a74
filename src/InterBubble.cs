/*
 * Shows the speech bubble after a stage with a puzzle-count message or one of three special tips,
 * then animates it. ShowInterText chooses the text, ResizeBubbleFix stretches the nine-part bubble
 * frame to fit the label, and the PopBubble coroutine grows the bubble, slides the dialog box
 * beside its right edge, holds it and shrinks it away. The context's InterBubbleOnOff flag gates
 * the label and font setup in OnEnable and is cleared after each bubble that is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InterBubble : MonoBehaviour {

	public GameObject	dialogBox;

	private UILabel		dialog;
	
	void OnEnable()
	{
        // The bubble starts almost invisibly small; PopBubble scales it up later.
        transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		if(GameContext.GetInstance.InterBubbleOnOff)
		{
			dialog = dialogBox.GetComponentInChildren<UILabel>();
			
			LocalizeStringData fData = GameObject.Find("FontFactory").GetComponent<LocalizeStringData>();
			dialog.font = fData.UILabelFont.GetComponent<UIFont>();
		}
	}
	
	// 인터퍼즐 보여주기 - bIsEnableCostume 코스튬 돌발 / bIsUnlockNextTheme 테마 돌발 / bIsClearPerfect - 모든 퍼즐 클리어
    public void ShowInterText(int nPuzzleCount, bool bIsEnableCostume = false, bool bIsUnlockNextTheme = false, bool bIsClearPerfect = false)
	{
		// OnEnable is run again to shrink the bubble and refresh the label and font before new
		// text is set.
		OnEnable();
		
		GameContext context = GameContext.GetInstance;
		
		if(null == context.endData)
		{
			return;
		}

        dialog.text = context.endData.GetPuzzleString(nPuzzleCount);

        // Only one special text is used, in this order: costume, unlocked theme, perfect clear;
        // the costume case is skipped in the underworld and falls through to the next check.
        if (bIsEnableCostume && !context.IsUnderWorld)
        {
            dialog.text = context.UIText.GetText(dialog.gameObject, UITextData.LIST.TIP, 3);	// "Newコスチューム手に入れた。",
            context.Audio.PlaySound("snd_Door_unlock");
            ResizeBubbleFix(gameObject);
            StartCoroutine(PopBubble(true));
        }
        else if (bIsUnlockNextTheme)
        {
            dialog.text = context.UIText.GetText(dialog.gameObject, UITextData.LIST.TIP, 4);
            context.Audio.PlaySound("snd_UI_levelSelect_T2");
            ResizeBubbleFix(gameObject);
            StartCoroutine(PopBubble(true));
        }
        else if (bIsClearPerfect)
        {
            dialog.text = context.UIText.GetText(dialog.gameObject, UITextData.LIST.TIP, 5);	// "!おめでとう！"
            ResizeBubbleFix(gameObject);
            StartCoroutine(PopBubble(true));
        }
        else
        {
            ResizeBubbleFix(gameObject);
            StartCoroutine(PopBubble());
        }


		// Reached after any bubble is started; the early return above leaves the flag unchanged.
		context.InterBubbleOnOff = false;
	}

	IEnumerator PopBubble(bool _hyper = false)
	{
		yield return new WaitForSeconds(1.0f);
		// After a one-second delay the bubble grows to 0.3 over half a second while the dialog box
		// moves 4 units right of mid_r, first to depth 18 in 0.3 s and then to 19 after that.
		iTween.ScaleTo(gameObject,iTween.Hash("scale", new Vector3(0.3f, 0.3f, 0.3f), "time", 0.5f));
		Transform[] children = gameObject.GetComponentsInChildren<Transform>();

		foreach(Transform child in children)
		{
			if(child.name.Equals("mid_r"))
			{
				iTween.MoveTo(  dialogBox,
							    iTween.Hash("position", new Vector3(child.localPosition.x + 4, child.localPosition.y, 18.0f),
							                      "time",0.3f,
							                      "islocal",true));
				iTween.MoveTo(  dialogBox,
							    iTween.Hash("position", new Vector3(child.localPosition.x + 4, child.localPosition.y, 19.0f),
							                      "time",0.2f,
							    				  "delay", 0.3f,
							                      "islocal",true));
			}
		}

        // Special texts stay up for four seconds and plain puzzle texts for two before the bubble
        // shrinks again.
        if (_hyper)
        {
            yield return new WaitForSeconds(4.0f); // 하이퍼 퍼즐의 경우 4초 동안 노출
        }
        else
        {
            yield return new WaitForSeconds(2.0f); // 일반 퍼즐의 경우 2초 동안 노출
        }

		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.001f, 0.001f, 0.001f), "time", 0.5f));
        yield return null;
	}
	
	void ResizeBubbleFix(GameObject talkBubble)
	{
		Transform[] children = talkBubble.GetComponentsInChildren<Transform>();
				
		const float RIGHT_X_POSITION = 26.66666f;
		const float RIGHT_Z_POSITION = 26.666668f;
		
		const float RIGHT_X_SIZE = 13.3333f;
		
		float scale_x = 0.0f;
		
		float scale_z = 0.0f;
		
		float right_x_move = 0.0f;
		
		float right_z_move = 0.0f;
		
		UILabel label = talkBubble.GetComponentInChildren<UILabel>();
		// The separator is the first character of the string, a single backslash, so the line
		// count is the number of backslash-separated pieces, at least 1 and capped at 4; it is
		// taken before Trim.
		string[] lines = label.text.Split("\\n"[0]);
		label.maxLineCount = lines.Length;
		
		if (label.maxLineCount > 4)
		{
			label.maxLineCount = 4;
		}
		
		label.transform.localScale = new Vector3(5.0f, 5.0f, 1.0f);
		if (GameContext.GetInstance.currentLanguage == LanguageState.Japanese)
		{
			// Width scale is the label's relative width times font size, divided by 100 for
			// Japanese and by 140 otherwise; a width of 7 at size 20 gives 1.0 outside Japanese.
			scale_x = (label.relativeSize.x * label.font.size) / 100.0f;
		}
		else
		{
			scale_x = (label.relativeSize.x * label.font.size) / 140.0f;
		}
		
		label.transform.localRotation = new Quaternion(0.0f, 180.0f, 0.0f, 0.0f);
		
		
		
		label.text = label.text.Trim();
		
		
		switch (label.maxLineCount)
		{
		case 1:
			scale_z = 0.1f;
			break;
		case 2:
			scale_z = 0.3f;
			break;
		case 3:
			scale_z = 0.58f;
			break;
		case 4:
			scale_z = 0.98f;
			break;
		}
		
		// Right and top pieces are shifted by how much the scaled 13.3333-unit middle grows or
		// shrinks: scale_x 1.0 gives no x shift, and two lines (scale_z 0.3) give about -9.33 in
		// y.
		right_x_move = RIGHT_X_SIZE * scale_x - RIGHT_X_SIZE;
		
		right_z_move = RIGHT_X_SIZE * scale_z - RIGHT_X_SIZE;
		
		foreach (Transform child in children)
		{
			switch (child.name)
			{
			// The lower-left corner is the anchor and keeps its place and size.
			case "down_l":
				break;
				
			case "down_mid":
				child.localScale = new Vector3(scale_x, 1.0f, 1.0f);
				break;
				
			case "down_r":
				child.localPosition = new Vector3(RIGHT_X_POSITION, child.localPosition.y, child.localPosition.z);
				child.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				child.localPosition += new Vector3(right_x_move, 0.0f, 0.0f);
				break;
				
			case "mid_l":
				child.localScale = new Vector3(1.0f, 1.0f, scale_z);
				break;
				
			case "mid_mid":
				child.localScale = new Vector3(scale_x, 1.0f, scale_z);
				break;
				
			case "mid_r":
				child.localPosition = new Vector3(RIGHT_X_POSITION, child.localPosition.y, child.localPosition.z);
				child.localScale = new Vector3(1.0f, 1.0f, scale_z);
				child.localPosition += new Vector3(right_x_move, 0.0f, 0.0f);
				break;
				
			case "up_l":
				child.localPosition = new Vector3(child.localPosition.x, RIGHT_Z_POSITION, child.localPosition.z);
				child.localPosition += new Vector3(0.0f, right_z_move, 0.0f);
				break;
				
			case "up_mid":
				child.localPosition = new Vector3(child.localPosition.x, RIGHT_Z_POSITION, child.localPosition.z);
				child.localScale = new Vector3(scale_x, 1.0f, 1.0f);
				child.localPosition += new Vector3(0.0f, right_z_move, 0.0f);
				break;
				
			case "up_r":
				child.localPosition = new Vector3(RIGHT_X_POSITION, RIGHT_Z_POSITION, child.localPosition.z);
				child.localPosition += new Vector3(right_x_move, right_z_move, 0.0f);
				break;
			}
		}
	}
}
