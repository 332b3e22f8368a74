/*
 * Lets a gold wall be removed by tapping it. Once armed through SetActiveTouching, it tints its
 * third child red while the pointer is held on it. On release over it, it asks the root Room to
 * destroy it and disarms every wall in that room. Other wall types ignore arming.
 */
using UnityEngine;

public class WallState : MonoBehaviour
{
	public RoomWallType wallType;
	
	public bool activeTouching = false;
	
	private bool touching = false;
	
	private int myLayer;
	
	private Transform myTransform;

	public void SetActiveTouching(bool value)
	{
		if(wallType == RoomWallType.Gold)
		{
			this.activeTouching = value;
		}
	}
	
	void Awake()
	{
		myLayer = gameObject.layer;
		myTransform = transform;
	}
	
	void Update()
	{		
		if(GameContext.GetInstance.stage == null)
		{
			return;
		}

		if (!activeTouching)
		{
			return;
		}
		
		Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);			
		RaycastHit hit = new RaycastHit();
		
		if (Input.GetMouseButtonUp(0))
		{
			// The ray is masked to this object's own layer and 200 units long, and the hit must be
			// this wall itself.
			if (Physics.Raycast(r, out hit, 200f, 1<<myLayer)
			    && hit.collider.gameObject == gameObject)
			{
				Room room = transform.root.GetComponent<Room>();
				room.DestroyWall(gameObject);
				GameContext.GetInstance.stage.mainCharacter.iapRemover = false;
				
				WallState[] wallStates = room.GetComponentsInChildren<WallState>();
				foreach (WallState wallState in wallStates)
				{
					wallState.SetActiveTouching(false);
				}
			}
			else
			{
				myTransform.GetChild(2).renderer.material.SetColor("_Color", Color.white);
				touching = false;
			}
		}
		else if (Input.GetMouseButton(0))
		{			
			if (Physics.Raycast(r, out hit, 200f, 1<<myLayer))
			{
				if (hit.collider.gameObject == gameObject)
				{
					// The touching flag keeps the red tint from being set again on every held
					// frame.
					if (!touching)
					{
						transform.GetChild(2).renderer.material.SetColor("_Color", Color.red);
						touching = true;
					}
				}
				else
				{
					transform.GetChild(2).renderer.material.SetColor("_Color", Color.white);
					touching = false;
				}
			}
			else
			{
				myTransform.GetChild(2).renderer.material.SetColor("_Color", Color.white);
				touching = false;
			}			
		}		
	}	
}
