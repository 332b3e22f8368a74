/*
 * Handles a collectible key. PickUp plays a sound, creates two effects for the KeyType and
 * destroys the key. It then moves the second effect onto the UI3 layer and, if a keyHolder object
 * exists, tweens it there over 0.3 seconds. SetKeyGlow shows the glow plane only when the room's
 * down wall is gold, and OnDestroy unregisters the key from its room.
 */
using UnityEngine;

public class Key : RoomObject {
	private FXFactory _fxFactory;
	public int KeyType = 1;
	
	private Transform keyGlow;
	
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
	
	public void PickUp()
	{
		GameContext gc = GameContext.GetInstance;
		gc.Audio.PlaySound("snd_GetKey");
		
		GameObject keyEffect = null;
		switch(KeyType){
		case 0:
			fxFactory.CreateKeyEffect(myTransform.position, 0, 0);
			keyEffect = fxFactory.CreateKeyEffect(myTransform.position, 0, 1);
			break;
		case 1:
			fxFactory.CreateKeyEffect(myTransform.position, 1, 0);
			keyEffect = fxFactory.CreateKeyEffect(myTransform.position, 1, 1);
			break;
		case 2:
			fxFactory.CreateKeyEffect(myTransform.position, 2, 0);
			keyEffect = fxFactory.CreateKeyEffect(myTransform.position, 2, 1);
			break;
		}

		// Unity's Destroy takes effect at the end of the frame, so the lines after it still run on
		// this object.
		Destroy(gameObject);
		keyEffect.layer = LayerMask.NameToLayer("UI3");
		GameObject holder = GameObject.Find("keyHolder");
		if(holder != null) {
			iTween.MoveTo(keyEffect, holder.transform.position, 0.3f);
		}
	}
	
	public void SetKeyGlow()
	{
		// The glow shows only when the down wall of the room is gold.
		if(myRoom.GetWallType(RoomConstants.DOWN) == RoomWallType.Gold){
			keyGlow.renderer.enabled = true;
		}else {
			keyGlow.renderer.enabled = false;
		}
	}
		
	protected override void Awake() 
	{
		base.Awake();
		objcectType = ObjectType.Key;
		keyGlow = myTransform.Find("key_glow_plane");
	}
	
	void OnDestroy()
	{
		if(myRoom != null) {
			myRoom.RemoveRoomObject(objcectType);
		}
	}
}
