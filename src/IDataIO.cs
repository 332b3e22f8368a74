/// <summary>
/// Where a save text is kept (a file or the prefs), by data name.
/// </summary>
public interface IDataIO
{
	string Load(string dataName);
	bool Save(string dataName, string data);
	bool CheckDataExsits(string dataName);
}
