// Stands in for the MiniJSON code library (a single-file JSON encoder/decoder); the text handling is handed to
// Newtonsoft.Json.
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class MiniJSON
{
	/// <summary>
	/// Objects come back as Hashtable, arrays as ArrayList and numbers as double; text that is not JSON gives null.
	/// </summary>
	public static object jsonDecode(string json)
	{
		try
		{
			JsonTextReader reader = new JsonTextReader(new StringReader(json));
			reader.DateParseHandling = DateParseHandling.None;
			return ToPlain(JToken.ReadFrom(reader));
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public static string jsonEncode(object json)
	{
		return JsonConvert.SerializeObject(json);
	}

	static object ToPlain(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				Hashtable table = new Hashtable();
				foreach (JProperty property in ((JObject)token).Properties())
				{
					table[property.Name] = ToPlain(property.Value);
				}
				return table;
			case JTokenType.Array:
				ArrayList list = new ArrayList();
				foreach (JToken item in token)
				{
					list.Add(ToPlain(item));
				}
				return list;
			case JTokenType.Integer:
			case JTokenType.Float:
				return token.Value<double>();
			default:
				return ((JValue)token).Value;
		}
	}
}
