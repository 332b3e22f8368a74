/*
 * Holds the font prefabs that labels use for the current language; they are loaded from Resources
 * on Awake, and the object survives scene loads. SetFont maps each language to a font asset:
 * Korean, Japanese and Simplified Chinese each get their own font, and every other language,
 * listed or not, gets the English font for both the normal and the special label font.
 */
using UnityEngine;

public class LocalizeStringData : MonoBehaviour 
{
	public GameObject UILabelFont = null;
	public GameObject UILabelFont_Special = null;
		
	public void SetFont(LanguageState language)
	{
		switch(language)
		{
			case LanguageState.English: case LanguageState.Russian:
			case LanguageState.French:	case LanguageState.German:
				UILabelFont 		= Resources.Load("Languages/font_English") 		as GameObject;		
				UILabelFont_Special = Resources.Load("Languages/font_English") 		as GameObject;
				break;
			case LanguageState.Korean:
				// The chained assignment gives both fields the same loaded prefab.
				UILabelFont_Special = 
				UILabelFont =  Resources.Load("Languages/font_Korean") 	as GameObject;
				break;
			case LanguageState.Japanese:
				UILabelFont_Special = 
				UILabelFont =  Resources.Load("Languages/font_Japanese") 		as GameObject;
				break;
			case LanguageState.Chinese_Sim:
				UILabelFont_Special = 
				UILabelFont =  Resources.Load("Languages/font_Chinese") 		as GameObject;
				break;
			default: 
				UILabelFont = Resources.Load("Languages/font_English") 		as GameObject;
				UILabelFont_Special = Resources.Load("Languages/font_English") 		as GameObject;
				break;			
		}
	}
	
	void Awake()
	{
		Object.DontDestroyOnLoad(this);
		LoadLocalizeFont();
	}	
        
	void LoadLocalizeFont()
	{
		SetFont(GameContext.GetInstance.currentLanguage);
	}
}
