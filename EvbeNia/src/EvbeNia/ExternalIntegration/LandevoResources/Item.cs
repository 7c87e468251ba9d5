/*
 * Wraps one item's parsed JSON node and reads its fields, attributes and currencies by name. Every
 * lookup goes through GetObjectPortal, which searches a subtree depth-first with GetObjectWithName
 * and caches hits in hashMap, so repeated reads of the same field skip the walk. Typed values come
 * from GetValueInObject. It turns the found JSON value into the requested type. When it cannot, it
 * asserts and returns the default. The public getters combine these: find the Attributes or
 * Currencies subtree, find the entry inside it, then read that entry's fields.
 */
using UnityEngine;
using System.Collections;
using EvbeNia.LGJSON;
using System;
using System.Globalization;

namespace EvbeNia.ExternalIntegration.LandevoResources {
	public class Item : LgBaseClass {
		/// <summary>
		/// Maps a search key to the node found for it (see GetObjectPortal). Only hits are stored,
		/// so a name that is missing is searched for again on every call.
		/// </summary>
		Hashtable hashMap;
		JSONObject jobjPointer;

		public Item(JSONObject pointerToJObj) {
			// The node is the root of every later search. A null node would fail at the first
			// lookup, when print is called on it.
			jobjPointer = pointerToJObj;
			hashMap = new Hashtable();
		}

		/// <summary>
		/// Id is read as long. A JSON number is converted with Convert.ChangeType and a JSON string
		/// is parsed with long.Parse.
		/// </summary>
		public long ItemID {
			get {
				return GetValueLong("Id");
			}
		}

		public string Name {
			get {
				return GetValue<string>("DisplayName");
			}
		}

		public string Description {
			get {
				return GetValue<string>("Description");
			}
		}

		public string ImagePath {
			get {
				return GetValue<string>("StoreImageUrl");
			}
		}

		public ItemCurrency[] Currencies {
			get {
				return GetCurrencies();
			}
		}

		public ItemAttribute[] Attributes {
			get {
				return GetAttributes();
			}
		}

		/// <summary>
		/// Looks up name inside the Attributes subtree. GetObjectWithName also matches string
		/// values, so name may be a key or a string such as an attribute's Name; in that case the
		/// object holding that string is used. Returns null when nothing matches. Fields missing
		/// from the match assert and fall back to null or false.
		/// </summary>
		public ItemAttribute? GetAttribute(string name) {
			ItemAttribute? ia = null;
			string sValue;
			string sName;
			string sDispayName;
			bool bInDetails;
			bool bInSummary;

			JSONObject loa = GetObjectPortal("Attributes"); //list of attributes
			DebugAssert(loa != null, "We have an item with no 'Attributes'! Cannot get attribute: " + name);

			JSONObject jo = GetObjectPortal(name, loa);
			if(jo != null) {
				sName = GetValueInObject<string>("Name", jo);
				sDispayName = GetValueInObject<string>("DisplayName", jo);
				sValue = GetValueInObject<string>("Value", jo);
				bInDetails = GetValueInObject<bool>("DisplayInItemDetails", jo);
				bInSummary = GetValueInObject<bool>("DisplayInItemSummary", jo);
				ia = new ItemAttribute(sName, sValue, sDispayName, bInSummary, bInDetails);
			}

			return ia;
		}

		/// <summary>
		/// Gets the attribute value.
		/// </summary>
		/// <returns>The attribute value.</returns>
		/// <param name="name">Name.</param>
		public string GetAttributeValue(string name) {

			JSONObject loa = GetObjectPortal("Attributes"); //list of attributes
			DebugAssert(loa != null, "We have an item with no 'Attributes'! Cannot get attribute " + name +"'s value! item: " + jobjPointer.print());

			// The search for name starts at the item root rather than at loa, and the first match
			// anywhere in the item is used.
			JSONObject jo = GetObjectPortal(name);
			return GetValueInObject<string>("Value", jo);
		}

		public valType GetAttributeValue<valType>(string name) where valType : IConvertible{
			// The attribute's text is handed to ConvertString for conversion to valType.
			string at = GetAttributeValue(name);
			return ConvertString<valType>(at);
		}

		public arrType[] GetAttributeValueArray<arrType>(string name) where arrType : IConvertible{
			// '^' is passed as the delimiter between elements in the attribute's text.
			string at = GetAttributeValue(name);
			return ConvertStringArray<arrType>(at, '^');
		}


		/// <summary>
		/// Gets the attribute value safley. Doesn't assume the exsistance of an attribute with that name.
		/// </summary>
		/// <returns>The attribute value safe.</returns>
		/// <param name="name">Name.</param>
		public string GetAttributeValueSafe(string name) {
			string s = null;
			// A missing attribute gives null here, because GetAttribute returns null instead of
			// reading from an absent node.
			ItemAttribute? ia = GetAttribute(name);
			if(ia.HasValue) {
				s = ia.Value.Value;
			}
			return s;
		}

		/// <summary>
		/// Returns true as soon as the attribute node is found, even if its Value could not be
		/// converted to T and value stays default(T). On false, value is left at default(T).
		/// </summary>
		public bool TryGetValueOfAttribute<T>(string name, ref T value) {
			value = default(T);
			bool found = false;
			JSONObject loa = GetObjectPortal("Attributes"); //list of attributes
			DebugAssert(loa != null, "We have an item with no 'Attributes'! Cannot get attribute " + name +"'s value!");

			JSONObject jo = GetObjectPortal(name, loa);
			if(jo != null) {
				value = GetValueInObject<T>("Value", jo);
				found = true;
			}

			return found;
		}

		/// <summary>
		/// Walks Attributes, then a Currencies node inside it, then altID inside that; a missing
		/// level at any step gives null. The Id is read as double and passed to ItemCurrency
		/// together with the cost and the alternate id.
		/// </summary>
		public ItemCurrency? GetCurrency(string altID) {
			ItemCurrency? ic = null;
			double currencyId = -1;
			double cost = 0;

			JSONObject loa = GetObjectPortal("Attributes"); //list of attributes
			if(loa != null) {
				JSONObject loc_jo = GetObjectPortal("Currencies", loa);
				if(loc_jo != null) {
					JSONObject cur = GetObjectPortal(altID, loc_jo);
					if( cur !=null) {
						cost = GetValueInObject<double>("Value", cur);
						currencyId = GetValueInObject<double>("Id", cur);
						string sAltId = GetValueInObject<string>("AlternateId", cur);
						ic = new ItemCurrency(currencyId, cost, sAltId);
					}
				}
			}

			return ic;
		}

		public double GetCurrencyCost(string altID) {
			ItemCurrency? ic = GetCurrency(altID);
			// A missing currency reports a cost of 0, the same as a currency whose Value is 0.
			if(!ic.HasValue) return 0;

			return ic.Value.Cost;
		}


		private ItemAttribute[] GetAttributes() {
			ItemAttribute[] loia = null;

			// Builds one ItemAttribute per element of the Attributes list, in list order. Each
			// element should hold Name, DisplayName, Value and the two display flags; any field
			// that is absent asserts and falls back to null or false.
			JSONObject loa = GetObjectPortal("Attributes"); //list of attributes
			DebugAssert(loa != null, "1 Could not find attributes in Item!");

			ArrayList alia = new ArrayList();
			string sName;
			string sDisplay;
			string sValue;
			bool displayItemDetails;
			bool dispalyItemSummary;
			foreach(JSONObject jo in loa.list) {
				sName = GetValueInObject<string>("Name", jo);
				sDisplay = GetValueInObject<string>("DisplayName", jo);
				sValue = GetValueInObject<string>("Value", jo);
				displayItemDetails = GetValueInObject<bool>("DisplayInItemDetails", jo);
				dispalyItemSummary = GetValueInObject<bool>("DisplayInItemSummary", jo);
				alia.Add(new ItemAttribute(sName, sValue, sDisplay, dispalyItemSummary, displayItemDetails));
			}

			// ToArray with the element type gives a typed array. An empty Attributes list yields
			// an empty array.
			loia = (ItemAttribute[])alia.ToArray(typeof(ItemAttribute));

			return loia;

		}

		private ItemCurrency[] GetCurrencies() {
			ItemCurrency[] lovc = null;

			JSONObject loa = GetObjectPortal("Attributes"); //list of attributes
			DebugAssert(loa != null, "2 Could not find attributes in Item!");

			// Currencies is searched for from the item root, so the first Currencies node anywhere
			// in the item is read. The Attributes check above only asserts and does not narrow
			// this search.
			JSONObject loc = GetObjectPortal("Currencies"); //list of currencies
			DebugAssert(loc != null, "3 Could not find attributes in Item!");

			ArrayList avc = new ArrayList();
			double cost;
			double loc_id;
			foreach(JSONObject jo in loc.list) {
				cost = GetValueInObject<double>("Value", jo);
				loc_id = GetValueInObject<double>("Id", jo);
				string sAltId = GetValueInObject<string>("AlternateId", jo);

				avc.Add(new ItemCurrency(loc_id, cost, sAltId));
			}

			lovc = (ItemCurrency[])avc.ToArray(typeof(ItemCurrency));

			return lovc;
		}

		// Only gets direct descendents! Must pass in object to be parsed.
		private T GetValueInObject<T>(string valueName, JSONObject objectToSearch) {
			// GetObjectPortal searches all of objectToSearch depth-first, so the first node named
			// valueName at any depth is used. The JSON type and T together pick the conversion.
			// Pairs that do not match keep default(T); for example, a BOOL node read as string
			// gives null.
			T value = default(T);
			JSONObject jo = GetObjectPortal(valueName, objectToSearch);
			if(jo == null) {
				DebugAssert(false, "Could not find object: " + valueName);
				return value;
			}

			switch(jo.type) {
				case JSONObject.Type.BOOL:
					if(typeof(T) == typeof(bool)) {
						value = (T) (object)jo.b;
					}
				break;

				// value holds the boxed default(T), so the test passes only for numeric value
				// types. For T = long, 0L is Int64 and the number is converted. For T = string,
				// value is null and the result stays null.
				case JSONObject.Type.NUMBER:
					// cast to double then convert to T's type
					if(value != null && IsNumericType(value)) {
						value = (T)Convert.ChangeType(jo.n, typeof(T));
					}
				break;

				// Strings are parsed for the listed types, and malformed text makes Parse throw
				// FormatException. short, int, long and bool are parsed without the invariant
				// culture.
				case JSONObject.Type.STRING:
					if(typeof(T) == typeof(string)) {
						value = (T) (object)jo.str;
					} else if(typeof(T) == typeof(short)) {
						value = (T) (object) short.Parse(jo.str);
					} else if(typeof(T) == typeof(int)) {
						value = (T) (object) int.Parse(jo.str);
					} else if(typeof(T) == typeof(long)) {
						value = (T) (object) long.Parse(jo.str);
					} else if(typeof(T) == typeof(float)) {
						// Decimal strings such as "1.5" are parsed with the invariant culture, so
						// they read the same where the comma is the decimal separator.
						value = (T) (object) float.Parse(jo.str, CultureInfo.InvariantCulture);
					} else if(typeof(T) == typeof(double)) {
						value = (T) (object) double.Parse(jo.str, CultureInfo.InvariantCulture);
					} else if(typeof(T) == typeof(bool)) {
						value = (T) (object) bool.Parse(jo.str);
					} else {
							DebugAssert(false, "Could not find a type for " + typeof(T).ToString());
					}
					break;

				default:
						DebugAssert(false, "Could not find an appropriate object with the name: " + valueName);
						break;
			}

			return value;
		}

		/// <summary>
		/// Receives the boxed default(T), so only T's type code decides the answer, never the
		/// value.
		/// </summary>
		private bool IsNumericType(object o) {
			switch (Type.GetTypeCode(o.GetType())) {
		    case TypeCode.Byte:
		    case TypeCode.SByte:
	   	    case TypeCode.UInt16:
		    case TypeCode.UInt32:
		    case TypeCode.UInt64:
		    case TypeCode.Int16:
		    case TypeCode.Int32:
		    case TypeCode.Int64:
		    case TypeCode.Decimal:
		    case TypeCode.Double:
		    case TypeCode.Single:
	        return true;
	      default:
	        return false;
	    	}
		}

		private T GetValue<T>(string valueName) {
			return GetValueInObject<T>(valueName, jobjPointer);
		}

		private long GetValueLong(string valueName) {
			return GetValueInObject<long>(valueName, jobjPointer);
		}

		/// <summary>
		/// Searches from the item root.
		/// </summary>
		private JSONObject GetObjectPortal(string objectName) {
			return GetObjectPortal(objectName, jobjPointer);
		}

		private JSONObject GetObjectPortal(string objectName, JSONObject objToSearch) {
			JSONObject jo = null;

			// The cache key is the searched node printed with print(2) followed by the name, for
			// example the printed Attributes list plus "Gold". Two subtrees that print alike share
			// entries.
			string toPass = objToSearch.print(2) + objectName;

			if(hashMap.ContainsKey(toPass)) {
				jo =  (JSONObject) hashMap[toPass];
			} else {
				jo =  GetObjectWithName(objectName, objToSearch);
				if(jo != null) {
					hashMap.Add(toPass, jo);
				}
			}

			return jo;
		}

		/// <summary>
		/// Depth-first search. Arrays return the first element subtree that contains a match.
		/// Objects check each key in order; if a key differs, that child is searched before moving
		/// on, so a deeper match under an earlier key wins over a later direct key. A string node
		/// equal to objectName returns its parent, the container holding that string.
		/// </summary>
		private JSONObject GetObjectWithName(string objectName, JSONObject objectToSearch) {
			JSONObject jo = null;
			if(objectToSearch.type == JSONObject.Type.ARRAY) {
				foreach(JSONObject j in objectToSearch.list) {
					if(jo == null) {
						jo = GetObjectWithName(objectName, j);
					} else {
						break;
					}
				}
			} else if(objectToSearch.type == JSONObject.Type.OBJECT) {
				//try the keys first
				for(int i=0;i<objectToSearch.keys.Count;i++) {
					if(objectToSearch.keys[i].ToString() == objectName) {
						jo = (JSONObject)objectToSearch.list[i];
						break;
					} else {
						jo = GetObjectWithName(objectName, (JSONObject)objectToSearch.list[i]);
						if(jo != null) {
							break;
						}
					}
				}
			} else if(objectToSearch.type == JSONObject.Type.STRING) {
				if(objectToSearch.str == objectName) {
					jo = objectToSearch.parent;
				}
			}
			return jo;
		}

	}

}
