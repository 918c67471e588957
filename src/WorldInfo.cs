/*
 * Plain record of one world entry: id, names, date, flags, population and language.
 */
using System;

[Serializable]
public class WorldInfo
{
	///id
    public int worldId;
    ///name
    public string worldName;
	///player name
	public string playerName;
    public string worldDate;
	public bool selected;
	public bool isTest;
	public int population;
	public string language;
};
