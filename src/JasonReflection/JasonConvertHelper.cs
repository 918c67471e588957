using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace JasonReflection
{
	/// <summary>
	/// Fills an object's members marked with JasonData from a HashObject, converting each value to
	/// the member's type.
	/// </summary>
	public class JasonConvertHelper
	{
		/// <summary>
		/// A key missing from data leaves its member as it was. False when obj or data is null or
		/// not an object node, or a value does not convert to its member's type.
		/// </summary>
		public static bool ParseToObjectOnce(object obj, HashObject data)
		{
			if (obj == null || data == null || data.Table == null)
				return false;
			try
			{
				Fill(obj, data);
				return true;
			}
			catch (Exception e)
			{
				UnityEngine.Debug.Log("JasonConvertHelper: " + obj.GetType().Name + ": " + e.Message);
				return false;
			}
		}

		private static void Fill(object obj, HashObject data)
		{
			Type type = obj.GetType();
			JasonDataAttribute classAttr = Attribute.GetCustomAttribute(type, typeof(JasonDataAttribute)) as JasonDataAttribute;
			foreach (MemberInfo member in type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				FieldInfo field = member as FieldInfo;
				PropertyInfo property = member as PropertyInfo;
				if (field == null && (property == null || !property.CanWrite))
					continue;
				JasonDataAttribute attr = Attribute.GetCustomAttribute(member, typeof(JasonDataAttribute)) as JasonDataAttribute;
				if (attr == null && classAttr != null && (classAttr.Key == member.Name || classAttr.Key == null && field != null && field.IsPublic))
					attr = classAttr;
				if (attr == null)
					continue;
				HashObject node = data[attr.Key ?? member.Name];
				if (node == null)
					continue;
				if (field != null)
					field.SetValue(obj, ConvertTo(node, field.FieldType, attr.MapKey, attr.MapValue));
				else
					property.SetValue(obj, ConvertTo(node, property.PropertyType, attr.MapKey, attr.MapValue), null);
			}
		}

		private static object ConvertTo(HashObject node, Type type, Type mapKey, Type mapValue)
		{
			if (node == null || type == typeof(HashObject))
				return node;
			if (type == typeof(string))
				return node.ToString();
			Hashtable table = node.Table;
			if (table == null)
			{
				if (type.IsEnum)
					return Enum.ToObject(type, Convert.ToInt64(node.Value, CultureInfo.InvariantCulture));
				if (type == typeof(object))
					return node.Value;
				return Convert.ChangeType(node.Value, type, CultureInfo.InvariantCulture);
			}
			if (type.IsArray)
			{
				Array array = Array.CreateInstance(type.GetElementType(), table.Count);
				int index = 0;
				foreach (DictionaryEntry entry in table)
					array.SetValue(ConvertTo(entry.Value as HashObject, type.GetElementType(), null, null), index++);
				return array;
			}
			object result = Activator.CreateInstance(type, true);
			Type[] args = type.IsGenericType ? type.GetGenericArguments() : null;
			IDictionary dict = result as IDictionary;
			IList list = result as IList;
			if (dict != null)
			{
				if (args != null)
				{
					mapKey = args[0];
					mapValue = args[1];
				}
				foreach (DictionaryEntry entry in table)
					dict[mapKey == null ? entry.Key : Convert.ChangeType(entry.Key, mapKey, CultureInfo.InvariantCulture)] = mapValue == null ? entry.Value : ConvertTo(entry.Value as HashObject, mapValue, null, null);
			}
			else if (list != null)
			{
				foreach (DictionaryEntry entry in table)
					list.Add(args == null ? entry.Value : ConvertTo(entry.Value as HashObject, args[0], null, null));
			}
			else
				Fill(result, node);
			return result;
		}
	}
}
