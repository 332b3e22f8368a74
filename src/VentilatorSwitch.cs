/*
 * Wall switch tied to ventilators by ventilatorType rather than a stored link. Pressing it
 * searches every pooled room and runs the first matching fan that currently has gas. Highlighting
 * it also highlights every ventilator of that type. The pressed animation plays at 1.7 speed, only
 * when no clip is already running.
 */
using UnityEngine;

public class VentilatorSwitch : RoomObject {
	public int ventilatorType;
	public Animation ani;

	public Color[] objectColors;

	public void OnSwitch()
	{	
		RoomManager roomManager = RoomManager.GetInstance;
		Ventilator cachedVentilator = null;
		foreach(Room r in roomManager._pool.Values)
		{
			cachedVentilator = r.GetComponentInChildren<Ventilator>();
			// Only a fan holding gas is run, so a press moves gas from that room to its partner.
			// If no ventilator of this type has gas, nothing happens.
			if(cachedVentilator != null && cachedVentilator.ventilatorType == ventilatorType && cachedVentilator.IsExistGas)
			{
				cachedVentilator.OperatorFan();
				break;
			}
		}
	}

	public void PlayVentilatorSwitchOn()
	{
		if (!ani.isPlaying)
		{
			ani.Rewind("ventilator_on");
			ani.CrossFade("ventilator_on");
		}
	}

	public void SetSubType (int type)
	{
		ventilatorType = type;
		SkinnedMeshRenderer ventilatorLOD0 = myTransform.Find ("ventilator_02_ani/ventilator_LOD0").GetComponent<SkinnedMeshRenderer> ();
		SkinnedMeshRenderer ventilatorLOD1 = myTransform.Find ("ventilator_02_ani/ventilator_LOD1").GetComponent<SkinnedMeshRenderer> ();
		ventilatorLOD0.material.SetColor ("_Color", objectColors[ventilatorType]);
		ventilatorLOD1.material.SetColor ("_Color", objectColors[ventilatorType]);
	}
		


	protected override void Awake () {
		base.Awake();
		objcectType = ObjectType.VentilatorSwitch;
		ani = GetComponentInChildren<Animation> ();
		ani ["ventilator_on"].speed = 1.7f;
	}

	public void OnShowHighlight(bool bIsShow)
	{
		HighlightPlane h = GetComponentInChildren<HighlightPlane> ();
		h.SetGlowHighlight (bIsShow);

		RoomManager roomManager = RoomManager.GetInstance;
		Ventilator cachedVentilator = null;
		foreach(Room r in roomManager._pool.Values)
		{
			cachedVentilator = r.GetComponentInChildren<Ventilator>();
			// There is no break here: every matching ventilator is highlighted, while OnSwitch
			// stops at the first match.
			if(cachedVentilator != null && cachedVentilator.ventilatorType == ventilatorType)
			{
				cachedVentilator.OnShowHighlight(bIsShow);
			}
		}
	}
	
	public Room GetRoom()
	{
		return myRoom;
	}
}
