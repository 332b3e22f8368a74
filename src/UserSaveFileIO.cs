/*
 * Reads and rewrites one fixed text file, ROOMS.SAV, whose path is settled in the constructor. The
 * constructor also creates the file empty when it is absent, so ReadFile normally returns text
 * rather than null.
 */
using System.IO;
using UnityEngine;

public class UserSaveFileIO
{
	protected string dataPath;
	protected readonly string dataName = "ROOMS.SAV";
    private object _lock = new object();

    public UserSaveFileIO()
	{
		switch(Application.platform)
		{
			case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                // This folder is relative to the working directory; on other platforms dataPath
                // stays null and the concatenation below yields just "ROOMS.SAV".
                dataPath = "Data/user/";

                if (!Directory.Exists(dataPath))
                {
                    Directory.CreateDirectory(dataPath);
                }
                break;
			default:
				break;
		}

		dataPath = dataPath + dataName;

		if (!File.Exists(dataPath))
		{
			using (StreamWriter sw = File.CreateText(dataPath))
			{
			}
		}
    }

	public virtual string ReadFile()
	{
		string readData = null;

		try
		{
			using(StreamReader reader = new StreamReader(dataPath))
			{
				if (reader != null)
                {
					readData = reader.ReadToEnd();
				}
			}
		}
		catch (DirectoryNotFoundException)
		{
		}

		catch (FileNotFoundException)
		{
		}

		return readData;
	}

    public virtual bool WriteFile(string data)
    {

        // The lock belongs to this instance; the writer overwrites the whole file, and any
        // exception is logged and returned as false.
        lock (_lock)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(dataPath))
                {
                    writer.Write(data);
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.Log(e.Message);
                UnityEngine.Debug.Log(e.HelpLink);
                return false;
            }

        }

		return true;
	}
}
