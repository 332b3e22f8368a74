/*
 * Pairs mirrors across rooms by mirrorType. When placed, a mirror links to the first mirror of the
 * same type in another pooled room, and the link is set both ways. Linked mirrors share their halo
 * emission. Moving through one mirror plays both reflect effects and moves the partner's room,
 * which shakes instead if the move fails.
 */
using UnityEngine;

public class Mirror : RoomObject {
	public int mirrorType;
	public ParticleSystem lightReflectFX;
	
	Mirror linkMirror;

	public override void SetRoom (Room room)
	{
		base.SetRoom (room);
		RoomManager roomManager = RoomManager.GetInstance;
		foreach(Room r in roomManager._pool.Values)
		{
			if(myRoom.id != r.id)
			{
				Mirror m = r.GetComponentInChildren<Mirror>();
				if(m != null)
				{
					if(m.mirrorType == mirrorType)
					{
						linkMirror =m;
						m.SetLinkMirror(this);
						break;
					}
				}
			}
		}
	}

	public void SetLinkMirror(Mirror anotherMirror )
	{
		linkMirror = anotherMirror;
		// Runs on the mirror already in place and pushes its halo state to the newcomer, so the
		// pair ends up matching the older mirror.
		linkMirror.TurnHaloEffect(transform.Find("mirror_halo").particleSystem.enableEmission);
	}
	
	public void TurnHaloEffect(bool visibility)
	{
		if(linkMirror == null)
			return;

		// Emission is compared on this side only; when it already matches, the partner is left
		// unchanged.
		if (visibility == transform.Find ("mirror_halo").particleSystem.enableEmission)
			return;
		
		transform.Find ("mirror_halo").particleSystem.enableEmission = visibility;
		linkMirror.transform.Find ("mirror_halo").particleSystem.enableEmission = visibility;
	}
	
	public void MoveLinkMirrorRoom(RoomMoveDirection moveDirection)
	{
		if(linkMirror == null)
			return;
	
		lightReflectFX.Play ();
		linkMirror.lightReflectFX.Play ();

		// SetRoom parents a mirror under its room's root, so searching from the partner's root
		// finds the partner's room.
		Room linkRoom = linkMirror.transform.root.GetComponentInChildren<Room>();
		if (!linkRoom.MoveRoomObject(moveDirection, Room.MoveType.MIRROR))
		{
			linkRoom.Vibrate(moveDirection);
		}
	}

	protected override void Awake () {
		base.Awake();
		objcectType = ObjectType.Mirror;
		transform.Find ("mirror_halo").particleSystem.enableEmission = false;
		collider.enabled = true;
	}
	
	public void OnShowHighlight(bool bIsShow)
	{
		HighlightPlane h = GetComponentInChildren<HighlightPlane> ();
		h.SetGlowHighlight (bIsShow);
	}
	
	public Room GetMirrorRoom()
	{
		return myRoom;
	}
	
	public Mirror GetLinkedMirror()
	{
		return linkMirror;
	}

	void OnDestroy()
	{
	}
}
