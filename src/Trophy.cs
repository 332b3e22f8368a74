/*
 * Drives one selectable trophy model in the trophy room. Each frame Update casts the mouse through
 * raycastCamera against the "UI3" layer. It scales the trophy up on hover and back down on exit,
 * and selects it on a click, which sends SelectTrophy upward and tweens the trophy larger to a
 * fixed local spot. A click on another UI3 collider shrinks this one and disables its collider.
 * While selected, a click in a later frame sends DeselectTrophy upward and tweens the trophy back.
 * isActive swaps the materials of the child mesh renderers.
 */
using UnityEngine;

public class Trophy : MonoBehaviour {
	
	bool isSelected = false;
	private Vector3	originalPos;
	private bool _isActive;
	
	public Material mat_active;
	public Material mat_deactive;

	private bool wasHit;
	private RaycastHit pHit;

	public Camera raycastCamera;

	private float selectTime;

	// Use this for initialization
	void Start () {
		originalPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		//////////////// TEMPORARY CODE! ////////////////
		Ray ray = raycastCamera.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		// wasHit holds whether the previous frame's ray was on this trophy, so hover and exit each
		// fire once per change.
		if (Physics.Raycast (ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("UI3"))) {
			if(!wasHit){
				if(hit.collider.gameObject==this.gameObject){
					RayOnMouseOver();
				}
			}
			
			if(Input.GetMouseButtonDown(0)){
				if(hit.collider.gameObject==this.gameObject){ print("hit : "+hit.collider.gameObject.name);
					RayOnMouseDown();
				}else{
					RayOnMouseExit();
					// TrophyDisplay.EnableCollider turns the collider back on.
					this.collider.enabled = false;
				}
			}
			
			if(wasHit && hit.collider.gameObject != this.gameObject){
				RayOnMouseExit();
			}
			wasHit = hit.collider.gameObject == this.gameObject;
		}else{ 
			if(wasHit){
				RayOnMouseExit();
			}
			wasHit = false;
		}
		// Stores the last hit, including an empty one when nothing was hit.
		pHit = hit;
		//////////////// TEMPORARY CODE! ////////////////

		// If selected, click anywhere to deselect!
		if(isSelected){
			// The selectTime check keeps the click that selected the trophy from also deselecting it
			// in the same frame.
			if((selectTime != Time.time)&&Input.GetMouseButtonDown(0)){
				this.gameObject.SendMessageUpwards("DeselectTrophy", SendMessageOptions.DontRequireReceiver);
				RayOnMouseDownCancel();
			}
		}
	}

	public void RayOnMouseDownCancel(){
		isSelected = false;
		// Scale 8 is the resting size that RayOnMouseExit also uses; originalPos comes from Start.
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(8f, 8f, 8f), "time", 0.5f, "islocal", true));
		iTween.MoveTo(this.gameObject, iTween.Hash("position", originalPos, "time", 0.5f, "islocal", true));
	}

	void RayOnMouseOver(){
		if (isSelected)
			return;
		
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(10f, 10f, 10f), "time", 0.2f, "islocal", true));
	}
	
	void RayOnMouseExit(){
		if (isSelected)
			return;
		
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(8f, 8f, 8f), "time", 0.2f, "islocal", true));
	}
	
	public void RayOnMouseDown(){
		if (isSelected) // Already selected
			return;
		
		this.gameObject.SendMessageUpwards("SelectTrophy", this.gameObject, SendMessageOptions.DontRequireReceiver);
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(17f, 17f, 17f), "time", 0.5f, "islocal", true));
		// Brings the selected trophy forward to a fixed local spot, scaled to 17.
		iTween.MoveTo(this.gameObject, iTween.Hash("position", new Vector3(0, -50f, -100f), "time", 0.5f, "islocal", true));

		isSelected = true;
		// Records the selection time so the deselect check in Update can skip the selecting frame.
		selectTime = Time.time;
	}

	public bool isActive
	{
		get
		{
			return _isActive;
		}
		set
		{
			MeshRenderer[] childrenRenderer = GetComponentsInChildren<MeshRenderer>();
			foreach(MeshRenderer renderer in childrenRenderer){
				// Renderers on objects named "Highlight" keep their material.
				if(renderer.gameObject.name == "Highlight")
					continue;
				
				if(value){
					renderer.material = mat_active;
				}else if(!value){
					renderer.material = mat_deactive;
				}
			}
			_isActive = value; 
		}
	}

	public void UpdateImageRenderHighLight( bool bIsRender )
	{
		// FindChild searches only direct children, so the highlight must be an immediate child.
		Transform transHighlight = transform.FindChild( "Highlight" );
		
		if ( transHighlight != null )
		{
			transHighlight.renderer.enabled = bIsRender;
		}
	}
}
