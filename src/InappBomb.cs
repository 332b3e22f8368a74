/*
 * A spawned bomb drops into the focused room and counts down three seconds. It then explodes that
 * room, spawns an effect, removes itself and re-enables item use. Every live bomb is kept in a
 * static list, so HideOnOff can toggle the first two children of all of them at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class InappBomb : MonoBehaviour
{
		Explosion explsion = new Explosion ();
		Room explodeRoom;
		float explosionTime = 3;
		private FXFactory _fxFactory;
		/// <summary>
		/// Looked up by name on first use and cached; it stays null if no FXFactory object exists.
		/// </summary>
		private FXFactory fxFactory {
			get {
				if (_fxFactory == null) {
					GameObject go = GameObject.Find ("FXFactory");
					if (go != null) {
						_fxFactory = go.GetComponent<FXFactory> ();

					}
				}
				return _fxFactory;
			}
		}
		static List<InappBomb> bombList = new List<InappBomb>();
		public static void HideOnOff(bool value)
		{
			foreach(InappBomb ib in bombList)
			{
				ib.Hide(value);
			}
		}
		public void Hide(bool value)
		{
			transform.GetChild (0).gameObject.SetActive (value);
			transform.GetChild (1).gameObject.SetActive (value);
		}
		void Awake ()
		{
			bombList.Add(this);
		}
		void Start ()
		{
				RoomManager roomManager = RoomManager.GetInstance;
				explodeRoom = roomManager.GetFocusRoom ();

				// The bomb is parented to the room, lowered 8 units in local space, and grown from
				// double size with a bounce over one second.
				transform.parent = explodeRoom.transform;
				transform.localPosition = new Vector3 (transform.localPosition.x,
						transform.localPosition.y - 8,
						transform.localPosition.z);
				iTween.ScaleFrom (gameObject, iTween.Hash ("scale", new Vector3 (2, 2, 2), "time", 1, "easetype", iTween.EaseType.easeOutBounce));
		}

		void Update ()
		{
				explosionTime -= Time.deltaTime;
				if (explosionTime <= 0) {
						explsion.Explode (explodeRoom);

						Vector3 fxPos = transform.position;

						fxPos.y += 4;

						Instantiate (fxFactory.RoomEffects [5], fxPos, Quaternion.identity);
						// Destroy takes effect at the end of the frame, so the lines after it
						// still run this update.
						Destroy (gameObject);

						GameContext.GetInstance.usedIapItem = IAPItem.NoItem;
		
						ItemUsePanel itemPanel = GameObject.Find ("ItemUsePanel").GetComponent <ItemUsePanel> ();
						if (itemPanel != null) {
								itemPanel.IsEnableUse = true;
						}
				}
		}
		// 파괴 할때는 리스트에서 제거
		void OnDestroy()
		{
			bombList.Remove(this);
		}
}
