using System;

/// <summary>
/// The tutorial definitions as JsonFx deserializes them from one file (NewFteMgr.ParseByJsonFx):
/// {"tables": [ ...NewFteData... ]}.
/// </summary>
[Serializable]
public class TaskDataTables
{
	public NewFteData[] tables;
}
