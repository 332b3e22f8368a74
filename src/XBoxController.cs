using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Polls one gamepad's stick, trigger axis, direction pad and buttons; Update must run once per
/// frame before any IsKey or IsLeftStickTilted query, since edge checks compare this frame's axis
/// with the last one.
/// </summary>
public class XBoxController
{
	private const int MOUSEEVENTF_LEFTDOWN = 0x02;
	private const int MOUSEEVENTF_LEFTUP = 0x04;
	private const int MOUSEEVENTF_RIGHTDOWN = 0x08;
	private const int MOUSEEVENTF_RIGHTUP = 0x10;

	private static System.Collections.Generic.Dictionary<string,int> fk;
	private string m_strKeyNameTrigger = "3rd axis";
	private string m_strKeyNameDPadHori = "6th axis";
	private string m_strKeyNameDPadVert = "7th axis";
	private string m_strKeyNameStickLeftX = "JoystickX";
	private string m_strKeyNameStickLeftY = "JoystickY";

	// 트리거 키 입력 구간.
	private float m_fPrevTriggerKeyValue = 0.0f;
	private float m_fCurrTriggerKeyValue = 0.0f;

	// 덱스 방향패드 입력 구간.
	private float m_fCurrDPadValueHori = 0.0f; // HORIZONTAL
	private float m_fPrevDPadValueHori = 0.0f;
	private float m_fCurrDPadValueVert = 0.0f; // VERTICAL
	private float m_fPrevDPadValueVert = 0.0f;

	// 좌측 스틱 입력 구간.
	private float m_fMoveSpeedHorizen = 0.0f; // 좌측 스틱의 좌우 떔
	private float m_fMoveSpeedVertical = 0.0f; // 좌측 스틱의 상하 떔
	private float m_fDeltaTime = 0.0f;

	private float m_pfMoveSpeedHorizen = 0.0f; // 이전 Speed Horizon
	private float m_pfMoveSpeedVertical = 0.0f; // 이전 Speed Vertical

	private bool m_bStickTiltLockLeft = false;
	private bool m_bStickTiltLockRight = false;
	private bool m_bStickTiltLockUp = false;
	private bool m_bStickTiltLockDown = false;

	/// <summary>
	/// Private so that instances come only through Singleton&lt;XBoxController&gt;; Awake is never
	/// called by Unity because this is not a MonoBehaviour.
	/// </summary>
	private XBoxController()
	{
	}

	public float MoveSpeedHorizen
	{
		get { return m_fMoveSpeedHorizen; }
	}

	public float MoveSpeedVertical
	{
		get { return m_fMoveSpeedVertical; }
	}

	public static XBoxController GetInstance
	{
		get
		{
			return Singleton<XBoxController>.GetInstance;
		}
	}

	void Awake ()
	{
	}

	public void Update ()
	{
		// Order among the three does not matter; each keeps its own previous/current pair.
		Update_LeftStick ();
		Update_Trigger ();
		Update_DPad ();
	}

	public void Update_LeftStick ()
	{
		// Previous stick speeds are saved before reading new ones, so they lag exactly one Update
		// call.
		m_pfMoveSpeedHorizen = m_fMoveSpeedHorizen;
		m_pfMoveSpeedVertical = m_fMoveSpeedVertical;

		float fAxisX = Input.GetAxis (m_strKeyNameStickLeftX);
		float fAxisY = Input.GetAxis (m_strKeyNameStickLeftY);

		// A zero deltaTime (paused game) keeps the last nonzero frame time, so a held stick still
		// yields a speed instead of collapsing to zero.
		if(Time.deltaTime != 0)
			m_fDeltaTime = Time.deltaTime;

		// PC 60프레임 기준..
		// 모바일 에서는 30 기준...
		// 1/60 = 0.016666666004061715;
		// 1/30 = 0.033333325++
		if(Mathf.Abs(fAxisX) >= 0.05f)
		{
			// Speed scales with frame time: full tilt 1.0 at 1/60 s gives about 33.3, at 1/30 s
			// about 66.7.
			m_fMoveSpeedHorizen = fAxisX*m_fDeltaTime*2000f;
			m_fMoveSpeedVertical = 0.0f;
		}
		else if(Mathf.Abs(fAxisY) >= 0.05f)
		{
			m_fMoveSpeedHorizen = 0.0f;
			m_fMoveSpeedVertical = fAxisY*m_fDeltaTime*2000f;
		}
		else
		{
			m_fMoveSpeedHorizen = 0.0f;
			m_fMoveSpeedVertical = 0.0f;
		}
	}

	/// <summary>
	/// Returns true once per tilt: the lock flag is set on the first call past the threshold and
	/// cleared only when a call sees the stick back. Call it each frame per direction, or a release
	/// between calls is missed and no new tilt fires. Unknown strings return false.
	/// </summary>
	public bool IsLeftStickTilted(string _direction)
	{
		bool bTilt = false;

		switch (_direction)
		{
			case "L":
				// 5.0 is in speed units, so the needed tilt depends on frame time: at 1/60 s it is
				// 0.15, at 1/30 s 0.075.
				if(m_fMoveSpeedHorizen < -5.0f)
				{
					if(m_bStickTiltLockLeft == false)
					{
						bTilt = true;
						m_bStickTiltLockLeft = true;
					}
				}
				else
				{
					m_bStickTiltLockLeft = false;
				}
			break;

			case "R":
				if(m_fMoveSpeedHorizen > 5.0f)
				{
					if(m_bStickTiltLockRight == false)
					{
						bTilt = true;
						m_bStickTiltLockRight = true;
					}
				}
				else
				{
					m_bStickTiltLockRight = false;
				}
			break;

			// Up is a negative vertical speed and Down a positive one.
			case "U":
				if(m_fMoveSpeedVertical < -5.0f)
				{
					if(m_bStickTiltLockUp == false)
					{
						bTilt = true;
						m_bStickTiltLockUp = true;
					}
				}
				else
				{
					m_bStickTiltLockUp = false;
				}
			break;

			case "D":
				if(m_fMoveSpeedVertical > 5.0f)
				{
					if(m_bStickTiltLockDown == false)
					{
						bTilt = true;
						m_bStickTiltLockDown = true;
					}
				}
				else
				{
					m_bStickTiltLockDown = false;
				}
			break;

			default:
			break;
		}

		return bTilt;
	}

	/*
	* 등록된 컨트롤러가 있는지 없는지 판단.
	* false : 등록된 컨트롤러 없음.
	* true : 등록된 컨트롤러 있음.
	*/
	public bool IsEnableController (){
		string[] names = Input.GetJoystickNames();

		// Any entry counts, including the empty names some platforms keep for unplugged pads.
		if (names.Length > 0)
			return true;
		else
			return false;
	}



	// 키 입력 판단.
	private bool IsKeyDown (KeyCode eKeyCode){
		return Input.GetKeyDown(eKeyCode);
	}

	private bool IsKeyPress (KeyCode eKeyCode){
		return Input.GetKey(eKeyCode);
	}

	private bool IsKeyUp (KeyCode eKeyCode){
		return Input.GetKeyUp(eKeyCode);
	}



	// 시작(전체 선택)키 입력 판단.
	public bool IsKeyPress_Start (){
		return IsKeyPress(KeyCode.JoystickButton7);
	}

	// "A 버튼" 키 입력 판단.
	public bool IsKeyDown_A (){
		return IsKeyDown(KeyCode.JoystickButton0);
	}

	// "B 버튼" 키 입력 판단.
	public bool IsKeyDown_B (){
		return IsKeyDown(KeyCode.JoystickButton1);
	}

	// "X 버튼" 키 입력 판단.
	public bool IsKeyDown_X (){
		return IsKeyDown(KeyCode.JoystickButton2);
	}

	// "Y 버튼" 키 입력 판단.
	public bool IsKeyDown_Y (){
		return IsKeyDown(KeyCode.JoystickButton3);
	}

	// "A 버튼" 키 입력 판단.
	public bool IsKeyUp_A (){
		return IsKeyUp(KeyCode.JoystickButton0);
	}
	
	// "B 버튼" 키 입력 판단.
	public bool IsKeyUp_B (){
		return IsKeyUp(KeyCode.JoystickButton1);
	}
	
	// "X 버튼" 키 입력 판단.
	public bool IsKeyUp_X (){
		return IsKeyUp(KeyCode.JoystickButton2);
	}
	
	// "Y 버튼" 키 입력 판단.
	public bool IsKeyUp_Y (){
		return IsKeyUp(KeyCode.JoystickButton3);
	}

	// "LB 버튼" 키 입력 판단.
	public bool IsKeyUp_LB (){
		return IsKeyUp(KeyCode.JoystickButton4);
	}

	// "RB 버튼" 키 입력 판단.
	public bool IsKeyUp_RB (){
		return IsKeyUp(KeyCode.JoystickButton5);
	}

	// "AllSelect 버튼" 키 입력 판단.
	public bool IsKeyUp_Back (){
		return IsKeyUp(KeyCode.JoystickButton6);
	}

	// "Start 버튼" 키 입력 판단.
	public bool IsKeyUp_Start (){
		return IsKeyUp(KeyCode.JoystickButton7);
	}

	// "스틱누름 버튼" 키 입력 판단.
	public bool IsKeyUp_RightStick (){
		return IsKeyUp(KeyCode.JoystickButton9);
	}



	// 트리거 입력 체크.
	public void Update_Trigger (){
		m_fPrevTriggerKeyValue = m_fCurrTriggerKeyValue;
		m_fCurrTriggerKeyValue = Input.GetAxis(m_strKeyNameTrigger);
	}

	// 트리거 키 눌림 판단 (Left trigger, 제일 위 축 키 참조, KeyDown).
	public bool IsKeyDown_LeftTrigger(){
		// (1.0f) -> 아이패드 제어모드 커서 이동시킬때 윗쪽으로... (-1.0f) -> 아래쪽으로...

		// 조건 - 이전 = 기본상태(0.0f), 현재 = 끝에 도달(1.0f).
		if(m_fPrevTriggerKeyValue != 1.0f && m_fCurrTriggerKeyValue == 1.0f){
			return true;
		}else{
			return false;
		}
	}

	// 트리거 키 눌림 판단 (Right trigger, 제일 위 축 키 참조, KeyDown).
	public bool IsKeyDown_RightTrigger(){
		// (1.0f) -> 아이패드 제어모드 커서 이동시킬때 윗쪽으로... (-1.0f) -> 아래쪽으로...

		// 조건 - 이전 = 기본상태(0.0f), 현재 = 끝에 도달(-1.0f).
		if(m_fPrevTriggerKeyValue != -1.0f && m_fCurrTriggerKeyValue == -1.0f){
			return true;
		}else{
			return false;
		}
	}

	// 트리거 키 눌림 해제 판단 (Left trigger, 제일 위 축 키 참조, KeyUp).
	public bool IsKeyUp_LeftTrigger(){
		// (1.0f) -> 아이패드 제어모드 커서 이동시킬때 윗쪽으로... (-1.0f) -> 아래쪽으로...

		// 조건 - 이전 = 끝에 도달(1.0f), 현재 = 기본상태(0.0f).
		if(m_fPrevTriggerKeyValue == 1.0f && m_fCurrTriggerKeyValue != 1.0f){
			return true;
		}else{
			return false;
		}
	}

	// 트리거 키 눌림 해제 판단 (Right trigger, 제일 위 축 키 참조, KeyUp).
	public bool IsKeyUp_RightTrigger(){
		// (1.0f) -> 아이패드 제어모드 커서 이동시킬때 윗쪽으로... (-1.0f) -> 아래쪽으로...

		// 조건 - 이전 = 끝에 도달(-1.0f), 현재 = 기본상태(0.0f).
		if(m_fPrevTriggerKeyValue == -1.0f && m_fCurrTriggerKeyValue != -1.0f){
			return true;
		}else{
			return false;
		}
	}

	// 트리거 키 눌려있는 상태 판단 (Left trigger, 제일 위 축 키 참조, KeyPress).
	public bool IsKeyPress_LeftTrigger(){
		// (1.0f) -> 아이패드 제어모드 커서 이동시킬때 윗쪽으로... (-1.0f) -> 아래쪽으로...

		// 조건 - 현재 = 끝에 도달(1.0f).
		if(m_fCurrTriggerKeyValue >= 1.0f){
			return true;
		}else{
			return false;
		}
	}
	
	// 트리거 키 눌려있는 상태 판단 (Right trigger, 제일 위 축 키 참조, KeyPress).
	public bool IsKeyPress_RightTrigger(){
		// (1.0f) -> 아이패드 제어모드 커서 이동시킬때 윗쪽으로... (-1.0f) -> 아래쪽으로...

		// 조건 - 현재 = 끝에 도달(-1.0f).
		if(m_fCurrTriggerKeyValue <= -1.0f){
			return true;
		}else{
			return false;
		}
	}


	/// <summary>
	/// Uses the same prev/current scheme as the trigger; call once per frame before the
	/// IsKeyUp_DPad checks.
	/// </summary>
	public void Update_DPad()
	{
		// Dpad 좌우 입력 축. Left = -1, Right = 1
		m_fPrevDPadValueHori = m_fCurrDPadValueHori;
		m_fCurrDPadValueHori = Input.GetAxis(m_strKeyNameDPadHori);

		// Dpad 상하 입력 축. Up = 1, Down = -1
		m_fPrevDPadValueVert = m_fCurrDPadValueVert;
		m_fCurrDPadValueVert = Input.GetAxis(m_strKeyNameDPadVert);
	}

	// 덱스 방향패드 왼쪽 눌림 해제 판단.
	public bool IsKeyUp_DPadLeft()
	{
		// 조건 - 이전 = 끝에 도달(중심에서 왼쪽(-1.0f)), 현재 = 기본상태(0.0f).
		// 조건 - 이전 = 끝에 도달(중심에서 왼쪽(-1.0f)), 현재 = 중심에서 오른쪽(1.0f).
		if(m_fPrevDPadValueHori == -1.0f && m_fCurrDPadValueHori != -1.0f){
			return true;
		}else{
			return false;
		}
	}

	// 덱스 방향패드 오른쪽 눌림 해제 판단.
	public bool IsKeyUp_DPadRight()
	{
		// 조건 - 이전 = 끝에 도달(중심에서 오른쪽(1.0f)), 현재 = 기본상태(0.0f).
		// 조건 - 이전 = 끝에 도달(중심에서 오른쪽(1.0f)), 현재 = 중심에서 왼쪽(-1.0f).
		if(m_fPrevDPadValueHori == 1.0f && m_fCurrDPadValueHori != 1.0f){
			return true;
		}else{
			return false;
		}
	}

	// 덱스 방향패드 위쪽 눌림 해제 판단.
	public bool IsKeyUp_DPadUp()
	{
		// 조건 - 이전 = 끝에 도달(중심에서 위쪽(1.0f)), 현재 = 기본상태(0.0f).
		// 조건 - 이전 = 끝에 도달(중심에서 위쪽(1.0f)), 현재 = 중심에서 아래쪽(-1.0f).
		if(m_fPrevDPadValueVert == 1.0f && m_fCurrDPadValueVert != 1.0f){
			return true;
		}else{
			return false;
		}
	}
	
	// 덱스 방향패드 아래쪽 눌림 해제 판단.
	public bool IsKeyUp_DPadDown()
	{
		// 조건 - 이전 = 끝에 도달(중심에서 아래쪽(-1.0f)), 현재 = 기본상태(0.0f).
		// 조건 - 이전 = 끝에 도달(중심에서 아래쪽(-1.0f)), 현재 = 중심에서 위쪽(1.0f).
		if(m_fPrevDPadValueVert == -1.0f && m_fCurrDPadValueVert != -1.0f){
			return true;
		}else{
			return false;
		}
	}

} // Class XBoxController.
