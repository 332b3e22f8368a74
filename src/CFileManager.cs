using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes the game's data files by path relative to the data folder
/// (Application.dataPath + "/../Data", e.g. "Localization/Eng/UIText.txt", "map/theme1stage01_1.map").
/// </summary>
public class CFileManager
{
	private CFileManager()
	{
	}

	public static CFileManager GetInstance
	{
		get { return Singleton<CFileManager>.GetInstance; }
	}

	/// <summary>
	/// The data folder itself.
	/// </summary>
	public string ParentDirectory()
	{
		return Path.GetFullPath(Application.dataPath + "/../Data");
	}

	public static void CreateDirectory(string path)
	{
		Directory.CreateDirectory(path);
	}

	/// <summary>
	/// The whole file as a MemoryStream at position 0, or null when it is absent.
	/// </summary>
	public Stream LoadFile(string path)
	{
		string fullPath = Path.Combine(ParentDirectory(), path);
		if (!File.Exists(fullPath))
		{
			Debug.Log("File not found : " + fullPath);
			return null;
		}
		return new MemoryStream(File.ReadAllBytes(fullPath));
	}

	public void SaveFile(string path, MemoryStream stream)
	{
		File.WriteAllBytes(Path.Combine(ParentDirectory(), path), stream.ToArray());
	}
}
