/*
 * Shows one item's icon with a count beside it, using a UISprite child named Sprite and a UILabel
 * child named DialogBox. Awake looks these children up, so SetUI only works after Awake has run.
 */
using UnityEngine;

public class CoinEvent : MonoBehaviour {
	
	UISprite eventItem;
	UILabel eventItemCount;

	void Awake () {
		eventItem = transform.Find("Sprite").GetComponent<UISprite>();
		eventItemCount = transform.Find("DialogBox").GetComponent<UILabel>();
	}

	public void SetUI(IAPItem item, int count) {

		// Hiding returns before the sprite and label are touched, so they keep whatever they last
		// showed until the next visible call.
		if (item == IAPItem.NoItem) {
			gameObject.SetActive(false);
			return ;
		} else {
			gameObject.SetActive(true);
		}

		string itemAtlasName = string.Empty;
		
		switch(item) {
		case IAPItem.Bless:
			itemAtlasName = "item_inRed_bless";
			break;
		case IAPItem.Bomb:
			itemAtlasName = "item_inRed_bomb";
			break;
		case IAPItem.Compass:
			itemAtlasName = "item_inRed_compass";
			break;
		case IAPItem.Magnetic:
			itemAtlasName = "item_inRed_magnetic";
			break;
		case IAPItem.Masterkey:
			itemAtlasName = "item_inRed_key";
			break;
		case IAPItem.Phone:
			itemAtlasName = "item_inRed_phone";
			break;
		case IAPItem.RemoteGear:
			itemAtlasName = "item_inRed_remote";
			break;
		case IAPItem.Remover:
			itemAtlasName = "item_inRed_remover";
			break;
		}
		// The sprite name comes from the switch above, and the count is written as plain decimal
		// text.
		eventItem.spriteName = itemAtlasName;
		eventItemCount.text = count.ToString();
	}
}
