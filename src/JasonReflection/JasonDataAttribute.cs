using System;

namespace JasonReflection
{
	/// <summary>
	/// Marks where JasonConvertHelper fills a member from. On a field or property: the key it comes
	/// from, and for a Hashtable the types of its keys and values (MapKey, MapValue; a generic
	/// Dictionary gives its own). On a class with no key: its unmarked fields are filled too, each
	/// from the key of its own name. On a class with a key: MapKey and MapValue of its member of that
	/// name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property)]
	public class JasonDataAttribute : Attribute
	{
		/// <summary>
		/// How a class marked without a key is searched: by its fields' names (Field) or by the
		/// class type as a whole (ClassType); both fill the unmarked fields by name.
		/// </summary>
		public enum SearchType
		{
			Field,
			ClassType
		}

		public string Key;
		public Type MapKey;
		public Type MapValue;
		public SearchType SearchInfo;

		public JasonDataAttribute()
		{
		}

		public JasonDataAttribute(string key)
		{
			Key = key;
		}
	}
}
