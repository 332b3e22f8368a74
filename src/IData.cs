using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Base of the save classes: a string key to string value table, written out as "key=value" lines.
/// The encrypt/decrypt flags are taken, but the text stays plain.
/// </summary>
public abstract class IData
{
	private Dictionary<string, string> table = new Dictionary<string, string>();

	/// <summary>
	/// Null when the key was never set.
	/// </summary>
	public string GetData(string key)
	{
		string value;
		table.TryGetValue(key, out value);
		return value;
	}

	public void SetData<T>(string key, T value)
	{
		table[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	public string ExportSaveData(bool isEncrypt)
	{
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, string> pair in table)
			sb.Append(pair.Key).Append('=').Append(pair.Value).Append('\n');
		return sb.ToString();
	}

	/// <summary>
	/// Read values are laid over the ones already set (the defaults); null (no file) changes nothing.
	/// </summary>
	public void ImportSaveData(string data, bool isDecrypt)
	{
		if (data == null)
			return;
		foreach (string line in data.Split('\n'))
		{
			int sep = line.IndexOf('=');
			if (sep > 0)
				table[line.Substring(0, sep)] = line.Substring(sep + 1).TrimEnd('\r');
		}
	}
}
