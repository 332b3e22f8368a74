/*
 * On each enable, fills the sibling UILabel with entry textID from list textType; a textID of 0
 * leaves the label unchanged.
 */
using UnityEngine;

public class UIText : MonoBehaviour
{
    public UITextData.LIST textType;
    public int textID;
    private UILabel label;

    void Awake()
    {
        label = GetComponent<UILabel>();
    }

    void OnEnable()
    {
        if (textID != 0)
        {
            label.text = GameContext.GetInstance.UIText.GetText(label.gameObject, textType, textID);
        }
    }
}
