/*
 * Drives a magnet object in a room. Calling MagneticField plays the switch-on animation and
 * particle effect. A coroutine then waits 0.6 seconds before its MagneticField instance applies
 * its effect to the room the object was placed in.
 */
using UnityEngine;
using System.Collections;

public class Magnetic : RoomObject {
	Animation ani;
	ParticleSystem magneticEffect;
	MagneticField magnet = new MagneticField ();

	public void MagneticField()
	{
		PlayAnimaition ();
		StartCoroutine (RunMagneticField ());
	}

	protected override void Awake () {
		base.Awake();
		objcectType = ObjectType.Magnetic;
		ani = GetComponentInChildren<Animation> ();
		magneticEffect = myTransform.GetComponentInChildren<ParticleSystem> ();
		ani ["magnetic_on"].speed = 1.7f;
	}
	
	void PlayAnimaition()
	{
		// The guard stops repeated triggers from restarting the effect while the switch-on clip is
		// still running. Once that clip ends, magnetic_idle follows from the queue.
		if (!ani.IsPlaying ("magnetic_on")) 
		{
			magneticEffect.Play ();
			ani.Rewind("magnetic_on");
			ani.Rewind("magnetic_idle");
			ani.CrossFade("magnetic_on");
			ani.CrossFadeQueued ("magnetic_idle");
		}
	}

	IEnumerator RunMagneticField()
	{
		yield return new WaitForSeconds(0.6f);
		magnet.OccurEffect (myRoom);
		yield return 0;
	}

	public Room GetMagneticRoom()
	{
		return myRoom;
	}
	
	public void OnShowHighlight(bool bIsShow)
	{
		HighlightPlane h = GetComponentInChildren<HighlightPlane> ();
		h.SetGlowHighlight (bIsShow);
	}
}
