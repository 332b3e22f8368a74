/*
 * Sizes a nine-piece speech bubble to its text and can flip it over. SetSpeechText sets the label
 * and caps it at four lines. It then derives horizontal and vertical stretch factors from the
 * label width and line count, places the label, and hands the factors to ResizeBuble. ResizeBuble
 * stretches the middle pieces and moves the right and top pieces, finding them by name. Start must
 * have run first, because it looks up the frame and label that SetSpeechText uses.
 */
using UnityEngine;

public class SpeechBubble2 : MonoBehaviour {
	[HideInInspector]
	public string testText;

	Transform myTrans;
	UILabel speechText;
	Transform bubbleFrame;
	/// <summary>
	/// Tracks the current flip so that rotations are rewritten only when the requested orientation
	/// changes.
	/// </summary>
	bool isReversed = false;

	readonly float adjustBubbleLegth = 40f/3f;
	float textDepth = 7f;

	public void SetSpeechText(string setText, bool setReverse){
		if (isReversed && !setReverse) {
			// Back to upright.
			bubbleFrame.transform.rotation = Quaternion.identity;
			speechText.transform.localRotation = Quaternion.identity;

			isReversed = false;
		} else if(!isReversed && setReverse) {
			bubbleFrame.transform.rotation = new Quaternion (180, 0, 0, 0);
			speechText.transform.localRotation = new Quaternion (180, 0, 0, 0);
			
			isReversed = true;
		} 




		speechText.text = setText;
		string[] lines = speechText.text.Split('\n');
		// Example: six lines are capped at 4, which gives yScale 0.1 + 0.3 × 4 = 1.3 and a label
		// height of 16 + 2 × 4 = 24.
		speechText.maxLineCount = (lines.Length > 4) ? 4 : lines.Length;

		// xScale stays 0.1 unless the label is wider. At width 2.2 the formula gives 0.024, so Max
		// keeps 0.1, while width 5 gives 5 × 0.42 − 0.9 = 1.2.
		float xScale = 0.1f;
		float yScale = 0f;

		//2.2f는 풍선내부 공간의 x값의 기준. 즉 이 이상이면 가로로 늘려줘야함
		if (speechText.relativeSize.x > 2.2f) {
			//줄수가 많아짐에 따라서 조금씩 늘리지 않으면 정사각형 비율이 되도록 늘려줌
			//즉, 4줄일 때에 비율이 정사각형이 되도록 0.42배율 사용중
			//글자 한칸의 너비 : 딱 1
			xScale = Mathf.Max(xScale, (speechText.relativeSize.x)*0.42f - 0.9f);
		}

		yScale = 0.1f + 0.3f * speechText.maxLineCount;

		if (setReverse) {
			// The flipped label takes the negative depth, so its z offset is mirrored along with
			// the turned frame.
			speechText.transform.localPosition = new Vector3 (7, 16+2*speechText.maxLineCount, -textDepth);
		}else
			speechText.transform.localPosition = new Vector3 (7, 16+2*speechText.maxLineCount, textDepth);
		
		ResizeBuble (xScale, yScale);
	}

	//설정할 배율
	void ResizeBuble(float setScaleX, float setScaleY){
		// Pieces move by the base length plus the stretched length. With the base 40/3 ≈ 13.33 and
		// xScale 1.2, right-hand pieces go to x ≈ 29.33; with yScale 1.3, top pieces go to y ≈
		// 30.67.
		float rightValue = adjustBubbleLegth + adjustBubbleLegth*(setScaleX);
		float upValue = adjustBubbleLegth + adjustBubbleLegth*(setScaleY);


		// GetComponentsInChildren includes bubbleFrame itself, and it falls to the default case
		// like any unnamed part. Vertical stretch goes on the local z scale.
		var bubbleParts = bubbleFrame.GetComponentsInChildren<Transform> ();
		foreach (var part in bubbleParts) {
			switch (part.name) {
			case "down_l":
				break;
			case "down_mid":
				part.transform.localScale = new Vector3(setScaleX, 1, 1);
				break;
			case "down_r":
				part.transform.localPosition = new Vector3(rightValue, part.transform.localPosition.y, part.transform.localPosition.z);
				break;
			case "mid_l":
				part.transform.localScale = new Vector3(1, 1, setScaleY);
				break;
			case "mid_mid":
				part.transform.localScale = new Vector3(setScaleX, 1, setScaleY);
				break;
			case "mid_r":
				part.transform.localScale = new Vector3(1, 1, setScaleY);	
				part.transform.localPosition = new Vector3(rightValue, part.transform.localPosition.y, part.transform.localPosition.z);
				break;
			case "up_l":
				part.transform.localPosition = new Vector3(part.transform.localPosition.x, upValue, part.transform.localPosition.z);
				break;
			case "up_mid":
				part.transform.localScale = new Vector3(setScaleX, 1, 1);
				part.transform.localPosition = new Vector3(part.transform.localPosition.x, upValue, part.transform.localPosition.z);
				break;
			case "up_r":
				part.transform.localPosition = new Vector3(rightValue, upValue, part.transform.localPosition.z);
				break;
			default:
				break;
			}
		}
	}

	void Start () {
		myTrans = transform;
		// Expects a child "speech_bubble" that has a "DialogBox" child carrying a UILabel.
		bubbleFrame = myTrans.Find ("speech_bubble");
		speechText = bubbleFrame.Find ("DialogBox").GetComponent<UILabel> ();
	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Two test buttons show testText upright or flipped.
	/// </summary>
	void OnGUI(){
		if (GUI.Button (new Rect (100, 100, 100, 100), "11")) {
			SetSpeechText(testText, false);
		}

		if (GUI.Button (new Rect (100, 250, 100, 100), "22")) {
			SetSpeechText(testText, true);
		}
	}
}
