using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// The string table behind Datas.getArString: one JSON object of key to text, UTF-8, such as
/// {"config": "{\"version\":\"1\",\"ok\":true}", "Common.OK_Button": "OK"}. A missing key gives "".
/// </summary>
public class KBNString
{
	private Hashtable strings;

	public void Init(byte[] bytes)
	{
		HashObject table = JSONParse.defaultInst().Parse(Encoding.UTF8.GetString(bytes));
		if (table == null || table.Table == null)
			throw new FormatException("not a string table");
		strings = table.Table;
	}

	/// <summary>
	/// Throws when the file can't be read or is no string table; the caller falls back to the
	/// bundled one.
	/// </summary>
	public void Init(FileInfo file)
	{
		Init(File.ReadAllBytes(file.FullName));
	}

	public string LoadStr(string key)
	{
		HashObject str = strings == null || key == null ? null : strings[key] as HashObject;
		return str == null ? string.Empty : str.ToString();
	}

	public string this[string key]
	{
		get { return LoadStr(key); }
	}

	public bool Contains(string key)
	{
		return strings != null && key != null && strings[key] != null;
	}

	public bool IsStringReady()
	{
		return strings != null;
	}
}
