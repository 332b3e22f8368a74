/*
 * Runs the trophy room screen. It copies saved trophy states (1 active, 0 inactive) into each
 * Trophy's isActive at start, on show and on select. Trophy instances send SelectTrophy and
 * DeselectTrophy up to it, and it fills the name and description labels. While the control panel
 * is in TROPHY state it also reads an Xbox pad: the d-pad or stick moves a focus index over a
 * grid, A or Start opens or closes a trophy, and B or Back closes it. Whether trophyShadow_F is
 * active marks whether a trophy is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrophyDisplay : MonoBehaviour {

	public List<Trophy> l_trophies = new List<Trophy>();
	public GameObject trophyShadow_B;
	public GameObject trophyShadow_F;
	public UILabel Text_TrophyDesc;
	public UILabel Text_TrophyName;
	
	private int selectedTrophyIdx;
	private SaveDataManager sdm;

	private GameContext gc;

	private ControlUIPanel cUIPanel;

	/// <summary>
	/// Index of the highlighted trophy. It starts at 0 and moves with _ChangeFocusTrophy.
	/// </summary>
	private int nFocusTrophy;
	private GameObject m_objXBoxPanel;


	// Use this for initialization
	void Start () {
		gc = GameContext.GetInstance;
		sdm = SaveDataManager.GetInstance;

		cUIPanel = GameObject.Find("ControlUIPanels").GetComponent<ControlUIPanel>();

		// States other than 0 or 1 leave isActive unchanged, and the state array must hold at
		// least l_trophies.Count entries.
		int[] trophyStates = sdm.GetTrophyGetState();
		for(int i=0; i<l_trophies.Count; i++){
			if(trophyStates[i] == 1){
				l_trophies[i].isActive = true;
			}else if(trophyStates[i] == 0){
				l_trophies[i].isActive = false;
			}
		}

		m_objXBoxPanel = transform.FindChild( "XBox_HelpPanel" ).gameObject;
		m_objXBoxPanel.SetActive( false );

		print ( "m_objXBoxPanel : " + m_objXBoxPanel );

		_SetFocusTrophy(nFocusTrophy, true);
	}
	
	// Update is called once per frame
	void Update () {
		// If currnet scene is "Trophy Scene", active xbox panel
		if ( cUIPanel.GetSceneState() == ControlUIPanel.SceneState.TROPHY )
		{
			m_objXBoxPanel.SetActive( gc.IsGamePadConnected );
			
			UpdateInput_XBoxController();

			// Without a pad, every highlight is cleared each frame.
			if( !gc.IsGamePadConnected )
				_DeselectAllTrophy();
		}
		else
		{
			m_objXBoxPanel.SetActive( false );
		}
	}
	
	public void ShowTrophyDisplay(){
		this.transform.FindChild("Container").gameObject.SetActive(true);
		EnableCollider ();

		int[] trophyStates = sdm.GetTrophyGetState();
		for(int i=0; i<l_trophies.Count; i++){
			if(trophyStates[i] == 1){
				l_trophies[i].isActive = true;
			}else if(trophyStates[i] == 0){
				l_trophies[i].isActive = false;
			}
		}

		gc.UIButtonController.SetButtonEnabled(true, false, 0.5f);
	}
	
	public void HideTrophyDisplay(){
		this.transform.FindChild("Container").gameObject.SetActive(false);
	}

	void SelectTrophy(GameObject _trophy){
		print("trophy selected : "+_trophy);

		int[] trophyStates = sdm.GetTrophyGetState();
		for(int i=0; i<l_trophies.Count; i++){
			if(trophyStates[i] == 1){
				l_trophies[i].isActive = true;
			}else if(trophyStates[i] == 0){
				l_trophies[i].isActive = false;
			}
		}

		// get / ungetted trophy
		selectedTrophyIdx = int.Parse (_trophy.name.Substring(0, 2));
		print ("selectedTrophyIdx : " + selectedTrophyIdx);
		
		trophyShadow_F.SetActive(true);
		Text_TrophyDesc.gameObject.SetActive(true);
		Text_TrophyName.gameObject.SetActive(true);
		Text_TrophyName.text = gc.trophyData.trophyTexts[selectedTrophyIdx][0];
		// Inactive trophies show column 1 of their text row, active ones column 2.
		if(_trophy.GetComponent<Trophy>().isActive)
		{
			Text_TrophyDesc.text = gc.trophyData.trophyTexts[selectedTrophyIdx][2];
			gc.Audio.PlaySound("snd_GetKey");
		}else{
			Text_TrophyDesc.text = gc.trophyData.trophyTexts[selectedTrophyIdx][1];
			gc.Audio.PlaySound("snd_Anne_aha");
		}
	}
	
	void DeselectTrophy(){
		print("deselecte trophy");
		trophyShadow_F.SetActive(false);
		Text_TrophyDesc.gameObject.SetActive(false);
		Text_TrophyName.gameObject.SetActive(false);

		// Colliders are re-enabled a hundredth of a second later, after the click that closed the
		// trophy has been handled.
		Invoke ("EnableCollider", 0.01f);
	}
	
	void DeselectTrophyXBOX(){
		Trophy trophy = l_trophies [nFocusTrophy];
		if ( trophy == null ) return;
		print("deselecte trophy XBOX "+trophy);
		trophy.RayOnMouseDownCancel();
		trophyShadow_F.SetActive(false);
		Text_TrophyDesc.gameObject.SetActive(false);
		Text_TrophyName.gameObject.SetActive(false);
		
		Invoke ("EnableCollider", 0.01f);
	}

	void EnableCollider(){
		foreach(Trophy trophy in l_trophies){
			trophy.collider.enabled = true;
		}
	}

	void UpdateInput_XBoxController()
	{
		if ( XBoxController.GetInstance.IsKeyUp_DPadLeft() ||
		    XBoxController.GetInstance.IsLeftStickTilted("L") )
		{
			// Moving is blocked while a trophy is open, and the return also skips the button
			// checks below for this frame.
			if ( trophyShadow_F.activeSelf ) return;            	
			_SetTrophyFocusLeft();
		}
		
		if ( XBoxController.GetInstance.IsKeyUp_DPadRight() ||
		    XBoxController.GetInstance.IsLeftStickTilted("R") )
		{
			if ( trophyShadow_F.activeSelf ) return;            	
			_SetTrophyFocusRight();
		}
		
		if ( XBoxController.GetInstance.IsKeyUp_DPadUp() ||
		    XBoxController.GetInstance.IsLeftStickTilted("U") )
		{
			if ( trophyShadow_F.activeSelf ) return;            	
			_SetTrophyFocusUp();
		}
		
		if ( XBoxController.GetInstance.IsKeyUp_DPadDown() ||
		    XBoxController.GetInstance.IsLeftStickTilted("D") )
		{
			if ( trophyShadow_F.activeSelf ) return;            	
			_SetTrophyFocusDown();
		}
		
		if(
			XBoxController.GetInstance.IsKeyUp_A() ||
			XBoxController.GetInstance.IsKeyUp_Start()
		)
		{
			if ( trophyShadow_F.activeSelf )
			{
				DeselectTrophyXBOX();
			}
			else
			{
				_SelectFocusTrophy();
			}
		}
		
		if( 
			XBoxController.GetInstance.IsKeyUp_Back() ||
			XBoxController.GetInstance.IsKeyUp_B() 
		)
		{
			if ( trophyShadow_F.activeSelf )
				DeselectTrophyXBOX();
		}
	}
	
	/// <summary>
	/// Does nothing when the focus is unchanged, so no hover sound plays at the grid edges.
	/// </summary>
	void _ChangeFocusTrophy( int nNewFocusTrophy )
	{
		if ( nFocusTrophy == nNewFocusTrophy ) return;
		
		gc.Audio.PlaySound("snd_UI_btnHover");
		
		_SetFocusTrophy(nFocusTrophy, false);
		nFocusTrophy = nNewFocusTrophy;
		_SetFocusTrophy(nFocusTrophy, true);
	}
	
	void _DeselectAllTrophy()
	{
		for ( int n = 0; n < l_trophies.Count; ++n )
		{
			_SetFocusTrophy( n, false );
		}
	}
	
	void _SetFocusTrophy( int nTrophy, bool bIsFocused )
	{
		// Ignores indices outside 0 to 21 and null list entries.
		if ( nTrophy < 0 || nTrophy >= 22 ) return;
		
		Trophy trophy = l_trophies[nTrophy];
		if ( trophy == null ) return;
		
		trophy.UpdateImageRenderHighLight( bIsFocused );
	}
	
	void _SetTrophyFocusLeft(){
		int nNewFocusTrophy = nFocusTrophy - 1;
		// Left stops at 0 and right stops at 20.
		if ( nNewFocusTrophy < 0 ) nNewFocusTrophy = 0;
		print ("_SetTrophyFocusLeft " + nNewFocusTrophy);
		_ChangeFocusTrophy( nNewFocusTrophy );
	}
	
	void _SetTrophyFocusRight(){
		int nNewFocusTrophy = nFocusTrophy + 1;
		if ( nNewFocusTrophy >= 21 ) nNewFocusTrophy = 20;
		print ("_SetTrophyFocusRight " + nNewFocusTrophy);
		_ChangeFocusTrophy( nNewFocusTrophy );
	}
	
	void _SetTrophyFocusUp(){
		int nNewFocusTrophy = nFocusTrophy;
		// Up moves 13–20 back by 7 and 6–12 back by 6; for example, 15 → 8 → 2. Indices 0–5 stay
		// put.
		if ( 13 <= nNewFocusTrophy && nNewFocusTrophy <= 20 )
			nNewFocusTrophy -= 7;
		else if ( 6 <= nNewFocusTrophy && nNewFocusTrophy <= 12 )
			nNewFocusTrophy -= 6;
		print ("_SetTrophyFocusUp " + nNewFocusTrophy);
		_ChangeFocusTrophy( nNewFocusTrophy );
	}
	
	void _SetTrophyFocusDown(){
		int nNewFocusTrophy = nFocusTrophy;
		// Down is the inverse: 0–5 forward by 6 and 6–12 forward by 7, so 2 → 8 → 15. Indices
		// 13–20 stay put.
		if ( 6 <= nNewFocusTrophy && nNewFocusTrophy <= 12 )
			nNewFocusTrophy += 7;
		else if ( 0 <= nNewFocusTrophy && nNewFocusTrophy <= 5 )
			nNewFocusTrophy += 6;
		print ("_SetTrophyFocusDown " + nNewFocusTrophy);
		_ChangeFocusTrophy( nNewFocusTrophy );
	}
	
	void _SelectFocusTrophy(){
		if ( nFocusTrophy < 0 || nFocusTrophy >= 21 ) return;
		
		Trophy trophy = l_trophies [nFocusTrophy];
		if ( trophy == null ) return;
		
		// Plays the trophy's own select tween, then fills the labels for it.
		trophy.RayOnMouseDown ();
		SelectTrophy (trophy.gameObject);
	}
}
