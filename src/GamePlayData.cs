/*
 * Holds play progress as named values and persists them through a DataIO_File. The typed accessors
 * turn a DATATYPE plus an index into a string key with GenerateKey and pass it to the key-based
 * GetData/SetData. Save and Load move the whole set through ExportSaveData/ImportSaveData to the
 * file "Rooms". The constructor fills every key with defaults before anything is loaded, so a
 * later Load replaces those defaults in memory. The GMS methods read, write and delete other named
 * files in the same folder.
 */
using System;
using System.Diagnostics;

using UnityEngine.SocialPlatforms;
using UnityEngine;

public class GamePlayData :IData
{
    /// <summary>
    /// Created in the constructor before InitData runs; each instance owns its own DataIO_File and
    /// therefore its own save lock.
    /// </summary>
    private DataIO_File dataIO;
	//============================================================

	public enum DATATYPE
	{
        /// <summary>
        /// Each member's name becomes the stored key, so renaming a member changes which saved
        /// value it reads.
        /// </summary>
        DATA,
        USER_NAME,
        USER_ID,
        THEME_OPEN,
		FIRST_RUNDATE,
        LAST_PLAY_THEME,
		LAST_PLAYTIME,
		LAST_RUNDATE,
        LANGUAGE,
        STAGE_UNLOCK,
        STAGE_GOLDPUZZLE,
		STAGE_SCORE,
        STAGE_STARTCNT,
        CONDITION_ENDING,
        UNDERWORLD_1_WARNING,
        UNDERWORLD_2_WARNING,
        UNDERWORLD_3_WARNING,
        UNDERWORLD_4_WARNING,
        //상점관련
        CONDITION_LAMP_USE,
        CONDITION_GAMEOVER,
        CONDITION_DESTORYWALL,
        CONDITION_ROOM_MOVE,
        CONDITION_ROOM_ROTATE,
        CONDITION_TOTAL_GOLDPUZZLE,
        CONDITION_EXTRAMOVE_USE,
        CONDITION_ITEM_USE,
        //마리오네트 관련
        CONDITION_COMPLETE_MARIONETTE,
        CONDITION_DESTROY_MARIONETTE,
        CONDITION_INVITTE_TO_FRIEND,
		//상점 관련
		IAP_ITEM,
		ITEM_UNLOCKPROCESS,
		IAP_COSTUME,
		WEAR_COSTUME,
		COIN,
		IAP_MOVE_FREE,
		REVIEW_OFFER,
		TROPHY_GETSTATE
	};

	//============================================================

    public GamePlayData ()
	{
        dataIO = new DataIO_File();
		InitData();
	}

	/// <summary>
	/// Reads default to index 1 and writes to -1; flat keys ignore the index, so the difference
	/// matters only for indexed types.
	/// </summary>
	public string GetData(DATATYPE datatype, int index = 1)
    {
        string key = GenerateKey(datatype, index);
        return GetData(key);
    }

    public void SetData<T>(DATATYPE datatype, T value, int index = -1)
    {
        string key = GenerateKey(datatype, index);
        SetData(key, value);
    }

    public void Save()
    {
        string data = ExportSaveData(true);
        if (data != null)
        {
            dataIO.Save("Rooms", data);
        }
        else
        {
            UnityEngine.Debug.Log("save data is null");
        }
    }

    public void Load(int userID)
    {
        // A missing Rooms.SAV comes back as null and is passed to ImportSaveData unchanged.
        string data = dataIO.Load("Rooms");
        ImportSaveData(data, true);
    }

    public void Load()
    {
        string data = dataIO.Load("Rooms");
        ImportSaveData(data, true);
    }
    /// <summary>
    /// The file goes under dataPath as FileName + ".SAV"; a null data string is only logged and
    /// nothing is written.
    /// </summary>
    public void GMSSave(string FileName, string data)
    {
        if (data != null)
        {
            dataIO.Save(FileName, data);
        }
        else
        {
            UnityEngine.Debug.Log("save data is null");
        }
    }

    public string GMSLoad(string FileName)
    {
        string data = dataIO.Load(FileName);
        return data;
    }

    /// <summary>
    /// File.Delete does nothing when the file is absent, so deleting a name that was never saved
    /// does not throw.
    /// </summary>
    public void GMSDelete(string FileName)
    {
        if (dataIO != null)
        {
            dataIO.DeleteFile(FileName);
        }
    }
    /// <summary>
    /// Fills every key with its starting value. The constructor calls it, and calling it again
    /// resets progress, shop and trophy values in memory without saving them.
    /// </summary>
    public void InitData()
    {
        SetData<string>(DATATYPE.DATA, "Rooms");
        SetData<string>(DATATYPE.USER_NAME, "Guest");
        SetData<string>(DATATYPE.USER_ID, "0");
        // Theme 1 starts open and themes 2 to 8 start closed, under keys THEME_OPEN01 to
        // THEME_OPEN08.
        SetData<int>(DATATYPE.THEME_OPEN, 1, 1);
        SetData<int>(DATATYPE.THEME_OPEN, 0, 2);
        SetData<int>(DATATYPE.THEME_OPEN, 0, 3);
        SetData<int>(DATATYPE.THEME_OPEN, 0, 4);
        SetData<int>(DATATYPE.THEME_OPEN, 0, 5);
        SetData<int>(DATATYPE.THEME_OPEN, 0, 6);
        SetData<int>(DATATYPE.THEME_OPEN, 0, 7);
        SetData<int>(DATATYPE.THEME_OPEN, 0, 8);
        SetData<int>(DATATYPE.LAST_PLAY_THEME, 1, 4);
        SetData<int>(DATATYPE.LAST_PLAYTIME, 0);
		// Both dates use yyyyMMdd, and LAST_RUNDATE is set one day before FIRST_RUNDATE.
		SetData<string>(DATATYPE.FIRST_RUNDATE, DateTime.Today.ToString("yyyyMMdd"));
		SetData<string>(DATATYPE.LAST_RUNDATE, DateTime.Today.AddDays(-1).ToString("yyyyMMdd"));

				// Stage indices are theme * 100 + stage, over 8 themes of 25 stages each, so theme
				// 3 stage 7 gives 307 and the key STAGE_UNLOCK0307. All four per-stage values
				// start at 0, and the first stage of themes 5 to 8 (501, 601, 701, 801) is
				// unlocked straight away.
				for (int i = 1; i <= 8; i++)
				{
						for (int j = 1; j <= 25; j++)
						{
								SetData<int>(DATATYPE.STAGE_UNLOCK, 0, i * 100 + j);
								SetData<int>(DATATYPE.STAGE_GOLDPUZZLE, 0, i * 100 + j);
								SetData<int>(DATATYPE.STAGE_SCORE, 0, i * 100 + j);
								SetData<int>(DATATYPE.STAGE_STARTCNT, 0, i * 100 + j);

								if(i >= 5 && j == 1)
								{
									SetData<int>(DATATYPE.STAGE_UNLOCK, 1, i * 100 + j);
								}
						}
				}

				// Stage 101 is unlocked after the loop, so the loop's zeroing cannot undo it.
				SetData<int>(DATATYPE.STAGE_UNLOCK, 1, 101);
        SetData<int>(DATATYPE.CONDITION_ENDING, 0);
        SetData<int>(DATATYPE.UNDERWORLD_1_WARNING, 1);
        SetData<int>(DATATYPE.UNDERWORLD_2_WARNING, 1);
        SetData<int>(DATATYPE.UNDERWORLD_3_WARNING, 1);
        SetData<int>(DATATYPE.UNDERWORLD_4_WARNING, 1);
        //상점 관련
        SetData<int>(DATATYPE.CONDITION_LAMP_USE, 0);
        SetData<int>(DATATYPE.CONDITION_GAMEOVER, 0);
        SetData<int>(DATATYPE.CONDITION_DESTORYWALL, 0);
        SetData<int>(DATATYPE.CONDITION_ROOM_MOVE, 0);
        SetData<int>(DATATYPE.CONDITION_ROOM_ROTATE, 0);
        SetData<int>(DATATYPE.CONDITION_TOTAL_GOLDPUZZLE, 0);
        SetData<int>(DATATYPE.CONDITION_EXTRAMOVE_USE, 0);
        SetData<int>(DATATYPE.CONDITION_ITEM_USE, 0);
        //마리오네트 관련
        SetData<int>(DATATYPE.CONDITION_COMPLETE_MARIONETTE, 0);
        SetData<int>(DATATYPE.CONDITION_DESTROY_MARIONETTE, 0);
        SetData<int>(DATATYPE.CONDITION_INVITTE_TO_FRIEND, 0);
		//상점 관련
		for(int i = 1; i <= 8; i ++)
		{
			SetData<int>(DATATYPE.IAP_ITEM, 0, i);
			SetData<int>(DATATYPE.ITEM_UNLOCKPROCESS, 0, i);
			SetData<int>(DATATYPE.IAP_COSTUME, 0, i);
		}
		SetData<int>(DATATYPE.WEAR_COSTUME, 20000);
		SetData<int>(DATATYPE.COIN, 0);
		SetData<int>(DATATYPE.IAP_MOVE_FREE, 0);
		SetData<int>(DATATYPE.REVIEW_OFFER, 0);
		// Trophy states use indices 0 to 20, which gives 21 keys from TROPHY_GETSTATE0 to
		// TROPHY_GETSTATE20.
		for(int i = 0; i < 21; i ++)
			SetData<int>(DATATYPE.TROPHY_GETSTATE, 0, i);
    }

    /// <summary>
    /// Resets only stage progress, the ending condition and the four underworld warnings, using the
    /// same values as InitData; names, themes, shop items, coins and trophies are kept.
    /// </summary>
    public void InitPlayData()
    {
        for (int i = 1; i <= 8; i++)
        {
            for (int j = 1; j <= 25; j++)
            {
                SetData<int>(DATATYPE.STAGE_UNLOCK, 0, i * 100 + j);
                SetData<int>(DATATYPE.STAGE_GOLDPUZZLE, 0, i * 100 + j);
                SetData<int>(DATATYPE.STAGE_SCORE, 0, i * 100 + j);
                SetData<int>(DATATYPE.STAGE_STARTCNT, 0, i * 100 + j);

				if(i >= 5 && j == 1)
				{
					SetData<int>(DATATYPE.STAGE_UNLOCK, 1, i * 100 + j);
				}
            }
        }

        {
            SetData<int>(DATATYPE.STAGE_UNLOCK, 1, 101);
        }

        SetData<int>(DATATYPE.CONDITION_ENDING, 0);
        SetData<int>(DATATYPE.UNDERWORLD_1_WARNING, 1);
        SetData<int>(DATATYPE.UNDERWORLD_2_WARNING, 1);
        SetData<int>(DATATYPE.UNDERWORLD_3_WARNING, 1);
        SetData<int>(DATATYPE.UNDERWORLD_4_WARNING, 1);
    }

    /// <summary>
    /// These two expose export and import and let the caller choose the flag, while Save and Load
    /// always pass true.
    /// </summary>
    public string GetFullData(bool isEcrypt)
    {
        return ExportSaveData(isEcrypt);
    }

    public void SetGamePlayData(string dataList, bool isDecrypt)
    {
        ImportSaveData(dataList, isDecrypt);
    }

    //============================================================

    static string GenerateKey(DATATYPE datatype, int index=-1)
    {
        // Builds the key from the member name. Flat types use the name alone and ignore index, and
        // stage types append the index padded to four digits (101 gives STAGE_UNLOCK0101).
        // THEME_OPEN pads to two digits (2 gives THEME_OPEN02), and shop and trophy types append
        // the index unpadded. Every DATATYPE member has a case, so the default branch sees only
        // values outside the enum and leaves the key empty.
        string key = string.Empty;

        switch (datatype)
        {
            case  DATATYPE.DATA:
            case DATATYPE.USER_NAME:
            case DATATYPE.USER_ID:
            case DATATYPE.FIRST_RUNDATE:
            case DATATYPE.LAST_PLAY_THEME:
            case DATATYPE.LAST_PLAYTIME:
            case DATATYPE.LAST_RUNDATE:
            case DATATYPE.LANGUAGE:
            case DATATYPE.CONDITION_ENDING:
            case DATATYPE.UNDERWORLD_1_WARNING:
            case DATATYPE.UNDERWORLD_2_WARNING:
            case DATATYPE.UNDERWORLD_3_WARNING:
            case DATATYPE.UNDERWORLD_4_WARNING:
            //상점 관련
            case DATATYPE.CONDITION_LAMP_USE:
            case DATATYPE.CONDITION_GAMEOVER:
            case DATATYPE.CONDITION_DESTORYWALL:
            case DATATYPE.CONDITION_ROOM_MOVE:
            case DATATYPE.CONDITION_ROOM_ROTATE:
            case DATATYPE.CONDITION_TOTAL_GOLDPUZZLE:
            case DATATYPE.CONDITION_EXTRAMOVE_USE:
            case DATATYPE.CONDITION_ITEM_USE:
            //마리오네트 관련         
            case DATATYPE.CONDITION_COMPLETE_MARIONETTE:
            case DATATYPE.CONDITION_DESTROY_MARIONETTE:
            case DATATYPE.CONDITION_INVITTE_TO_FRIEND:			
			case DATATYPE.WEAR_COSTUME:
			case DATATYPE.COIN:
			case DATATYPE.IAP_MOVE_FREE:
			case DATATYPE.REVIEW_OFFER:
                key = datatype.ToString();
                break;
            
            case DATATYPE.STAGE_UNLOCK: 
            case DATATYPE.STAGE_GOLDPUZZLE: 
            case DATATYPE.STAGE_SCORE:
            case DATATYPE.STAGE_STARTCNT:
                key = datatype.ToString() + index.ToString("0000");
                break;
            case DATATYPE.THEME_OPEN:
                key = datatype.ToString() + index.ToString("00");
                break;

			case DATATYPE.IAP_ITEM: 
			case DATATYPE.ITEM_UNLOCKPROCESS: 
			case DATATYPE.IAP_COSTUME:
            case DATATYPE.TROPHY_GETSTATE:
				key = datatype.ToString() + index.ToString();		
				break;
            default:
                UnityEngine.Debug.Log("NO STATUS : " + datatype); 
                break;
        }

        return key;
    }
}
