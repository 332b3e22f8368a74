/*
 * Keeps per-level play statistics for themes 1–8 and levels 1–24 and stores them as string
 * key/value pairs through the inherited IData store and a file named "PlayData". OnLoadData first
 * sets zero counts in the store, then imports the saved text, then rebuilds one LevelData per slot
 * from the keys. OnSaveData writes each slot back into keys and exports them to the file. In
 * between, OnStartStage or OnRestartStage picks the current slot, room, item and death events
 * update it, and OnClearStage records a play and saves at once.
 */
using UnityEngine;

public class PlayDataCollector : IData
{
	/// <summary>
	/// Each member's name becomes part of a storage key through ToString(), so renaming a member
	/// changes the keys and leaves data saved under the old name unread.
	/// </summary>
	public enum PLAYDATA_TYPE
	{
		DATA				=	0,
		USER_NAME			=	1,
		USER_ID				=	2,
		THEME_ID			=	3,
		LEVEL_ID			=	4,
		PLAY_COUNT			=	5,
		RESTART_COUNT		=	6,
		DEATH_COUNT			=	7,
		PLAY_DATA_COUNT		=	8,
		MOVE_COUNT			=	9,
		PUZZLE_SCORE		=	10,
		REMAIN_ITEM_COUNT	=	11,
	}



	// private member

	private	LevelData				m_CurrentData = null;
	/// <summary>
	/// Indexed [theme, level]. The loops here only use 1..8 and 1..24, so row 0 and column 0 stay
	/// null. Indices outside 0..8 or 0..24 throw IndexOutOfRangeException.
	/// </summary>
	private LevelData[,]			m_PlayData = new LevelData[9,10 + 15];
	private DataIO_File				m_DataFile = new DataIO_File();




	// member method
	public PlayDataCollector()
	{

	}
	
	void Awake()
	{
		OnLoadData();
	}

	// Persistent Default Data

	public void OnClearData()
	{
		// Resets the LevelData objects that exist, then sets the three total counts to 0 for every
		// used slot. Per-play keys are not written here.
		LevelData	data;
		int			nThemeCount = m_PlayData.GetLength(0);
		int			nLevelCount = m_PlayData.GetLength(1);
		for(int i=0; i<nThemeCount; i++)
		{
			for(int j=0; j<nLevelCount; j++)
			{
				data = m_PlayData[i,j];
				if(data != null)
					data.OnReset();
			}
		}

		for(int i=1; i<=8; i++)
		{
			for(int j=1; j<=24; j++)
			{
				SetData( i,j, PLAYDATA_TYPE.PLAY_COUNT,		0);
				SetData( i,j, PLAYDATA_TYPE.RESTART_COUNT,	0);
				SetData( i,j, PLAYDATA_TYPE.DEATH_COUNT,	0);
			}
		}
	}

	/// <summary>
	/// Example: GetData(3, 7, PLAY_COUNT) reads key "T03L07PLAY_COUNT0001", because nIndex defaults
	/// to 1.
	/// </summary>
	public string GetData(int nTheme, int nLevel, PLAYDATA_TYPE ePlayDataType, int nIndex=1)
	{
		string	strKey		=	GenerateKey( nTheme, nLevel, ePlayDataType, nIndex);

		return	base.GetData(strKey);
	}

	/// <summary>
	/// Totals are stored as ints here, and GetData hands them back as strings for int.Parse.
	/// </summary>
	public void	SetData<T>(int nTheme, int nLevel, PLAYDATA_TYPE ePlayDataType, T Value, int nIndex=1)
	{
		string	strKey		=	GenerateKey( nTheme, nLevel, ePlayDataType, nIndex);
		base.SetData(strKey, Value);
	}




	// Data
	public void OnLoadData()
	{
		// Clearing first sets every total to 0, so a slot that is absent from the save still
		// parses as zero below.
		OnClearData();

		string	saveData = m_DataFile.Load("PlayData");
		
		if(saveData != null)
		{
			ImportSaveData(saveData, true);
		}

		string	strPlayCount;
		string	strRestartCount;
		string	strDeathCount;

		string	strMoveCount;
		string	strPuzzleScore;
		string	strRemainItemCount;

		int		nMoveCount;
		int		nPuzzleScore;
		int		nRemainItemCount;

		LevelData	Data;

		for(int nTheme = 1; nTheme <= 8; nTheme++)
		{
			for(int nLevel = 1; nLevel <= 24; nLevel++)
			{
				// Every slot is rebuilt from the loaded values, so the next save goes on from them.
				Data	= m_PlayData[nTheme, nLevel] = new LevelData();

				if(Data != null)
				{
					Data.Theme	= nTheme;
					Data.Level	= nLevel;

					strPlayCount	= GetData( nTheme, nLevel, PLAYDATA_TYPE.PLAY_COUNT);
					strRestartCount	= GetData( nTheme, nLevel, PLAYDATA_TYPE.RESTART_COUNT);
					strDeathCount	= GetData( nTheme, nLevel, PLAYDATA_TYPE.DEATH_COUNT);

					// int.Parse throws if a stored value is not an integer, and that stops the
					// rest of the load.
					Data.PlayCount		= int.Parse( strPlayCount);
					Data.RestartCount	= int.Parse( strRestartCount);
					Data.DeathCount		= int.Parse( strDeathCount);

					if(Data.PlayCount > 0)
					{
						// Per-play records use indices 0..PlayCount-1, while the totals use the
						// default index 1. For example, PlayCount 2 reads MOVE_COUNT0000 and
						// MOVE_COUNT0001 for that slot.
						for(int i=0; i<Data.PlayCount; i++)
						{
							strMoveCount		= GetData( nTheme, nLevel, PLAYDATA_TYPE.MOVE_COUNT,		i);
							nMoveCount			= int.Parse( strMoveCount);

							strPuzzleScore		= GetData( nTheme, nLevel, PLAYDATA_TYPE.PUZZLE_SCORE,		i);
							nPuzzleScore		= int.Parse( strPuzzleScore);

							strRemainItemCount	= GetData( nTheme, nLevel, PLAYDATA_TYPE.REMAIN_ITEM_COUNT,	i);
							nRemainItemCount	= int.Parse( strRemainItemCount);

							Data.AddPlayData( nMoveCount, nPuzzleScore, nRemainItemCount);
						}
					}
				}
			}
		}
	}

	public void OnSaveData()
	{
		// Writes the totals and then one MOVE_COUNT, PUZZLE_SCORE and REMAIN_ITEM_COUNT key per
		// play, with the same indices OnLoadData reads back.
		for(int nTheme = 1; nTheme <= 8; nTheme++)
		{
			for(int nLevel = 1; nLevel <= 24; nLevel++)
			{
				LevelData	Data = m_PlayData[nTheme, nLevel];

				if(Data != null)
				{
					SetData( nTheme, nLevel, PLAYDATA_TYPE.PLAY_COUNT,		Data.PlayCount);
					SetData( nTheme, nLevel, PLAYDATA_TYPE.RESTART_COUNT,	Data.RestartCount);
					SetData( nTheme, nLevel, PLAYDATA_TYPE.DEATH_COUNT,		Data.DeathCount);

					if(Data.PlayCount > 0)
					{
						for(int i=0; i<Data.PlayCount; i++)
						{
							// When a play record is null, its keys keep whatever value they
							// already held.
							LevelPlayData	PlayData = Data.GetPlayData(i);

							if(PlayData != null)
							{
								SetData( nTheme, nLevel, PLAYDATA_TYPE.MOVE_COUNT,			PlayData.MoveCount,			i);
								SetData( nTheme, nLevel, PLAYDATA_TYPE.PUZZLE_SCORE,		PlayData.PuzzleScore,		i);
								SetData( nTheme, nLevel, PLAYDATA_TYPE.REMAIN_ITEM_COUNT,	PlayData.RemainItemCount,	i);
							}
						}
					}
				}
			}
		}

		// The file is written only when ExportSaveData returns text.
		string	saveData	= ExportSaveData(true);
		
		if(saveData != null)
		{
			m_DataFile.Save("PlayData", saveData);
		}
	}

	public void OnStartStage(int nTheme, int nLevel)
	{
		m_CurrentData	= m_PlayData[nTheme, nLevel];
		
		if(m_CurrentData != null)
		{
			m_CurrentData.Theme	= nTheme;
			m_CurrentData.Level	= nLevel;
			m_CurrentData.OnStartStage(0);
		}
		else
		{
			// A missing slot is created with its theme and level, and then the method calls itself
			// once. The second call finds the slot and starts it.
			m_PlayData[nTheme, nLevel]		= new LevelData();
			m_PlayData[nTheme, nLevel].Theme		= nTheme;
			m_PlayData[nTheme, nLevel].Level		= nLevel;
			
			OnStartStage(nTheme, nLevel);
		}
	}

	public void OnRestartStage(int nTheme, int nLevel)
	{
		m_CurrentData	= m_PlayData[nTheme, nLevel];
		if(m_CurrentData != null)
		{
			m_CurrentData.Theme		= nTheme;
			m_CurrentData.Level		= nLevel;
			m_CurrentData.OnRestartStage(0);
		}
		else
		{
			m_PlayData[nTheme, nLevel]		= new LevelData();
			m_PlayData[nTheme, nLevel].Theme		= nTheme;
			m_PlayData[nTheme, nLevel].Level		= nLevel;
			
			OnRestartStage(nTheme, nLevel);
		}
	}

	public void OnClearStage(int nPuzzleCount)
	{
		// Saving runs even when no stage has been started, so the file is rewritten either way.
		if(m_CurrentData != null)
		{
			m_CurrentData.OnClearStage(nPuzzleCount);
			// The play record is stored before OnSaveData, so the clear that just happened is
			// part of the save.
			m_CurrentData.AddPlayData();
		}

		OnSaveData();
	}

	public void OnRoomMove()
	{
		// Room moves, item use and deaths are dropped while m_CurrentData is null.
		if(m_CurrentData != null)
		{
			m_CurrentData.OnRoomMove();
		}
	}

	public void	OnUseItem()
	{
		if(m_CurrentData != null)
		{
			m_CurrentData.OnUseItem();
		}
	}

	public void OnAnnDead()
	{
		if(m_CurrentData != null)
		{
			m_CurrentData.OnAnnDead();
		}
	}



	// Generate Key

	private static string	GenerateKey(int nTheme, int nLevel, PLAYDATA_TYPE ePlayDataType, int nIndex)
	{
		// Theme and level are padded to two digits and the index to four. For example, (3, 7,
		// DEATH_COUNT, 12) gives "T03L07DEATH_COUNT0012". Values wider than that just print
		// longer.
		string		strKey	= "T" + nTheme.ToString("00") + "L" + nLevel.ToString("00")
							+ ePlayDataType.ToString() + nIndex.ToString("0000");	

		return strKey;
	}



}
