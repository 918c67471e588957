using System.Reflection;

/// <summary>
/// Lookups by name for the game data tables and the tutorial: a path into a HashObject tree, a
/// menu by its name, a member of an object by its name, the number inside a name.
/// </summary>
public class UtilityTools
{
	/// <summary>
	/// data[path[0]][path[1]]..., or null as soon as a step is missing.
	/// </summary>
	public static HashObject Find(HashObject data, object[] path)
	{
		HashObject node = data;
		for (int i = 0; i < path.Length && node != null; i++)
			node = node[path[i]];
		return node;
	}

	// The loaded menu of that name ("MainChrom", "BarrackMenu"...), or null.
	public static Menu GetMenuObject(string menuName)
	{
		if (MenuMgr.getInstance() == null)
			return null;
		return MenuMgr.getInstance().getMenu(menuName);
	}

	/// <summary>
	/// The value of the field or property of that name on the object (public or not), or null.
	/// </summary>
	public static object GetClassMemberObject(object parent, string name)
	{
		if (parent == null)
			return null;
		BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
		for (System.Type type = parent.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo field = type.GetField(name, flags);
			if (field != null)
				return field.GetValue(parent);
			PropertyInfo property = type.GetProperty(name, flags);
			if (property != null && property.GetIndexParameters().Length == 0)
				return property.GetValue(parent, null);
		}
		return null;
	}

	// The number made of the digits in the name: "arrayItem3" gives 3, "2" gives 2.
	public static int GetNumberInt(string name)
	{
		return _Global.INT32(_Global.FilterStringToNumberStr(name));
	}
}
