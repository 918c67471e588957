// Stands in for JsonFx.Json's JsonReader (JsonFx is served by no package registry): the two
// Deserialize calls the files make, done by Newtonsoft.Json.
using System;
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value);
		}

		public static object Deserialize(string value, Type type)
		{
			return JsonConvert.DeserializeObject(value, type);
		}
	}
}
