/*
 * Init stores the project token and TrackEventWithProperties reads it, so Init must run first.
 * Each call builds the event dictionaries, serializes and encodes them, and queues a
 * fire-and-forget GET through LgWebManager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using EvbeNia.Networking;

namespace EvbeNia.ExternalIntegration
{
	/// <summary>
	/// Analytics through MixPanel's tracking endpoint: each event is a GET whose "data" parameter is
	/// the base64 of {"event":name,"properties":{"token":token,...}}.
	/// </summary>
	public static class LgMixpanel
	{
		static string token;
		
		public static void Init(string appToken)
		{
			token = appToken;
		}
		
		public static void TrackEventWithProperties(string eventName, Dictionary<string, object> props)
		{
			Dictionary<string, object> properties = new Dictionary<string, object>();
			// The token goes in first, so a "token" entry in props overwrites it through the
			// indexer below instead of throwing as Add would.
			properties.Add("token", token);
			foreach (KeyValuePair<string, object> prop in props)
			{
				properties[prop.Key] = prop.Value;
			}
			Dictionary<string, object> trackedEvent = new Dictionary<string, object>();
			trackedEvent.Add("event", eventName);
			trackedEvent.Add("properties", properties);
			
			Dictionary<string, object> query = new Dictionary<string, object>();
			query.Add("data", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(trackedEvent))));
			// The EVBENIA_MIXPANEL_URL environment variable can replace the endpoint. The returned
			// request id is dropped, so no code reads the reply.
			LgWebManager.SendRequest(new LgWebRequest(EvbeNiaParams.Setting("EVBENIA_MIXPANEL_URL", "https://api.mixpanel.com/track/"),
				LgHttpMethods.GET, query), null);
		}
	}
}
