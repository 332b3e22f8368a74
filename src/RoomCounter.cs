/*
 * Runs the move counter on the gear machine. A stage gives three move budgets in turn, and each
 * spent budget removes one golden puzzle piece. InitCounter reads the three limits from the stage,
 * puts the first on the two-digit wheel and resets all state. MinusCount is then called once per
 * move: it lowers the remaining total, rolls the wheel down during the first two budgets, and
 * loads the next budget onto the wheel when one runs out. A warning effect appears when the wheel
 * reaches zero, and a reset hint is shown once, two seconds after the last budget ends.
 */
using UnityEngine;

public class RoomCounter : MonoBehaviour 
{
	public GameObject counter_twoDigit;
	public GameObject counter_oneDigit;
	public GameObject counter_deco;
	
	// counter materials
	public Material[] nomarlMaterial;
    
	//property
	int m_nPuzzleCount=3;			// starts at 3
	/// <summary>
	/// Degrees a digit cylinder turns per number, so ten digits fill 360 degrees; digit 7 sits at
	/// 252 degrees.
	/// </summary>
	float m_fRotateDegreePerCount=36;		//moster will spin as number goes down
	
	
	// for using FXFactory
	FXFactory _fx;
	FXFactory fxFactory
	{
		get
		{
			if(_fx == null)
			{
				_fx = GameObject.Find("FXFactory").GetComponent<FXFactory>();
			}
			return _fx;	
		}
	}
	
    Transform m_fxPlaneWarning;
	
	// destroyed immediately
	private GameObject m_fxEffectWarning;
	// current step counter - 현재 스텝
	private int m_nCurrentMoveCount;
	// total counter - 총 누적된 이동횟수.
	private int m_nTotalMoveCount;		
    // remaining move count
    private int m_nRemainMoveCount;
	
	// wheel counter - 머신에 표시되는 숫자.
	private int m_nWheelNumber;		
	
	/// <summary>
	/// Move limits of the three budgets, read from the stage as steps 1 to 3.
	/// </summary>
	private int m_nMoveCountStep1;
	private int m_nMoveCountStep2;
	private int m_nMoveCountStep3;
	
	//move in and out
	//아이템 ui 디자인 재배치로 m_v3PosOut 대신 m_vPosShow 사용
	Vector3 m_vPosShow = new Vector3 (-12.87f, -12.77f, -1.818853f);
	private UIAnimation m_uiAnimation;
	private Transform m_transParentShow;
	private Transform m_transParentHide;
	
	/// <summary>
	/// Moves left over all three budgets combined, floored at zero; this is not the number shown on
	/// the wheel.
	/// </summary>
	public int WheelRemainCount
	{
		get{return m_nRemainMoveCount;}
	}	
	
	/// <summary>
	/// Does nothing until InitCounter has cached the UIAnimation component; MoveOut has the same
	/// guard.
	/// </summary>
	public void Movein()
	{
		if (m_uiAnimation == null)
			return;
		
        transform.parent = m_transParentHide;
        
        m_uiAnimation.MoveUI(m_vPosShow, 0.5f, iTween.EaseType.easeOutExpo, 0.0f, "snd_UI_toggleUI");
	}
	
	public void MoveOut()
	{
		if (m_uiAnimation == null)
			return;
		
        transform.parent = m_transParentShow;
        m_uiAnimation.BackToOrinalPostion(0.5f, iTween.EaseType.easeOutQuint);
	}
	
	bool m_bIsShowEffectWarning;
	bool m_bResetHintShown;
	
	public void InitCounter()
	{
        GameContext gc = GameContext.GetInstance;

        m_bIsShowEffectWarning = false;
		m_nMoveCountStep1 = gc.stage.GetLimitMoveCount(1);
        m_nMoveCountStep2 = gc.stage.GetLimitMoveCount(2);
        m_nMoveCountStep3 = gc.stage.GetLimitMoveCount(3);        
        
        // total move count over all steps
        m_nRemainMoveCount = m_nMoveCountStep1 + m_nMoveCountStep2 + m_nMoveCountStep3;
		
		// Only the first budget goes on the wheel now; each later one is loaded when the one
		// before it runs out.
		UpdateCounterWheel(m_nMoveCountStep1);

        // Removes a warning effect left from a previous attempt, so a restart begins without it.
        if(m_fxEffectWarning != null)
        {
            DestroyImmediate(m_fxEffectWarning);
            m_fxEffectWarning = null;
        }
        
        // set counter normal material
        counter_oneDigit.renderer.material = nomarlMaterial[0];
        counter_twoDigit.renderer.material = nomarlMaterial[0];
        
		m_nPuzzleCount = 3;
		m_nCurrentMoveCount = 0;
        m_nTotalMoveCount = 0;
        m_bResetHintShown = false;
        
        // hide the item use UI
        ShowEffectInfinite(false);


        //UI effect setting 
		m_uiAnimation = gameObject.GetComponent<UIAnimation>(); // 위치가 icons 되는것을 수정
		
		// find gears from hierarchy
		GameObject gearOutPanel = GameObject.Find("gears");
        // Either panel may be missing, and the matching parent then keeps its earlier value.
        if (gearOutPanel != null)
            m_transParentShow = gearOutPanel.transform;

        GameObject gearInPanel = GameObject.Find("gears_hide_button");
        if (gearInPanel != null)
            m_transParentHide = gearInPanel.transform;
	}
	
	// 머신에 표시될 카운터
	private void UpdateCounterWheel(int nCount)
	{
		// Splits the number into digits and snaps each cylinder to its angle; 23 puts the tens at
		// 72 degrees and the ones at 108 degrees. Only 0 to 99 give distinct positions, because a
		// tens digit of 10 turns a full 360.
		m_nWheelNumber = nCount;
		int twoDigit = m_nWheelNumber / 10;
		int oneDigit = m_nWheelNumber % 10;
		
		counter_twoDigit.transform.rotation = Quaternion.Euler(new Vector3(m_fRotateDegreePerCount * twoDigit , 0,0));
		counter_oneDigit.transform.rotation = Quaternion.Euler(new Vector3(m_fRotateDegreePerCount * oneDigit , 0,0));
	}
	
	private void MinusCounterWheel()
	{
		// Once the wheel is at zero, further calls clamp it and return without animating.
		m_nWheelNumber--;
		if(m_nWheelNumber < 0)
		{
			m_nWheelNumber = 0;
			return;	
		}
		
		{
			// The warning is shown when the decrement lands on zero and is removed for any other
			// value.
			ShowEffectWarning(m_nWheelNumber == 0);
			
			iTween iTween_object = (iTween)counter_oneDigit.GetComponent("iTween");
			
			float fRotateDegrees = m_fRotateDegreePerCount;
			// If an earlier roll is still animating, its tween is removed and the turn is measured
			// from the current angle to the new digit's angle. Rapid moves therefore end on the
			// right number instead of stacking partial turns.
			if (iTween_object != null) 
			{
				Destroy(iTween_object);
				int oneDigit = m_nWheelNumber % 10;
				fRotateDegrees = Quaternion.Angle(counter_oneDigit.transform.rotation, Quaternion.Euler(new Vector3(m_fRotateDegreePerCount * oneDigit , 0,0)));
			}
				
			// roll ones digit 
		 	iTween.RotateAdd(counter_oneDigit, new Vector3(-fRotateDegrees, 0.0f, 0.0f), 0.5f);
			
			
			// if ones is 9 then roll tens
			if((m_nWheelNumber % 10) == 9 )
			{
				// A ones digit of 9 after the decrement means a borrow, as in 10 to 9, so the tens
				// cylinder also rolls back one step.
				iTween.RotateAdd(counter_twoDigit, new Vector3(-m_fRotateDegreePerCount, 0.0f, 0.0f), 0.5f);
			}
		}
	}
	
	// shows the reset hint message
	private void ShowWarningText()
	{
        // Called by name through Invoke from MinusCount; the hint text comes from the in-game text
        // list.
        print("Show warning message");
		
		Room2Action hintAction = new Room2Action();
        string msg = GameContext.GetInstance.UIText.GetText(UITextData.LIST.INGAME,(int) UITextData.INGAME.RESET_HINT);
		
        // shown for 3 seconds
        hintAction.ShowDialogAnn(msg, 3.0f);
	}	
	
	/// <summary>
	/// Counts one move and returns false in every case. With limits 5, 4 and 3, moves 1 to 5 roll
	/// the wheel from 5 to 0, and move 6 removes a piece and shows 4. Moves 7 to 10 roll from 4 to
	/// 0, and move 11 removes a piece and shows 3. Move 14 then removes the last piece and sets the
	/// wheel to 0.
	/// </summary>
	public bool MinusCount()
	{
		m_nCurrentMoveCount+=1;
		m_nTotalMoveCount+=1;

        // After the last piece is removed, only the two move counters still advance.
        if (m_nPuzzleCount <= 0)
            return false;

        // 항상 발동하는 체크
        m_nRemainMoveCount -= 1;
        if (m_nRemainMoveCount < 0)
            m_nRemainMoveCount = 0;
		
		switch(m_nPuzzleCount)
  		{
			case 1:
                // Unlike the first two, the last budget ends on the move equal to its limit, and
                // the wheel is set straight to zero instead of rolling on each move.
                if (m_nCurrentMoveCount == m_nMoveCountStep3)
				{
					// show the reset hint once
					if(!m_bResetHintShown)
					{
						Invoke("ShowWarningText",2.0f);
						m_bResetHintShown = true;
					}
					
					m_nPuzzleCount--;
					RemovePuzzle();
					m_nCurrentMoveCount = 0;
					UpdateCounterWheel(0);
				}
  				break;
			case 2:
				if(m_nCurrentMoveCount > m_nMoveCountStep2)
				{
					m_nPuzzleCount--;
					RemovePuzzle();
					m_nCurrentMoveCount = 0;
					// roll radial wheels 
					UpdateCounterWheel(m_nMoveCountStep3);
					// Clears the zero warning left from the second budget's countdown before the
					// last budget starts.
					ShowEffectWarning(false);
				}
				else
				{
					MinusCounterWheel();
				}
  				break;
  				
			case 3:
				if(m_nCurrentMoveCount > m_nMoveCountStep1)
				{
					m_nPuzzleCount--;
					RemovePuzzle();
					m_nCurrentMoveCount = 0;
					// roll radial wheels 
					UpdateCounterWheel(m_nMoveCountStep2);
				}
				else
				{
					MinusCounterWheel();
				}
				
  				break;
   		}
		
		return false;
	}
	
	public void OnClearLevel()
	{
	}
	
	private void RemovePuzzle()
	{
		// Each call removes one piece through the GoldenPuzzle on the object named gear01.
		GoldenPuzzle puzzle = GameObject.Find("gear01").GetComponent<GoldenPuzzle>();
		if(puzzle != null)
		{
			puzzle.OnRemovePuzzle();
		}
	}
	
	private void ShowEffectWarning(bool bIsShow)
	{
		m_bIsShowEffectWarning = bIsShow;
		
		if(m_bIsShowEffectWarning)
		{
			StopAllCoroutines();
			
			// At most one warning instance exists; a repeated show request keeps the existing
			// instance.
			if(m_fxEffectWarning == null)
			{
				m_fxEffectWarning = Instantiate(fxFactory.InGameUIEffects[2], m_fxPlaneWarning.position, Quaternion.identity) as GameObject;
				m_fxEffectWarning.transform.parent = m_fxPlaneWarning;	
			}
		}
		else
		{
            if (m_fxEffectWarning != null)
            {
                m_fxEffectWarning.transform.parent = null;
                DestroyImmediate(m_fxEffectWarning);
                m_fxEffectWarning = null;
            }
		}
		
	}
	
	// V1.4 : show or hide the item use UI
	private void ShowEffectInfinite(bool bIsShow)
	{
        // Works on the child named movefree; if it is absent the call does nothing.
        Transform ItemUIPanel = transform.Find("movefree");
        if (ItemUIPanel != null)
        {
            ItemUIPanel.gameObject.SetActive(bIsShow);
        }
	}

    // find before start
    void Awake()
    {
        // The warning plane is resolved by child name, and a value that is already set is kept.
        if (m_fxPlaneWarning == null)
        {
            m_fxPlaneWarning = transform.Find("nemo_plane");
        }
    }
}
