using UnityEngine;


public class DataIO_Prefs : IDataIO
{
	public DataIO_Prefs ()
	{
	}

    public string Load(string dataName)
    {
        // This returns an empty string when the key is absent.
        string str = PlayerPrefs.GetString(dataName);
    	return str;
    }
    
    /// <summary>
    /// This returns true once the value is set and saved.
    /// </summary>
    public bool Save(string dataName, string data)
    {
		PlayerPrefs.SetString(dataName, data);
		PlayerPrefs.Save();
        return true;
    }

    public bool CheckDataExsits(string dataName)
    {
        return PlayerPrefs.HasKey(dataName);
    }
}
