/*
 * Keeps a second orthographic camera sized to the background walls and aligned with the main
 * camera. While cameraWork is on, Update refits the size from the four wall transforms; it then
 * follows the main camera's x and y at fixedSize × 1.2 whenever any zoom is active, or centres at
 * the origin at fixedSize. DepthCameraSizeChangeByZoom steps the size toward a zoom target over
 * about ten frames and sets zoomSize so that the follow step leaves the size alone. It also
 * switches QualitySettings.maximumLODLevel.
 */
using UnityEngine;
using System.Collections;

public class DepthCamera : MonoBehaviour {

	// Variations

	// Transform
	private Transform myTrans;

	// Camera
	private Camera myCamera;

	// 기본
	private float normalZoomSize;
	private float fullZoomSize = 25;

	private float fixedSize = 40;

	// 벽 Transform
	private Transform BGWall_D;
	private Transform BGWall_L;
	private Transform BGWall_R;
	private Transform BGWall_U;

	private bool cameraWork = false;

	// While a zoom change runs, and after a full zoom, the size is the zoom's and the follow step
	// leaves it.
	private bool zoomSize = false;

	void Awake(){
		Initialization();
	}

	// Use this for initialization
	void Start () {
		// DepthCamera HalfZoom 시 랜더한계 필요
		if(GameContext.GetInstance.Zoom == ZoomState.NoZoom || QualitySettings.maximumLODLevel == 0)
		{
			// Forces LOD level 1 when starting unzoomed, or when the level is currently 0.
			QualitySettings.maximumLODLevel = 1;
		}
	}

	// Update is called once per frame
	void Update () {
		if(cameraWork){
			CameraSizeChanges();
		}
		FollowDepthCameraToMainCamera();
	}

	//
	// 초기화
	private void Initialization()
	{
		myTrans = transform;
		myCamera = camera;

		BGWall_D = GameObject.Find ("BackGround/BGWalls1/BGWall_D").transform;
		BGWall_R = GameObject.Find ("BackGround/BGWalls1/BGWall_R").transform;
		BGWall_L = GameObject.Find ("BackGround/BGWalls1/BGWall_L").transform;
		BGWall_U = GameObject.Find ("BackGround/BGWalls1/BGWall_U").transform;
	}

	//
	// Camera Size 조절
	private void CameraSizeChanges()
	{
		// The size is the larger of wall height / 2.5 and wall width / 4. For example, walls 50
		// apart vertically (20) and 100 apart horizontally (25) give 25.
		float y = Mathf.Abs (BGWall_D.position.y - BGWall_U.position.y)/2.5f;
		float x = Mathf.Abs (BGWall_L.position.x - BGWall_R.position.x)/4f;
		if(y > x){
			myCamera.orthographicSize = y;
		}else{
			myCamera.orthographicSize = x;
		}
		
		fixedSize = myCamera.orthographicSize;
	}

	//
	// Depth Camera <-> Ortho Camera
	private void FollowDepthCameraToMainCamera()
	{
		GameContext context = GameContext.GetInstance;
		
		if(context.Zoom != ZoomState.NoZoom)
		{
			Vector3 pos = Camera.main.transform.position;
			pos.z = myTrans.position.z;
			myTrans.position = pos;
			// With fixedSize 25, the zoomed size becomes 30.
			if(!zoomSize)
				myCamera.orthographicSize = fixedSize * 1.2f;
		}
		else
		{
			if(!zoomSize && myCamera.orthographicSize != fixedSize)
			{
				myCamera.orthographicSize = fixedSize;
			}
			myTrans.position = new Vector3(0, 0, myTrans.position.z);
		}
	}


	//
	// CameraSizeChanges
	public void DepthCameraSizeChangeByZoom(ZoomState state)
	{
		StartCoroutine(CameraSizeChange(state));
	}

	//
	// CameraEnable
	public void StartDepthCamera()
	{
		StartCoroutine(CameraEnable(true));
	}

	public void EndDepthCamera()
	{
		StartCoroutine(CameraEnable(false));
	}

	//
	// Coroutine

	// CameraEnable
	IEnumerator CameraEnable(bool onoff)
	{
		if(onoff)
		{
			cameraWork = true;
			yield return 0;
		}
		else
		{
			// Refits continue for one more second. The last fitted size then becomes the
			// NoZoom/HalfZoom target, which stays 0 until this line runs.
			yield return new WaitForSeconds(1);
			cameraWork = false;
			normalZoomSize = myCamera.orthographicSize;
		}
	}

	// CameraChange
	IEnumerator CameraSizeChange(ZoomState state)
	{
		zoomSize = true;
		switch(state)
		{
		case ZoomState.FullZoom:
			// Each step is a tenth of the gap, so from 40 the size falls by 1.5 per frame. The
			// loop stops once it reaches or passes 25, and the size then snaps to exactly 25.
			float fullStep = Mathf.Abs(myCamera.orthographicSize - fullZoomSize)/10f;
			while(myCamera.orthographicSize > fullZoomSize)
			{
				myCamera.orthographicSize -= fullStep;
				yield return new WaitForEndOfFrame();
			}

			QualitySettings.maximumLODLevel = 0;
			myCamera.orthographicSize = fullZoomSize;
			break;
		case ZoomState.NoZoom:
		case ZoomState.HalfZoom:
			float normalStep = Mathf.Abs(myCamera.orthographicSize - normalZoomSize)/10f;
			// If the size is already at or above normalZoomSize, the loop is skipped and the size
			// snaps straight to the target.
			while(myCamera.orthographicSize < normalZoomSize)
			{
				myCamera.orthographicSize += normalStep;
				yield return new WaitForEndOfFrame();
			}
			
			QualitySettings.maximumLODLevel = 1;
			myCamera.orthographicSize = normalZoomSize;
			break;
             
		}
		// Stays true after a full zoom, so FollowDepthCameraToMainCamera will not overwrite the
		// 25.
		zoomSize = state == ZoomState.FullZoom;
		yield return 0;
	}

}
