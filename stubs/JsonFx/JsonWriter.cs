// Stands in for JsonFx.Json's JsonWriter (JsonFx is served by no package registry): Serialize,
// done by Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value);
		}
	}
}
