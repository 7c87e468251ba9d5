/*
 * Wraps calls to a remote user and object REST service. Each public call checks its setup, clears
 * the previous result and builds an LgWebRequest from host, uri, the class name and a path. It
 * sends the request through LgWebManager.SendOAuthRequest, signed with the two keys, and
 * subscribes FinishedResponse to LgWebManager.finishedResponse. FinishedResponse ignores any
 * response whose ID differs from the stored id; for a match it unsubscribes, records status and
 * body, picks success or an error message, and stores or drops a session cookie. The UpdateUser
 * overloads and LogoutUser send that cookie back as a Cookie header, and LoginUser sends nothing
 * while one is held.
 */
using UnityEngine;
using System.Collections;
using EvbeNia.LGJSON;
using EvbeNia.Networking;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using EvbeNia;

namespace EvbeNia.ExternalIntegration
{

	public class StackMobRequest :  LgBaseClass
	{
		/// <summary>
		/// Set true only when the last matched response's status text contains "20". It chooses
		/// between respBody and errorMessage in RawResponse and gates DictResponse.
		/// </summary>
		private bool succesReporting = false;
		private bool done = false;
		/// <summary>
		/// ClearResponseInfo does not reset this, so after a failure it keeps that failure's text
		/// until a later failure replaces it. Before any failure, RawResponse returns this initial
		/// text.
		/// </summary>
		private string errorMessage = "Request not finished, still awaiting response from StackMob.";
		private string respBody = string.Empty;
		/// <summary>
		/// Holds "code" and "message" from the last matched response. It is emptied at the start of
		/// each call, so StatusCode reads "000" while waiting.
		/// </summary>
		private Hashtable status = new Hashtable();

		private string host = string.Empty;
		private string uri = string.Empty;
		private string appName = string.Empty;
		private string secretKey = string.Empty;
		private string publicKey = string.Empty;

		/// <summary>
		/// Request number returned by SendOAuthRequest. Each call overwrites it, so
		/// FinishedResponse acts only on the response to the latest call.
		/// </summary>
		private int id = 0;
		
		/// <summary>
		/// Cookie name at index 0 and value at index 1, as split in FinishedResponse. Callers
		/// require Length &gt; 1 before building a Cookie header, so a cookie with no '=' is stored
		/// but never sent.
		/// </summary>
		private string[] userSession; 
		
		private Dictionary<string,string> custHeaders = new Dictionary<string, string>();

		/// <summary>
		/// Leaves host, uri, app name and keys empty. SetSubDomain, SetAppName and SetKeys must run
		/// before a request passes the DebugAssert checks.
		/// </summary>
		public StackMobRequest ()
		{
			publicKey = string.Empty;
			secretKey = string.Empty;
			
			host = string.Empty;
			uri = string.Empty;
			appName = string.Empty;

		}
		public StackMobRequest(string subDomain, string appname)
		{
			publicKey = string.Empty;
			secretKey = string.Empty;
			appName = appname;
			// The host is the StackMob address with the subdomain filled in, and the uri "/api/0/"
			// plus the app name; both must be set before any call.
			SetSubDomain(subDomain);
			// For example, appname "game" gives "/api/0/game/", to which each call appends the
			// class name and path.
			uri = "/api/0/" + appname+"/";

		}

		public bool isDone
		{
			get
			{
				return done;
			}
		}

		public string StatusCode
		{
			get
			{ 
				// status is empty until a matched response fills it, and again after
				// ClearResponseInfo.
				if (status.ContainsKey("code"))
				{
					return status["code"].ToString();
				}
				else
					return "000"; 
			}
		}

		public string RawResponse
		{
			get
			{
				// Before a successful response this returns errorMessage, not the body.
				if(succesReporting)
					return respBody;
				else
					return errorMessage;
			}
			// Writes only respBody; FinishedResponse and ClearResponseInfo use it.
			private set
			{
				respBody = value;
			}
		}

		public string DebugStatusMessage
		{
			get
			{
				// Reads status keys directly, which is valid only after FinishedResponse has added
				// both; it does so before setting up the log line that uses this.
				if(done)
					return status["code"]+" - "+status["message"];
				else
					return "Request still in process, wait for a response before printing message";
			}
		}

		public Dictionary<string,object> DictResponse
		{
			get
			{

				if(respBody != null || respBody != string.Empty)
				{

					if(succesReporting)
					{
						// Decodes respBody again on every read. Returns null when the last request
						// failed or when JSON.LastDecodeSuccessful reports a failed decode.
						Dictionary<string,object> obj = JSON.JsonObjectDecodeToDictionary(respBody);
						if(JSON.LastDecodeSuccessful())
							return obj;
					}
				}
				return null;
			}
		}

		public void SetSubDomain(string subDomain)
		{
			// string.Format puts subDomain in place of {0} in the pattern that
			// EvbeNiaParams.Setting gives for this key.
			host = string.Format(EvbeNiaParams.Setting("EVBENIA_STACKMOB_URL", "https://{0}.mob1.stackmob.com"), subDomain);
		}

		public void SetAppName(string appname)
		{
			appName = appname;
			uri = "/api/0/" + appname+"/";
		}

		public void SetKeys(string secret, string publickey)
		{
			secretKey = secret;
			publicKey = publickey;
		}

		public void GetUser(string className, string user, int relationshipsDepth)
		{
			DebugAssert(uri != string.Empty && host != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");

			ClearResponseInfo();

			// Removes every run of whitespace, e.g. "Jane Doe" becomes "JaneDoe", so the path
			// segment has no spaces.
			user = Regex.Replace(user, @"([\s]+)", string.Empty);

			// For example, host + "/api/0/game/" + "user" + "/" + "JaneDoe".
			string desturi = host+uri+className+"/"+user;

			Dictionary<string,object> extra = new Dictionary<string,object>();

			// _expand carries relationshipsDepth as text, e.g. 2 becomes "2".
			extra.Add("_expand", relationshipsDepth.ToString());

			LgWebRequest request = new LgWebRequest(desturi,LgHttpMethods.GET,extra);

			//not setting the cookies because get calls dont require authentication
			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey);
			// Subscribed after sending; FinishedResponse removes this subscription once the
			// response with the matching id arrives.
			LgWebManager.finishedResponse += FinishedResponse;
		}

		public void CreateUser(string className, string user, string password)
		{
			DebugAssert(uri != string.Empty && appName != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");

			ClearResponseInfo();

			//WWW encoding caused issues with StackMob for parameter value, I am assuming it messed up their cryptography. 
			//Need to take out any spaces in the user info as a result. 
			user = Regex.Replace(user, @"([\s]+)", string.Empty);
			password = Regex.Replace(password, @"([\s]+)", string.Empty);

			Dictionary<string,object> extra = new Dictionary<string,object>();
			extra.Add("username",user);
			extra.Add("password",password);


			// POST to the class path with username and password as parameters and no Cookie
			// header.
			LgWebRequest request = new LgWebRequest(host+uri+className,LgHttpMethods.POST,extra);

			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey);
			LgWebManager.finishedResponse += FinishedResponse;
		}

		public void UpdateUser(string className, string user, string password,string key, object value)
		{
			Dictionary<string,object> extra = new Dictionary<string,object>();
			extra.Add(key,value);
			// Passing password selects the overload that also writes username and password into
			// the dictionary and sends a PUT to the class path.
			UpdateUser(className,user,password,extra);
		}
		public void UpdateUser(string classname, string user, Dictionary<string,object> keyValues)
		{
			DebugAssert(uri != string.Empty && appName != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");

			ClearResponseInfo();

			user = Regex.Replace(user, @"([\s]+)", string.Empty);

			// Rebuilt each call, so a Cookie header goes out only while a session is held. For
			// example, ["session_x","abc"] gives "session_x=abc;".
			custHeaders.Clear();
			if(userSession != null && userSession.Length > 1)
			{
				custHeaders.Add("Cookie", userSession[0]+"="+userSession[1]+";");
			}
			
			// Sends keyValues as given in a PUT to class/user; unlike the overload below, no
			// credentials are added.
			LgWebRequest request = new LgWebRequest(host+uri+classname+"/"+user,LgHttpMethods.PUT,keyValues);

			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey,custHeaders);
			LgWebManager.finishedResponse += FinishedResponse;
		}
	
		public void UpdateUser(string className, string user, string password,Dictionary<string,object> keyValues)
		{
			DebugAssert(uri != string.Empty && appName != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");

			ClearResponseInfo();

			//WWW encoding caused issues with StackMob for parameter value, I am assuming it messed up their cryptography. 
			//Need to take out any spaces in the user info as a result. 
			user = Regex.Replace(user, @"([\s]+)", string.Empty);
			password = Regex.Replace(password, @"([\s]+)", string.Empty);

			// These keys are set in the caller's dictionary, so it is changed, and any existing
			// "username" or "password" entry is replaced.
			keyValues["username"] = user;
			keyValues["password"] = password;

			custHeaders.Clear();
			if(userSession != null && userSession.Length > 1)
			{
				custHeaders.Add("Cookie", userSession[0]+"="+userSession[1]+";");
			}

			// The path is the class alone; the user appears only through the username entry in the
			// parameters.
			LgWebRequest request = new LgWebRequest(host+uri+className,LgHttpMethods.PUT,keyValues);

			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey,custHeaders);
			LgWebManager.finishedResponse += FinishedResponse;
		}

		public void RemoveUser(string className, string user)
		{
			DebugAssert(uri != string.Empty && appName != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");

			ClearResponseInfo();

			user = Regex.Replace(user, @"([\s]+)", string.Empty);
			
			// DELETE with no parameters and no Cookie header.
			LgWebRequest request = new LgWebRequest(host+uri+className+"/"+user,LgHttpMethods.DELETE,new Dictionary<string,object>());

			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey);
			LgWebManager.finishedResponse += FinishedResponse ;
		}

		public void GetObject(string classname, string object_key, int relationshipsDepth)
		{
			DebugAssert(uri != string.Empty && host != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");
			
			ClearResponseInfo();
			
			object_key = Regex.Replace(object_key, @"([\s]+)", string.Empty);
			
			string desturi = host+uri+classname+"/"+object_key;
			
			Dictionary<string,object> extra = new Dictionary<string,object>();
			
			extra.Add("_expand", relationshipsDepth.ToString());
			
			LgWebRequest request = new LgWebRequest(desturi,LgHttpMethods.GET,extra);
			
			//not setting the cookies because get calls dont require authentication
			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey);
			LgWebManager.finishedResponse += FinishedResponse;
		}

		public void CreateObject(string classname, string object_key, Dictionary<string,object> parameters)
		{
			DebugAssert(uri != string.Empty && appName != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");
			
			ClearResponseInfo();

			// With a null key no id field is added. Otherwise the whitespace-free key goes under
			// classname + "_id", e.g. class "score" and key "a 1" give score_id = "a1".
			// Dictionary.Add throws if parameters already holds that key, and the caller's
			// dictionary is changed.
			if(object_key != null){
				object_key = Regex.Replace(object_key, @"([\s]+)", string.Empty);
				parameters.Add(classname+"_id",object_key);
			}
			
			LgWebRequest request = new LgWebRequest(host+uri+classname,LgHttpMethods.POST,parameters);
			
			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey);
			LgWebManager.finishedResponse += FinishedResponse;
		}
		public void CreateObject(string classname)
		{
			// A fresh empty dictionary, so no parameters are sent.
			CreateObject(classname,null,new Dictionary<string,object>());
		}
		public void CreateObject(string classname, string object_key)
		{
			CreateObject(classname,object_key,new Dictionary<string,object>());
		}

		public void UpdateObejct(string classname, string object_key,Dictionary<string,object> updates)
		{
			DebugAssert(uri != string.Empty && appName != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");

			ClearResponseInfo();
			
			// object_key must not be null here, since Regex.Replace throws ArgumentNullException
			// on null; CreateObject checks for null first.
			object_key = Regex.Replace(object_key, @"([\s]+)", string.Empty);
			
			LgWebRequest request = new LgWebRequest(host+uri+classname+"/"+object_key,LgHttpMethods.PUT,updates);
				
			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey);
			LgWebManager.finishedResponse += FinishedResponse;
		}

		public void DeleteObejct(string classname, string object_key)
		{
			DebugAssert(uri != string.Empty && appName != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");

			ClearResponseInfo();

			object_key = Regex.Replace(object_key, @"([\s]+)", string.Empty);
			
			LgWebRequest request = new LgWebRequest(host+uri+classname+"/"+object_key,LgHttpMethods.DELETE,new Dictionary<string,object>());
			
			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey);
			LgWebManager.finishedResponse += FinishedResponse;
		}
	

		public void LoginUser(string className, string user, string password)
		{
			DebugAssert(uri != string.Empty && appName != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");

			// With a stored session this returns before ClearResponseInfo. No request is sent, and
			// isDone and the response properties still describe the previous call.
			if(userSession != null && userSession.Length > 1)
				return;

			ClearResponseInfo();

			//WWW encoding caused issues with StackMob for parameter value, I am assuming it messed up their cryptography. 
			//Need to take out any spaces in the user info as a result. 
			user = Regex.Replace(user, @"([\s]+)", string.Empty);
			password = Regex.Replace(password, @"([\s]+)", string.Empty);
			
			Dictionary<string,object> extra = new Dictionary<string,object>();
			extra.Add("username",user);
			extra.Add("password",password);
			
			// Credentials go as GET parameters to class/login; FinishedResponse stores any session
			// cookie in the reply.
			LgWebRequest request = new LgWebRequest(host+uri+className+"/login",LgHttpMethods.GET,extra);
			
			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey);
			LgWebManager.finishedResponse += FinishedResponse;
		}

		public void LogoutUser(string className)
		{
			DebugAssert(uri != string.Empty && appName != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");

			ClearResponseInfo();

			custHeaders.Clear();
			// Sends the stored session cookie. FinishedResponse clears userSession when a returned
			// cookie name contains "login".
			if(userSession != null && userSession.Length > 1)
			{
				custHeaders.Add("Cookie", userSession[0]+"="+userSession[1]+";");
			}
			
			LgWebRequest request = new LgWebRequest(host+uri+className+"/logout",
			                                                 LgHttpMethods.GET,
			                                                 new Dictionary<string,object>());
			
			
			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey,custHeaders);
			LgWebManager.finishedResponse += FinishedResponse;
		}

		public void LoginWithFacebook(string classname, string access_token)
		{
			DebugAssert(uri != string.Empty && host != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");

			ClearResponseInfo();

			string desturi = host+uri+classname+"/facebookLogin";
			
			Dictionary<string,object> extra = new Dictionary<string,object>();
			
			// The token is sent unchanged, without the whitespace removal applied to user names.
			extra.Add("fb_at", access_token);
			
			//NOTE: Get used because StackMob currently has a bug when using set-cookies with a POST request, they plan to fix this in the future.
			LgWebRequest request = new LgWebRequest(desturi,LgHttpMethods.GET,extra);
			
			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey);
			LgWebManager.finishedResponse += FinishedResponse;
		}

		public void CreateUserWithFacebook(string classname, string username, string access_token)
		{
			DebugAssert(uri != string.Empty && appName != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");
			
			ClearResponseInfo();
			
			// Only the username is stripped of whitespace; the token is sent as given.
			username = Regex.Replace(username, @"([\s]+)", string.Empty);
			
			string desturi = host+uri+classname+"/createUserWithFacebook";
			
			Dictionary<string,object> extra = new Dictionary<string,object>();
			
			extra.Add("fb_at", access_token);
			extra.Add("username", username);
			
			//NOTE: Get used because StackMob currently has a bug when using set-cookies with a POST request, they plan to fix this in the future.
			LgWebRequest request = new LgWebRequest(desturi, LgHttpMethods.GET, extra);

			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey);
			LgWebManager.finishedResponse += FinishedResponse;
		}
		public void LinkUserWithFacebook(string classname, string access_token)
		{
			DebugAssert(uri != string.Empty && appName != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");
			
			ClearResponseInfo();
			
			string desturi = host+uri+classname+"/linkUserWithFacebook?";
			
			Dictionary<string,object> extra = new Dictionary<string,object>();
			
			LgWebRequest request = new LgWebRequest(desturi, LgHttpMethods.GET, extra);
			
			extra.Add("fb_at", access_token);

			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey);
			LgWebManager.finishedResponse += FinishedResponse;
		}
		
		public void PostFacebookMessage(string classname, string message)
		{
			DebugAssert(uri != string.Empty && appName != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");
			
			ClearResponseInfo();
			
			string desturi = host+uri+classname+"/postFacebookMessage";
			
			Dictionary<string,object> extra = new Dictionary<string,object>();
			
			// The message is sent as given, spaces included, unlike user names.
			extra.Add("message", message);
			//NOTE: Get used because StackMob currently has a bug when using set-cookies with a POST request, they plan to fix this in the future.
			LgWebRequest request = new LgWebRequest(desturi, LgHttpMethods.GET, extra);

			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey);
			LgWebManager.finishedResponse += FinishedResponse;
		}
		
		public void GetFacebookUserInfo(string classname)
		{
			DebugAssert(uri != string.Empty && appName != string.Empty,"The subdomain and app name need to be set before any api calls are made!");
			DebugAssert(publicKey != string.Empty && secretKey != string.Empty,"Set the StackMob api keys (SetKeys) before making an api call!");
			
			ClearResponseInfo();
		
			string desturi = host+uri+classname+"/getFacebookUserInfo";
			
			Dictionary<string,object> extra = new Dictionary<string,object>();
			
			// No parameters and no Cookie header are sent.
			LgWebRequest request = new LgWebRequest(desturi, LgHttpMethods.GET, extra);

			id = LgWebManager.SendOAuthRequest(request,secretKey,publicKey);
			LgWebManager.finishedResponse += FinishedResponse;
		}


		public void FinishedResponse(LgWebResponse resp)
		{	
			DebugLog("got callback");
			// Every subscribed instance sees every finished response; only the one whose stored id
			// matches acts on it.
			if(id == resp.ID)
			{
				// Removes the subscription added when this request was sent, so it does not
				// outlive its response.
				LgWebManager.finishedResponse -= FinishedResponse;
				DebugLog("removed self from listeners");
				
				// done and status are set before DebugStatusMessage is read below, which depends
				// on both.
				done = true;
				RawResponse = resp.Text;
				status.Clear();
				status.Add("code", resp.http_status);
				status.Add("message", resp.http_message);

				DebugLog("StackMob debug out: " + DebugStatusMessage + " - " + resp.Text);

				// Success is any status text containing "20": "200" and "201" pass, "404" fails.
				if(!resp.http_status.Contains("20"))
				{
					succesReporting = false;
					
					// A 404 gets a not-found message; every other failing status gets a generic
					// one.
					if(resp.http_status == "404")
						errorMessage = "Error: Unable to find requested user name, please check spelling and try again.";
					else
						errorMessage = "Error: Unable to communicate with StackMob, try again later.";

				}
				else
				{
					succesReporting = true;
				}

				// Cookies are checked whatever the status, so a failed response can still set or
				// clear the session.
				if(resp.SetCookies != null && resp.SetCookies != string.Empty)
				{
					DebugLog("Set-Cookies received.");
					// For example, "session_x=abc; Path=/" splits into "session_x=abc" and "
					// Path=/".
					string[] cookies = resp.SetCookies.Split(';');
					
					foreach(string cookie in cookies)
					{
						// Splitting on the first '=' yields name and value at indexes 0 and 1; a
						// value that contains '=' stays whole.
						string[] data = cookie.Split(new char[]{'='}, 2);
						if(data[0] != null)
						{
							// The loop stops at the first cookie whose name contains "login" or
							// "session". "login" is tested first, so a name holding both clears
							// the session.
							if(data[0].Contains("login"))
							{
								//if login then token is not valid! Erase the cookies if do
								//we have them
								if(userSession != null)
								{
									// Dropping the array makes later checks see no stored session.
									userSession = null;
								}
								
								DebugLog("Logged Out");
								break;
							}
							if(data[0].Contains("session"))
							{
								// Stores [name, value], which a later response can replace.
								userSession = data;
								
								DebugLog("Set session to: " +userSession);
								break;
							}
							
						}
					}
				}

			}
		}

		/// <summary>
		/// Runs at the start of each request, so isDone, StatusCode, RawResponse and DictResponse
		/// stop reporting the previous result; errorMessage and userSession are kept.
		/// </summary>
		private void ClearResponseInfo()
		{
			done = false;
			RawResponse = string.Empty;
			status.Clear();
			succesReporting = false;
		}
	}
}
