using UnityEngine;

/// <summary>
/// The frame around the map (object tagged "BackGround"). Its scale at Awake frames one room;
/// SetFrameSize grows it to width x height rooms over the time the rooms take to slide in.
/// </summary>
public class MapTestFrame : MonoBehaviour
{
	protected Vector3 m_vRoomScale;

	protected void Awake()
	{
		m_vRoomScale = transform.localScale;
	}

	public void SetFrameSize(int nWidth, int nHeight, float fTime)
	{
		Vector3 vScale = new Vector3(m_vRoomScale.x * nWidth, m_vRoomScale.y * nHeight, m_vRoomScale.z);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", vScale, "time", fTime, "easetype", iTween.EaseType.easeOutExpo));
	}
}
