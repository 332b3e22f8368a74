/*
 * Drives the in-game pause gear button each frame. While UI buttons are enabled and the game has
 * started, the gear highlights when a mouse ray on the UI3 layer hits it, and Escape or the
 * controller Start button is forwarded to the panel manager as an "Escape" message. SetEnable
 * switches between this hover-aware mode and a mode that only forwards those keys, with the
 * highlight kept off.
 */
using UnityEngine;

public class InGamePauseButton : MonoBehaviour {

	private Camera m_UICamera;
	private GameObject m_objHighLight;

	private bool m_bIsEnable = false;

	private GameContext GC;
	private InGameUIPanelManager uiPanelManager;

	// Use this for initialization
	void Awake()
	{
		m_UICamera = GameObject.FindObjectOfType<UICamera>().camera;

		m_objHighLight = this.gameObject.transform.FindChild("gear03_highlight").gameObject;

		GC = GameContext.GetInstance;
		uiPanelManager = GameObject.FindObjectOfType<InGameUIPanelManager>();
	}

	
	// Update is called once per frame
	void Update () {

		if(!GC.UIButtonController.ButtonEnabled)
		{
			OnShowHighLight(false);
			return;
		}

		if(GC.isGameStart == false)
		{
			OnShowHighLight(false);
			return;
		}
		
		if(m_bIsEnable == true)
		{
			// A hit on any UI3 collider takes priority, so Escape and Start are not checked on
			// frames where the cursor is over a UI3 object.
			Ray ray = m_UICamera.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit hit;

			int layer_mask_UILayer = (1 << LayerMask.NameToLayer("UI3"));
			
			if (Physics.Raycast(ray, out hit, m_UICamera.far - m_UICamera.near, layer_mask_UILayer))
			{
				OnShowHighLight(hit.collider.gameObject == this.gameObject);




			}
			else if(Input.GetKeyDown(KeyCode.Escape) == true)
			{
				OnShowHighLight(true);
				uiPanelManager.SendMessage("Escape");
			}
			else if(XBoxController.GetInstance.IsKeyUp_Start() == true)
			{
				
				OnShowHighLight(true);
				uiPanelManager.SendMessage("Escape");
			}
			
			else
			{
				OnShowHighLight(false);
			}			
		}
		else
		{
			if(Input.GetKeyDown(KeyCode.Escape) == true)
			{
				uiPanelManager.SendMessage("Escape");
			}

			
			else if(XBoxController.GetInstance.IsKeyUp_Start() == true)
			{
				uiPanelManager.SendMessage("Escape");
			}
			

			OnShowHighLight(false);			
		}
		
	}

	public void SetEnable(bool bIsEnable)
	{
		
		m_bIsEnable = bIsEnable;
	}

	public bool GetEnable()
	{
		return m_bIsEnable;
	}

	public void OnShowHighLight(bool bIsShow)
	{
		if(m_objHighLight != null)
		{
			m_objHighLight.renderer.enabled = bIsShow;
		}

	}
	

}
