/*
 * On Awake, puts a tip text from GameContext.UIText into the scene's DialogBox label.
 */
using UnityEngine;
using SmartLocalization;

public class Tips : MonoBehaviour
{
	UILabel dialogBox;

	void Awake(){
		GameContext objGameContext = GameContext.GetInstance;
		dialogBox = GameObject.Find ("DialogBox").GetComponent <UILabel>();
		
		dialogBox.text = string.Empty;
		
		dialogBox.text = objGameContext.UIText.GetTipText ();
	}
}
