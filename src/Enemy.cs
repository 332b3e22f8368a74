using UnityEngine;

/// <summary>
/// Base of the stage's enemies (the wooden doll): its animation, transform, controller, the effect
/// factory and the room it stands in.
/// </summary>
public class Enemy : MonoBehaviour
{
	protected Animation myAnimation;
	protected Transform myTransform;
	protected CharacterController controller;

	FXFactory _fxFactory;
	protected FXFactory fxFactory
	{
		get
		{
			if (_fxFactory == null)
			{
				GameObject oFX = GameObject.Find("FXFactory");
				if (oFX != null)
					_fxFactory = oFX.GetComponent<FXFactory>();
			}
			return _fxFactory;
		}
	}

	protected void Awake()
	{
		myTransform = transform;
	}

	protected void Start()
	{
	}

	protected void Update()
	{
	}

	/// <summary>
	/// The room behind the enemy, found as Character finds its room: a ray from 10 in front of it
	/// toward +z against the "room" layer. Null when it stands over no room.
	/// </summary>
	public Room GetBelongToRoom()
	{
		RaycastHit hit;
		Ray ray = new Ray(myTransform.position + new Vector3(0, 0, -10.0f), Vector3.forward);
		if (Physics.Raycast(ray, out hit, 10.0f, 1 << LayerMask.NameToLayer("room")))
			return hit.transform.GetComponentInChildren<Room>();
		return null;
	}
}
