// Stands in for the outside servers the game calls: the Landevo Games-Platform API, MixPanel tracking, the studio's
// server-message file and StackMob's user API. They are not rebuilt: each route answers from the request and from
// what this server has stored, and every request handled prints one line.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

public class StandInServer
{
	const string LandevoApi = "/GamesPlatformApiRestV1.svc/";

	readonly HttpListener listener = new HttpListener();
	readonly List<string> sessions = new List<string>();
	readonly List<string> events = new List<string>();
	readonly List<string> puts = new List<string>();
	/// <summary>
	/// StackMob users by "class/username", and the "class/username" of each session token a login gave out.
	/// </summary>
	readonly Dictionary<string, JsonObject> users = new Dictionary<string, JsonObject>();
	readonly Dictionary<string, string> logins = new Dictionary<string, string>();
	string storeTree;
	string serverMessage;

	/// <summary>
	/// Body of each Landevo session created; session id n is entry n - 1.
	/// </summary>
	public IReadOnlyList<string> Sessions { get { lock (this) return sessions.ToArray(); } }

	/// <summary>
	/// Each MixPanel event received, as its decoded JSON.
	/// </summary>
	public IReadOnlyList<string> Events { get { lock (this) return events.ToArray(); } }

	/// <summary>
	/// Each Landevo Put received, as its route, a space, and its body.
	/// </summary>
	public IReadOnlyList<string> Puts { get { lock (this) return puts.ToArray(); } }

	public void Start(int port, string treeFile, string messageFile)
	{
		storeTree = File.ReadAllText(treeFile);
		serverMessage = File.ReadAllText(messageFile);
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Listen) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	void Listen()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			lock (this)
			{
				try
				{
					Handle(context);
				}
				catch (Exception e)
				{
					// A request the stand-in cannot read fails alone; the server keeps listening.
					Console.WriteLine("[Servers] " + context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> 500 " + e.Message);
					context.Response.StatusCode = 500;
					context.Response.Close();
				}
			}
		}
	}

	void Handle(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
		string path = request.Url.AbsolutePath;
		int status = 200;
		string reply;
		string shown = request.Url.Query;
		if (path.Contains(LandevoApi))
		{
			reply = Landevo(path.Substring(path.IndexOf(LandevoApi) + LandevoApi.Length), body, ref status);
		}
		else if (path.StartsWith("/track"))
		{
			reply = Track(request.QueryString["data"] ?? HttpUtility.ParseQueryString(body)["data"]);
			// The log names the event instead of the base64 text.
			shown = reply == "1" ? " event " + JsonNode.Parse(events[events.Count - 1])["event"] : "";
		}
		else if (path.Substring(path.LastIndexOf('/') + 1).StartsWith("ServerMessage"))
		{
			reply = serverMessage;
		}
		else if (path.StartsWith("/stackmob/"))
		{
			reply = StackMob(request, context.Response, path.Split('/', StringSplitOptions.RemoveEmptyEntries), Parameters(request.QueryString, body), ref status);
		}
		else
		{
			status = 404;
			reply = "{\"error\":\"No such route: " + path + "\"}";
		}
		string line = reply.Replace('\n', ' ');
		Console.WriteLine("[Servers] " + request.HttpMethod + " " + path + shown + " -> " + status + " " + (line.Length > 80 ? line.Substring(0, 80) + "..." : line));
		byte[] bytes = Encoding.UTF8.GetBytes(reply);
		context.Response.StatusCode = status;
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	/// <summary>
	/// Landevo's routes: every call but Tracking/Session/Get must name a session this server gave out.
	/// </summary>
	string Landevo(string route, string body, ref int status)
	{
		if (route == "Tracking/Session/Get")
		{
			sessions.Add(body);
			return "{\"SessionId\":" + sessions.Count + "}";
		}
		JsonNode request = JsonNode.Parse(body);
		int session;
		if (!int.TryParse(request?["Session"]?["SessionId"]?.ToString(), out session) || session < 1 || session > sessions.Count)
		{
			status = 401;
			return "{\"Message\":\"Unknown session\"}";
		}
		if (route == "Publisher/App/Store/Tree/Get")
		{
			return storeTree;
		}
		if (route == "Publisher/App/Category/Tree/Get")
		{
			JsonNode category = FindCategory(JsonNode.Parse(storeTree), request["CategoryId"]?.ToString());
			if (category != null)
			{
				return category.ToJsonString();
			}
			status = 404;
			return "{\"Message\":\"No category " + request["CategoryId"] + "\"}";
		}
		if (route.EndsWith("/Put"))
		{
			puts.Add(route + " " + body);
			return "{\"Success\":true,\"Recorded\":" + puts.Count + "}";
		}
		status = 404;
		return "{\"Message\":\"No such route: " + route + "\"}";
	}

	/// <summary>
	/// A category is an object of the tree that holds items or categories, found by its Id.
	/// </summary>
	static JsonNode FindCategory(JsonNode node, string id)
	{
		JsonObject obj = node as JsonObject;
		if (obj != null && obj["Id"]?.ToString() == id && (obj.ContainsKey("Items") || obj.ContainsKey("Categories")))
		{
			return node;
		}
		IEnumerable<JsonNode> children = obj != null ? obj.Select(pair => pair.Value) : node as JsonArray;
		if (children != null)
		{
			foreach (JsonNode child in children)
			{
				JsonNode found = FindCategory(child, id);
				if (found != null) return found;
			}
		}
		return null;
	}

	/// <summary>
	/// MixPanel's tracking call: data is base64 JSON {"event":..., "properties":{...}}; "1" when recorded, else "0".
	/// </summary>
	string Track(string data)
	{
		try
		{
			// A '+' of the base64 text sent unescaped arrives as a space.
			string json = Encoding.UTF8.GetString(Convert.FromBase64String(data.Replace(' ', '+')));
			if (JsonNode.Parse(json)?["event"] == null) return "0";
			events.Add(json);
			return "1";
		}
		catch (Exception)
		{
			return "0";
		}
	}

	/// <summary>
	/// StackMob's user routes, /stackmob/{sub}/api/0/{app}/{class}[/{username}|/login|/logout|/createUserWithFacebook|
	/// /facebookLogin]: users are kept in memory, a user made with a Facebook token (fb_at) logs in with that token, a
	/// login gives a session cookie, and neither the password nor the token is sent back.
	/// </summary>
	string StackMob(HttpListenerRequest request, HttpListenerResponse response, string[] segments, JsonObject parameters, ref int status)
	{
		string cookie = "session_" + segments[4];
		string name = segments.Length > 6 ? segments[6] : parameters["username"]?.ToString();
		string facebookToken = parameters["fb_at"]?.ToString();
		bool withFacebook = name == "createUserWithFacebook";
		if ((withFacebook || name == "facebookLogin") && string.IsNullOrEmpty(facebookToken))
		{
			status = 401;
			return "{\"error\":\"No Facebook token\"}";
		}
		if (withFacebook)
		{
			name = parameters["username"]?.ToString();
		}
		if (name == "logout")
		{
			string token = request.Cookies[cookie]?.Value;
			if (token == null || !logins.Remove(token))
			{
				status = 401;
				return "{\"error\":\"Not logged in\"}";
			}
			response.Headers.Add("Set-Cookie", cookie + "=; Expires=Thu, 01 Jan 1970 00:00:00 GMT");
			return "{}";
		}
		string key = segments[5] + "/" + (name == "login" ? parameters["username"]?.ToString() : name);
		JsonObject user;
		users.TryGetValue(key, out user);
		if (name == "facebookLogin")
		{
			key = users.Keys.FirstOrDefault(k => k.StartsWith(segments[5] + "/") && users[k]["fb_at"]?.ToString() == facebookToken);
			user = key != null ? users[key] : null;
		}
		if (name == "login" || name == "facebookLogin")
		{
			if (user == null || name == "login" && user["password"]?.ToString() != parameters["password"]?.ToString())
			{
				status = 401;
				return "{\"error\":\"Invalid username, password or Facebook token\"}";
			}
			string token = Guid.NewGuid().ToString("N");
			logins[token] = key;
			response.Headers.Add("Set-Cookie", cookie + "=" + token);
		}
		else if (request.HttpMethod == "POST" || withFacebook)
		{
			if (string.IsNullOrEmpty(name) || user != null)
			{
				status = 409;
				return "{\"error\":\"Username taken or missing: " + name + "\"}";
			}
			user = new JsonObject { ["createddate"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
			users[key] = user;
			Update(user, parameters);
			status = 201;
		}
		else if (user == null)
		{
			status = 404;
			return "{\"error\":\"No user " + name + "\"}";
		}
		else if (request.HttpMethod == "PUT")
		{
			Update(user, parameters);
		}
		else if (request.HttpMethod == "DELETE")
		{
			users.Remove(key);
			return "{}";
		}
		JsonObject shown = (JsonObject)user.DeepClone();
		shown.Remove("password");
		shown.Remove("fb_at");
		return shown.ToJsonString();
	}

	static void Update(JsonObject user, JsonObject parameters)
	{
		foreach (KeyValuePair<string, JsonNode> pair in parameters)
		{
			if (!pair.Key.StartsWith("_")) user[pair.Key] = pair.Value?.DeepClone();
		}
		user["lastmoddate"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	/// <summary>
	/// The query string and the body (a JSON object or a form) as one set of parameters.
	/// </summary>
	static JsonObject Parameters(NameValueCollection query, string body)
	{
		JsonObject parameters = body.TrimStart().StartsWith("{") ? (JsonObject)JsonNode.Parse(body) : new JsonObject();
		NameValueCollection form = body.TrimStart().StartsWith("{") ? new NameValueCollection() : HttpUtility.ParseQueryString(body);
		foreach (NameValueCollection values in new[] { query, form })
		{
			foreach (string name in values.AllKeys.Where(name => name != null))
			{
				parameters[name] = values[name];
			}
		}
		return parameters;
	}
}
