/*
 * Stores save data as .SAV files, either as text through Load/Save or as raw bytes through
 * LoadBinaryFile/SaveBinaryFile, and every name is turned into a path by GetFullFilepath. The
 * constructor sets and creates the user folder only on macOS and Windows, in the editor or a
 * player. A missing file or folder reads as null instead of throwing.
 */
using System.IO;
using UnityEngine;

public class DataIO_File: IDataIO
{
	protected string dataPath;
    private object _lock = new object();
    
    public DataIO_File ()
	{
		// On any other platform dataPath stays null, and string concatenation treats null as
		// nothing, so names resolve to a bare "name.SAV" relative to the working directory.
		switch(Application.platform)
		{
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
                dataPath = Application.persistentDataPath +  "/Data/user/";
                if (!Directory.Exists(dataPath))
                {
                    Directory.CreateDirectory(dataPath);
                }
                break;
			default:
				break;
		}
	}

    public string Load(string fileName)
    {
        string fullPath = GetFullFilepath(fileName);
        string readData = null;
        
		// Only a missing folder or file is swallowed here, and the result stays null; other I/O
		// errors reach the caller.
		try
		{
			using(StreamReader reader = new StreamReader(fullPath))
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

    public bool Save(string fileName, string data)
    {
        Debug.Log("Save called : " + fileName);
        // The lock belongs to this instance, so it serializes only the saves made through this
        // object.
        lock (_lock) 
        {
            try
            {
                // A StreamWriter opened on a path overwrites any existing file; any exception is
                // logged and reported as false.
                using(StreamWriter writer = new StreamWriter(GetFullFilepath(fileName)))
                {
                    writer.Write(data);
                    writer.Close();
                }
            }
            catch(System.Exception e)
            {
                Debug.Log("Data Save Exception : " + e.Message);
                Debug.Log("Data Save Help : " + e.HelpLink);

                return false;
            }
        }
        return true;
    }

    public void DeleteFile(string fileName)
    {
        string fullPath = GetFullFilepath(fileName);
        File.Delete(fullPath);
    }

    public byte[] LoadBinaryFile(string fileName)
    {
        string fullPath = GetFullFilepath(fileName);
        byte[] data = null;
        try
        {
			using(FileStream fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read))
			{
				if (fs != null)
				{
					Debug.Log("read sucess");
					data = new byte[fs.Length];
					fs.Read(data, 0, data.Length);
				}
			}
        }
		catch (DirectoryNotFoundException)
		{
		}

        catch (FileNotFoundException)
        {
        }

        return data;
    }

    public bool SaveBinaryFile(string fileName, byte[] data)
    {
        if (data == null)
        {
            return false;
        }
        Debug.Log("SaveLocal2");
        string fullPath = GetFullFilepath(fileName);

        // FileMode.Create truncates an existing file; unlike Save, this method does not catch I/O
        // exceptions.
        using(FileStream fs = new FileStream(fullPath, FileMode.Create, FileAccess.Write))
        {
            fs.Write(data, 0, data.Length);
            fs.Close();
        }
        return true;
    }

    public bool CheckDataExsits(string fileName)
    {
        // Directory.Exists returns false for a null path, so this is false on any platform where
        // dataPath was never set.
        if (Directory.Exists(dataPath))
        {
            if (File.Exists(GetFullFilepath(fileName)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else return false;
    }

    private string GetFullFilepath(string filename)
	{
        Debug.Log("dataPath : " + dataPath);
		Debug.Log("filename : " + filename);
		string path = string.Empty;

        // "SYSTEM" is the one exception and maps to Data/SYSTEM.SAV relative to the working
        // directory, not under dataPath; any other name, e.g. "Rooms", becomes dataPath +
        // "Rooms.SAV".
        if (filename == "SYSTEM" )
        {
            path = "Data/" + filename + ".SAV";
            return path;
        }
        else
        {
            path = dataPath + filename + ".SAV";
            return path;
        }
	}
}
