using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;

namespace EvbeNia.Networking
{
	/// <summary>
	/// Sends HTTP requests in the background. Each Send call returns an id; the reply comes back
	/// later through finishedResponse, raised from DoUpdate on the main thread, with that id set. A
	/// request that gets no reply (no connection, timeout) answers "503" with an empty body, so
	/// callers take their error path.
	/// </summary>
	public class LgWebManager : LgManager
	{
		/// <summary>
		/// Every listener hears every reply and picks its own by response.ID.
		/// </summary>
		public static event Action<LgWebResponse> finishedResponse;
		public static LgWebManager onlyInstance = null;
		
		static HttpClient client;
		static int lastRequestId = 0;
		static ConcurrentQueue<LgWebResponse> receivedResponses = new ConcurrentQueue<LgWebResponse>();
		
		public LgWebManager() : base("LgWebManager")
		{
			DebugAssert(onlyInstance == null, "Multiple LgWebManager instances not supported!");
			onlyInstance = this;
			// Callers keep their cookies themselves and send them as headers.
			HttpClientHandler handler = new HttpClientHandler();
			handler.UseCookies = false;
			client = new HttpClient(handler);
			client.Timeout = TimeSpan.FromSeconds(LgCore.EngineParams.NET_HTTP_TIMEOUT);
		}
		
		public override void DoDestroy()
		{
			onlyInstance = null;
			base.DoDestroy();
		}
		
		public override void DoUpdate()
		{
			LgWebResponse response;
			while (receivedResponses.TryDequeue(out response))
			{
				DebugLog("Response " + response.ID + ": " + response.http_status + " " + response.http_message, "LgWebManager");
				if (finishedResponse != null)
				{
					finishedResponse(response);
				}
			}
		}
		
		public static int SendRequest(LgWebRequest request, Dictionary<string, object> headers)
		{
			return Send(request, null, null, headers);
		}
		
		public static int SendOAuthRequest(LgWebRequest request, string secretKey, string publicKey)
		{
			return Send(request, secretKey, publicKey, null);
		}
		
		public static int SendOAuthRequest(LgWebRequest request, string secretKey, string publicKey, Dictionary<string, string> headers)
		{
			return Send(request, secretKey, publicKey, headers);
		}
		
		static int Send(LgWebRequest request, string secretKey, string publicKey, IDictionary headers)
		{
			int id = ++lastRequestId;
			Receive(id, request, secretKey, publicKey, headers);
			return id;
		}
		
		/// <summary>
		/// The request and headers are read before the first await, so while Send still runs.
		/// </summary>
		static async void Receive(int id, LgWebRequest request, string secretKey, string publicKey, IDictionary headers)
		{
			LgWebResponse response;
			try
			{
				HttpRequestMessage message = request.CreateMessage(secretKey, publicKey);
				if (headers != null)
				{
					foreach (DictionaryEntry header in headers)
					{
						// Content headers such as Content-Type are refused on the request itself.
						if (!message.Headers.TryAddWithoutValidation((string)header.Key, header.Value.ToString()) && message.Content != null)
						{
							message.Content.Headers.Remove((string)header.Key);
							message.Content.Headers.TryAddWithoutValidation((string)header.Key, header.Value.ToString());
						}
					}
				}
				using (HttpResponseMessage reply = await client.SendAsync(message).ConfigureAwait(false))
				{
					IEnumerable<string> cookies;
					string setCookies = reply.Headers.TryGetValues("Set-Cookie", out cookies) ? string.Join(";", cookies) : string.Empty;
					string body = await reply.Content.ReadAsStringAsync().ConfigureAwait(false);
					response = new LgWebResponse(((int)reply.StatusCode).ToString(), reply.ReasonPhrase, body, setCookies);
				}
			}
			catch (Exception ex)
			{
				response = new LgWebResponse("503", ex.Message, string.Empty, string.Empty);
			}
			response.SetID(id);
			receivedResponses.Enqueue(response);
		}
	}
}
