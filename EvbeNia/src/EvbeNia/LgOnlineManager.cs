using System.Collections.Generic;
using EvbeNia.LGJSON;
using EvbeNia.Networking;

namespace EvbeNia
{
	/// <summary>
	/// Fetches the server message (EngineParams.ServerMessageURL), a JSON object of custom
	/// parameters, when built and on every scene load. IsOnline tells whether the last fetch got a
	/// reply.
	/// </summary>
	public class LgOnlineManager : LgManager
	{
		static bool bOnline = false;
		static JSONObject serverMessage = null;
		int requestId = -1;
		
		public LgOnlineManager() : base("LgOnlineManager")
		{
			LgWebManager.finishedResponse += FinishedResponse;
			FetchServerMessage();
		}
		
		public override void DoDestroy()
		{
			LgWebManager.finishedResponse -= FinishedResponse;
			base.DoDestroy();
		}
		
		public override void DoOnApplicationLoadScene()
		{
			FetchServerMessage();
		}
		
		void FetchServerMessage()
		{
			requestId = LgWebManager.SendRequest(new LgWebRequest(LgCore.EngineParams.ServerMessageURL, LgHttpMethods.GET,
				new Dictionary<string, object>()), null);
		}
		
		void FinishedResponse(LgWebResponse response)
		{
			if (response.ID == requestId)
			{
				bOnline = response.http_status.StartsWith("2");
				serverMessage = bOnline ? new JSONObject(response.Text) : null;
				DebugLog("Server message: " + response.http_status + " " + response.Text, "LgOnlineManager");
			}
		}
		
		public static bool IsOnline()
		{
			return bOnline;
		}
		
		/// <summary>
		/// The string member of that name in the server message; null when there is none or no
		/// message arrived.
		/// </summary>
		public static string GetCustomParam(string name)
		{
			if (serverMessage != null)
			{
				int index = serverMessage.keys.IndexOf(name);
				if (index >= 0 && ((JSONObject)serverMessage.list[index]).type == JSONObject.Type.STRING)
				{
					return ((JSONObject)serverMessage.list[index]).str;
				}
			}
			return null;
		}
	}
}
