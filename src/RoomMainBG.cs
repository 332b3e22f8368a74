/*
 * Swaps a room's background between its normal and exit look by toggling four child renderers that
 * Awake looks up by name.
 */
using UnityEngine;

public class RoomMainBG : MonoBehaviour {
    private Renderer BG;
    private Renderer BG_Side;

    private Renderer BG_Exit;
    private Renderer BG_Exit_Side;

    public void SetExitBG() {
        BG.enabled = false;
        BG_Side.enabled = false;

        BG_Exit.enabled = true;
        BG_Exit_Side.enabled = true;
    }

    private void Awake() {
        // A missing child makes this throw, and SetExitBG needs these lookups done first.
        this.BG = transform.Find("room_bg").GetComponent<Renderer>();
        this.BG_Side = transform.Find("room_bg_side").GetComponent<Renderer>();
        this.BG_Exit = transform.Find("room_bg_exit").GetComponent<Renderer>();
        this.BG_Exit_Side = transform.Find("room_bg_side_exit").GetComponent<Renderer>();
    }
}
