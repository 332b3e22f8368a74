/*
 * Owns the character shown among the doors. It is a plain class, not a component. OnInitialize
 * spawns the character through ObjectFactory in the costume for ThemeLevel 5 to 8. OnReset
 * destroys the character and respawns it with the stored position and scale. OnMove runs its
 * coroutine on the character's own component, because this class cannot start one.
 */
using UnityEngine;
using System;
using System.Collections;

public class UnderWorldAnn
{
	private Character m_Ann;

	private FXFactory m_fxFactory;

	/// <summary>
	/// Found once and cached. While no FXFactory object exists, the lookup is retried on every
	/// access.
	/// </summary>
	private FXFactory fxFactory {get{ if (m_fxFactory == null) {GameObject objFXFactory = GameObject.Find("FXFactory"); if (objFXFactory != null) {m_fxFactory = objFXFactory.GetComponent<FXFactory>();}} return m_fxFactory;}}

	private Vector3 m_vInitPos = Vector3.zero;
	private Vector3 m_vInitScale = Vector3.one;
	
	public UnderWorldAnn ()
	{

	}

	public void OnInitialize( Vector3 vInitPos, Vector3 vInitScale)
	{
		m_vInitPos = vInitPos;
		m_vInitScale = vInitScale;
		
		// An existing character is kept. A ThemeLevel outside 5 to 8 leaves m_Ann null, and OnMove
		// needs a character to host its coroutine.
		if (m_Ann == null) {
			ObjectFactory objFactory = GameObject.Find ("ObjectFactory").GetComponent<ObjectFactory> ();
			
			// thmeLevel
			switch (GameContext.GetInstance.ThemeLevel) {
			case 5: m_Ann = objFactory.CreateHero (vInitPos, HeroCostume.HIGHSCHOOLGIRL, false).GetComponent<Character> (); break;
			case 6: m_Ann = objFactory.CreateHero (vInitPos, HeroCostume.MILITARYGIRL, false).GetComponent<Character> (); break;
			case 7: m_Ann = objFactory.CreateHero (vInitPos, HeroCostume.ENGINEER, false).GetComponent<Character> (); break;
			case 8: m_Ann = objFactory.CreateHero (vInitPos, HeroCostume.SCIENTIST, false).GetComponent<Character> (); break;
			}
			if (m_Ann != null) {
				m_Ann.transform.localScale = vInitScale;
				// The freshly spawned hero is scaled, then its action is stopped so it starts
				// idle.
				m_Ann.StopAction ();
			}
		}
	}

	public void OnReset()
	{
		if (m_Ann != null) {
			UnityEngine.Object.Destroy(m_Ann.gameObject);
			m_Ann = null;
		}
				
		OnInitialize (m_vInitPos, m_vInitScale);
	}

	public void OnMove(Transform transTargetDoor)
	{
		m_Ann.StartCoroutine(AnnMoveProcess(transTargetDoor));
	}

	IEnumerator AnnMoveProcess(Transform transTargetDoor)
	{
		// effect
		GameObject objEffect = UnityEngine.Object.Instantiate(fxFactory.InGameUIEffects[14], m_Ann.transform.position, Quaternion.identity) as GameObject;
		if (objEffect != null) {
			objEffect.transform.localPosition = new Vector3(m_Ann.transform.position.x, m_Ann.transform.position.y, -10f);
			objEffect.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		}
		// wait
		yield return new WaitForSeconds( 0.1f );

		// move to the door
		m_Ann.transform.parent = transTargetDoor;
		m_Ann.transform.localPosition = new Vector3(0, -0.8f, -10f );

		// wait
		yield return new WaitForSeconds(0.1f);

		// effect at the door
		objEffect = UnityEngine.Object.Instantiate(fxFactory.InGameUIEffects[15], m_Ann.transform.position, Quaternion.identity) as GameObject;
		if (objEffect != null) {
			objEffect.transform.localPosition = new Vector3(m_Ann.transform.position.x, m_Ann.transform.position.y, -10f);
			objEffect.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		}
	}
}
