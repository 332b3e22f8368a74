/*
 * Lets the player hold the lamp to view the map. Each frame while play is active, it casts a ray
 * from the mouse through the UI camera; hovering a UI_Lamp collider lights the highlight, and a
 * click opens the map. A mouse release closes the map, and with a gamepad the left trigger opens
 * and closes it. _ShowMap handles the map itself in the MapTest scene and hands it to InGameUI
 * elsewhere. There, _ViewMap plays the lamp animation, changes the character's shader, hides room
 * walls and swaps the exit room's backgrounds, with m_bIsShowMap preventing repeated work.
 */
using UnityEngine;

public class InGameLampViewMap : MonoBehaviour {
	
	private Camera	m_UICamera;
	
	private	InGameUI	m_InGameUI	= null;
	private	GameObject	m_objXBoxGuideLampLT;
	
	// Map
	public bool 		m_bIsShowMap;
	/// <summary>
	/// Animation on the parent object that plays illuminate_start, illuminate_stay and idle.
	/// </summary>
	private Animation 	m_animationLamp;

	
	// Audio
	private GameContext gc;

	
	/// <summary>
	/// Switched off at the start of each active frame and back on only while the mouse ray hits a
	/// UI_Lamp collider.
	/// </summary>
	public MeshRenderer lampHighlight;
	
	
	private void Awake()
	{
		// Camera of the scene's UICamera, used to cast a ray from the mouse position.
		m_UICamera = (FindObjectOfType(typeof(UICamera)) as UICamera).camera;
		
		m_InGameUI	= GameObject.Find ( "Gear" ).GetComponent<InGameUI> ();
		// Set XBox Guide UI LT
		m_objXBoxGuideLampLT = GameObject.Find("XBoxGuide_LampLT");
		if(m_objXBoxGuideLampLT != null)
		{
			m_objXBoxGuideLampLT.SetActive(false);
		}
		
		// Animation 
		m_animationLamp = gameObject.transform.parent.GetComponent<Animation>();
		
		// Audio
		gc = GameContext.GetInstance;
	}

	void Update()
	{
		// While the game has not started or is paused, or while the character is exiting, cleared,
		// dead or dying, the map and gamepad guide are forced off and no input is read.
		if (!gc.isGameStart || gc.IsPause || gc.stage.mainCharacter.State == CharacterState.Exit || gc.stage.mainCharacter.State == CharacterState.Clear || gc.stage.mainCharacter.State == CharacterState.Dead || gc.stage.mainCharacter.State == CharacterState.Die)
		{
			_ShowMap(false);
			_ShowLampXBoxGuide(false);
			
			return;
		}
		
		lampHighlight.enabled = false;
		if(m_UICamera != null)
		{
			Ray ray = m_UICamera.ScreenPointToRay(Input.mousePosition);

	        RaycastHit hit;
	        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
	        {
	        	string strColliderTag = hit.collider.tag;
				if(strColliderTag == "UI_Lamp")
				{
					lampHighlight.enabled = true;
					
		        	if(Input.GetMouseButtonDown(0))
					{
						_ShowMap(true);
					}
				}
	        }
		}
		
		// Releasing the mouse anywhere closes the map, even if the press was not on the lamp.
		if(Input.GetMouseButtonUp(0))
		{
			_ShowMap(false);
		}
		// Lamp Effect Test For XBox
		if(GameContext.GetInstance.IsGamePadConnected == true)
		{
			// With a gamepad connected, pressing the left trigger opens the map and releasing it
			// closes it.
			if(XBoxController.GetInstance.IsKeyDown_LeftTrigger())
			{
				_ShowMap(true);
			}
			else if(XBoxController.GetInstance.IsKeyUp_LeftTrigger())
			{
				_ShowMap(false);				
			}
		}
		
		_ShowLampXBoxGuide(GameContext.GetInstance.IsGamePadConnected == true);
	
	}
	
	private void _ShowMap ( bool bIsShow )
	{
		if ( Application.loadedLevelName == "MapTest" )
		{
			_ViewMap ( bIsShow );
		}
		else
		{
			if ( m_InGameUI != null )
			{
				m_InGameUI.ViewMap(bIsShow);
			}
		}
	}
	//////////////////////////////////////////////////////////////
	// Map
	private void _ViewMap(bool bIsShow)
	{
		// Returns early when the requested state is already applied, so repeated calls from Update
		// do no extra work.
		if(bIsShow == m_bIsShowMap) return;
		
		GameContext gc = GameContext.GetInstance;
		Character ch = gc.stage.mainCharacter;
		RoomManager rm = RoomManager.GetInstance;
		
		if(bIsShow == true)
		{
			// The start animation and the shader change run only when the stay loop is not already
			// playing; the stay animation is queued to follow.
			if ( !m_animationLamp.IsPlaying("illuminate_stay") )
			{
				m_animationLamp.Rewind("illuminate_start");
				m_animationLamp.CrossFade("illuminate_start");			

				ch.LampShaderChange(true);
			}
			m_animationLamp.CrossFadeQueued("illuminate_stay");
		}
		else
		{
			m_animationLamp.CrossFade("idle");
			
			ch.LampShaderChange(false);
		}
		
		ch.StopMove();
		
		// The character's rotation is reset and its lamp animation set only in these states.
		if(
			ch.State == CharacterState.Idle			// 棱飘
			|| ch.State == CharacterState.UseLamp 	// 课数啊 矫具登绢 乐绰 惑怕(篮俺捞 窃)
			|| ch.State == CharacterState.Browse 	// 坷霸窍绰 惑怕
			|| ch.State == CharacterState.Stop 		// 备府 措扁 惑怕(芒拜 咯何)
			|| ch.State == CharacterState.LadderMiss // 荤促府捞俊辑 鸥老胶锭..(祭俺盔扁俊辑.)
			)
		{
			// 坷坷钎矫甫 窍搁 馆傈遏捞绰 墨皋扁肺 黎酒坷霸 惑坷..甸厩 乐霸~
			// 霸烙 奴 惑俊辑档 皑家刚荤甫 焊绊 乐栏聪 何唱牢拜惑努扼绢俊辑 滚傈秦具 窃
			ch.transform.rotation = Quaternion.identity;
			
			ch.SetLampAnimation(bIsShow); // 壤 与墨皋扁甸栏聪 捞全具登绰 芭摆 晨.......;
		}
		// The in-app bomb and phone UI stay hidden while the map is shown.
		InappBomb.HideOnOff(!bIsShow);
		CellPhone.HideOnOff(!bIsShow);

		/////////////////////////////////////////////////////
		//					棱漂 规苞 吝栋锭辑
		/////////////////////////////////////////////////////
		{
			foreach(Room room in rm._pool.Values)
			{
				// 坷坷钎 酒捞果 规甸 柳青
				room.WallAndObjectHidden(!bIsShow);
				
				Transform[] trans = room.GetComponentsInChildren<Transform>();

				room.gameHint.SetGuideBG(bIsShow, new POINT(room.positionX, room.positionY), room.goalPoint);
				
				/////////////////////////////////
				// @exit 规 mod template
				// floor 酒带扁 扁瓷
				
				foreach(Transform transObj in trans)
				{
					// In a room that holds an exit object, the floor frame's room_bg and
					// room_bg_exit renderers are swapped: showing the map turns room_bg on and
					// room_bg_exit off, and hiding it does the reverse. The search stops at the
					// first exit found.
					if(transObj.name.Equals("Obj_Exit(Clone)") == true)
					{
						// 0 = floor_room. Need.
						Transform floorFrame = room.transform.GetChild(0);
						// 0:FloorFrame_Entrance, 1: FloorFrame_Length3, 2: FloorFrame_GuideBG_Highlight, 3: room_bg, 4: room_bg_exit
						Transform[] floorFrameChildren = floorFrame.GetComponentsInChildren<Transform>();
						
						foreach(Transform objFrameChild in floorFrameChildren)
						{
							// - 坷坷钎 秦力窍搁 老馆surface 殿...
							// - 锅 快府萍档 老馆 key啊 绝绰 arr		@ 10.18
							if(bIsShow == true)
							{
								if(objFrameChild.name.Equals("room_bg") == true)
								{
									objFrameChild.renderer.enabled = true;
								}
								else if(objFrameChild.name.Equals("room_bg_exit") == true)
								{
									objFrameChild.renderer.enabled = false;
								}
							}
							else
							{
								if(objFrameChild.name.Equals("room_bg") == true)
								{
									objFrameChild.renderer.enabled = false;
								}
								else if(objFrameChild.name.Equals("room_bg_exit") == true)
								{
									objFrameChild.renderer.enabled = true;
								}
							}
						}
						break;
					}
				}
			}		
		}
		
		// Stored last so that the early-return check compares against the state that was actually
		// applied.
		m_bIsShowMap = bIsShow;
	}
	
	// Lamp Effect Test For XBox
	private void _ShowLampXBoxGuide(bool bIsShow)
	{
		if(m_objXBoxGuideLampLT != null)
		{
			m_objXBoxGuideLampLT.SetActive(bIsShow);
		}
	}
}
// end of file
