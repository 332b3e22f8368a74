/*
 * Bomb pickup that lies in a room. When attached, it drops 8 units below its placed height and
 * bounces in from double scale. When picked up, it plays a sound, spawns two effects, destroys
 * itself and sends one effect flying toward the item panel. OnDestroy then clears its entry from
 * the room it was attached to.
 */
using UnityEngine;

public class MapItem_Bomb : RoomObject {
	#region Factory
	private FXFactory _fxFactory = null;
	/// <summary>
	/// Finds the scene object named FXFactory on first use and caches its component. If none
	/// exists, it stays null and the search runs again on the next access.
	/// </summary>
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
		objcectType = ObjectType.MapItem_Bomb;

		Transform objFXBoom = gameObject.transform.FindChild("fx_boom_01");
		if(objFXBoom != null)
		{
			objFXBoom.gameObject.SetActive(false);
		}
	}

	public void OnAttachRoom(Room room)
	{
		SetRoom (room);
		transform.localPosition = new Vector3(transform.localPosition.x,
		                                      transform.localPosition.y - 8.0f,
		                                      transform.localPosition.z);
		iTween.ScaleFrom(gameObject,
		                 iTween.Hash("scale", new Vector3(2, 2, 2),
		            				"time", 1.0f,"easetype" , iTween.EaseType.easeOutBounce));
	}
	
	public void OnPickUp ()
	{
		GameContext context = GameContext.GetInstance;
		context.Audio.PlaySound ("snd_GetKey");
		fxFactory.CreateKeyEffect(myTransform.position, 0, 0);
		GameObject objFXMoveItemToSlot = fxFactory.CreateKeyEffect(myTransform.position, 0, 1);
		
		// Destroy only takes effect at the end of the frame, so the rest of this method still
		// runs.
		Destroy (gameObject);
		
		objFXMoveItemToSlot.layer = LayerMask.NameToLayer("UI3");
		GameObject objItemSlot = GameObject.Find ("ItemUsePanel");
		// The stage's item count is only updated when the panel exists.
		if (objItemSlot != null)
		{
			iTween.MoveTo (objFXMoveItemToSlot, objItemSlot.transform.position, 0.3f);
			
			// 현재 얻은 수류탄 개수 갱신
			context.stage.OnPickUpRoomItem(ObjectType.MapItem_Bomb);
		}
	}
	
	private void OnDestroy()
	{
		if(myRoom != null)
		{
			myRoom.RemoveRoomObject(objcectType);
		}
	}
}
