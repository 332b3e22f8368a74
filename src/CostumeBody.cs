using UnityEngine;

/// <summary>
/// The body of one costume prefab: the renderers ObjectFactory hands to Character (LOD 0 and 1 of
/// body and eyes, the face) and the breath effect. CombineToCharacter moves every part under the
/// heroine's rig, keeping its local offset, and removes the emptied costume root.
/// </summary>
public class CostumeBody : MonoBehaviour
{
	public Renderer[]	RenderBody	= new Renderer[2];
	public Renderer[]	RenderEye	= new Renderer[2];
	public Renderer		RendFace;
	public GameObject	BreathFX;

	public void CombineToCharacter(Transform transCharacter)
	{
		// Each reparent removes child 0, so the loop runs until no child is left.
		while (transform.childCount != 0) {
			Transform transPart = transform.GetChild(0);
			Vector3 vLocalPos = transPart.localPosition;
			transPart.parent = transCharacter;
			transPart.localPosition = vLocalPos;
		}
		Destroy(gameObject);
	}
}
