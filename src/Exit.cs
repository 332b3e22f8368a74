/*
 * Plays the exit door's opening clip with two sounds, skipping this while the clip is already
 * playing. Closing runs through a coroutine that waits 1.65 seconds and then queues the closing
 * clip and a sound.
 */
using UnityEngine;
using System.Collections;

public class Exit : RoomObject {
	
	private Animation ani;
	
	public void PlayExitDoorOpen()
	{
		if(ani.IsPlaying("exit_on") == false){
			ani.Rewind("exit_on");
			ani.CrossFade("exit_on");
			GameContext gc = GameContext.GetInstance;
			gc.Audio.PlaySound("snd_Exit_open");
			gc.Audio.PlaySound("snd_Exit_celebrate");
		}
	}
	
	public void PlayExitDoorClose()
	{
		StartCoroutine(ReserveClose());
	}
	
	protected override void Awake() 
	{
		base.Awake();
		objcectType = ObjectType.Exit;
		ani = GetComponentInChildren<Animation>();
	}
	
	IEnumerator ReserveClose()
	{
		yield return new WaitForSeconds(1.65f);
		ani.Rewind("exit_off");
        ani.CrossFadeQueued("exit_off");
		GameContext gc = GameContext.GetInstance;
		gc.Audio.PlaySound("snd_Door_close");
		yield return 0;
	}
	
}
