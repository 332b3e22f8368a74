/*
 * Base for objects placed in rooms. It holds the owning room, a cached transform and a type tag
 * that each subclass sets in its Awake after calling this one. Awake also clones an optional
 * controller guide from the scene. Update keeps the object on the touchObject layer and shows the
 * guide only while a gamepad is connected and ShowXBoxGuide last asked for it.
 */
using UnityEngine;

public class RoomObject : MonoBehaviour {
	public enum ObjectType
	{
		Ladder = 1,
		Exit,
		Phone,
		Closet,
		Mirror,
		Gas,
		Ventilator,
		Magnetic,
		Compass,
		Bomb,
		Subway,
		Key,
		VentilatorSwitch,

		CellPhone,
		MapItem_Bomb,
		MapItem_CellPhone,
	}
	
	protected Room myRoom;
	protected Transform myTransform;
	protected ObjectType objcectType;

	private GameObject m_objXBoxGuide = null;
	private bool m_bIsShowXBoxGuide = false;

	public ObjectType GetObjectType()
	{
		return objcectType;
	}
	
	public int GetMyRoomID()
	{
		return myRoom.id;
	}

	public virtual void SetRoom(Room room)
	{
		myRoom = room;
		// Reparents under the Main child of the room's root, so this must run after Awake has
		// cached myTransform.
		myTransform.parent = myRoom.transform.root.Find("Main");
	}

	public Room GetRoom()
	{
		return myRoom;
	}
	
	protected virtual void Awake () {
		myTransform = transform;


		// X-Box Guide UI
		GameObject objXBoxGuide = GameObject.Find("XBoxGuide_RT");
		if(objXBoxGuide != null)
		{
			m_objXBoxGuide = Instantiate(objXBoxGuide) as GameObject;
			if(m_objXBoxGuide != null)
			{
				m_objXBoxGuide.transform.parent = gameObject.transform;
				if(GetObjectType() == ObjectType.Closet)
				{
					m_objXBoxGuide.transform.localPosition = new Vector3(0.0f, 4.0f, -2.0f);
				}
				else
				{
					m_objXBoxGuide.transform.localPosition = new Vector3(0.0f, 3f, -2.0f);
				}

				m_objXBoxGuide.transform.localRotation = Quaternion.identity;
				m_objXBoxGuide.SetActive(false);
			}
		}

	}

	protected virtual void Update()
	{
		if(LayerMask.LayerToName(gameObject.layer) != "touchObject")
		{
			gameObject.layer = LayerMask.NameToLayer("touchObject");
		}

		if(m_objXBoxGuide != null)
		{
			// Rechecked every frame so the guide follows a gamepad being connected or
			// disconnected.
			m_objXBoxGuide.SetActive( GameContext.GetInstance.IsGamePadConnected && m_bIsShowXBoxGuide );
		}
	}

	public void ShowXBoxGuide(bool bIsShow)
	{
		if(m_objXBoxGuide != null)
		{
			m_bIsShowXBoxGuide = bIsShow;
			m_objXBoxGuide.SetActive( GameContext.GetInstance.IsGamePadConnected && m_bIsShowXBoxGuide );
		}
	}
}
