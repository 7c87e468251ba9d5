/*
 * Wraps a remote games-platform REST API. Each Request_ method checks for a session and resets the
 * per-request result, then builds a JSON POST body and sends it through LgWebManager. It then
 * subscribes FinishedResponse to the shared finishedResponse event and returns the request ID, or
 * -1 when the call is refused. FinishedResponse accepts only the reply whose ID matches the last
 * request sent and records its status and body. It stores a session ID when the reply carries one;
 * otherwise it wraps the body in a traverser, and the Get accessors search those traversers in
 * insertion order and return the first hit. The session ID and the create-in-progress flag are
 * static, so all instances share one session, and a session must exist before any other call is
 * accepted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using EvbeNia.LGJSON;
using EvbeNia.Networking;
using Ionic.Zlib;
using EvbeNia.ExternalIntegration.LandevoResources;

namespace EvbeNia.ExternalIntegration {
	public class LgLANDEVO {
		const double MSINADAY = 8.64E7D;

		// state holders
		public bool isDone { get; private set; }
		public bool hasError { get; private set; }
		/// <summary>
		/// Returns the body only after a successful reply; otherwise it returns violationMessage,
		/// which holds the not-finished text until a failed reply supplies a server message.
		/// </summary>
		public string RawResponse {
			get {
				if (successRequest == true) {
					return respBody;
				}
				return violationMessage;
			}
			private set { respBody = value;}
		}
		
		//data holders
		private string host;
		/// <summary>
		/// Both IDs are sent only in the create-session body; they stay zero unless set by the
		/// two-argument constructor or the setters.
		/// </summary>
		private int appId = 0;
		private int pubId = 0;
		/// <summary>
		/// Static and shared by all instances; zero or less means no session, and every request
		/// except session creation returns -1 until a reply has set it.
		/// </summary>
		private static int sessionId = 0;
		
		private bool successRequest = false;
		
		/// <summary>
		/// ID of the most recent request sent from this instance; FinishedResponse ignores replies
		/// carrying any other ID.
		/// </summary>
		private int id = 0;
		private string respBody = null;
        private string violationMessage = "Request is not finished.";
		/// <summary>
		/// Filled by FinishedResponse with the reply's "code" and "message" for DebugStatusMessage.
		/// </summary>
		private Hashtable status = new Hashtable();
		/// <summary>
		/// Rebuilt before each send, so it holds only the common headers.
		/// </summary>
		private Dictionary<string, object> headers = new Dictionary<string, object>();

		/// <summary>
		/// Static guard that refuses a second session request while the first is still awaiting its
		/// reply.
		/// </summary>
		private static bool createSessionInProgress = false;
		
		/// <summary>
		/// Parsed replies searched by the Get accessors; index 0 is the oldest tree kept.
		/// </summary>
		List<LgLandevoJSONObjectTraverser> trees = new List<LgLandevoJSONObjectTraverser>();
		/// <summary>
		/// When true, new trees are appended instead of replacing the list, so several replies can
		/// be searched together.
		/// </summary>
		bool lockTreeList = false;

		public string DebugStatusMessage {
			get {
				// The constructor sets isDone to true before any request, while status is still
				// empty; the Hashtable indexer gives null for a missing key, so the text is then
				// just " - ".
				if (isDone) {
					return status["code"] + " - " + status["message"];
				}
				return "Request still in process, wait for a repsonse before printing debug info.";
			}
		}
		
		/// <summary>
		/// Re-parses respBody on every read and returns null unless the last request succeeded and
		/// the decoder reports success; FinishedResponse reads it to look for a session ID.
		/// </summary>
		public Dictionary<string, object> DictResponse {
			get {
				if (respBody != null || respBody != string.Empty) {
					if (successRequest == true) {
                      Dictionary<string, object> result = JSON.JsonObjectDecodeToDictionary(respBody);
                        if (JSON.LastDecodeSuccessful() == true)
                      {
                            return result;
                      }
					}
				}

				return null;
			}
		}
		
		public string GetTraverseErrors {
			get {
				StringBuilder sb = new StringBuilder();
				sb.Append("{");
				// Counts every tree, not just failing ones, so labels keep tree positions: with
				// three trees where only the first and last failed, the result is
				// "{Tree0:msgA,Tree2:msgC}".
				int treeCount = 0;
				foreach (LgLandevoJSONObjectTraverser t in trees) {
					if (t.TraverseError == true) {
						sb.Append("Tree" + treeCount.ToString() + ":" + t.TraverseErrorMessage + ",");
					}
					treeCount++;
				}
				// Drops the trailing comma; with no failures the length is 1 and the result is
				// "{}".
				if (sb.Length > 1) {
					sb.Remove(sb.Length - 1, 1);
				}
				sb.Append("}");
				return sb.ToString();
			}
		}
		
		public string PrintRoot() {
			// Needs at least one tree; on an empty list the index throws
			// ArgumentOutOfRangeException.
			return trees[0].PrintTree();
		}
		
		public JSONObject GetJSONObjectAtPath(string path, bool relativePath) {
			JSONObject brokenOut = null;
			// The relative and absolute lookups differ only in which traverser method they call;
			// both return the first non-null match in tree order, or null.
			if (relativePath) {
				foreach (LgLandevoJSONObjectTraverser t in trees) {
					brokenOut = t.GetObjectAtRelativePath(path);
					if (brokenOut != null) {
						break;
					}
				}
			}
			else {
				foreach (LgLandevoJSONObjectTraverser t in trees) {
					brokenOut = t.GetObjectAtAbsolutePath(path);
					if (brokenOut != null) {
						break;
					}
				}
			}
			return brokenOut;
		}

		public System.Collections.ArrayList GetArrayValue(string path) {
			ArrayList result = null;
			// Like the other typed getters, this asks each tree in turn with a relative path and
			// stops at the first non-null result.
			foreach (LgLandevoJSONObjectTraverser t in trees) {
				result = t.GetArrayAtRelativePath(path);
				if (result != null) {
					break;
				}
			}
			return result;
		}
		
		public double GetDoubleValue(string path) {
			double dub = -1;
			foreach (LgLandevoJSONObjectTraverser t in trees) {
				dub = t.GetDoubleAtRelativePath(path);
				// -1 doubles as the not-found result, so the search moves past any tree returning
				// -1, and the caller gets -1 when no tree yields another value.
				if (dub != -1) {
					break;
				}
			}
			return dub;
		}


		
		public string GetStringValue(string path) {
			string result = null;
			foreach (LgLandevoJSONObjectTraverser t in trees) {
				result = t.GetStringAtRelativePath(path);
				if (result != null) {
					break;
				}
			}
			return result;
		}
		
		public bool GetBoolValue(string path) {
			bool k = false;
			foreach (LgLandevoJSONObjectTraverser t in trees) {
				k = t.GetBoolAtRelativePath(path);
				// false is a valid result, so success is read from the tree's error flag; when
				// every tree fails, the last tree's value is returned, and false when there are no
				// trees.
				if (t.TraverseError == false) {
					break;
				}
			}
			return k;
		}
		
		public Dictionary<string, string> GetAttributesOfItemAtPath(string path) {
			Dictionary<string, string> result = null;
			foreach (LgLandevoJSONObjectTraverser t in trees) {
				result = t.GetAttributes(path);
				if (result != null) {
					break;
				}
			}
			return result;
		}
		
		public Item[] GetItems(string path) {
			Item[] r = null;
			foreach (LgLandevoJSONObjectTraverser t in trees) {
				r = t.GetItems(path);
				if (r != null) {
					break;
				}
			}
			return r;
		}
		
		public Item GetItem(string path) {
			Item i = null;
			foreach (LgLandevoJSONObjectTraverser t in trees) {
				i = t.GetItem(path);
				if (i != null) {
					break;
				}
			}
			return i;
		}
		
		public void IgnoreReply() {
			// Unsubscribes without resetting isDone, so after a sent request it stays false and no
			// reply is recorded.
			LgWebManager.finishedResponse -= FinishedResponse;
		}
		
		/* 
		
		API Methods :: Start
		
		*/
		
		public LgLANDEVO() {
			// The host comes from the EVBENIA_LANDEVO_API_URL setting, with a built-in default as
			// fallback; every endpoint path is appended directly to it, so it needs its trailing
			// slash.
			host = EvbeNiaParams.Setting("EVBENIA_LANDEVO_API_URL", "https://gp.api.landevo.com/PublicServices/GamesPlatformApiRestV1.svc/");
			appId = 0; // default init for appId
			pubId = 0; // default init for publisherId
			
			successRequest = false;
			respBody = null;
            violationMessage = "Request is not finished.";
			hasError = false;
            // Starts as done so that DebugStatusMessage reads the empty status rather than the
            // in-process text before any request.
            isDone = true;

            status = new Hashtable();
            headers = new Dictionary<string, object>();

			trees = new List<LgLandevoJSONObjectTraverser>();
		}
		
		public LgLANDEVO(int appID, int publisherID) {
			host = EvbeNiaParams.Setting("EVBENIA_LANDEVO_API_URL", "https://gp.api.landevo.com/PublicServices/GamesPlatformApiRestV1.svc/");
			appId = appID;
			pubId = publisherID;
			
			successRequest = false;
			respBody = null;
            violationMessage = "Request is not finished.";
			hasError = false;
            isDone = true;

            status = new Hashtable();
            headers = new Dictionary<string, object>();

			trees = new List<LgLandevoJSONObjectTraverser>();
		}

		public void SetPublisher(int publisher) {
			pubId = publisher;
		}
		
		public void SetApp(int appid) {
			appId = appid;
		}
		
		public void ToggleTreeListLock(bool Lock) {
			lockTreeList = Lock;
		}
		
		// This function helps me execute a query where the response is already known and return the result as a dictionary.
		//	Functions already will have their endpoint, and all that; just need the json.
		public void AddJSONTree(string jsonString) {
			// Follows the same replace-or-append rule that FinishedResponse uses for received
			// replies.
			if (lockTreeList == false) {
				trees.Clear();
			}
			trees.Add(new LgLandevoJSONObjectTraverser(jsonString));
		}
		
		/* 
		
		API Methods :: End 
		
		*/
		

		/*
		API Calls :: Start
		*/
		
		public static bool InSession() {
			// Any positive value counts as a session; it is set only from a successful reply
			// containing a SessionId key.
			return (sessionId > 0);
		}
		
		public int Request_CreateSession() {
			if (sessionId > 0) {
				return -1;
			}
			if (createSessionInProgress) {
				return -1;
			}
			else {
				// FinishedResponse clears the flag when the reply comes, so a call after a failed
				// reply sends a new request; once the reply sets the session, the sessionId check
				// above blocks further calls.
				createSessionInProgress = true;
				ClearPreviousResponse();
				
				Dictionary<string, object> postBody = new Dictionary<string, object>();
				// The device identity and OS fields are read from Unity's SystemInfo at call time.
				postBody.Add("UDID", SystemInfo.deviceUniqueIdentifier);
				postBody.Add("DeviceGenerationInfo", SystemInfo.deviceModel);
				postBody.Add("iOSVersion", SystemInfo.operatingSystem);
				
				// Reports a device that fails the genuine check as jailbroken; without the check,
				// false.
				if (Application.genuineCheckAvailable) {
					postBody.Add("IsJailBroken", !Application.genuine);
				}
				else {
					postBody.Add("IsJailBroken", false);
				}
				
				postBody.Add("PublisherId", pubId);
				postBody.Add("AppId", appId);
				// The app version field carries the engine build date rather than a version
				// number.
				postBody.Add("AppVersion", LgCore.EngineParams.buildDate);
				
				PopulateCommonHeaders();
				id = LgWebManager.SendRequest(new EvbeNia.Networking.LgWebRequest(host + "Tracking/Session/Get", LgHttpMethods.POST, postBody), headers);
				LgWebManager.finishedResponse += FinishedResponse;
				
				return id;
			}
		}
		
		public int Request_GetStoreTree(RootCategoryType rootStoreType) {
			// Every call below follows the same pattern: return -1 without a session; otherwise
			// reset the result, wrap the session ID in a "Session" object, send, subscribe and
			// return the request ID.
			if (sessionId <= 0) {
				return -1;
			}
			else {
				ClearPreviousResponse();
				
				Dictionary<string, object> postBody = new Dictionary<string, object>();
				Hashtable session = new Hashtable();
				session.Add("SessionId", sessionId);
				postBody.Add("Session", session);
				// The enum is sent as its integer value.
				postBody.Add("RootCategoryType", Convert.ToInt32(rootStoreType));
				
				PopulateCommonHeaders();
				id = LgWebManager.SendRequest(new EvbeNia.Networking.LgWebRequest(host + "Publisher/App/Store/Tree/Get", LgHttpMethods.POST, postBody), headers);
				LgWebManager.finishedResponse += FinishedResponse;
				
				return id;
			}
		}
		
		public int Request_GetCategoryTree(long categoryID) {
			if (sessionId <= 0) {
				return -1;
			}
			else {
				ClearPreviousResponse();
				
				Dictionary<string, object> postBody = new Dictionary<string, object>();
				Hashtable session = new Hashtable();
				session.Add("SessionId", sessionId);
				postBody.Add("Session", session);
				postBody.Add("CategoryId", categoryID);
				
				PopulateCommonHeaders();
                id = LgWebManager.SendRequest(new EvbeNia.Networking.LgWebRequest(host + "Publisher/App/Category/Tree/Get", LgHttpMethods.POST, postBody), headers);
				LgWebManager.finishedResponse += FinishedResponse;
				
				return id;
			}
		}

		public int Request_GetItemDetails(long itemID, bool ignoreActiveTimes) {
			// AUTHENTICATED
			if (sessionId <= 0) {
				return -1;
			}
			else {
				ClearPreviousResponse();
				
				Dictionary<string, object> postBody = new Dictionary<string, object>();
				
				Hashtable session = new Hashtable();
				session.Add("SessionId", sessionId);
				postBody.Add("Session", session);
				
			  	postBody.Add("ItemId", itemID);
				postBody.Add("IgnoreActiveTimes", ignoreActiveTimes);
				
				PopulateCommonHeaders();
                id = LgWebManager.SendRequest(new EvbeNia.Networking.LgWebRequest(host + "Publisher/App/Item/Details/Get", LgHttpMethods.POST, postBody), headers);
				LgWebManager.finishedResponse += FinishedResponse;
				
				return id;
			}
		}

		public int Request_ValidateItemForPurchase(ItemPurchase item) {
			if (sessionId <= 0) {
				return -1;
			}
			else {
				// Returns -1 when any of the three lists is empty; no request is sent and the
				// previous result is kept.
				if (item.Costs.Count < 1) {
					return -1;
				}
				else if (item.CurrencyIDs.Count < 1) {
					return -1;
				}
				else if (item.CurrentBalances.Count < 1) {
					return -1;
				}

				ClearPreviousResponse();

				Dictionary<string, object> postBody = new Dictionary<string, object>();
				
				Hashtable session = new Hashtable();
				session.Add("SessionId", sessionId);
				postBody.Add("Session", session);
				
				// Builds one row per currency ID, pairing CurrencyIDs[i] with Costs[i] and
				// CurrentBalances[i] by index; cost and balance are converted to double.
				ArrayList currencyValues = new ArrayList(item.CurrencyIDs.Count);
				for (int i = 0; i < currencyValues.Capacity; i++) {
					Hashtable row = new Hashtable();
					row.Add("Id", item.CurrencyIDs[i]);
					row.Add("Value", Convert.ToDouble(item.Costs[i]));
					row.Add("UserBalanceBeforePurchase", Convert.ToDouble(item.CurrentBalances[i]));
					currencyValues.Add(row);
				}
		
				Dictionary<System.Object, System.Object> itemValidation = new Dictionary<System.Object, System.Object>();
					
				itemValidation.Add("__type", "CustomItemPurchaseDCv1:http://landevo.com/GamesPlatform/2011/02");
				itemValidation.Add("ItemId", item.ItemID);
				itemValidation.Add("Quantity", item.Quantity);
				itemValidation.Add("Currencies", currencyValues);
				postBody.Add("ItemValidation", itemValidation);
				
				PopulateCommonHeaders();
                id = LgWebManager.SendRequest(new EvbeNia.Networking.LgWebRequest(host + "Publisher/App/Item/Purchase/Validate/Get", LgHttpMethods.POST, postBody), headers);
				LgWebManager.finishedResponse += FinishedResponse;
				
				return id;
			}
		}

		public int Request_GetCurrencies() {
			if (sessionId <= 0) {
				return -1;
			}
			else {
				ClearPreviousResponse();

				Dictionary<string, object> postBody = new Dictionary<string, object>();
				
				Hashtable session = new Hashtable();
				session.Add("SessionId", sessionId);
				postBody.Add("Session", session);
				
				PopulateCommonHeaders();
                id = LgWebManager.SendRequest(new EvbeNia.Networking.LgWebRequest(host + "Publisher/App/Currency/All/Get", LgHttpMethods.POST, postBody), headers);
				LgWebManager.finishedResponse += FinishedResponse;
				
				return id;
			}
		}

		public int Request_GetCurrencyAdjustments() {
			if (sessionId <= 0) {
				return -1;
			}
			else {
				ClearPreviousResponse();

				Dictionary<string, object> postBody = new Dictionary<string, object>();
				
				Hashtable session = new Hashtable();
				session.Add("SessionId", sessionId);
				postBody.Add("Session", session);
				
				PopulateCommonHeaders();
                id = LgWebManager.SendRequest(new EvbeNia.Networking.LgWebRequest(host + "Publisher/App/Currency/Adjustment/Get", LgHttpMethods.POST, postBody), headers);
				LgWebManager.finishedResponse += FinishedResponse;
				
				return id;
			}
		}

		public int Request_RedeemCurrencyAdjustments() {
			if (sessionId <= 0) {
				return -1;
			}
			else {
				ClearPreviousResponse();

				Dictionary<string, object> postBody = new Dictionary<string, object>();
				
				Hashtable session = new Hashtable();
				session.Add("SessionId", sessionId);
				postBody.Add("Session", session);
				
				// Builds "/Date (ms) /" from MillisecondsFromEpoch; 2500 ms after the epoch gives
				// "/Date (2500) /".
				postBody.Add("AdjustmentDateTime", "/Date (" + MillisecondsFromEpoch().ToString() + ") /");
				
				PopulateCommonHeaders();
                id = LgWebManager.SendRequest(new EvbeNia.Networking.LgWebRequest(host + "Publisher/App/Currency/Adjustment/Redeem/Put", LgHttpMethods.POST, postBody), headers);
				LgWebManager.finishedResponse += FinishedResponse;

				return id;
			}
		}

		public int Request_TrackItemPurchase(ItemPurchase item) {
			if (sessionId <= 0) {
				return -1;
			}
			else {
				// Requires the three lists to be the same length; equal empty lists pass and send
				// an empty Currencies list.
				if (item.Costs.Count != item.CurrencyIDs.Count || item.Costs.Count != item.CurrentBalances.Count) {
					return -1;
				}

				ClearPreviousResponse();

				Dictionary<string, object> postBody = new Dictionary<string, object>();
				
				Hashtable session = new Hashtable();
				session.Add("SessionId", sessionId);
				postBody.Add("Session", session);
				
				ArrayList currencyValues = new ArrayList();
				for (int i = 0; i < item.Costs.Count; i++) {
					Hashtable row = new Hashtable();
					row.Add("Id", item.CurrencyIDs[i]);
					// The values here go in unconverted, unlike the doubles in the validation
					// call.
					row.Add("Value", item.Costs[i]);
					row.Add("UserBalanceBeforePurchase", item.CurrentBalances[i]);
					currencyValues.Add(row);
				}
				
				Hashtable itemPurchase = new Hashtable();
				itemPurchase.Add("Currencies", currencyValues);
				itemPurchase.Add("ItemId", item.ItemID);
				itemPurchase.Add("Quantity", item.Quantity);
				postBody.Add("ItemPurchase", itemPurchase);
				
				PopulateCommonHeaders();
                id = LgWebManager.SendRequest(new EvbeNia.Networking.LgWebRequest(host + "Publisher/App/Item/Purchase/Put", LgHttpMethods.POST, postBody), headers);
				LgWebManager.finishedResponse += FinishedResponse;

				return id;
			}
		}
		
		public int Request_TrackStoreView(RootCategoryType store, string customStoreID) {
			if (sessionId <= 0) {
				return -1;
			}
			else {
				ClearPreviousResponse();

				Dictionary<string, object> postBody = new Dictionary<string, object>();
				
				Hashtable session = new Hashtable();
				session.Add("SessionId", sessionId);
				postBody.Add("Session", session);
				
				postBody.Add("RootCategoryType", store);
				// An empty ID leaves CustomStoreId out of the body; a null ID is not equal to
				// string.Empty, so it is added as null.
				if (customStoreID != string.Empty) {
					postBody.Add("CustomStoreId", customStoreID);
				}
				
				PopulateCommonHeaders();
                id = LgWebManager.SendRequest(new EvbeNia.Networking.LgWebRequest(host + "Publisher/App/Tracking/Store/View/Put", LgHttpMethods.POST, postBody), headers);
				LgWebManager.finishedResponse += FinishedResponse;
				
				return id;
			}
		}
		/// <summary>
		/// Convenience overload that sends no CustomStoreId.
		/// </summary>
		public int TrackStoreView(RootCategoryType store) {
			return Request_TrackStoreView(store, string.Empty);
		}
		
		public int Request_TrackCategoryDetailView(long categoryID) {
			if (sessionId <= 0) {
				return -1;
			}
			else {
				ClearPreviousResponse();

				Dictionary<string, object> postBody = new Dictionary<string, object>();
				
				Hashtable session = new Hashtable();
				session.Add("SessionId", sessionId);
				postBody.Add("Session", session);
				
				postBody.Add("CategoryId", categoryID);
				
				PopulateCommonHeaders();
                id = LgWebManager.SendRequest(new EvbeNia.Networking.LgWebRequest(host + "Publisher/App/Tracking/Category/DetailView/Put", LgHttpMethods.POST, postBody), headers);
				LgWebManager.finishedResponse += FinishedResponse;
				
				return id;
			}
		}
		
		public int Request_TrackItemView(long[] itemIDs) {
			if (sessionId <= 0) {
				return -1;
			}
			else {
				ClearPreviousResponse();

				Dictionary<string, object> postBody = new Dictionary<string, object>();
				
				Hashtable session = new Hashtable();
				session.Add("SessionId", sessionId);
				postBody.Add("Session", session);
				
				ArrayList items = new ArrayList();
				// Adds one ItemId row per ID; an empty array sends an empty ItemViews list.
				foreach (long item in itemIDs) {
					Hashtable row = new Hashtable();
					row.Add("ItemId", item);
					items.Add(row);
				}
				
				postBody.Add("ItemViews", items);
				
				PopulateCommonHeaders();
                id = LgWebManager.SendRequest(new EvbeNia.Networking.LgWebRequest(host + "Publisher/App/Tracking/Item/View/Put", LgHttpMethods.POST, postBody), headers);
				LgWebManager.finishedResponse += FinishedResponse;
				
				return id;
			}
		}

		public int Request_TrackItemDetailView(long itemID) {
			if (sessionId <= 0) {
				return -1;
			}
			else {
				ClearPreviousResponse();

				Dictionary<string, object> postBody = new Dictionary<string, object>();

				Hashtable session = new Hashtable();
				session.Add("SessionId", sessionId);
				postBody.Add("Session", session);
				
				postBody.Add("ItemId", itemID);
				
				PopulateCommonHeaders();
                id = LgWebManager.SendRequest(new EvbeNia.Networking.LgWebRequest(host + "Publisher/App/Tracking/Item/DetailView/Put", LgHttpMethods.POST, postBody), headers);
				LgWebManager.finishedResponse += FinishedResponse;
				
				return id;
			}
		}
		
		public int Request_TrackInAppPurchaseError(long itemId, string iTunesProductId, string iTunesTransactionId, long quantity, int errorCode) {
			if (sessionId <= 0) {
				return -1;
			}
			else {
				ClearPreviousResponse();

				Dictionary<string, object> postBody = new Dictionary<string, object>();

				Hashtable session = new Hashtable();
				session.Add("SessionId", sessionId);
				postBody.Add("Session", session);
				
				postBody.Add("ItemId", itemId);
				postBody.Add("ITunesProductId", iTunesProductId);
				postBody.Add("ITunesTransactionId", iTunesTransactionId);
				// The transaction date is the time of this call, built the same way as the
				// adjustment date.
				postBody.Add("ITunesTransactionDate", "/Date (" + MillisecondsFromEpoch() + ") /");
				postBody.Add("Quantity", quantity);
				postBody.Add("ErrorCode", errorCode);

				PopulateCommonHeaders();
                id = LgWebManager.SendRequest(new EvbeNia.Networking.LgWebRequest(host + "Publisher/App/Tracking/Item/InAppPurchase", LgHttpMethods.POST, postBody), headers);
				LgWebManager.finishedResponse += FinishedResponse;
				
				return id;
			}
		}
		
		public int Request_GetiTunesProductIds() {
			if (sessionId <= 0) {
				return -1;
			}
			else {
				ClearPreviousResponse();

				Dictionary<string, object> postBody = new Dictionary<string, object>();
				
				Hashtable session = new Hashtable();
				session.Add("SessionId", sessionId);
				postBody.Add("Session", session);
				
				PopulateCommonHeaders();
                id = LgWebManager.SendRequest(new EvbeNia.Networking.LgWebRequest(host + "Publisher/App/Item/ITunesProductIds/Get", LgHttpMethods.POST, postBody), headers);
				LgWebManager.finishedResponse += FinishedResponse;
				
				return id;
			}
		}
		
		/// <summary>
		/// Resets the per-request result while trees and status stay until the matching reply
		/// replaces them; isDone remains false until that reply arrives.
		/// </summary>
		private void ClearPreviousResponse() {
			respBody = null;
            violationMessage = "Request is not finished.";
			successRequest = false;
			isDone = false;
		}

		private void PopulateCommonHeaders() {
			// Cleared first because Dictionary.Add throws on a duplicate key and the same
			// dictionary is reused for every request.
			headers.Clear();
			headers.Add("Content-Type", "application/json");
			headers.Add("Accept", "application/json");
			headers.Add("User-Agent", string.Empty);
		}
		
		private string CreateUUID(int size) {
			System.Random rnd = new System.Random();
			
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < size; i++) {
				char c = Convert.ToChar(Convert.ToInt32(System.Math.Floor(26 * rnd.NextDouble() + 65)));
				sb.Append(c);
			}
			return sb.ToString();
		}
		
		private double MillisecondsFromEpoch() {
			// The epoch DateTime has unspecified kind and subtraction ignores kind, so the result
			// is UTC milliseconds since 1970, fractional part included.
			return (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds;
		}
		
		public void FinishedResponse(LgWebResponse response) {
			// Every instance with a pending request receives every reply on the static event, so
			// the ID check picks out this instance's own reply.
			if (id == response.ID) {
				// Unsubscribing here keeps the handler from running on later replies.
				LgWebManager.finishedResponse -= FinishedResponse;
				this.isDone = true;
				// Every other call needs a session, so while one is being created this is its reply.
				createSessionInProgress = false;

				respBody = response.Text;
				status.Clear();
				status.Add("code", response.http_status);
				status.Add("message", response.http_message);

				// The status is handled as text: any code starting with 4 or 5 is a failure, and
				// anything else is a success.
				if (response.http_status.StartsWith("4") || response.http_status.StartsWith("5")) {
					successRequest = false;
					hasError = true;
					
					Dictionary<string, object> dictResponse = JSON.JsonObjectDecodeToDictionary(respBody);
					if (dictResponse != null) {
						// Any key containing "Message" overwrites violationMessage, so when
						// several such keys exist the last one enumerated wins; a body that does
						// not decode leaves the not-finished text in place.
						foreach (string key in dictResponse.Keys) {
							if (key.Contains("Message") == true) {
								violationMessage = dictResponse[key].ToString();
							}
						}
					}
				}
				else {
					successRequest = true;
					Dictionary<string, object> dictResponse = DictResponse;
					if (dictResponse != null) {
						foreach (string key in dictResponse.Keys) {
							// A reply with a key containing "SessionId" sets the shared session
							// and returns early, so it is never added as a tree.
							if (key.Contains("SessionId") == true) {
								sessionId = System.Convert.ToInt32(dictResponse[key]);
								return;
							}
						}
					}

					// lockTreeList decides whether this reply replaces the earlier trees or joins
					// them.
					if (lockTreeList == false) {
						trees.Clear();
					}
					trees.Add(new LgLandevoJSONObjectTraverser(respBody));
				}
			}
		}
		// Private methods :: End
	}
}
