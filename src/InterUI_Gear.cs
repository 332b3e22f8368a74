/*
 * Spins this transform about z at a constant rate from a start angle offset by rotateOffsetZ.
 */
using UnityEngine;
public class InterUI_Gear : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		myTransform = this.transform;
		myTransform.Rotate(new Vector3(0.0f,0.0f,rotateOffsetZ));
		originalValue = myTransform.localEulerAngles;
		rotateSpeed = new Vector3(0.0f, 0.0f, rotateSpeedZ);
	}
	
	// Update is called once per frame
	void Update () {
		// realtimeSinceStartup ignores timeScale, so the gear turns even when paused; a speed of
		// 30 adds 60 degrees every two seconds.
		myTransform.localEulerAngles = originalValue  + rotateSpeed * Time.realtimeSinceStartup;
	}
	
	public float rotateOffsetZ = 0.0f;
	public float rotateSpeedZ = 0.0f;
	
	private    Transform myTransform;
	
	private Vector3 originalValue;
	
	private Vector3 rotateSpeed;
}
