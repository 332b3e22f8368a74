/*
 * Fan linked to the first ventilator of the same ventilatorType in another pooled room, with both
 * sides storing the link. OperatorFan turns off the gas here and turns it on in the linked room,
 * playing the stand animation in reverse or forward and keeping IsExistGas in step. Switches use
 * that flag to find the fan that currently holds gas.
 */
using UnityEngine;

public class Ventilator : RoomObject {
	public int ventilatorType;
	public bool IsExistGas = false;

	public Color[] objectColors;

	PoisonGas gas;
	Ventilator linkVentilator;

	Animation aniVentilator;

	public void OperatorFan()
	{
		// Requires SetRoom to have found a partner first.
		RemovePoisonGas ();
		linkVentilator.SetPoisonGas ();
	}

	public override void SetRoom (Room room)
	{
		base.SetRoom (room);
		RoomManager roomManager = RoomManager.GetInstance;
		foreach (Room r in roomManager._pool.Values)
		{
			if(myRoom.id != r.id)
			{
				Ventilator v = r.GetComponentInChildren<Ventilator>();
				if(v != null)
				{
					if(v.ventilatorType == ventilatorType)
					{
						linkVentilator = v;
						linkVentilator.SetLinkVentiator(this);
						break;
					}
				}
			}
		}
	}
	
	public void SetLinkVentiator(Ventilator setVentiator)
	{
		linkVentilator = setVentiator;
	}

	public void SetPoisonGas()
	{
		gas.GasOn ();
		IsExistGas = true;

		aniVentilator ["stand"].time = 0.0f;
		aniVentilator ["stand"].speed = 1.0f;
		aniVentilator.CrossFade ("stand");
	}

	public void RemovePoisonGas()
	{
		gas.GasOff ();
		IsExistGas = false;

		GameContext context = GameContext.GetInstance;
		if (context.isGameStart) 
		{
			// Plays stand backwards from its last frame. This is skipped before the game starts,
			// so setting up the level does not animate.
			aniVentilator["stand"].time = aniVentilator["stand"].length; 
			aniVentilator ["stand"].speed = -1.0f;
			aniVentilator.CrossFade ("stand");
		}
	}

	public void SetSubType (int type)
	{
		ventilatorType = type;
		SkinnedMeshRenderer ventilatorLOD0 = myTransform.Find ("ventilator_ani/ventilator_LOD0").GetComponent<SkinnedMeshRenderer> ();
		SkinnedMeshRenderer ventilatorLOD1 = myTransform.Find ("ventilator_ani/ventilator_LOD1").GetComponent<SkinnedMeshRenderer> ();
		ventilatorLOD0.material.SetColor ("_Color", objectColors[ventilatorType]);
		ventilatorLOD1.material.SetColor ("_Color", objectColors[ventilatorType]);
	}

	protected override void Awake () {
		base.Awake();
		objcectType = ObjectType.Ventilator;
		// Each ventilator owns its own child gas cloud, so gas moves between rooms by switching
		// one cloud off and the other on.
		gas = GetComponentInChildren<PoisonGas> ();

		foreach (Animation ani in GetComponentsInChildren<Animation>()) {
			if(ani.name == "ventilator_ani")
			{
				aniVentilator = ani;
				return;
			}
		}
	}
	
	public void OnShowHighlight(bool bIsShow)
	{
		HighlightPlane h = GetComponentInChildren<HighlightPlane> ();
		h.SetGlowHighlight (bIsShow);
	}
	
	public Room GetRoom()
	{
		return myRoom;
	}

}
