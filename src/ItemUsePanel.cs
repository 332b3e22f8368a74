/*
 * Shows the costume item button and its remaining-use count, but only for the HIGHSCHOOLGIRL and
 * MILITARYGIRL costumes; for any other costume every refresh returns early. Start takes the map
 * costume and slides the panel down into view. Each frame UpdatePanel reads the stage's
 * ItemUseEnableCount, clamps it at zero, switches the button between green and gray sprites and
 * shows the gamepad guide. A click either asks the stage to use the costume effect or shows a
 * no-more-items dialog.
 */
using UnityEngine;

public class ItemUsePanel : MonoBehaviour
{
	/// <summary>
	/// Once false, UpdatePanelData stops re-reading the count, so it stays false until ShowPanel or
	/// IsEnableUse sets it back to true.
	/// </summary>
	private bool			m_bIsEnableUse					= true;
	private HeroCostume		m_CurrentCostume				= HeroCostume.DEFAULT;
	private int				m_nRemainUseCount;

	private UIImageButton	m_btnCostumeItem;
	private UISprite		m_spriteButton;
	private UILabel			m_labelRemainCount;
	private UIButtonSound	m_btnSound;

	private Vector3			m_vPosShow						= Vector3.zero;
	private Vector3			m_vPosHide						= Vector3.zero;
	public float[] m_showPosX;

	private Room2Action     m_NoMoreItemEvent;

	private GameObject		m_objXBoxGuide;

	public bool IsEnableUse
	{
		get{ return m_bIsEnableUse; }
		// The setter only redraws the button; the count is read again on the next UpdatePanel only
		// if the new value is true.
		set{
			m_bIsEnableUse = value;
			this.UpdateItemImage();
		}
	}

	private void Awake()
	{
		this.m_btnCostumeItem	= GameObject.Find("Button_UseItem").GetComponent<UIImageButton>();
		this.m_spriteButton		= GameObject.Find("Sprite_UseItem").GetComponent<UISprite>();
		this.m_labelRemainCount	= GameObject.Find("Text_ItemRemainCount").GetComponent<UILabel>();
		m_btnSound = GameObject.Find("Button_UseItem").GetComponent<UIButtonSound>();

		m_objXBoxGuide			= GameObject.Find("XBoxGuide_RStick");
	}

	private void Start()
	{
		GameContext context = GameContext.GetInstance;
		if( context.stage != null )
		{
			this.m_CurrentCostume = context.stage.GetMapCostume();

			//	안보이는 위치 미리 구하기
			m_vPosShow	= new Vector3( m_showPosX[GameContext.m_nCurrScreenRatioStep], this.transform.localPosition.y, this.transform.localPosition.z);
			// The shown and hidden spots share one x from m_showPosX for the current screen ratio
			// step, and the hidden spot sits 100 units higher on y. The panel starts hidden, so
			// ShowPanel slides it down over two seconds.
			m_vPosHide	= new Vector3( m_showPosX[GameContext.m_nCurrScreenRatioStep], this.transform.localPosition.y+100.0f, this.transform.localPosition.z);

			this.transform.localPosition = m_vPosHide;
			this.ShowPanel();
		}
	}

	private void Update()
	{
		if( m_CurrentCostume != HeroCostume.HIGHSCHOOLGIRL && m_CurrentCostume != HeroCostume.MILITARYGIRL )
		{
			return;
		}

		this.UpdatePanel();
	}

	//	ITWEEN OFF/ON --------
	public void ShowPanel()
	{
		if( m_CurrentCostume != HeroCostume.HIGHSCHOOLGIRL && m_CurrentCostume != HeroCostume.MILITARYGIRL )
		{
			return;
		}

		// Turning use back on lets UpdatePanelData read the count again even after the panel was
		// disabled.
		this.m_bIsEnableUse = true;
		this.UpdatePanel();

		iTween.MoveTo( gameObject, iTween.Hash( "position", m_vPosShow, "time", 2.0f, "islocal", true ) );
	}

	public void HidePanel()
	{
		iTween.MoveTo( gameObject, iTween.Hash( "position", m_vPosHide, "time", 2.0f, "islocal", true ) );
	}

	public void UpdatePanel()
	{
		if (m_CurrentCostume != HeroCostume.HIGHSCHOOLGIRL && m_CurrentCostume != HeroCostume.MILITARYGIRL)
		{
			return;
		}

		this.UpdatePanelData();
		this.UpdateItemImage();
		this.UpdateRemainUseCount();
		this._UpdateXBoxGuide();
	}

	private void _UpdateXBoxGuide()
	{
		if (this.m_objXBoxGuide != null)
		{
			this.m_objXBoxGuide.SetActive(GameContext.GetInstance.IsGamePadConnected);
		}
	}

	private void UpdatePanelData()
	{
		if( this.m_bIsEnableUse == false )
		{
			return;
		}

		GameContext context = GameContext.GetInstance;
		if( context.stage != null )
		{
			this.m_CurrentCostume = context.stage.GetMapCostume();
			this.m_nRemainUseCount = context.stage.ItemUseEnableCount;

			// A count of zero or below, for example -1, shows as 0 and turns the button gray and
			// silent.
			if( this.m_nRemainUseCount <= 0 )
			{
				this.m_nRemainUseCount = 0;
				this.m_bIsEnableUse = false;
			}
			else
			{
				this.m_bIsEnableUse = true;
			}
		}
	}

	private void UpdateItemImage()
	{
		switch( this.m_CurrentCostume )
		{
		case HeroCostume.HIGHSCHOOLGIRL:
			if( m_bIsEnableUse == true )
			{
				this.ChangeButtonImage("item_inGreen_phone", "item_inYellow_phone", "item_inYellow_phone");
				m_btnSound.enabled = true;
			}
			else
			{
				this.ChangeButtonImage("item_inGray_phone", "item_inGray_phone", "item_inGray_phone");
				m_btnSound.enabled = false;
			}
			break;

		case HeroCostume.MILITARYGIRL:
			if( m_bIsEnableUse == true )
			{
				this.ChangeButtonImage("item_inGreen_bomb", "item_inYellow_bomb", "item_inYellow_bomb");
				m_btnSound.enabled = true;
			}
			else
			{
				this.ChangeButtonImage("item_inGray_bomb", "item_inGray_bomb", "item_inGray_bomb");
				m_btnSound.enabled = false;
			}
			break;
		}
	}

	private void UpdateRemainUseCount()
	{
		if( this.m_labelRemainCount == null )
		{
			return;
		}
		this.m_labelRemainCount.text = m_nRemainUseCount.ToString();
	}

	private void ChangeButtonImage( string strImageOnNormal, string strImageOnHover, string strImageOnPress )
	{
		if( this.m_btnCostumeItem == null )
		{
			return;
		}

		// Skips the update when all three sprites already match, so the per-frame refresh does not
		// reassign them each frame.
		if( m_btnCostumeItem.normalSprite == strImageOnNormal && m_btnCostumeItem.hoverSprite == strImageOnHover && m_btnCostumeItem.pressedSprite == strImageOnPress )
		{
			return;
		}

		m_btnCostumeItem.normalSprite	= strImageOnNormal;
		m_btnCostumeItem.hoverSprite	= strImageOnHover;
		m_btnCostumeItem.pressedSprite	= strImageOnPress;

		if( this.m_spriteButton != null )
		{
			m_spriteButton.spriteName = strImageOnNormal;
		}
	}

	//	CLICK EVENT ----------
	public void OnClickUseItem()
	{
		GameContext context = GameContext.GetInstance;

		if( this.m_bIsEnableUse == false )
		{
			//	아이템 사용 불가능

			//	유니티가 실행된 경우라면?
			if( Application.loadedLevelName == "MapTest" )
			{
				return;
			}

            // The dialog helper is created on the first refused click and reused after that; its
            // message is entry 16 of the INGAME text list.
            if (m_NoMoreItemEvent == null)
                m_NoMoreItemEvent = new Room2Action();
            string msg = context.UIText.GetText(UITextData.LIST.INGAME, 16);
            m_NoMoreItemEvent.ShowDialogAnn(msg);
		}
		else
		{
			{
				//	아이템을 사용할 수 있다!
				if( context.stage != null )
				{
					// Only the costume is passed on; this method does not change the remaining
					// count itself.
					context.stage.OnUseCostumeEffect( m_CurrentCostume );
				}
			}
		}
	}
}
