using UnityEngine;

/// <summary>
/// Marks a map-tool object the mouse may drag; ObjectFactory adds it only to tool objects.
/// </summary>
public class MouseMoveObject : MonoBehaviour
{
}
