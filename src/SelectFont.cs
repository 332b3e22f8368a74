/*
 * Applies the current language font to this object's UILabel and reloads its localized text when
 * the language is switched at runtime. OnEnable sets only the font. While the shared
 * ChangedManualiy flag is set, LateUpdate reapplies the font, plus the text from the list and line
 * stored by SetTextNumber. The flag is cleared 0.2 seconds later, so other SelectFont labels can
 * also react during that time. SetText writes text and trims it with an ellipsis to fit a width.
 */
using UnityEngine;
using System.Collections;

public class SelectFont : MonoBehaviour
{
	UILabel label;
    UITextData.LIST textType;
    int textNum;
	
	bool uiText = false;
            
    void OnEnable ()
    {
    	SetUIFonts ();
    }
    void LateUpdate()
    {
    	if(GameContext.GetInstance.UIText.ChangedManualiy)
    	{
    		SetUIFonts (false);
    	}
    }
    
    void SetUIFonts(bool init = true)
    {
    	GameContext gc = GameContext.GetInstance;
        label = gameObject.GetComponent("UILabel") as UILabel;
    	// The font comes from the LocalizeStringData on the object named FontFactory, which is
    	// looked up on every call.
    	LocalizeStringData fonts = GameObject.Find("FontFactory").GetComponent<LocalizeStringData>();
        label.font = fonts.UILabelFont.GetComponent<UIFont>();
        if(!init)
		{
        	// A text number of 0 counts as unset, so labels never given a number keep their
        	// current text.
        	if(textNum != 0)
        	{
        		label.text = gc.UIText.GetText(gameObject, textType, textNum);
        	}
        }
				
        if(GameContext.GetInstance.UIText.ChangedManualiy)
        {
			// Each label that reacts while the flag is set starts its own delayed clear.
			StartCoroutine(FontChangeComplete());
	    }
	}
	
	IEnumerator FontChangeComplete ()
	{
		yield return new WaitForSeconds (0.2f);	
		GameContext.GetInstance.UIText.ChangedManualiy = false;
	}
	
	public void SetTextNumber (UITextData.LIST listType, int lineNum)
	{
		textType = listType;
		textNum = lineNum;
	}
	
	
    // sets the text and shortens it with "..." to fit maxLabelWidth
    public void SetText(string setText, float maxLabelWidth = 0.0f)
    {
        // Relies on label having been cached by OnEnable. For a too-wide "Settings", the last two
        // characters are dropped to give "Settin...". Each pass then removes the character just
        // before the dots, giving "Setti..." and "Sett...", until the text fits or only "..." is
        // left.
        label.text = setText;

		// A width of 0 means no limit, so the text is not trimmed.
		if(maxLabelWidth == 0)
			return;
			
        if( label.relativeSize.x > maxLabelWidth)
        {
            // cut the text and add an ellipsis
			string s = setText.Remove(System.Math.Max(setText.Length - 2, 0));
			s += "...";
			label.text = s; 
			
			while(s.Length > 3 && label.relativeSize.x > maxLabelWidth)
			{
				s = s.Remove(s.Length - 4, 1);
				label.text = s;
			}
        }
    }
    
    
}
