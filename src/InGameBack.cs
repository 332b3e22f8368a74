/*
 * Routes the in-game back command: until SetClearBack is called, the InGameBack message goes to
 * the gear object; after it, the clear menu is activated and gets the message instead.
 * UnsetClearBack restores the first route.
 */
using UnityEngine;

public class InGameBack : MonoBehaviour {
	
	void Awake()                                    // 초기화 
	{

		backButton = GetComponent<UIAnimation>();
	}

	public void MoveIn()
	{
	}
	
	public void MoveOut()
	{
	}
		
	
	public void BackPauseMenu()
	{
		MoveOut();
		if(!clearBack)
		{
			scriptGear.SendMessage("InGameBack", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			scriptClearMenu.SetActive(true);
			scriptClearMenu.SendMessage("InGameBack", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void SetClearBack()
	{
		clearBack = true;
	}
	
	public void UnsetClearBack()
	{
		clearBack = false;
	}
	
	public GameObject scriptPauseMenu;
	public GameObject scriptGear;
	public GameObject scriptClearMenu;
	
	private bool clearBack = false;
	
	private UIAnimation backButton;
	
}
