/*
 * Drives the in-game HUD panel: it slides the panel with iTween between its captured local
 * position and a spot 65 units to the left, resets counters, puzzle pieces, key holder and events
 * when a stage starts, and toggles the lamp help view. ViewMap switches the lamp animation, the
 * character's lamp shader and every room's walls, guide and exit backgrounds together, and Update
 * fades the light mesh's tint alpha toward the matching bound. Hiding the panel disables the
 * component, which pauses that fade until StageStart enables it again.
 */
using UnityEngine;
using System.Collections;

public class InGameUI : MonoBehaviour {

	private LevelNamePanel  levelNamePanel;		
    private bool _hide = false;             // UI숨김처리 관련

	void Awake()                                    // 초기화 
	{
        myTransform = this.transform;           // this.transform 은 속도가 느림, myTransform 속도 빠름
        insidePostion = myTransform.localPosition;                          // UI이동 관련
        // The off-screen spot is the captured position moved 65 units in negative x; the panel is
        // parked there so the later slide-in starts off-screen.
        outsidePosition = insidePostion - new Vector3( 65.0f, 0.0f, 0.0f);  // UI가 카메라가림
        myTransform.localPosition = outsidePosition;

        levelNamePanel = myTransform.root.GetComponentInChildren<LevelNamePanel>();

		uiControl = transform.parent.Find("gears_hide_button").GetComponent<InGameUIControl>();

    }
	
	public void StageStart()                        // 스테이지 처음 시작시 초기화처리 
	{
        // Each call starts a new coroutine; the stage build calls this before Start, whose
        // slide-in is followed by a second one after the one-second wait.
        StartCoroutine(ResetUI());
        enabled = true;
		
		GameContext context = GameContext.GetInstance;
		if(context.stage != null)
			context.stage.OnStageStart();
    	
    }
	
    IEnumerator ResetUI()                           // UI가 viewevent에 의해 사라지기직전에 호출되는것 방지 
    {
		uiCouter.InitCounter();
		gPuzzle.ResetPuzzleCount();
        uiKeyHolder.ResetKeyHolder();
        _hide = false;             // UI숨김처리 관련
        uiControl.InitHideState();
        EventManager em = GetComponent<EventManager>();
        em.ResetEvent();
        uiControl.RotateUI(false);

    	yield return new WaitForSeconds(1.0f);
		// level명 
		levelNamePanel.ShowLevelName();		
        InsideMove();

        pm.OnShowItemUsePanel(true);
    }

    IEnumerator RemoveBubble()                           // 테스트 용 
    {
        GameObject bub = GameObject.Find("talk_bubble");
        yield return new WaitForSeconds(2.0f);
        iTween.ScaleTo(bub, iTween.Hash("scale", new Vector3(0.001f, 0.001f, 0.001f), "time", 0.3f, "easeType", iTween.EaseType.easeInQuint));
    }
	
	// Use this for initialization
	void Start () {
        // The static main field is only set here, so it stays null until this component's Start
        // has run.
        main = this;
		uiCouter.InitCounter();
		levelNamePanel.ShowLevelName();

		InsideMove();
	}
	
	// Update is called once per frame
	void Update () {
        // The tint alpha moves by one unit per second of game time and stops on the first frame
        // that crosses the bound, so it can overshoot by up to one frame's delta; from 0.11764706
        // at 60 fps it passes 0.5882353 after 29 frames.
        if (mHelpview)
        {
            Color tempColor = lightMesh.material.GetColor("_TintColor");
            if (tempColor.a < maxbrightness)
            {
                tempColor.a += Time.deltaTime;
                lightMesh.material.SetColor("_TintColor", tempColor);
            }

        }
        else
        {
            Color tempColor = lightMesh.material.GetColor("_TintColor");
            if (tempColor.a > minbrightness)
            {
                tempColor.a -= Time.deltaTime;
                lightMesh.material.SetColor("_TintColor", tempColor);
            }
        }
	}

    void RemoveAllItweens()
    {
        // Destroying every iTween component on this object cancels a running slide, such as
        // OutsideMove's two-second tween, so the new slide does not compete with it.
        iTween[] tweens = gameObject.GetComponents<iTween>();
        foreach (iTween tween in tweens)
        {
            Destroy(tween);
        }
    }
	
	public void InsideMove(){StartCoroutine(_InsideMoveProcess());}    //이벤트 끝나고 UI 다시 나오게                         
    IEnumerator _InsideMoveProcess()                // 코루틴 
    {
        RemoveAllItweens();
        iTween.MoveTo(  gameObject,
                            iTween.Hash(
                                "position", insidePostion,
                                "time", 1.0f,
                                "islocal", true,
                                "esaeType", iTween.EaseType.easeOutExpo
                            )
                        );

        // The panel state returns to PLAY only two seconds after the slide starts, one second
        // after the one-second tween ends.
        yield return new WaitForSeconds(2.0f);
        pm.state = InGameUIPanelManager.UIState.PLAY;
        yield return null;
    }
	
    public void Hide(){
        // Each call flips the hidden flag: the first call slides the panel away and raises the
        // show button, the next reverses both.
        _hide = !_hide;                                 //UI숨김처리 관련

        if (_hide)
        {
			uiShow =false;
            OutsideMove();	// 아래로 숨기기
            InsideShow();   // 가운데로 올라오기
        }
        else
        {
			uiShow = true;
            InsideMove();
            OutsideShow();
        }
    }
	
	public void UnShowUI()
	{						// 첫 시작시 UI 올려주기위해 사용
		uiShow =false;
        OutsideMove();	// 숨기기
        InsideShow();   // 보여주기
		uiControl.UnShowCounter();
	}
	
	public void ShowUI()
	{						// 첫 시작시 UI 올려주기 
		uiShow = true;
        InsideMove();	// UI나오기
        OutsideShow();   // 보여주기 버튼로 옮기기
		uiControl.ShowCounter();
	}
    public void OutsideMove() {

        // Disabling the component stops Update, which freezes the lamp light fade while the panel
        // is away.
        enabled = false;        // 숨길땐 animation 멈추도록 

        iTween.MoveTo(  this.gameObject,
                        iTween.Hash(
                                "position", outsidePosition,
                                "time",2.0f,
                                "islocal",true,
                                "esaeType",iTween.EaseType.easeOutExpo
                            )
                        );
    }

	// 관찰자 UI가 안보이게 하기 위해 뒤로 내림
	public void InsideShow()
	{
		UIAnimation[] uia = gameObject.GetComponentsInChildren<UIAnimation>(); 
		
		foreach(UIAnimation animation in uia)
		{
			// Only the first child UIAnimation named "show" is moved; if none has that name
			// nothing happens.
			if(animation.name.Equals("show"))
			{
				animation.MoveUI(	insideShowPosition, 2.5f, iTween.EaseType.easeOutExpo,0.0f, string.Empty
									);
				break;
			}
		}
	}
	
	public void OutsideShow()
	{
		UIAnimation[] uia = gameObject.GetComponentsInChildren<UIAnimation>(); 
		
		foreach(UIAnimation animation in uia)
		{
			if(animation.name.Equals("show"))
			{
				animation.BackToOrinalPostion(2.0f,iTween.EaseType.easeOutQuint);
				break;
			}
		}
	}
	
    public void StageEnd() {

		GameContext context = GameContext.GetInstance;
		if(context.stage != null)
			context.stage.OnStageEnd();

        OutsideMove();
    }

	public void ViewMap(bool viewOnOff)
	{
        // A call with the current state returns before the sound, so repeated presses do not
        // replay it.
        if (viewOnOff == mHelpview)// <-- 이미 돋보기 사용중이면 실행하지 않도록 return
        {
            return;
        }
		GameContext context = GameContext.GetInstance;
        context.Audio.PlaySound("snd_Lamp_use");
		Character character = context.stage.mainCharacter;
		
		RoomManager roomManager = RoomManager.GetInstance;
		
		if (viewOnOff == true)
		{
            // The start clip and the lamp-use log entry happen only when the stay loop is not
            // already playing; the stay loop is queued either way so it follows the start clip.
            if (!buttonLamp.animation.IsPlaying("illuminate_stay"))
            {
                buttonLamp.animation.Rewind("illuminate_start");
                buttonLamp.animation.CrossFade("illuminate_start");
                character.LampShaderChange(true);

                context.playLog.UseLamp();
            }

            buttonLamp.animation.CrossFadeQueued("illuminate_stay");
		}
		else 
		{   
			buttonLamp.animation.CrossFade("idle");
			character.LampShaderChange(false);
		}

		character.StopMove();
		
		// Rotation is reset and the lamp pose applied only in these listed states; in any other
		// state the character is just stopped.
		if (character.State == CharacterState.Idle || character.State == CharacterState.UseLamp || character.State == CharacterState.Browse || character.State == CharacterState.Stop || character.State == CharacterState.LadderMiss)
		{
			character.transform.rotation = Quaternion.identity;
			
			character.SetLampAnimation(viewOnOff);
		}
		
        InappBomb.HideOnOff(!viewOnOff);             // Inapp Bomb 숨김처리 관련
        CellPhone.HideOnOff(!viewOnOff);            // 개발자 무전기 숨김처리 관련 

		// Every pooled room gets the same treatment: walls and objects hidden while the view is
		// on, and its guide background set from its position and goal.
		foreach(Room room in roomManager._pool.Values)
		{	
			room.WallAndObjectHidden(!viewOnOff);
			
			Transform[] child = room.GetComponentsInChildren<Transform>();
			
			room.gameHint.SetGuideBG(viewOnOff, new POINT(room.positionX,room.positionY), room.goalPoint);
			
			foreach(Transform obj in child)
			{
				if(obj.name.Equals("Obj_Exit(Clone)"))
				{
					// Once a room holding an Obj_Exit clone is found, its first child is searched
					// for the two backgrounds: the view shows room_bg and hides room_bg_exit, and
					// turning the view off swaps them back.
					Transform exitObject = room.transform.GetChild(0);
					Transform[] exitChild = exitObject.GetComponentsInChildren<Transform>();
					
					foreach(Transform ext in exitChild)
					{
						if(viewOnOff)
						{
							if(ext.name.Equals("room_bg"))
							{
								ext.renderer.enabled = true;
							}
							else if(ext.name.Equals("room_bg_exit"))
							{
								ext.renderer.enabled = false;
							}
						}
						else
						{
							if(ext.name.Equals("room_bg"))
							{
								ext.renderer.enabled = false;
							}
							else if(ext.name.Equals("room_bg_exit"))
							{
								ext.renderer.enabled = true;
							}
						}
					}
					
					break;
				}
			}
        }

        // The flag is stored last, after all rooms are updated, and Update reads it to pick the
        // fade direction.
        mHelpview = viewOnOff;
	}
	
	public bool GetHelpViewState()
	{
		return mHelpview;
	}

	public void Pause()
	{
        GameContext context = GameContext.GetInstance;
        
        // While buttons are disabled the call is ignored; they are switched off for the pause
        // sequence and on again at its end.
        if (false == context.UIButtonController.ButtonEnabled) {
            return;
        }

        context.UIButtonController.SetButtonEnabled(false, false, 0.5f);
        
        pm.CallMessageFromaGearScript();
        
        uiControl.HideUI(true);
        
        levelNamePanel.HideNamePanel();
        
        context.UIButtonController.SetButtonEnabled(true, true, 0.5f);
    }
	public void Escape()
	{
		pm.Escape();
	}
	
	public bool uiShow = true;                   //UI숨김처리, 튜토리얼 관련
	
    bool mHelpview = false;
	
 	Vector3 insidePostion;                      // UI이동 관리용 
    Vector3 outsidePosition;                    // UI이동 관리용
	
    /// <summary>
    /// Local target for the show button when the panel hides, used by InsideShow.
    /// </summary>
    Vector3 insideShowPosition = new Vector3( 15.0f, 2.85f, 0.0f );         // 관찰자 UI가 보이게 할 위치
	
    Transform myTransform;

    InGameUIControl uiControl;

    public static InGameUI main;
       
    public UnityEngine.Camera uiCamera;

	public GameObject buttonLamp;
	public KeyHolder uiKeyHolder;
    public RoomCounter uiCouter;
    public Renderer lightMesh;

    public InGameUIPanelManager pm;
	public GoldenPuzzle gPuzzle;

    private Transform lastHit;
    /// <summary>
    /// Alpha bounds for the lamp light fade; they equal 150/255 and 30/255.
    /// </summary>
    float maxbrightness = 0.5882353f;
    float minbrightness = 0.11764706f;
}
