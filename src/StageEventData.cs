/*
 * Reads four event scripts and one dialog script through the file manager and keeps each as
 * trimmed text. The event files come from a fixed event folder with no language path, while the
 * dialog file comes from the localized path. ReadFileManual swaps only the dialog for another
 * language's copy.
 */
using UnityEngine;
using System;

public class StageEventData
{
	private string scripts;
	
	private readonly string m_Forder = "event/";
	private readonly string m_EventFilename = "events";
	private readonly string m_DialogFilename = "dialog.txt";
	private readonly string m_Ext = ".txt";
	
	private string[] contents = new string[4];
	
	public StageEventData ()
	{
		ReadFile();
	}
	
	// 이벤트 데이터를 가져오는 메서드 
	public string GetEventData(int type)
	{
		// Type indexes the four event files in order, 0 for events1 through 3 for events4; any
		// other value throws IndexOutOfRangeException.
		return contents[type];
	}
	
	public string GetsSripts()
	{
		return scripts;
	}
	
	private bool ReadFile()
	{
		string dialogFile = LocalizationScript.GetLocalizePath()+m_DialogFilename;
		// These resolve to paths such as event/events1.txt.
		string eventFile1 = m_Forder + m_EventFilename + "1" +m_Ext;
		string eventFile2 = m_Forder + m_EventFilename + "2" +m_Ext;
		string eventFile3 = m_Forder + m_EventFilename + "3" +m_Ext;
		string eventFile4 = m_Forder + m_EventFilename + "4" +m_Ext;
		
		CFileManager cFileManager = CFileManager.GetInstance;
		
		// No null check is made on the event streams, unlike the other loaders, so a missing event
		// file fails inside the StreamReader constructor; a missing dialog file reads as empty.
		System.IO.Stream stream = cFileManager.LoadFile(eventFile1);
		System.IO.Stream stream2 = cFileManager.LoadFile(eventFile2);
		System.IO.Stream stream3 = cFileManager.LoadFile(eventFile3);
		System.IO.Stream stream4 = cFileManager.LoadFile(eventFile4);
		System.IO.Stream dialogStream =  cFileManager.LoadFile(dialogFile);
		
		// Encoding.Default is used unless the file starts with a byte order mark, which the true
		// argument lets override it.
		System.IO.StreamReader sr = new System.IO.StreamReader(stream, System.Text.Encoding.Default, true);
		System.IO.StreamReader sr2 = new System.IO.StreamReader(stream2, System.Text.Encoding.Default, true);
		System.IO.StreamReader sr3 = new System.IO.StreamReader(stream3, System.Text.Encoding.Default, true);
		System.IO.StreamReader sr4 = new System.IO.StreamReader(stream4, System.Text.Encoding.Default, true);
		System.IO.StreamReader dialogReader = new System.IO.StreamReader(dialogStream ?? System.IO.Stream.Null, System.Text.Encoding.Default, true);
		
		// Trim drops leading and trailing whitespace, including a final line break.
		contents[0] = sr.ReadToEnd().Trim();
		contents[1] = sr2.ReadToEnd().Trim();
		contents[2] = sr3.ReadToEnd().Trim();
		contents[3] = sr4.ReadToEnd().Trim();
		scripts = dialogReader.ReadToEnd().Trim();
		
		sr.Close();
		sr2.Close();
		sr3.Close();
		sr4.Close();
		dialogReader.Close();
		
		return true;
	}
	
	public bool ReadFileManual(LanguageState state)
	{

		string dialogFile = LocalizationScript.GetLocalizePathManual(state)+m_DialogFilename;
		// Cleared before loading, so a missing dialog file leaves the script empty and the method
		// returns false.
		scripts = string.Empty;

		CFileManager cFileManager = CFileManager.GetInstance;
		System.IO.Stream dialogStream =  cFileManager.LoadFile(dialogFile);
		if (dialogStream == null) return false;
		System.IO.StreamReader dialogReader = new System.IO.StreamReader(dialogStream, System.Text.Encoding.Default, true);
		scripts = dialogReader.ReadToEnd().Trim();
		dialogReader.Close();
		
		return true;
	}
}
