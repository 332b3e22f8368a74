/*
 * Drives the costume information panel: OnInitialize finds the panel object in the scene, caches
 * its image button, sprite and two labels, parks the panel off to the right, and fills it for the
 * given costume. OnShow slides the panel into its show position and OnHide slides it back, both
 * through the UIAnimation component found during initialization, so OnInitialize must run first or
 * both calls do nothing. The stored costume is shared by all three refresh methods; the DEFAULT
 * costume fills nothing and keeps the panel from showing.
 */
using UnityEngine;

public class CostumeInfoPanel : MonoBehaviour
{
    private GameObject 	m_objPanel		= null;
    private UIAnimation m_uiAnimation 	= null;
    
    [System.NonSerialized]
    private Vector3[] m_vShowPos		= new Vector3[] { new Vector3( 230.0f, 18.0f, 0.0f ),
														  new Vector3( 202.0f, 18.0f, 0.0f ),
														  new Vector3( 187.0f, 18.0f, 0.0f ) };
    
    private UIImageButton m_uiImageAnn		      = null;
    private UISprite      m_spriteAnnCostume      = null;
    private UILabel      	  m_labelCostumeName      = null;   
    private UILabel      	  m_labelCostumeDesc      = null;   
     
	private HeroCostume	m_eCurrCostume	= HeroCostume.DEFAULT;
 
    public CostumeInfoPanel()
    {
    }

	public void OnInitialize( HeroCostume costume )
 	{ 
		m_objPanel = GameObject.Find ("CostumeInfoPanel");
		
		if( m_objPanel != null )
		{
			m_uiAnimation = m_objPanel.GetComponent<UIAnimation>();
        	// Start hidden, 100 units right of the show position, which matches the originalPos
        	// that OnShow records for OnHide.
        	m_objPanel.transform.localPosition = new Vector3( m_vShowPos[GameContext.m_nCurrScreenRatioStep].x + 100.0f,	
															  m_vShowPos[GameContext.m_nCurrScreenRatioStep].y,
															  0.0f );
 			
			Transform transAnnCostume = m_objPanel.transform.Find("Image_CostumeAnn");
			
			if ( transAnnCostume != null )
			{
				m_uiImageAnn   		 = transAnnCostume.gameObject.GetComponent<UIImageButton>();
				m_spriteAnnCostume = transAnnCostume.FindChild("Sprite_CostumeAnn").GetComponent<UISprite>();
			}
			
			m_labelCostumeName  = m_objPanel.transform.Find("Text_CostumeNamePos").GetComponentInChildren<UILabel>();
			m_labelCostumeDesc  = m_objPanel.transform.Find("Text_CostumeDescPos").GetComponentInChildren<UILabel>();
		 }	

		// The costume is stored even when the panel was not found, and each refresh method then
		// returns early on its null references.
		m_eCurrCostume 	= costume;
		
		UpdateCostume();
		UpdateCostumeName();
		UpdateCostumeDesc();
 	}
 
    public  void OnShow()
	{
		if( m_eCurrCostume == HeroCostume.DEFAULT )
			return;
		
         if ( m_uiAnimation != null )
        {
            // Slides in over 0.5 seconds. originalPos is then set to the off-screen spot, so a
            // later OnHide's BackToOrinalPostion returns the panel to where OnInitialize placed
            // it.
            m_uiAnimation.MoveUI(new Vector3(m_vShowPos[GameContext.m_nCurrScreenRatioStep].x, m_vShowPos[GameContext.m_nCurrScreenRatioStep].y, 0.0f), 0.5f, iTween.EaseType.easeInOutExpo, 0.0f, string.Empty );       
			m_uiAnimation.originalPos = new Vector3( m_vShowPos[GameContext.m_nCurrScreenRatioStep].x + 100.0f,	
													 m_vShowPos[GameContext.m_nCurrScreenRatioStep].y,
													 0.0f );
        }
	}
 
    # region Custom Methohds 
    public  void OnHide()
    {
        if (m_uiAnimation != null)
            m_uiAnimation.BackToOrinalPostion(0.5f, iTween.EaseType.easeInOutExpo);
    }
    
	// Update the costume.
	private void UpdateCostume()
	{
		// All three button states and the sprite get the same image, so hovering or pressing shows
		// no change. DEFAULT, or any other unlisted costume, leaves the previous images in place.
		if ( m_uiImageAnn == null || m_spriteAnnCostume == null )
			return;
		
        switch (m_eCurrCostume)
        {
            case HeroCostume.HIGHSCHOOLGIRL:
			{
                m_uiImageAnn.normalSprite 		  = "UI_ModeDescription_Schoolgirl";
				m_uiImageAnn.hoverSprite  		  = "UI_ModeDescription_Schoolgirl";
				m_uiImageAnn.pressedSprite 		  = "UI_ModeDescription_Schoolgirl";
				m_spriteAnnCostume.spriteName 	  = "UI_ModeDescription_Schoolgirl" ;
            }
            break;
            case HeroCostume.MILITARYGIRL:
			{
				m_uiImageAnn.normalSprite 		  = "UI_ModeDescription_Military";
				m_uiImageAnn.hoverSprite  		  = "UI_ModeDescription_Military";
				m_uiImageAnn.pressedSprite 		  = "UI_ModeDescription_Military";
                m_spriteAnnCostume.spriteName 	  = "UI_ModeDescription_Military" ;
            }
            break;
            case HeroCostume.SCIENTIST:
			{
				m_uiImageAnn.normalSprite 		  = "UI_ModeDescription_Scientist";
				m_uiImageAnn.hoverSprite  		  = "UI_ModeDescription_Scientist";
				m_uiImageAnn.pressedSprite 		  = "UI_ModeDescription_Scientist";
                m_spriteAnnCostume.spriteName 	  = "UI_ModeDescription_Scientist" ;
            }
            break;
            case HeroCostume.ENGINEER:
			{
				m_uiImageAnn.normalSprite 		  = "UI_ModeDescription_Engineer";
				m_uiImageAnn.hoverSprite  		  = "UI_ModeDescription_Engineer";
				m_uiImageAnn.pressedSprite 		  = "UI_ModeDescription_Engineer";
                m_spriteAnnCostume.spriteName 	  = "UI_ModeDescription_Engineer" ;
            }
            break;
		}
	}
	
	private void UpdateCostumeName()
	{
		if ( m_labelCostumeName == null )
			return;

		GameContext GC	       = GameContext.GetInstance;
		int nCostumeTextIndex  = 0;
		
		// Names are MAINMENU text entries 901, 911, 921 and 931, and UpdateCostumeDesc uses the
		// next index of each. DEFAULT returns before the label is touched, so the label keeps its
		// old text.
		switch( m_eCurrCostume )
		{
			case HeroCostume.HIGHSCHOOLGIRL:
				nCostumeTextIndex 	= 901;
				break;
			case HeroCostume.MILITARYGIRL:
				nCostumeTextIndex 	= 911;
				break;
			case HeroCostume.SCIENTIST:
				nCostumeTextIndex 	= 921;
				break;
			case HeroCostume.ENGINEER:
				nCostumeTextIndex 	= 931;
				break;
			default:
				return;
		}

		m_labelCostumeName.text	 = GC.UIText.GetText( UITextData.LIST.MAINMENU, nCostumeTextIndex );
		m_labelCostumeName.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}
	
	private void UpdateCostumeDesc()
	{
		if ( m_labelCostumeDesc == null )
			return;

		GameContext GC	       = GameContext.GetInstance;
		int nCostumeTextIndex  = 0;

		switch( m_eCurrCostume )
		{
			case HeroCostume.HIGHSCHOOLGIRL:
				nCostumeTextIndex 	= 902;
				break;
			case HeroCostume.MILITARYGIRL:
				nCostumeTextIndex 	= 912;
				break;
			case HeroCostume.SCIENTIST:
				nCostumeTextIndex 	= 922;
				break;
			case HeroCostume.ENGINEER:
				nCostumeTextIndex 	= 932;
				break;
			default:
				return;
		}

		m_labelCostumeDesc.text	 = GC.UIText.GetText( UITextData.LIST.MAINMENU, nCostumeTextIndex );
		m_labelCostumeDesc.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}

	#endregion
}
