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
    /// This always returns false, even after a successful save.
    /// </summary>
    public bool Save(string dataName, string data)
    {
		PlayerPrefs.SetString(dataName, data);
		PlayerPrefs.Save();
        return false;
    }

    public bool CheckDataExsits(string dataName)
    {
        return PlayerPrefs.HasKey(dataName);
    }
}
