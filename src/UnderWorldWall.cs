/*
 * Shows this wall only in under-world mode and, in that mode, hides four decorative scene objects
 * looked up by name.
 */
using UnityEngine;

public class UnderWorldWall : MonoBehaviour {

	// Use this for initialization
	void Awake () {

		gameObject.SetActive(GameContext.GetInstance.IsUnderWorld);

		if(GameContext.GetInstance.IsUnderWorld)
		{
			// GameObject.Find sees only active objects, so objects that are already hidden or
			// absent are skipped by the null checks.
			GameObject spring_L = GameObject.Find("tree_spring_L");
			if(spring_L != null)
			{
				spring_L.SetActive(false);
			}
			GameObject spring_R = GameObject.Find("tree_spring_R");
			if(spring_R != null)
			{
				spring_R.SetActive(false);
			}
			GameObject ivy = GameObject.Find("front_ivy");
			if(ivy != null)
			{
				ivy.SetActive(false);
			}
			GameObject fence = GameObject.Find("fence_group");
			if(fence != null)
			{
				fence.SetActive(false);
			}
		}

	}
	
}
