/*
 * Each frame, places the panel at the x taken from m_showPosX for the current screen ratio step
 * and sets every UILabels[i] to common text entry labelTextIndex[i], so both arrays must line up.
 */
using UnityEngine;

public class Xbox_HelpPanel : MonoBehaviour
{
    public float[] m_showPosX;

    public UILabel[] UILabels;
    public int[] labelTextIndex;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        transform.localPosition = new Vector3(m_showPosX[GameContext.m_nCurrScreenRatioStep], this.transform.localPosition.y, this.transform.localPosition.z);
        GameContext context = GameContext.GetInstance;
        for (int i = 0; i < UILabels.Length; i++)
        {
            UILabels[i].text = context.UIText.GetText(UITextData.LIST.COMMON, labelTextIndex[i]);
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
}
