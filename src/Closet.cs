/*
 * Links pairs of revolving-door closets in different rooms and swaps those rooms through them.
 * SetRoom looks through the other rooms in the RoomManager pool for a closet with the same
 * closetType and makes the two closets point at each other. AppearBlind, PlayClosetClose,
 * GetLinkedRoom and SwapBooth all depend on that link. SwapBooth exchanges the two room positions
 * and moves the character to the linked closet. It then refits both rooms and, if a doll body
 * exists, has it re-identify its parts.
 */
using UnityEngine;

public class Closet : RoomObject {
	
	public int closetType;
	public Color[] objectColors;
	private Animation ani;
	private ParticleSystem dustEffect;
	public BlindLifeTime blind;
	public Closet linkCloset;
	
	public void AppearBlind()
	{
		blind.AnimationBlind();
		linkCloset.blind.AnimationBlind();
	}
	
	public void PlayClosetOpen()
	{
		PlayAnimation("mclose_on");
	}
	
	/// <summary>
	/// The closing clip plays on the linked closet, not on this one.
	/// </summary>
	public void PlayClosetClose()
	{
		linkCloset.PlayAnimation("mclose_off");
	}
	
	public override void SetRoom(Room room)
	{
		base.SetRoom(room);
		RoomManager rm = RoomManager.GetInstance;

		// Only the first matching closet found is linked. If none matches, linkCloset keeps
		// whatever value it already had.
		foreach(Room otherRoom in rm._pool.Values)
		{
			if(myRoom.id != otherRoom.id)
			{
				Closet otherCloset = otherRoom.GetComponentInChildren<Closet>();
				if(otherCloset != null && otherCloset.closetType == closetType)
				{
					linkCloset = otherCloset;
					linkCloset.SetLinkCloset(this);
					break;
				}
			}
		}
	} 
	
	public void SetLinkCloset(Closet setCloset)
	{
		linkCloset = setCloset;
	}
	
	public Room GetLinkedRoom()
	{
		RoomManager rm = RoomManager.GetInstance;
		return rm[linkCloset.myRoom.id];
	}
	
	public Closet GetLinkedCloset()
	{
		return linkCloset;
	}
	
	public void SwapBooth(Character character)
	{
		RoomManager rm = RoomManager.GetInstance;
		Room linkedRoom = linkCloset.transform.root.GetComponentInChildren<Room>();
		rm.SwapRoomPosition(myRoom.id, linkedRoom.id);
		// Only x is replaced, so the character keeps its height and depth and stands in front of
		// the linked closet.
		character.transform.position = new Vector3(linkCloset.transform.position.x, character.transform.position.y, character.transform.position.z);
		myRoom.CheckRoomFit(false);
		linkedRoom.CheckRoomFit(false);
		
		GameContext gc = GameContext.GetInstance;
		if(gc.stage.dollBody != null) {
			WodenDollBody doll = gc.stage.dollBody.GetComponentInChildren<WodenDollBody>();
			doll.IdentifyOtherPartsInRoom();
			
		}
	}
	
	public void PlayAnimation(string playAniName)
	{
		// A clip that is already playing is left alone, so repeated calls don't restart it.
		if(!ani.IsPlaying(playAniName)){
			ani.Rewind(playAniName);
			ani.CrossFade(playAniName);
			return;
		}
	}
	
	public void SetSubType(int type)
	{
		closetType = type;
		SkinnedMeshRenderer  render1 = myTransform.Find("RevolvingDoor_ani/RevolvingDoor_LOD0").GetComponent<SkinnedMeshRenderer>(); 
		SkinnedMeshRenderer  render2 = myTransform.Find("RevolvingDoor_ani/RevolvingDoor_LOD1").GetComponent<SkinnedMeshRenderer>(); 
		// closetType is used as an index into objectColors, so it must be within that array's
		// bounds.
		render1.material.SetColor("_Color", objectColors[closetType]);
		render2.material.SetColor("_Color", objectColors[closetType]);
	}
	
	public void OnShowHighlight(bool bIsShow)
	{
		HighlightPlane plane = GetComponentInChildren<HighlightPlane>();
		plane.SetGlowHighlight(bIsShow);
	}
	
	protected override void Awake() 
	{
		base.Awake();
		objcectType = ObjectType.Closet;
		ani = myTransform.Find("RevolvingDoor_ani").animation;
		dustEffect = myTransform.Find("fx_dust").GetComponent<ParticleSystem>();
		blind = myTransform.Find("blind").GetComponent<BlindLifeTime>();
		ani["mclose_on"].speed = 1.7f;
		ani["mclose_off"].speed = 1.7f;
		
	}
}
