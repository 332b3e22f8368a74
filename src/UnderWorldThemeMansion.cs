/*
 * Borrows an existing scene mansion image for an underworld theme. OnInitialize finds
 * Image_UnderLevelTheme plus the two-digit level, sets its material's _Fade to 1 and moves it to
 * vPos, remembering its old local position. OnReset sets _Fade back to 0, restores that position
 * and drops the reference, so it acts only after an OnInitialize that found the object.
 */
using UnityEngine;


public class UnderWorldThemeMansion {
    public UnderWorldThemeMansion() { }

	private GameObject		m_objThemeMansion				= null;
	private Renderer		m_ThemeRenderer					= null;
	private Vector3			m_vPrevPos						= Vector3.zero;

	public void OnInitialize(int nThemeLevel, Vector3 vPos) {
		string strName = "Image_UnderLevelTheme" + nThemeLevel.ToString("00");
		m_objThemeMansion = GameObject.Find(strName);
		if(m_objThemeMansion != null) {
			m_ThemeRenderer = m_objThemeMansion.GetComponent<Renderer>();
			if(m_ThemeRenderer != null && m_ThemeRenderer.material != null) {
				m_ThemeRenderer.material.SetFloat("_Fade", 1f);
			}

			m_vPrevPos = m_objThemeMansion.transform.localPosition;
			m_objThemeMansion.transform.localPosition = vPos;
		}
	}

	public Transform GetTransform() {
		if(m_objThemeMansion == null) {
			return null;
		}

		return m_objThemeMansion.transform;
	}

	public void OnReset() {
		if(m_objThemeMansion != null) {
			m_ThemeRenderer = m_objThemeMansion.GetComponent<Renderer>();
			if(m_ThemeRenderer != null && m_ThemeRenderer.material != null) {
				m_ThemeRenderer.material.SetFloat("_Fade", 0);
				m_ThemeRenderer = null;
			}

			m_objThemeMansion.transform.localPosition = m_vPrevPos;
			m_objThemeMansion = null;
		}
	}
}
