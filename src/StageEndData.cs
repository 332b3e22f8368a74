/*
 * Loads the localized inter.txt text, cuts it into sections at '*', and keeps the lines of the
 * sections headed Puzzle=1, Puzzle=2 and Puzzle=3 so GetPuzzleString can hand back one line of a
 * given puzzle's section. The raw file text sits in a static field shared by every instance, so
 * the constructor reads the file only while that field is empty. ContentOptimizeManual always
 * rereads the file from a chosen language's path and reparses it.
 */
using UnityEngine;
using System;

public class StageEndData
{
	private string[] interString;
	private string[] puzzle1;
	private string[] puzzle2;
	private string[] puzzle3;
	
	private readonly string m_Filename = "inter.txt";
	
	public StageEndData()
	{
		ContentOptimizer();
	}
	
	/// <summary>
	/// Shared across instances; null means the next constructor reads the file again.
	/// </summary>
	private static string contents = null;

	private bool FileRead()
	{
		if(contents != null){return true;}		
		CFileManager cFileManager= CFileManager.GetInstance;
		System.IO.Stream stream =  cFileManager.LoadFile(LocalizationScript.GetLocalizePath()+m_Filename);		
		if (stream == null) return false;
		System.IO.StreamReader sr = new System.IO.StreamReader(stream, System.Text.Encoding.Default, true);
		contents = sr.ReadToEnd();
		sr.Close();
		return true;
	}
	
	private bool FileReadManual(LanguageState state)
	{
		// Cleared first, so if the new file is missing, the next FileRead does a fresh load
		// instead of reusing the old language's text.
		if(contents!=null){
			contents = null;
		}
		CFileManager cFileManager= CFileManager.GetInstance;
		System.IO.Stream stream =  cFileManager.LoadFile(LocalizationScript.GetLocalizePathManual(state)+m_Filename);		
		if (stream == null) return false;
		System.IO.StreamReader sr = new System.IO.StreamReader(stream, System.Text.Encoding.Default, true);
		contents = sr.ReadToEnd();
		sr.Close();
		return true;
	}

	public string GetPuzzleString(int puzzleNum)
	{
		string str = string.Empty;
		switch(puzzleNum)
		{
		case 1:
			str = puzzle1[Math.Abs(UnityEngine.Random.seed % (puzzle1.Length-2)) + 1];
			break;
		case 2:
			str = puzzle2[Math.Abs(UnityEngine.Random.seed % (puzzle2.Length-2)) + 1];
			break;
		case 3:
			str = puzzle3[Math.Abs(UnityEngine.Random.seed % (puzzle3.Length-2)) + 1];
			break;
		}
		
		return str;
	}
	
	public void ContentOptimizeManual(LanguageState state)
	{
		if(FileReadManual(state))
		{
			for(int i = 0;interString != null && i<interString.Length;i++)
			{
				interString[i] = string.Empty;
			}
			for(int i = 0; puzzle3 != null && i<puzzle3.Length;i++)
			{
				puzzle3[i] = string.Empty;
			}
			for(int i = 0; puzzle2 != null && i<puzzle2.Length;i++)
			{
				puzzle2[i] = string.Empty;
			}
			for(int i = 0; puzzle1 != null && i<puzzle1.Length;i++)
			{
				puzzle1[i] = string.Empty;
			}
			// A file with no section for a puzzle number leaves that array filled with empty
			// strings from the loops above, or null when it had none.
			interString = contents.Split('*');
			
			foreach(string str in interString)
			{
				if (str.StartsWith("Puzzle=3"))
				{
					puzzle3 = str.Split('\n');
				}
				else if (str.StartsWith("Puzzle=2"))
				{
					puzzle2 = str.Split('\n');
				}
				else if (str.StartsWith("Puzzle=1"))
				{
					puzzle1 = str.Split('\n');
				}
			}		
		}
		else
		{
			Debug.Log("Cant Read " + m_Filename + "File");
			return;
		}
	}
	
	private void ContentOptimizer()
	{
		if(FileRead())
		{
			interString = contents.Split('*');
			

			foreach(string str in interString)
			{
				if (str.StartsWith("Puzzle=3"))
				{
					puzzle3 = str.Split('\n');
				}
				else if (str.StartsWith("Puzzle=2"))
				{
					puzzle2 = str.Split('\n');
				}
				else if (str.StartsWith("Puzzle=1"))
				{
					puzzle1 = str.Split('\n');
				}
			}		
		}
		else
		{
			Debug.Log("Cant Read " + m_Filename + "File");
			return;
		}
	}
}
