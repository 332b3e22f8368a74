/*
 * Loads the localized trophy.txt text into a list of entries split at '*', each further split at
 * '#' into fields, and checks 21 trophy conditions against totals held by SaveDataManager. Both
 * the constructor and ContentOptimizeManual run that check after a successful load, so building
 * the object can already record newly met trophies in the save data. The raw text is held in a
 * static field shared by every instance. The constructor reuses it when present, while the manual
 * path clears it and reads the chosen language's file.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TrophyData
{
	private string[] interString;
	/// <summary>
	/// One entry per '*' section, each the array of its '#' fields; replaced only when a read
	/// succeeds.
	/// </summary>
	public List<string[]> trophyTexts;
	
	private readonly string m_Filename = "trophy.txt";
	
	public TrophyData()
	{
		ContentOptimizer();
	}
	
	private static string contents = null;
	
	// 달성 업적을 찾아서 정보를 리턴
	public List<int> RefreshTrophyGetState()
	{
		// Only trophies met during this call are returned, as indices from 0 to 20.
		List<int> getTrophy = new List<int>();
		
		SaveDataManager saveDataManager = SaveDataManager.GetInstance;
		// Read once before the loop, so it needs at least 21 entries; an index counts as new only
		// if its entry here is 0.
		int[] trophyGetState = saveDataManager.GetTrophyGetState();
		
		Debug.Log("GetTotalGoldPuzzle() : " + saveDataManager.GetTotalGoldPuzzle());
		Debug.Log("DestroyMarionetteCount() : " + saveDataManager.GetDestroyMarionetteCount());
		
		for(int i=0;i<21;i++)
		{
			bool condition = false;
			
			switch(i)
			{
			// The six gold puzzle tiers are cumulative: a total of 216 meets cases 0 to 3
			// together, so one call can return all four.
			case 0: // 골드퍼즐
				if(saveDataManager.GetTotalGoldPuzzle() >= 30)
				{
					condition = true;
				}
				break;
			case 1: // 골드퍼즐
				if(saveDataManager.GetTotalGoldPuzzle() >= 80)
				{
					condition = true;
				}
				break;
			case 2: // 골드퍼즐
				if(saveDataManager.GetTotalGoldPuzzle() >= 130)
				{
					condition = true;
				}
				break;
			case 3: // 골드퍼즐
				if(saveDataManager.GetTotalGoldPuzzle() >= 216)
				{
					condition = true;
				}
				break;
			case 4: // 골드퍼즐
				if(saveDataManager.GetTotalGoldPuzzle() >= 324)
				{
					condition = true;
				}
				break;
			case 5: // 골드퍼즐
				if(saveDataManager.GetTotalGoldPuzzle() >= 432)
				{
					condition = true;
				}
				break;
			// Cases 6 to 9 call GetGoldenPuzzle with 1 to 4 and 24, and cases 15 to 18 call it
			// with 5 to 8 and 12; any positive result meets the trophy.
			case 6: // 기본 1-24 5스타
				if(saveDataManager.GetGoldenPuzzle(1,24) > 0)
				{
					condition = true;
				}
				break;
			case 7: // 챕터2 5스타
				if(saveDataManager.GetGoldenPuzzle(2,24) > 0)
				{
					condition = true;
				}
				break;
			case 8: // 챕터3 5스타
				if(saveDataManager.GetGoldenPuzzle(3,24) > 0)
				{
					condition = true;
				}
				break;
			case 9: // 챕터4 5스타
				if(saveDataManager.GetGoldenPuzzle(4,24) > 0)
				{
					condition = true;
				}
				break;
			case 10: // 게임오버 클리어 30회
				if(saveDataManager.GetGameOverCount() >= 30)
				{
					condition = true;
				}
				break;
			case 11: // 램프 사용 200회
				if(saveDataManager.GetLampCount() >= 200)
				{
					condition = true;
				}
				break;
				
			case 12: // 인형의 집을 부수기 15회
				if(saveDataManager.GetDestroyMarionetteCount() >= 15)
				{
					condition = true;
				}
				break;
			case 13: // 400개의 방을 이동
				if(saveDataManager.GetRoomMoveCount() >= 400)
				{
					condition = true;
				}
				break;
			case 14: // 100개의 방을 회전
				if(saveDataManager.GetRoomRotateCount() >= 100)
				{
					condition = true;
				}
				break;
			case 15: // 챕터5 5스타
				if(saveDataManager.GetGoldenPuzzle(5,12) > 0)
				{
					condition = true;
				}
				break;
			case 16: // 챕터6 5스타
				if(saveDataManager.GetGoldenPuzzle(6,12) > 0)
				{
					condition = true;
				}
				break;
			case 17: // 챕터7 5스타
				if(saveDataManager.GetGoldenPuzzle(7,12) > 0)
				{
					condition = true;
				}
				break;
			case 18: // 챕터8 5스타
				if(saveDataManager.GetGoldenPuzzle(8,12) > 0)
				{
					condition = true;
				}
				break;
			case 19: // 마리오네트 전체 수집
				// Cases 19 and 20 test different values of the same ending condition, so one call
				// can meet at most one of them.
				if(saveDataManager.GetEndingCondition() == 1)
				{
					condition = true;
				}
				break;
			case 20: // 하트 전체 수집
				if(saveDataManager.GetEndingCondition() == 2)
				{
					condition = true;
				}
				break;
			}
			
			if(trophyGetState[i] == 0 && condition)
			{
				saveDataManager.SetTrophyGetState(i);
				getTrophy.Add(i);
			}
		}
		
		return getTrophy;
	}
	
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
		if(contents!=null){
			// Cleared first, so a failed read leaves it null and a later constructor reloads from
			// the default path.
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
	
	public void ContentOptimizeManual(LanguageState state)
	{
		if(FileReadManual(state))
		{
			trophyTexts = new List<string[]>();
			interString = contents.Split('*');
			foreach(string str in interString)
			{
				trophyTexts.Add(str.Split('#'));
			}

			RefreshTrophyGetState();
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
			trophyTexts = new List<string[]>();
			interString = contents.Split('*');
			
			
			foreach(string str in interString)
			{
				trophyTexts.Add(str.Split('#'));
			}
			
			RefreshTrophyGetState();
		}
		else
		{
			Debug.Log("Cant Read " + m_Filename + "File");
			return;
		}
	}
}
