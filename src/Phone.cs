/*
 * Colored phone that, when placed, links to the first phone of the same phoneType in another
 * pooled room, with both sides storing the link. Its on and off animations play on both phones
 * together, and GetLinkedRoom looks up the partner's room by id. The highlight can also show a
 * finger pointer copied from a scene object, which stays until the highlight is turned off.
 */
using UnityEngine;

public class Phone : RoomObject, IPhoneAnimtion {
	public int phoneType;

	public Color[] objectColors;

	Phone receivePhone;
	GameObject objFinger;

	public Animation ani;

	public void PlayAnimationPhoneOn()
	{
		// Only this phone's own animation is checked; the partner's clip is restarted even if it
		// is already playing.
		if (!ani.isPlaying)
		{
			ani.Rewind("phone_on");
			ani.CrossFade("phone_on");

			receivePhone.ani.Rewind("phone_on");
			receivePhone.ani.CrossFade("phone_on");
		}
	}

	public void PlayAnimationPhoneOff()
	{
		if (!ani.isPlaying)
		{
			ani.Rewind ("phone_off");
			ani.CrossFade ("phone_off");

			receivePhone.ani.Rewind ("phone_off");
			receivePhone.ani.CrossFade ("phone_off");
		}
	}

	public Phone GetReceivePhone()
	{
		return receivePhone;
	}
	
	public Room GetLinkedRoom()
	{
		RoomManager roomManager = RoomManager.GetInstance;
		return roomManager[receivePhone.GetMyRoomID()];
	}

	public override void SetRoom (Room room)
	{
		base.SetRoom (room);
		RoomManager roomManager = RoomManager.GetInstance;
		foreach (Room r in roomManager._pool.Values)
		{
			if(myRoom.id != r.id)
			{
				Phone p = r.GetComponentInChildren<Phone>();
				if(p != null)
				{
					if(p.phoneType == phoneType)
					{
						receivePhone = p;
						receivePhone.SetLinkPhone(this);
						break;
					}
				}
			}
		}
	}

	public void SetLinkPhone(Phone setPhone)
	{
		receivePhone = setPhone;
	}

	public void SetSubType (int type)
	{
		phoneType = type;
		SkinnedMeshRenderer phoneLOD0 = myTransform.Find ("phone01_ani/phone_LOD0").GetComponent<SkinnedMeshRenderer> ();
		SkinnedMeshRenderer phoneLOD1 = myTransform.Find ("phone01_ani/phone_LOD1").GetComponent<SkinnedMeshRenderer> ();
		// phoneType indexes objectColors, so it must be below that array's length. Both LOD meshes
		// get the same color.
		phoneLOD0.material.SetColor ("_Color", objectColors[phoneType]);
		phoneLOD1.material.SetColor ("_Color", objectColors[phoneType]);
	}

	public void OnShowHighlight(bool bIsShow, bool bIsShowFinger = false)
	{
		HighlightPlane h = GetComponentInChildren<HighlightPlane> ();
		h.SetGlowHighlight (bIsShow);

		if(bIsShowFinger)
		{
			// The pointer copy is made once and reused on later calls; only the hide branch
			// destroys it.
			if(objFinger == null)
			{
				GameObject objPointer = GameObject.Find("Point_Game");
				if( objPointer != null)
				{
					objFinger = (GameObject)Instantiate(objPointer);
				}
			}

			if(objFinger != null)
			{
				ClickedPoint pt = objFinger.GetComponentInChildren<ClickedPoint>();
				if(pt != null)
				{
					pt.SetFloatingPosition(myTransform.position, true);
				}
			}
		}
		else
		{
			if(objFinger != null)
			{
				Destroy(objFinger);
				objFinger = null;
			}

		}
	}

	protected override void Awake () 
	{
		base.Awake();
		objcectType = ObjectType.Phone;
		ani = GetComponentInChildren<Animation> ();

		ani ["phone_on"].speed = 1.7f;
		ani ["phone_off"].speed = 1.7f;

	}

	protected override void Update()
	{
		base.Update ();
	}
	
	protected void OnDestroy ()
	{
	}
}
