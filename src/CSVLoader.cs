using System.Collections.Generic;
using System.IO;

/// <summary>
/// Comma-separated table read through CFileManager (path under the data folder). A cursor stands on
/// one line; GetInt/GetString take its cells one after another, NextLine goes to the next line.
/// Empty lines are skipped.
/// </summary>
public class CSVLoader
{
	private List<string[]> lines = new List<string[]>();
	private int line = 0;
	private int cell = 0;
	private int valueMaxNum = 0;

	public CSVLoader(string path)
	{
		Stream stream = CFileManager.GetInstance.LoadFile(path);
		if (stream == null)
			return;
		using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8, true))
		{
			string text;
			while ((text = reader.ReadLine()) != null)
			{
				if (text.Trim().Length == 0)
					continue;
				string[] cells = text.Split(',');
				lines.Add(cells);
				if (cells.Length > valueMaxNum)
					valueMaxNum = cells.Length;
			}
		}
	}

	public int LineMaxNum
	{
		get { return lines.Count; }
	}

	/// <summary>
	/// Cell count of the widest line.
	/// </summary>
	public int ValueMaxNum
	{
		get { return valueMaxNum; }
	}

	public void SetLine(int index)
	{
		line = index;
		cell = 0;
	}

	/// <summary>
	/// False (and the cursor stays) when there is no further line.
	/// </summary>
	public bool NextLine()
	{
		if (line + 1 >= lines.Count)
			return false;
		line++;
		cell = 0;
		return true;
	}

	/// <summary>
	/// The next cell of the line; empty past its end.
	/// </summary>
	public string GetString()
	{
		if (line >= lines.Count || cell >= lines[line].Length)
			return string.Empty;
		return lines[line][cell++];
	}

	/// <summary>
	/// The next cell as an int; 0 past the end of the line.
	/// </summary>
	public int GetInt()
	{
		string text = GetString().Trim();
		return text.Length == 0 ? 0 : int.Parse(text);
	}
}
