using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// One node of a JSON tree. An object node keeps its children (HashObjects, or null for a JSON
/// null) in Value, a table that keeps the order the keys came in; Table is that table. A leaf keeps
/// the raw value (string, int, long, double, bool, or any object a caller wraps) and has no Table.
/// </summary>
public class HashObject
{
	public object Value;

	/// <summary>
	/// An empty object node, ready for children.
	/// </summary>
	public HashObject()
	{
		Value = new OrderedTable();
	}

	/// <summary>
	/// A dictionary (Hash, Hashtable) becomes an object node whose entries are wrapped as children,
	/// nested dictionaries included; anything else becomes a leaf.
	/// </summary>
	public HashObject(object value)
	{
		IDictionary dict = value as IDictionary;
		if (dict == null)
		{
			Value = value;
			return;
		}
		OrderedTable table = new OrderedTable();
		foreach (DictionaryEntry entry in dict)
			table[entry.Key.ToString()] = entry.Value == null || entry.Value is HashObject ? entry.Value : new HashObject(entry.Value);
		Value = table;
	}

	public Hashtable Table
	{
		get { return Value as Hashtable; }
	}

	/// <summary>
	/// The child under key, or null when there is none or this node is a leaf. Setting a child on a
	/// leaf makes it an object node.
	/// </summary>
	public HashObject this[string key]
	{
		get
		{
			Hashtable table = Table;
			if (table == null || key == null)
				return null;
			return table[key] as HashObject;
		}
		set
		{
			if (Table == null)
				Value = new OrderedTable();
			Table[key] = value;
		}
	}

	public HashObject this[object key]
	{
		get { return this[key == null ? null : key.ToString()]; }
		set { this[key.ToString()] = value; }
	}

	public void Remove(object key)
	{
		if (Table != null && key != null)
			Table.Remove(key.ToString());
	}

	public UnityScript.Lang.Array Object_keys()
	{
		UnityScript.Lang.Array keys = new UnityScript.Lang.Array();
		if (Table != null)
			foreach (object key in Table.Keys)
				keys.Add(key);
		return keys;
	}

	/// <summary>
	/// A leaf gives its value as text ("" for null, "true"/"false" for a bool); an object node gives
	/// its JSON text.
	/// </summary>
	public override string ToString()
	{
		if (Table == null && !(Value is bool))
			return Convert.ToString(Value, CultureInfo.InvariantCulture);
		StringBuilder sb = new StringBuilder();
		WriteJson(sb, this);
		return sb.ToString();
	}

	private static void WriteJson(StringBuilder sb, object node)
	{
		HashObject obj = node as HashObject;
		object value = obj == null ? null : obj.Value;
		if (value is Hashtable)
		{
			sb.Append('{');
			string comma = "";
			foreach (DictionaryEntry entry in obj.Table)
			{
				sb.Append(comma);
				WriteJson(sb, new HashObject(entry.Key));
				sb.Append(':');
				WriteJson(sb, entry.Value);
				comma = ",";
			}
			sb.Append('}');
		}
		else if (value is bool)
			sb.Append((bool)value ? "true" : "false");
		else if (value is int || value is long || value is double || value is float)
			sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		else if (value == null)
			sb.Append("null");
		else
			sb.Append('"').Append(value.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t")).Append('"');
	}

	/// <summary>
	/// A Hashtable that gives its keys and entries back in the order they were first added.
	/// </summary>
	public class OrderedTable : Hashtable, IEnumerable
	{
		private ArrayList keys = new ArrayList();

		public override object this[object key]
		{
			get { return base[key]; }
			set
			{
				if (!ContainsKey(key))
					keys.Add(key);
				base[key] = value;
			}
		}

		public override void Add(object key, object value)
		{
			base.Add(key, value);
			keys.Add(key);
		}

		public override void Remove(object key)
		{
			if (!ContainsKey(key))
				return;
			base.Remove(key);
			keys.Remove(key);
		}

		public override void Clear()
		{
			base.Clear();
			keys.Clear();
		}

		public override ICollection Keys
		{
			get { return new ArrayList(keys); }
		}

		public override ICollection Values
		{
			get
			{
				ArrayList values = new ArrayList();
				foreach (object key in keys)
					values.Add(base[key]);
				return values;
			}
		}

		/// <summary>
		/// Walks a copy of the key list, so entries may be set or removed while enumerating.
		/// </summary>
		public override IDictionaryEnumerator GetEnumerator()
		{
			return new Enumerator(this, keys.ToArray());
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private class Enumerator : IDictionaryEnumerator
		{
			private Hashtable table;
			private object[] keys;
			private int index = -1;

			public Enumerator(Hashtable table, object[] keys)
			{
				this.table = table;
				this.keys = keys;
			}

			public bool MoveNext()
			{
				return ++index < keys.Length;
			}

			public void Reset()
			{
				index = -1;
			}

			public object Key
			{
				get { return keys[index]; }
			}

			public object Value
			{
				get { return table[keys[index]]; }
			}

			public DictionaryEntry Entry
			{
				get { return new DictionaryEntry(Key, Value); }
			}

			public object Current
			{
				get { return Entry; }
			}
		}
	}
}
