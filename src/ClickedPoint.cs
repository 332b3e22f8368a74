/*
 * Places and animates a click marker that the UI camera draws over the game view. During an
 * unpaused game a left click calls SetClickedPoint, which casts a ray from the main camera,
 * converts the hit room's or room object's screen position into UI-camera world space, moves the
 * marker there and sets showClickStep to 1. Each frame ShowClickedPoint then fades the marker in
 * while it drifts down; step 3 fades it out while it drifts up, then hides it. SetFloatingPosition
 * switches Update into a floating mode that skips input and fades the marker without moving it.
 */
using UnityEngine;

public class ClickedPoint : MonoBehaviour {
	
	private Transform myTrans;
    private Renderer fingerRender;
	/// <summary>
	/// Set once the marker is visible and the main character has stopped moving. While it is set,
	/// Update forces step 3 every frame until the fade-out finishes and clears it.
	/// </summary>
	private bool fingerEnabled;
	/// <summary>
	/// Fade state read by both Show methods: 1 fades in, 3 fades out, and any other value leaves
	/// the marker as it is.
	/// </summary>
	private int showClickStep;
	
	private Camera uiCamera;

	// 부유체 사용여부
	private bool bIsFloatingInstance;


	void Awake(){
	    myTrans = transform;
        fingerRender = myTrans.GetComponentInChildren<Renderer>();
		// A GameObject named "UI" with a Camera among its children must exist when Awake runs, or
		// Find returns null and this line throws.
		uiCamera = GameObject.Find ("UI").GetComponentInChildren<Camera> ();
        // init code
        SetClickedPoint(new Vector3(999,999,999));
	}
	
	// Update is called once per frame
	void Update () {

		// 부유체 사용여부
		if ( bIsFloatingInstance ) { UpdateFloating(); return; }

		GameContext gc = GameContext.GetInstance;
		if(gc.isGameStart && !gc.IsPause)
		{
			if (Input.GetMouseButtonDown (0))
			{
				SetClickedPoint(Input.mousePosition);
			}
			
			// The fade-out is armed only after the marker has been shown and the main character is
			// out of Move state. The marker therefore stays while the character walks and goes
			// once it stops.
			if ( fingerRender.enabled )
			{
				Character character = gc.stage.mainCharacter;
				if ( character.State != CharacterState.Move  )
				{
					fingerEnabled = true;
				}
			}
			
			if(fingerEnabled)
			{
				// Forcing step 3 here cuts a running fade-in short into a fade-out.
				showClickStep = 3;
				ShowClickedPoint();
			}
			else if(showClickStep >= 1)
			{
				// Any step of 1 or more reaches this call, but ShowClickedPoint acts only on 1 and
				// 3.
				ShowClickedPoint();
			}
		}
	}
	
	// 클릭 포인트 ( 하얀 삼각형 ) 을 표시한다.
	void SetClickedPoint(Vector3 mousePos)
	{
		Vector3 screenPos = Vector3.zero;
		Ray ray = Camera.mainCamera.ScreenPointToRay ( mousePos );
		
		// UI Camera에 의해 연출되는 월드의 Position에서 카메라 오프셋값을 가감
		// 객체의 위치를 알아올때, 현재 구조상 각 객체(UI카메라, UI객체들)의 Position 은 0, 0, 0 이 아닌
		// 카메라의 위치 값을 따르므로, 객체의 위치 Offset 을 구해야한다.
		screenPos = uiCamera.ScreenToWorldPoint ( mousePos );
		// Fixes the marker at depth 10 in front of the UI camera. ShowClickedPoint and the reset
		// positions reuse the same 10.
		screenPos.z = 10;
		
		// 마우스 포지션으로 Raycasting을 날려 그곳의 방을 선택함
		RaycastHit hit;
		// If the ray misses, screenPos keeps the raw mouse point. If it hits a collider without a
		// Room, the method returns with step 3 and leaves the marker where it was.
		if( Physics.Raycast (ray, out hit) )
		{
			Room room = hit.transform.gameObject.GetComponent<Room>();
            if(room != null){
				Vector3 roomPos = Camera.mainCamera.WorldToScreenPoint(room.transform.position);
				Vector3 newScreenPos = uiCamera.ScreenToWorldPoint(roomPos);
				// Only y snaps to the room's position; x stays at the mouse.
				screenPos.y = newScreenPos.y;
                // 마우스 클릭 지점에 객체가 있는 경우 로직 수행
                if( Physics.Raycast (ray, out hit, 200f, 1<<LayerMask.NameToLayer("touchObject")) )
                {
                    RoomObject roomObj = hit.transform.gameObject.GetComponent<RoomObject>();
                    if(roomObj != null)
                    {
						Vector3 roomObjPos = Camera.mainCamera.WorldToScreenPoint(roomObj.transform.position);
						Vector3 newObjScreenPos = uiCamera.ScreenToWorldPoint(roomObjPos);
                        // Each object type centres the marker on the object and lifts it by a
                        // fixed amount. For example, a Closet at UI y 100 gives marker y 126. Any
                        // other type keeps the mouse x and the room y.
                        switch(roomObj.GetObjectType()){
                            case RoomObject.ObjectType.Bomb:
								screenPos.x = newObjScreenPos.x;
								screenPos.y = newObjScreenPos.y + 21f;
                                break;
                            case RoomObject.ObjectType.Closet:
								screenPos.x = newObjScreenPos.x;
								screenPos.y = newObjScreenPos.y + 26f;
                                break;
                            case RoomObject.ObjectType.Phone:
								screenPos.x = newObjScreenPos.x;
								screenPos.y = newObjScreenPos.y + 15.5f;
                                break;
                            case RoomObject.ObjectType.Magnetic:
								screenPos.x = newObjScreenPos.x;
								screenPos.y = newObjScreenPos.y + 21f;
                                break;
                            case RoomObject.ObjectType.VentilatorSwitch:
								screenPos.x = newObjScreenPos.x;
								screenPos.y = newObjScreenPos.y + 26f;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }else{
				showClickStep = 3;
				return;
			}
        }

        myTrans.position = screenPos;
        myTrans.rotation = Quaternion.identity;
        fingerRender.enabled = true;
		// Step 1 makes the next Update start the fade-in at this position.
		showClickStep = 1;
	}

    /// <summary>
    /// Advances the marker's fade by one frame. Update calls it while the step is 1 or more.
    /// </summary>
    void ShowClickedPoint(){
        if(showClickStep == 1)
        {
            Color c = fingerRender.material.GetColor("_TintColor");
            Animation anim = fingerRender.GetComponentInChildren<Animation>();
			// A full alpha means an earlier fade-in completed, so the fade-in restarts from
			// transparent.
			if(c.a == 1)
			{
				c.a = 0;
			}
			
		    // Animation 보간 처리
			{
				// Abs restores forward playback after a fade-out may have left the clip's speed
				// negative.
				anim["point_idle_ani"].speed = Mathf.Abs(anim["point_idle_ani"].speed);
				anim.Play("point_idle_ani");
			}
			
			// Alpha rises by 3 per second. At 60 fps that is 0.05 per frame, so the fade-in takes
			// about 20 frames. The clamp below lets the equality test reach exactly 1.
			c.a += Time.deltaTime * 3;
			
            c.a = c.a < 1 ? c.a : 1;
            fingerRender.material.SetColor("_TintColor", c);
            // The marker drops 0.2 per fade-in frame, so a 20-frame fade lowers it 4 units.
            myTrans.position = new Vector3(myTrans.position.x, myTrans.position.y - 0.2f, 10);
            if(c.a == 1){
				{
					anim.CrossFade("point_02_ani");
				}
                showClickStep = 0;
            }
        }else if(showClickStep == 3){
            Color c = fingerRender.material.GetColor("_TintColor");
            Animation anim = fingerRender.GetComponentInChildren<Animation>();
			
			// Animation 보간 처리
			{
				if(!anim.IsPlaying("point_idle_ani"))
				{
					// The idle clip is played backwards from its end; fading in plays it forwards
					// again.
					anim["point_idle_ani"].time = anim["point_idle_ani"].length;
					anim["point_idle_ani"].speed = -Mathf.Abs(anim["point_idle_ani"].speed);
					anim.CrossFade("point_idle_ani");
				}
			}

            // Mirrors the fade-in: alpha falls by 3 per second and is clamped at 0 so the test
            // below can end it, while the marker climbs 0.2 per frame.
            c.a -= Time.deltaTime * 3;
            c.a = c.a > 0 ? c.a : 0;
            fingerRender.material.SetColor("_TintColor", c);
            myTrans.position = new Vector3(myTrans.position.x, myTrans.position.y + 0.2f, 10);
            // At zero alpha the renderer is hidden, both flags are cleared and the marker is
            // parked at the origin.
            if(c.a == 0){
                fingerRender.enabled = false;
                showClickStep = 0; fingerEnabled = false;
                myTrans.position = new Vector3(0,0,10);
            }
        }
    }

	//
	// 부유체 Processor
	void UpdateFloating()
	{
		// Floating mode fades like click mode but leaves the marker where it was put.
		ShowClickedPointFloating();
	}

	//
	// 부유체 용 클릭포인트 Show Function
	void ShowClickedPointFloating()
	{
		// Same fade states as ShowClickedPoint, but the marker's position is never touched.
		if(showClickStep == 1)
		{
			Color c = fingerRender.material.GetColor("_TintColor");
			Animation anim = fingerRender.GetComponentInChildren<Animation>();
			if(c.a == 1)
			{
				c.a = 0;
			}
			
			// Animation 보간 처리
			{
				anim.Play("point_idle_ani");
			}
			
			c.a += Time.deltaTime * 3;
			
			c.a = c.a < 1 ? c.a : 1;
			fingerRender.material.SetColor("_TintColor", c);
			if(c.a == 1){
				{
					anim.CrossFade("point_02_ani");
				}
				showClickStep = 0;
			}
		}else if(showClickStep == 3){
			Color c = fingerRender.material.GetColor("_TintColor");
			Animation anim = fingerRender.GetComponentInChildren<Animation>();
			
			// Animation 보간 처리
			{
				if(!anim.IsPlaying("point_idle_ani"))
				{
					anim["point_idle_ani"].time = anim["point_idle_ani"].length;
					anim["point_idle_ani"].speed = -anim["point_idle_ani"].speed;
					anim.CrossFade("point_idle_ani");
				}
			}
			
			c.a -= Time.deltaTime * 3;
			c.a = c.a > 0 ? c.a : 0;
			fingerRender.material.SetColor("_TintColor", c);
			if(c.a == 0){
				fingerRender.enabled = false;
				showClickStep = 0; fingerEnabled = false;
				myTrans.position = new Vector3(0,0,10);
			}
		}
	}

	/// <summary>
	/// Passing true converts a world point through main-camera screen space into UI-camera world
	/// space, lifts it 12 units and shows the marker at full alpha. Passing false only returns
	/// Update to click handling and does not hide the marker.
	/// </summary>
	public void SetFloatingPosition( Vector3 vPosition, bool bIsShow )
	{
		bIsFloatingInstance = bIsShow;
		if ( bIsFloatingInstance )
		{
			Vector3 screenPos = Camera.main.WorldToScreenPoint(vPosition);
			Vector3 posScreenToWorldUI = uiCamera.ScreenToWorldPoint ( screenPos );
			Vector3 vPointOffset = new Vector3(0.0f, 12.0f, 0.0f);
			
			myTrans.position = posScreenToWorldUI + vPointOffset ;
			
			fingerRender.enabled = true;
			Color c = fingerRender.material.GetColor("_TintColor");
			c.a = 1;
			fingerRender.material.SetColor("_TintColor", c);
			Animation anim = fingerRender.GetComponentInChildren<Animation>();
			anim.Play("point_idle_ani");
		}
	}
}
