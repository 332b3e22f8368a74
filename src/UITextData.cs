/*
 * Loads localized UI strings from UIText.txt in the language folder into five dictionaries, one
 * per LIST section, keyed by the index as a string. The constructor reads the file for the current
 * language. ReadFileManual clears the dictionaries, reloads them for a given language and sets
 * ChangedManualiy. GetText looks up an entry by section and index and returns null if it is
 * missing. The GameObject overload also tells the label's SelectFont which entry it shows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

public class UITextData
{
    /// <summary>
    /// Only ReadFileManual sets this flag, and nothing here resets it.
    /// </summary>
    public bool ChangedManualiy = false;
    readonly string filename = "UIText.txt";
    private SortedDictionary<string, string> commonTextList = new SortedDictionary<string, string>();
    private SortedDictionary<string, string> mainmenuTextList = new SortedDictionary<string, string>();
    private SortedDictionary<string, string> ingameTextList = new SortedDictionary<string, string>();
    private SortedDictionary<string, string> popupTextList = new SortedDictionary<string, string>();
    private SortedDictionary<string, string> tipTextList = new SortedDictionary<string, string>();
    /// <summary>
    /// These headers split the file into pieces, with empty pieces dropped. Sections are read from
    /// pieces 0, 2, 4, 6 and 8, so the file must leave exactly one other non-empty piece between
    /// consecutive sections.
    /// </summary>
    private string[] splitMainStrings = new string[]{"*Common Text", "*MainMenu Text", "*InGame Text", "*Popup Text","*Game Tip", "textEnd;"};
    /// <summary>
    /// Inside a section, "@" and line breaks both separate, so pieces alternate between key and
    /// text: "3@Replay" gives key "3" with text "Replay". Because empty pieces are dropped, blank
    /// lines keep the pairs aligned, but text cannot contain "@" or a line break.
    /// </summary>
    private string[] splitSubStrings = new string[] { "@", "\n", "\r","\r\n" };

    public enum LIST
    {
        COMMON,
        MAINMENU,
        INGAME,
        POPUP,
        TIP
    }

    public enum INGAME
    {
        RESUME = 1,
        REPLAY = 2,
        LEVEL_SELECT = 3,
        THEME_SELECT = 4,
        RESET_HINT = 5
    }

    public UITextData()
    {
        ReadFile();
    }

    /// <summary>
    /// The text is looked up first. A non-null label must carry a SelectFont component, or the call
    /// on it throws.
    /// </summary>
    public string GetText(GameObject label, UITextData.LIST uiExistSpace, int index)
    {
        string result = null;
        result = GetText(uiExistSpace, index);
        if(label != null)
        {
            label.GetComponent<SelectFont>().SetTextNumber(uiExistSpace, index);
        }
        return result;
    }

    public string GetText(UITextData.LIST uiExistSpace, int index)
    {
        string result = null;

        switch (uiExistSpace)
        {
            case UITextData.LIST.COMMON :
                // Index 3 looks up the key "3"; a missing key leaves result null.
                commonTextList.TryGetValue(index.ToString(), out result);
                break;
            case UITextData.LIST.MAINMENU :
                mainmenuTextList.TryGetValue(index.ToString(), out result);
                break;
            case UITextData.LIST.INGAME :
                ingameTextList.TryGetValue(index.ToString(), out result);
                break;
            case UITextData.LIST.POPUP :
                popupTextList.TryGetValue(index.ToString(), out result);
                break;
            case UITextData.LIST.TIP :
                tipTextList.TryGetValue(index.ToString(), out result);
                break;
         }
        
        return result;
    }

    public string GetTipText()
    {
	    string tipText = string.Empty;
        // The int Range excludes its max, so with 4 tips it picks 1 to 4. Tip keys must run
        // 1..Count, or TryGetValue fails and sets tipText to null.
        int rand = UnityEngine.Random.Range(1, tipTextList.Count + 1);
        tipTextList.TryGetValue(rand.ToString(), out tipText);

        return tipText;
    }

    void ReadFile()
    {
        CFileManager cfm = CFileManager.GetInstance;
        string path = LocalizationScript.GetLocalizePath() + filename;

        // The 'as' cast yields null if LoadFile returns a stream of any other type.
        MemoryStream memoryStream = cfm.LoadFile(path) as MemoryStream;
        // With byte-order-mark detection on, a BOM in the file overrides the default encoding.
        StreamReader   streamReader = new StreamReader(memoryStream, System.Text.Encoding.Default, true);

        string totalText = streamReader.ReadToEnd();
        string[] text = null;

        // S: split from each task to total 
        string[] totalTextArr = totalText.Split(splitMainStrings, StringSplitOptions.RemoveEmptyEntries);

        text = totalTextArr[0].Split(splitSubStrings, StringSplitOptions.RemoveEmptyEntries);
        // Pieces are taken two at a time, so an odd count indexes past the end, and a duplicate
        // key makes Add throw.
        for (int i = 0; i < text.Length; i += 2)
        {
            commonTextList.Add(text[i], text[i + 1]);
        }

        text = totalTextArr[2].Split(splitSubStrings, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < text.Length; i += 2)
        {
            mainmenuTextList.Add(text[i], text[i + 1]);
        }

        text = totalTextArr[4].Split(splitSubStrings, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < text.Length; i += 2)
        {
            ingameTextList.Add(text[i], text[i + 1]);
        }

        text = totalTextArr[6].Split(splitSubStrings, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < text.Length; i += 2)
        {
            popupTextList.Add(text[i], text[i + 1]);
        }

        
        text = totalTextArr[8].Split(splitSubStrings, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < text.Length; i += 2)
        {
            tipTextList.Add(text[i], text[i + 1]);
        }

        // E: split from each task to total 
    }

    public void ReadFileManual(LanguageState state)
    {
        CFileManager cfm = CFileManager.GetInstance;
        string path = LocalizationScript.GetLocalizePathManual(state) + filename;

        MemoryStream memoryStream = cfm.LoadFile(path) as MemoryStream;
        StreamReader streamReader = new StreamReader(memoryStream, System.Text.Encoding.Default, true);

        string totalText = streamReader.ReadToEnd();
        string[] text = null;

        ChangedManualiy = true;
        // The old entries are cleared first so that Add does not throw on keys already loaded.
        commonTextList.Clear();
        mainmenuTextList.Clear();
        ingameTextList.Clear();
        popupTextList.Clear();
        tipTextList.Clear();

        // This logs GameContext's language, which may differ from the state being loaded.
        Debug.Log("LANGUAGE : " + GameContext.GetInstance.currentLanguage);
        // S: split from each task to total 
        string[] totalTextArr = totalText.Split(splitMainStrings, StringSplitOptions.RemoveEmptyEntries);

        text = totalTextArr[0].Split(splitSubStrings, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < text.Length; i += 2)
        {
            commonTextList.Add(text[i], text[i + 1]);
        }

        text = totalTextArr[2].Split(splitSubStrings, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < text.Length; i += 2)
        {
            mainmenuTextList.Add(text[i], text[i + 1]);
        }

        text = totalTextArr[4].Split(splitSubStrings, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < text.Length; i += 2)
        {
            ingameTextList.Add(text[i], text[i + 1]);
        }

        text = totalTextArr[6].Split(splitSubStrings, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < text.Length; i += 2)
        {
            Debug.Log("popupTextList: " + text[i+1]);
            popupTextList.Add(text[i], text[i + 1]);
        }

        
        text = totalTextArr[8].Split(splitSubStrings, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < text.Length; i += 2)
        {
            tipTextList.Add(text[i], text[i + 1]);
        }

        // E: split from each task to total 
    } 
}
