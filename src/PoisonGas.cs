/*
 * Gas cloud with two particle systems and a trigger collider, which GasOn and GasOff switch
 * together. While the game is running, it tells the main character when the player enters or
 * leaves the area.
 */
using UnityEngine;

public class PoisonGas : RoomObject {
	private ParticleSystem gasEffect1;
	private ParticleSystem gasEffect2;

	public void GasOn()
	{
		gasEffect1.loop = true;
		gasEffect1.Play ();
		gasEffect2.loop = true;
		gasEffect2.Play ();
		myTransform.collider.enabled = true;
	}
	
	public void GasOff()
	{
		// Only looping is turned off, so the current particles play out instead of vanishing at
		// once.
		gasEffect1.loop = false;
		gasEffect2.loop = false;
		myTransform.collider.enabled = false;
	}

	void OnTriggerEnter(Collider other)
	{
		GameContext context = GameContext.GetInstance;
		if (!context.isGameStart)
			return;
	
		if(other.tag == "Player")
		{
			context.stage.mainCharacter.EnterPosiongasArea();
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		GameContext context = GameContext.GetInstance;
		if (!context.isGameStart)
			return;

		if(other.tag == "Player")
		{
			context.stage.mainCharacter.EscapePosiongasArea();
		}
	}

	protected override void Awake () {
		base.Awake();
		objcectType = ObjectType.Gas;
		gasEffect1 = particleSystem;
		gasEffect2 = myTransform.GetChild(0).particleSystem;
	}
	
	// Use this for initialization
	void Start () {
		// Setting local x to the negative of the parent's local x puts the gas at x zero in the
		// grandparent's space, provided the parent is not scaled or rotated.
		myTransform.localPosition = new Vector3(-transform.parent.localPosition.x, transform.localPosition.y, transform.localPosition.z);
	}
}
