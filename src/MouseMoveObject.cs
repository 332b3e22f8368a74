using UnityEngine;

/// <summary>
/// Map-tool dragging: an object pressed with the left button follows the mouse on its own depth
/// until the button is released.
/// </summary>
public class MouseMoveObject : MonoBehaviour
{
	private bool m_bDrag = false;

	void Update()
	{
		Camera cam = Camera.main;
		if (Input.GetMouseButtonDown(0)) {
			RaycastHit hit;
			m_bDrag = Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) && hit.transform == transform;
		}
		if (Input.GetMouseButtonUp(0)) {
			m_bDrag = false;
		}
		if (m_bDrag) {
			Vector3 vPos = cam.ScreenToWorldPoint(Input.mousePosition);
			transform.position = new Vector3(vPos.x, vPos.y, transform.position.z);
		}
	}
}
