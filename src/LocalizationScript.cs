/*
 * Builds the resource folder path "Localization/<code>/" for a language. GetLocalizePath reads the
 * current language from GameContext and knows seven languages. GetLocalizePathManual takes the
 * language as an argument and also maps Spanish, Portuguese, Czech and Polish. Any unmatched value
 * falls back to "Eng/", so Korean gives "Localization/Kor/" and anything unknown gives
 * "Localization/Eng/".
 */
using UnityEngine;

public class LocalizationScript{
    private const string folder = "Localization/";

    public static string GetLocalizePath()
    {
        string localization = "Eng/";
        GameContext context = GameContext.GetInstance;
        // Spanish, Portuguese, Czech and Polish reach the default here, so the current-language
        // path gives English for them, while the manual method maps them to their own folders.
        switch (context.currentLanguage)
        {
            case LanguageState.Korean: localization = "Kor/";
                break;
            case LanguageState.English: localization = "Eng/";
                break;
            case LanguageState.Japanese: localization = "Jpn/";
                break;
            case LanguageState.Chinese_Sim: localization = "Chs/";
                break;
            case LanguageState.Russian: localization = "Rus/";
                break;
            case LanguageState.French: localization = "Frn/";
                break;
            case LanguageState.German: localization = "Ger/";
                break;
            default: localization = "Eng/";
                break;
        }
        // The result ends with a slash, so a file name can be appended directly, as UITextData
        // does with "UIText.txt".
        return LocalizationScript.folder + localization;
    }

    /// <summary>
    /// UITextData.ReadFileManual calls this to load text for a chosen language instead of the
    /// current one.
    /// </summary>
    public static string GetLocalizePathManual(LanguageState state)
    {
        string localization = "Eng/";
        switch (state)
        {
            case LanguageState.Korean: localization = "Kor/";
                break;
            case LanguageState.English: localization = "Eng/";
                break;
            case LanguageState.Japanese: localization = "Jpn/";
                break;
            case LanguageState.Chinese_Sim: localization = "Chs/";
                break;
            case LanguageState.Russian: localization = "Rus/";
                break;
            case LanguageState.French: localization = "Frn/";
                break;
            case LanguageState.German: localization = "Ger/";
                break;
            case LanguageState.Spanish: localization = "Spa/";
                break;
            case LanguageState.Portuguese: localization = "Por/";
                break;
            case LanguageState.Czech: localization = "Cze/";
                break;
            case LanguageState.Polish: localization = "Pol/";
                break;
            default: localization = "Eng/";
                break;
        }
        return LocalizationScript.folder + localization;
    }
}
