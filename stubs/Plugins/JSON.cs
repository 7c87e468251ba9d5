// Stands in for the JSON text library the framework's web code called (a single-class JSON decoder); the parsing is
// handed to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class JSON
{
	static bool lastDecodeSuccessful;

	/// <summary>
	/// Decodes a JSON object into one flat dictionary: every plain value is keyed by its path from the root with a
	/// leading '.', e.g. ".lastmoddate", ".Session.SessionId" or ".Items[0].Id". Numbers come back as long or double.
	/// Text that is not a JSON object gives null, and LastDecodeSuccessful then answers false.
	/// </summary>
	public static Dictionary<string, object> JsonObjectDecodeToDictionary(string json)
	{
		Dictionary<string, object> result = null;
		try
		{
			JsonTextReader reader = new JsonTextReader(new StringReader(json));
			reader.DateParseHandling = DateParseHandling.None;
			JObject root = JObject.Load(reader);
			result = new Dictionary<string, object>();
			foreach (JToken token in root.Descendants())
			{
				JValue value = token as JValue;
				if (value != null)
				{
					result["." + value.Path] = value.Value;
				}
			}
		}
		catch (Exception)
		{
			result = null;
		}
		lastDecodeSuccessful = result != null;
		return result;
	}

	public static bool LastDecodeSuccessful()
	{
		return lastDecodeSuccessful;
	}
}
