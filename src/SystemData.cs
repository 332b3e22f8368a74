/*
 * Keeps settings as string values keyed by enum member name and saves or loads them through
 * ExportSaveData/ImportSaveData in the file named "SYSTEM".
 */
using UnityEngine;
public class SystemData : IData
{
	private DataIO_File dataIO = new DataIO_File();
	//============================================================

	public enum DATATYPE
	{
		VOLUME_BGM,
		VOLUME_SE,
		ENABLE_PUSH,
		FULLSCREEN,
		SCREEN_SIZE,
		SCREEN_RATIO,
		LANGUAGE
	};
	//============================================================

	public SystemData ()
	{
        InitData();
    }

	public void InitData()
	{
		SetData<string>(DATATYPE.VOLUME_BGM, "1");
		SetData<string>(DATATYPE.VOLUME_SE, "1");
		SetData<string>(DATATYPE.ENABLE_PUSH, "1");
		SetData<string>(DATATYPE.FULLSCREEN, "1");
		SetData<string>(DATATYPE.SCREEN_SIZE, "0");
		SetData<string>(DATATYPE.SCREEN_RATIO, "0");
		SetData<string>(DATATYPE.LANGUAGE, "0");
	}

	public string GetData(DATATYPE key)
	{
		return GetData(key.ToString());
	}

	public void SetData<T>(DATATYPE key, T value)
	{
		SetData(key.ToString(), value);
	}

	public void Save ()
	{
		string data = ExportSaveData(true);
		// DataIO_File maps "SYSTEM" to Data/SYSTEM.SAV relative to the working directory, outside
		// the user folder that the other saves use.
		dataIO.Save("SYSTEM", data);
	}

	public void Load()
	{
		string data = dataIO.Load("SYSTEM");
		ImportSaveData(data, true);
	}


}
