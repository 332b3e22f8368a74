/*
 * Wraps one underworld stage door. OnInitialize clones a prefab under a parent, names and places
 * it, sets its room-number digits and hides its highlight. Update then shows the door's puzzle
 * pieces and chooses which of its lock, clear and light images render. Every part is looked up
 * under the clone's child named Parent, with names built from the theme number minus 4, so theme 5
 * maps to Theme01. Update and the highlight call use m_objDoor and need a successful OnInitialize
 * first; OnReset destroys the clone.
 */
using System;
using UnityEngine;


public class UnderWorldDoor {
    public UnderWorldDoor() { }

	private GameObject		m_objDoor						= null;
	private int				m_nTheme						= 0;
	private int				m_nLevel						= 0;
	private int				m_nPuzzleCount					= 0;

	#region ##### 프로퍼티 설정 
	public String Name {
		get {
			// Uses UnityEngine.Object's boolean test, so a destroyed door also reports NoName.
			if(m_objDoor) {
				return m_objDoor.name;
			}

			return "NoName";
		}
	}

	public Transform GetTransform {
		get {
			if(m_objDoor != null) {
				return m_objDoor.transform;
			}

			return null;
		}
	}

	public int Theme {
		get {
			return m_nTheme;
		}
	}

	public int Level {
		get {
			return m_nLevel;
		}
	}

	public int PuzzleCount {
		get {
			return m_nPuzzleCount;
		}
	}
	#endregion

	// 초기화 처리
	public void OnInitialize(GameObject objDoor, int nTheme, int nLevel, string strName, Transform transParent, Vector3 vLocalPos, Vector3 vLocalScale) {
		// A null prefab leaves every field unset, including theme and level.
		if(objDoor == null) {
			return;
		}

		m_nTheme = nTheme;
		m_nLevel = nLevel;

		m_objDoor = UnityEngine.Object.Instantiate(objDoor) as GameObject;
		if(m_objDoor != null) {
			m_objDoor.name = strName;
			m_objDoor.transform.parent = transParent;
			m_objDoor.transform.localPosition = vLocalPos;
			m_objDoor.transform.localScale = vLocalScale;

			UpdateRoomNumber();
			UpdateImageRenderHighLight(false);
		}
	}

	// 해제 처리
	public void OnReset() {
		// Detaches the clone before destroying it; m_objDoor is not cleared.
		if(m_objDoor != null) {
			m_objDoor.transform.parent = null;
			GameObject.Destroy(m_objDoor);
		}
	}

	// 갱신
	public void Update(int nPuzzleCount, bool bIsLock) {
		// The puzzle count is stored and drawn first. When locked, the lock shows and clear and
		// light are hidden. When unlocked, the light shows plus either the lock or the clear
		// image: a count of 0 shows the lock and a count of 2 shows clear.
		m_nPuzzleCount = nPuzzleCount;
		UpdatePuzzle();

		if(bIsLock == true) {
			UpdateImageRenderLocked(true);
			UpdateImageRenderClear(false);
			UpdateImageRenderLight(false);
			return;
		}

		UpdateImageRenderLight(true);
		if(m_nPuzzleCount <= 0) {
			UpdateImageRenderLocked(true);
			UpdateImageRenderClear(false);
		} else {
			UpdateImageRenderLocked(false);
			UpdateImageRenderClear(true);
		}
	}

	// 방 번호 갱신
	private void UpdateRoomNumber() {
		// Levels of 10 and up use the Number_ten and Number_one digit quads and hide Number_solo.
		// Below 10, only Number_solo is used.
		int nReTheme = m_nTheme - 4;
		string strName = "Theme"+nReTheme.ToString("00")+"_door_number";
		Transform transParent = m_objDoor.transform.Find("Parent");

		Transform transRoomNumber = transParent.Find(strName);
		if(transRoomNumber != null) {
			if(m_nLevel >= 10) {
				transRoomNumber.Find("Number_solo").gameObject.SetActive(false);
				transRoomNumber.Find("Number_one").renderer.enabled = true;
				transRoomNumber.Find("Number_ten").renderer.enabled = true;

				Material tenMaterial = transRoomNumber.Find("Number_ten").renderer.material;
				// The tens digit offset x is 0.2 for levels 10 to 19 and 0.4 for 20 and up.
				if(m_nLevel >= 20) {
					tenMaterial.SetTextureOffset("_MainTex", new Vector2(0.4f, 0));
				} else {
					tenMaterial.SetTextureOffset("_MainTex", new Vector2(0.2f, 0));
				}
				
				Material oneMaterial = transRoomNumber.Find("Number_one").renderer.material;
				// Ones digit examples: level 12 gives (2.4, 0) and level 17 gives (3.4, 0.25).
				// Levels 15 and 25 use (0, 0.25), and levels 10 and 20 use (0, 0).
				if((m_nLevel % 10) < 6) {
					if((m_nLevel == 15) || (m_nLevel == 25)) {
						oneMaterial.SetTextureOffset("_MainTex", new Vector2(0, 0.25f));
					} else {
						oneMaterial.SetTextureOffset("_MainTex", new Vector2(0.2f * m_nLevel, 0));
					}
				} else {
					if((m_nLevel == 10) || (m_nLevel == 20)) {
						oneMaterial.SetTextureOffset("_MainTex", new Vector2(0, 0));
					} else {
						oneMaterial.SetTextureOffset("_MainTex", new Vector2(0.2f * m_nLevel, 0.25f));
					}
				}

			} else {
				transRoomNumber.Find("Number_one").gameObject.SetActive(false);
				transRoomNumber.Find("Number_ten").gameObject.SetActive(false);
				transRoomNumber.Find("Number_solo").renderer.enabled = true;
			
				Material soloMaterial = transRoomNumber.Find("Number_solo").renderer.material;
				// Single digit examples: level 5 gives (0, 0.25), level 3 gives (0.6, 0) and level
				// 7 gives (1.4, 0.25).
				if(m_nLevel == 5) {
					soloMaterial.SetTextureOffset("_MainTex", new Vector2(0, 0.25f));
				} else if(m_nLevel < 5) {
					soloMaterial.SetTextureOffset("_MainTex", new Vector2(0.2f * m_nLevel, 0));
				} else {
					soloMaterial.SetTextureOffset("_MainTex", new Vector2(0.2f * m_nLevel, 0.25f));
				}
			}
		}
	}

	// 남은 퍼즐 개수 갱신
	private void UpdatePuzzle() {
		int nReTheme = m_nTheme - 4;
		string strName = "Theme"+nReTheme.ToString("00")+"_door_puzzle";
		Transform transParent = m_objDoor.transform.Find("Parent");
		Transform transObjPuzzle = transParent.Find(strName);
		if(transObjPuzzle != null) {
			transObjPuzzle.gameObject.SetActive(true);
			// Shows Puzzle1 to Puzzle3 up to m_nPuzzleCount, so a count of 2 shows the first two.
			// Every call also reassigns the Jalsavel/AlphaPuzzle shader to each piece.
			for(int nCount = 1 ; nCount <= 3 ; ++nCount ) {
				transObjPuzzle.Find("Puzzle" + nCount.ToString()).renderer.enabled = (nCount <= m_nPuzzleCount) ? true : false;
				Shader objUnlitTransparent = Shader.Find("Jalsavel/AlphaPuzzle");
				transObjPuzzle.Find("Puzzle" + nCount.ToString()).renderer.material.shader = objUnlitTransparent;
			}
		}
	}

	// 잠긴 이미지를 갱신
	private void UpdateImageRenderLocked(bool bIsRender) {
		Transform transParent = m_objDoor.transform.Find("Parent");
		int nReTheme = m_nTheme - 4;
		string strName = "Theme"+nReTheme.ToString("00")+"_door_lock";

		Transform transObjLocked = transParent.Find(strName);
		// Like the clear and light helpers, it does nothing when the named child is missing.
		if(transObjLocked != null) {
			transObjLocked.renderer.enabled = bIsRender;
		}
	}

	// 클리어 이미지를 갱신
	private void UpdateImageRenderClear(bool bIsRender) {
		Transform transParent = m_objDoor.transform.Find("Parent");
		int nReTheme = m_nTheme - 4;
		string strName = "Theme"+nReTheme.ToString("00")+"_door_clear";

		Transform transObjClear = transParent.Find(strName);
		if(transObjClear != null) {
			transObjClear.renderer.enabled = bIsRender;
		}
	}

	// 이미지 갱신
	private void UpdateImageRenderLight(bool bIsRender) {
		Transform transParent = m_objDoor.transform.Find("Parent");
		int nReTheme = m_nTheme - 4;
		string strName = "Theme"+nReTheme.ToString("00")+"_door_light";

		Transform transObjLight = transParent.Find(strName);
		if(transObjLight != null) {
			transObjLight.renderer.enabled = bIsRender;
		}
	}

	// 하이라이트 이미지 갱신
	public void UpdateImageRenderHighLight(bool bIsRender) {
		Transform transParent = m_objDoor.transform.Find("Parent");
		// Highlight is found by a fixed name, not by a theme-based one.
		Transform transObjHighLight = transParent.Find("Highlight");
		if(transObjHighLight != null) {
			transObjHighLight.renderer.enabled = bIsRender;
		}
	}
}
