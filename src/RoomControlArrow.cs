/*
 * Shows and hides a room's move and rotate arrow buttons, which are held in two inspector-filled
 * arrays.
 */
using UnityEngine;

public class RoomControlArrow : MonoBehaviour {

	public GameObject[] ArrowMove;
	public GameObject[] ArrowRotate;

	public void OffArrowButton()
	{
		foreach(GameObject go in ArrowMove)
		{
			go.SetActive(false);
		}

		foreach(GameObject go in ArrowRotate)
		{
			go.SetActive(false);
		}
	}

	public void ArrowMoveOnOff(bool upFlag, bool rightFlag, bool downFlag, bool leftFlag)
	{
		// ArrowMove is ordered up, right, down, left. It needs four entries and ArrowRotate needs
		// two, or these calls throw.
		ArrowMove[0].SetActive(upFlag);
		ArrowMove[1].SetActive(rightFlag);
		ArrowMove[2].SetActive(downFlag);
		ArrowMove[3].SetActive(leftFlag);
	}

	public void ArrowRotateOnOff(bool flag)
	{
		ArrowRotate[0].SetActive(flag);
		ArrowRotate[1].SetActive(flag);
	}

	public void ArrowMoveChangeShape(int form)
	{
		foreach(GameObject go in ArrowMove)
		{
			// Every move arrow must carry a RoomUIArrow component.
			RoomUIArrow uiArrow = go.GetComponent<RoomUIArrow>();
			uiArrow.ChangeArrowform(form);
		}
	}

	public bool IsArrowActive(int arrowIndex)
	{
		// Indices outside 0..3 report false instead of reading the array.
		if (arrowIndex < 0 || arrowIndex > 3) return false;

		return ArrowMove[arrowIndex].activeSelf;
	}
}
