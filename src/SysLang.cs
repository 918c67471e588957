using System;

/// <summary>
/// A language the game offers: id, strKey (its name is "Language." + strKey in the string table),
/// fileName (its string table is "s_" + fileName).
/// </summary>
[Serializable]
public class SysLang
{
	public int id;
	public string strKey;
	public string fileName;
}
