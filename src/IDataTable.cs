/// <summary>
/// A game-data table read by key (the item list: "i" + item id gives the item's row). A HashObject
/// table is one.
/// </summary>
public class IDataTable
{
	private HashObject table;

	public HashObject this[string key]
	{
		get { return table == null ? null : table[key]; }
	}

	public static implicit operator IDataTable(HashObject table)
	{
		IDataTable t = new IDataTable();
		t.table = table;
		return t;
	}
}
