/*
 * Loads a table of stage names from the localized "Stagenames.pdt" file, keyed by theme × 100 +
 * stage, and looks names up by that key.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageName
{
	string fileName = "Stagenames.pdt";
	SortedDictionary<int, string> nameTable = new SortedDictionary<int, string>();

	public StageName()
	{
		ReadFile();
	}

	public string GetName( int themeLevel, int stageLevel )
	{
		// Example: theme 3, stage 7 gives key 307.
		int key = themeLevel*100 + stageLevel;
		
		return GetName(key);
	}
	
	public string GetName( int fileIndex )
	{
		string result = string.Empty;
		// For a missing key, TryGetValue sets result to null, so callers get null rather than an
		// empty string.
		nameTable.TryGetValue( fileIndex, out result );
		
		return result;
	}
	
	void ReadFile()
	{
		CSVLoader loader = new CSVLoader(LocalizationScript.GetLocalizePath() + fileName);
		
		UnityEngine.Debug.Log("lineNum : " + loader.LineMaxNum);

		int key = 0;
		string name = string.Empty;
		for( int i = 0; i < loader.LineMaxNum; i++ ) 
		{
			UnityEngine.Debug.Log("id1 " + key);
			key = loader.GetInt();
			UnityEngine.Debug.Log("id2 " + key);
			
			name = loader.GetString();
			UnityEngine.Debug.Log("name1 : " + name);
			name = name.Trim();
			UnityEngine.Debug.Log("name2 : " + name);
			// Add throws on a repeated key, which stops reading the rest of the file.
			nameTable.Add( key, name );
			
			loader.NextLine();
		}
		
		loader = null;
	}
	
	public void ReadFileManual(LanguageState state)
	{
		CSVLoader loader = new CSVLoader(LocalizationScript.GetLocalizePathManual(state) + fileName);
		
		// Clearing first lets a language switch replace every name. If reading fails partway, only
		// the names read so far remain.
		nameTable.Clear();
		int key = 0;
		string name = string.Empty;
		for( int i = 0; i < loader.LineMaxNum; i++ ) 
		{
			key = loader.GetInt();
			name = loader.GetString();
			name = name.Trim();
			nameTable.Add( key, name );
			
			loader.NextLine();
		}
		
		loader = null;
	}
}
