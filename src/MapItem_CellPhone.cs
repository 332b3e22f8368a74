/*
 * Collectable phone item with the same pickup path as the bomb item: a sound, two key effects,
 * self destruction, a flight of one effect to the item panel and a stage count update. It also
 * cleans up its room entry on destroy. Unlike the bomb, it has no drop-in animation.
 */
using UnityEngine;

public class MapItem_CellPhone : RoomObject {
	#region Factory
	private FXFactory _fxFactory = null;
	protected FXFactory fxFactory {
		get {
			if (_fxFactory == null)
			{
				GameObject objFXFactory = GameObject.Find ("FXFactory");
				if (objFXFactory != null)
				{
					_fxFactory = objFXFactory.GetComponent<FXFactory> ();
				}
			}
			return _fxFactory;
		}
	}
	#endregion

	protected override void Awake () {
		base.Awake();
		objcectType = ObjectType.MapItem_CellPhone;
	}

	public void OnPickUp ()
	{
		GameContext context = GameContext.GetInstance;
		context.Audio.PlaySound ("snd_GetKey");
		fxFactory.CreateKeyEffect(myTransform.position, 0, 0);
		GameObject objFXMoveItemToSlot = fxFactory.CreateKeyEffect(myTransform.position, 0, 1);
		
		Destroy (gameObject);
		
		objFXMoveItemToSlot.layer = LayerMask.NameToLayer("UI3");
		GameObject objItemSlot = GameObject.Find ("ItemUsePanel");
		if (objItemSlot != null)
		{
			iTween.MoveTo (objFXMoveItemToSlot, objItemSlot.transform.position, 0.3f);
			
			// 현재 얻은 좋아요 S.O.S 개수 갱신
			context.stage.OnPickUpRoomItem(ObjectType.MapItem_CellPhone);
		}
	}
	
	private void OnDestroy()
	{
		// myRoom is only assigned through SetRoom, so an item that was never attached skips the
		// removal.
		if(myRoom != null)
		{
			myRoom.RemoveRoomObject(objcectType);
		}
	}
}
