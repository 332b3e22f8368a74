// Stands in for the NGUI input parts (UICamera, UIImageButton, UIButtonSound, UIButtonMessage).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;

	// Each frame the collider under the mouse, seen through this camera, gives the hovered object.
	void Update()
	{
		RaycastHit hit;
		hoveredObject = Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider.gameObject : null;
	}
}

public class UIImageButton : MonoBehaviour
{
	public string normalSprite, hoverSprite, pressedSprite;
}

public class UIButtonSound : MonoBehaviour
{
}

public class UIButtonMessage : MonoBehaviour
{
}
