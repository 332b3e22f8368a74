using UnityEngine;

/// <summary>
/// Marks the main camera of a stage; Character and RoomUIArrow only look it up.
/// </summary>
public class CameraControl : MonoBehaviour
{
}
