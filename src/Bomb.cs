/*
 * Runs a bomb room object's explosion. ExplodeBomb marks the bomb busy, disables its collider and
 * starts a coroutine. The coroutine shows the spark, plays a sound and the "stand" clip, and waits
 * for the clip to end. It then explodes the owning room, spawns an effect, and restores the
 * collider, the spark and the "idle" clip. IsNowBombing stays true until one frame after that
 * reset.
 */
using UnityEngine;
using System.Collections;

public class Bomb : RoomObject {
	public Transform  bombEffectTrans;
	
	private bool m_bIsNowBombing;
	private FXFactory  _fxFactory;
	private Animation ani;
	private GameObject spark;
	private Explosion explsion = new Explosion();

	
	public bool IsNowBombing {
		get {
			return m_bIsNowBombing;
		}
	}
	
	protected override void Awake() 
	{
		base.Awake();
		objcectType = ObjectType.Bomb;
		ani = GetComponentInChildren<Animation>();
		spark = bombEffectTrans.Find("fx_boom_01").gameObject;
		spark.SetActive(false);
	}
	
	void OnDestroy()
	{
		if(myRoom != null) {
			myRoom.RemoveRoomObject(objcectType);
		}
	}	
	
	public void ExplodeBomb()
	{		
		m_bIsNowBombing = true;
		
		// The collider stays off for the whole sequence and is switched back on only after the
		// explosion and effect are done.
		collider.enabled = false;
		StartCoroutine(ExplosionTimeLimit());
	}
	
	protected FXFactory fxFactory {
		get {
			if(_fxFactory == null) {
				GameObject objFactory = GameObject.Find("FXFactory");
				if(objFactory != null) {
					_fxFactory = objFactory.GetComponent<FXFactory>();
				}
			}
			return _fxFactory;
		}
	}
	
	IEnumerator ExplosionTimeLimit()
	{
		spark.SetActive(true);
		GameContext gc = GameContext.GetInstance;
		gc.Audio.PlaySound("snd_BombBox_activate");
		PlayAnimation("stand");
		// Polls once per frame, so the explosion happens only after the "stand" clip has stopped.
		while(ani.isPlaying)
		{
			yield return 0;
		}
		explsion.Explode(myRoom);
		Instantiate(fxFactory.RoomEffects[5], bombEffectTrans.position, Quaternion.identity);
		collider.enabled = true;
		spark.SetActive(false);
		PlayAnimation("idle");
		yield return 0;
		m_bIsNowBombing = false;
	}
	
	void PlayAnimation(string aniName)
	{
		ani.Rewind(aniName);
		ani.CrossFade(aniName);
	}
	
	public Room GetBombRoom()
	{
		return myRoom;
	}
	
	public void OnShowHighlight(bool bIsShow)
	{
		HighlightPlane plane = GetComponentInChildren<HighlightPlane>();
		plane.SetGlowHighlight(bIsShow);
	}
}
