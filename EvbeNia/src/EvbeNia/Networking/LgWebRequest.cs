using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace EvbeNia.Networking
{
	/// <summary>
	/// One HTTP request for LgWebManager. GET and DELETE send the parameters in the query string,
	/// POST and PUT as a JSON body. The parameters are read when the request is sent, so they can
	/// still be added to after the request is built.
	/// </summary>
	public class LgWebRequest
	{
		string url;
		LgHttpMethods method;
		Dictionary<string, object> parameters;
		
		public LgWebRequest(string url, LgHttpMethods method, Dictionary<string, object> parameters)
		{
			this.url = url;
			this.method = method;
			this.parameters = parameters;
		}
		
		/// <summary>
		/// With a publicKey the request is signed with OAuth 1.0 (HMAC-SHA1, consumer key and
		/// secret only) in an Authorization header.
		/// </summary>
		internal HttpRequestMessage CreateMessage(string secretKey, string publicKey)
		{
			bool inQuery = method == LgHttpMethods.GET || method == LgHttpMethods.DELETE;
			string[] urlParts = url.Split(new char[] { '?' }, 2);
			
			// name/value pairs of the query: those already in the url, then the parameters
			List<KeyValuePair<string, string>> query = new List<KeyValuePair<string, string>>();
			if (urlParts.Length > 1)
			{
				foreach (string pair in urlParts[1].Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] nameValue = pair.Split(new char[] { '=' }, 2);
					query.Add(new KeyValuePair<string, string>(Uri.UnescapeDataString(nameValue[0]),
						nameValue.Length > 1 ? Uri.UnescapeDataString(nameValue[1]) : string.Empty));
				}
			}
			if (inQuery)
			{
				foreach (KeyValuePair<string, object> parameter in parameters)
				{
					query.Add(new KeyValuePair<string, string>(parameter.Key, Convert.ToString(parameter.Value, CultureInfo.InvariantCulture)));
				}
			}
			
			List<string> encodedQuery = query.ConvertAll(p => Encode(p.Key) + "=" + Encode(p.Value));
			HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method.ToString()),
				encodedQuery.Count > 0 ? urlParts[0] + "?" + string.Join("&", encodedQuery) : urlParts[0]);
			if (!inQuery)
			{
				message.Content = new StringContent(JsonSerializer.Serialize(parameters), Encoding.UTF8, "application/json");
			}
			if (publicKey != null)
			{
				message.Headers.TryAddWithoutValidation("Authorization", OAuthHeader(urlParts[0], query, secretKey, publicKey));
			}
			return message;
		}
		
		string OAuthHeader(string baseUrl, List<KeyValuePair<string, string>> query, string secretKey, string publicKey)
		{
			List<KeyValuePair<string, string>> oauth = new List<KeyValuePair<string, string>>();
			oauth.Add(new KeyValuePair<string, string>("oauth_consumer_key", publicKey));
			oauth.Add(new KeyValuePair<string, string>("oauth_nonce", Guid.NewGuid().ToString("N")));
			oauth.Add(new KeyValuePair<string, string>("oauth_signature_method", "HMAC-SHA1"));
			oauth.Add(new KeyValuePair<string, string>("oauth_timestamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString()));
			oauth.Add(new KeyValuePair<string, string>("oauth_version", "1.0"));
			
			// signature base string: method, url without query, and every parameter encoded and
			// sorted by name, then value
			List<KeyValuePair<string, string>> signed = new List<KeyValuePair<string, string>>(query);
			signed.AddRange(oauth);
			signed = signed.ConvertAll(p => new KeyValuePair<string, string>(Encode(p.Key), Encode(p.Value)));
			signed.Sort((x, y) => x.Key == y.Key ? string.CompareOrdinal(x.Value, y.Value) : string.CompareOrdinal(x.Key, y.Key));
			string baseString = method + "&" + Encode(new Uri(baseUrl).GetLeftPart(UriPartial.Path)) + "&"
				+ Encode(string.Join("&", signed.ConvertAll(p => p.Key + "=" + p.Value)));
			byte[] signature = HMACSHA1.HashData(Encoding.UTF8.GetBytes(Encode(secretKey) + "&"), Encoding.UTF8.GetBytes(baseString));
			oauth.Add(new KeyValuePair<string, string>("oauth_signature", Convert.ToBase64String(signature)));
			
			return "OAuth " + string.Join(", ", oauth.ConvertAll(p => Encode(p.Key) + "=\"" + Encode(p.Value) + "\""));
		}
		
		/// <summary>
		/// RFC 3986 percent-encoding, as OAuth asks.
		/// </summary>
		static string Encode(string s)
		{
			return Uri.EscapeDataString(s);
		}
	}
}
