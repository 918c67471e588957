using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace UILayout
{
	/// <summary>
	/// Reads a layout file: XML whose elements are frames, named by class (Grid, Panel,
	/// UIObjContainForLayout) or by UIFrameLayoutAttribute (Menu). props gives the objects the file
	/// may name ("@ThisMenu" is the menu or control the layout is for).
	/// </summary>
	public static class XAMLResReader
	{
		private static Dictionary<string, Type> gm_frameTypes;

		public static object ReadFile(Stream stream, Dictionary<string, object> props)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);
			return ReadFrame(doc.DocumentElement, props);
		}

		public static UIFrame ReadFrame(XmlElement node, Dictionary<string, object> props)
		{
			if (gm_frameTypes == null)
			{
				gm_frameTypes = new Dictionary<string, Type>();
				foreach (Type type in typeof(UIFrame).Assembly.GetTypes())
				{
					if (!typeof(UIFrame).IsAssignableFrom(type))
						continue;
					UIFrameLayoutAttribute attr = (UIFrameLayoutAttribute)Attribute.GetCustomAttribute(type, typeof(UIFrameLayoutAttribute));
					gm_frameTypes[attr != null ? attr.TypeName : type.Name] = type;
				}
			}
			Type frameType;
			if (!gm_frameTypes.TryGetValue(node.Name, out frameType))
				throw new XmlException("Unknown layout element " + node.Name);
			UIFrame frame = (UIFrame)Activator.CreateInstance(frameType);
			frame.ReadXml(node, props);
			return frame;
		}

		/// <summary>
		/// path is a name given in props, then public fields or properties separated by dots:
		/// "@ThisMenu.chromBtnsScroll".
		/// </summary>
		public static object GetObject(string path, Dictionary<string, object> props)
		{
			string[] parts = path.Split('.');
			object obj = props[parts[0]];
			for (int i = 1; i < parts.Length && obj != null; i++)
			{
				FieldInfo field = obj.GetType().GetField(parts[i], BindingFlags.Public | BindingFlags.Instance);
				obj = field != null ? field.GetValue(obj) : obj.GetType().GetProperty(parts[i]).GetValue(obj, null);
			}
			return obj;
		}
	}
}
