/*
 * Parses a JSON string once, prunes it, and answers path queries against it. The constructor
 * strips "__type" entries and NULL values. Each query splits its path on '/' and pushes the
 * segments onto pathStack, first segment on top; GetRObject or GetAObject then pops them while
 * descending. Relative lookups search loosely, matching keys or string values and looking under
 * category, item and attribute keys. On a miss they push the segment back so a sibling branch can
 * retry it. TraverseError and TraverseErrorMessage report the last failure, and every typed getter
 * builds on GetObjectAtRelativePath.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EvbeNia.LGJSON;
using System;
using System.Text.RegularExpressions;
using EvbeNia.ExternalIntegration.LandevoResources;

namespace EvbeNia.ExternalIntegration {
	/// <summary>
	/// Landevo JSONObject Traverser.
	/// Assumptions:
	///		-Paths defined are relative, therefore the JSONObject is traversed with GetRObject
	///			which will take longer in retrieving a value than GetAObject but will be
	///			able to reach objects that it would not be able to reach with an absolute path.
	///			GetAObject assumes each element in the path string split by '/' is a child object
	///			of the previous object, which will throw an error if not
	///	Methods Assumptions:
	///		-GetArrayAtRelativePath assumes the last element in the path being an array
	///		-GetObjectAtRelativePath makes no assumptions about the last element in the path
	///		-All Get{Type}AtRelativePath assume the element the path specifies contains a single
	///			value type. These method all will turn errors on if the path points to a different
	///			type, check these public fields:
	///				public bool TraverseError;
	///				public string TraverseErrorMessage;
	/// </summary>
	public class LgLandevoJSONObjectTraverser : LgBaseClass {
		JSONObject jsonObject;
		/// <summary>
		/// Segments still to be matched, next one on top. GetObjectAtRelativePath empties it after
		/// each lookup, and GetAObject pops every segment on both success and miss.
		/// </summary>
		Stack<string> pathStack;

		public LgLandevoJSONObjectTraverser(string jsonString) {
			jsonObject = new JSONObject(jsonString);
			pathStack = new Stack<string>();
			// Pruning runs before any query, so lookups never see "__type" keys or null values.
			ReduceLandevoTreeSize();
		}

		public bool TraverseError { get; private set;}
		public string TraverseErrorMessage { get; private set;}

		/// <summary>
		/// Returns a printout of the JSONObject<see cref="EvbeNia.ExternalIntegration.LgLandevoJSONObjectTraverser"/>.
		/// </summary>
		public string PrintTree() {
			return jsonObject.print();
		}

		/// <summary>
		/// Gets an item at a relative path
		/// </summary>
		/// <returns>The item.</returns>
		/// <param name="strPath">String path.</param>
		public Item GetItem(string strPath) {
			JSONObject itemObject = GetObjectAtRelativePath(strPath);
			return ObjectToW3Item(itemObject);
		}

		/// <summary>
		/// Gets the items at a relative path.
		/// </summary>
		/// <returns>The items.</returns>
		/// <param name="strPath">String path.</param>
		public Item[] GetItems(string strPath) {
			Item[] iarr = null;
			int index = 0;

			// The path names a container whose "Items" array is read. Each element is wrapped in
			// its own Item, in array order.
			ArrayList aljo = GetArrayAtRelativePath(strPath+"/Items");
			DebugAssert(aljo!=null, "Got a null result in GetItems! Error message: " + TraverseErrorMessage);
			iarr = new Item[aljo.Count];

			foreach(JSONObject item in aljo) {
				Item i = ObjectToW3Item(item);
				iarr[index] = i;
				index ++;
			}

			return iarr;
		}

		public Dictionary<string,string> GetAttributes(string strPath) {
			Dictionary<string, string> retVal = null;

			// Reads the "Attributes" array under the path. In each element, keys "name" and
			// "value" are matched ignoring case, and bool or number values become text through
			// ToString. An element whose name or value ends up empty is skipped, and a repeated
			// name makes Dictionary.Add throw ArgumentException.
			ArrayList list = GetArrayAtRelativePath(strPath+"/Attributes");
			DebugAssert(list!=null, "Got a null result in GetAttributes! Error message: " + TraverseErrorMessage);

			retVal = new Dictionary<string, string>();

			foreach(JSONObject jo in list) {
				string name = string.Empty;
				string value = string.Empty;
				for(int i=0; i<jo.keys.Count;i++) {
					if(jo.keys[i].ToString().ToLower() == ("name")) {
						JSONObject name_jo = (JSONObject)jo.list[i];
						switch(name_jo.type) {
							case JSONObject.Type.BOOL:
								name = name_jo.b.ToString();
								break;
							case JSONObject.Type.NUMBER:
								name = name_jo.n.ToString();
								break;
							case JSONObject.Type.STRING:
								name = name_jo.str;
								break;
							default:
								DebugAssert(false, "Got an unusal type when parsing the name into a dictionary! " + name_jo.print());
								break;
						}
					} else if(jo.keys[i].ToString().ToLower() == ("value")) {
						JSONObject value_jo = (JSONObject)jo.list[i];
						switch(value_jo.type) {
							case JSONObject.Type.BOOL:
								value = value_jo.b.ToString();
								break;
							case JSONObject.Type.NUMBER:
								value = value_jo.n.ToString();
								break;
							case JSONObject.Type.STRING:
								value = value_jo.str;
								break;
							default:
								DebugAssert(false, "Got an unusual type when parsing the value into a dictionary! " + value_jo.print());
								break;
						}
					} else {
						// Ignore
					}
				}
				if(name != string.Empty && value != string.Empty) {
					retVal.Add(name, value);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Accepts a NUMBER node, or an OBJECT with a "value" key holding a number; for example,
		/// {"Value": 12} gives 12. An object without such a key returns 0.0 without setting
		/// TraverseError, and any other node type sets it.
		/// </summary>
		public double GetDoubleAtRelativePath(string strPath) {
			double d = 0.0;
			JSONObject desc = GetObjectAtRelativePath(strPath);
			DebugAssert(desc != null, "Got a null result in GetDoubleAtRelativePath! Error message: " + TraverseErrorMessage);
			if(desc == null) {
				return d;
			}

			if(desc.type == JSONObject.Type.NUMBER) {
				d = desc.n;
			} else if(desc.type == JSONObject.Type.OBJECT) {
				for(int i=0; i<desc.keys.Count;i++) {
					if(desc.keys[i].ToString().ToLower() == ("value")) {
						JSONObject value_jo = (JSONObject)desc.list[i];
						if(value_jo.type == JSONObject.Type.NUMBER) {
							d = value_jo.n;
							break;
						}
					}
				}
			} else {
				TraverseError = true;
				TraverseErrorMessage = "Did not get an endpoint of value type DOUBLE! Please make sure your path is correct!";
			}

			return d;
		}

		/// <summary>
		/// Follows the same pattern as GetDoubleAtRelativePath for STRING nodes. Returns null when
		/// nothing matches.
		/// </summary>
		public string GetStringAtRelativePath(string strPath) {
			string s = null;
			JSONObject desc = GetObjectAtRelativePath(strPath);
			DebugAssert(desc != null, "Got a null result in GetStringAtRelativePath! Error message: " + TraverseErrorMessage);
			if(desc == null) {
				return s;
			}

			if(desc.type == JSONObject.Type.STRING) {
				s = desc.str;
			} else if(desc.type == JSONObject.Type.OBJECT) {
				for(int i=0; i<desc.keys.Count;i++) {
					if(desc.keys[i].ToString().ToLower() == ("value")) {
						JSONObject value_jo = (JSONObject)desc.list[i];
						if(value_jo.type == JSONObject.Type.STRING) {
							s = value_jo.str;
							break;
						}
					}
				}
			} else {
				TraverseError = true;
				TraverseErrorMessage = "Did not get an endpoint of value type STRING! Please make sure your path is correct!";
			}

			return s;
		}

		/// <summary>
		/// Follows the same pattern for BOOL nodes. false is also the not-found result.
		/// </summary>
		public bool GetBoolAtRelativePath(string strPath) {
			bool b = false;
			JSONObject desc = GetObjectAtRelativePath(strPath);
			DebugAssert(desc != null, "Got a null result in GetBoolAtRelativePath! Error message: " + TraverseErrorMessage);
			if(desc == null) {
				return b;
			}

			if(desc.type == JSONObject.Type.BOOL) {
				b = desc.b;
			} else if(desc.type == JSONObject.Type.OBJECT) {
				for(int i=0; i<desc.keys.Count;i++) {
					if(desc.keys[i].ToString().ToLower() == ("value")) {
						JSONObject value_jo = (JSONObject)desc.list[i];
						if(value_jo.type == JSONObject.Type.BOOL) {
							b = value_jo.b;
							break;
						}
					}
				}
			} else {
				TraverseError = true;
				TraverseErrorMessage = "Did not get an endpoint of value type STRING! Please make sure your path is correct!";
			}

			return b;
		}

		public ArrayList GetArrayAtRelativePath(string strPath) {
			ArrayList jos = null;
			JSONObject desc = GetObjectAtRelativePath(strPath);
			DebugAssert(desc != null, "Got a null result in GetArrayAtRelativePath! Error message: " + TraverseErrorMessage);
			if(desc == null) {
				return jos;
			}

			// Only an ARRAY endpoint is accepted, and its list field is returned.
			if(desc.type == JSONObject.Type.ARRAY) {
				jos = desc.list;
			} else {
				TraverseError = true;
				TraverseErrorMessage = "Did not get an endpoint of value type ArrayList! Please make sure your path is correct!";
			}

			return jos;
		}

		public JSONObject GetObjectAtRelativePath(string strPath) {
			// The error is cleared first so the result reflects only this call. Segments are
			// pushed in reverse so path[0] is popped first; for example, "Store/Weapons" pushes
			// "Weapons" and then "Store".
			TraverseError = false;
			TraverseErrorMessage = string.Empty;
			string[] path = strPath.Split(new char[]{'/'}, StringSplitOptions.RemoveEmptyEntries);
			for(int i=path.Length-1; i >= 0; i--) {
				pathStack.Push(path[i]);
			}
			JSONObject retVal = GetRObject(jsonObject);
			// Segments left over from a scalar endpoint or a miss are dropped.
			pathStack.Clear();
			// A failed branch tried while backtracking leaves TraverseError set even when a later
			// branch succeeds, so a non-null result clears it again.
			if(retVal != null) {
				TraverseError = false;
				TraverseErrorMessage = string.Empty;
			}
			return retVal;
		}

		public JSONObject GetObjectAtAbsolutePath(string strPath) {
			// Unlike the relative lookup, the error fields are not reset first, and every segment
			// must be a direct key or a list index.
			string[] path = strPath.Split(new char[]{'/'}, StringSplitOptions.RemoveEmptyEntries);
			for(int i=path.Length-1; i >= 0; i--) {
				pathStack.Push(path[i]);
			}
			return GetAObject(jsonObject);
		}

		private Item ObjectToW3Item(JSONObject item) {
			return new Item(item);
		}

		private JSONObject GetRObject(JSONObject obj) {
			// Consumes the next segment against obj; with no segments left, obj itself is the
			// result. BOOL, NUMBER and STRING end the walk and are returned even if segments
			// remain. NULL returns null before the miss handling, so that segment is not pushed
			// back.
			if(pathStack.Count < 1) {
				return obj;
			}

			string s = pathStack.Pop();
			JSONObject retVal = null;

			switch(obj.type) {
				case JSONObject.Type.ARRAY:
					foreach(JSONObject jo in obj.list) {
						retVal = GetRObject(jo, s);
						if(retVal != null) {
							break;
						}
					}
					break;
				case JSONObject.Type.BOOL:
					return obj;
				case JSONObject.Type.NULL:
					return null;
				case JSONObject.Type.NUMBER:
					return obj;
				case JSONObject.Type.OBJECT:
					// A key equal to the segment, ignoring case, is followed directly, and the
					// rest of the path continues below it.
					for(int i=0; i<obj.keys.Count;i++) {
						if(s.ToLower() == obj.keys[i].ToString().ToLower()) {
							retVal = GetRObject((JSONObject)obj.list[i]);
							break;
						}
					}
					// Otherwise the segment is searched for below children whose key contains
					// "categor", "item" or "attribute" (lower-cased). For example, a "Categories"
					// array whose element has Name "Weapons" matches the segment "Weapons". Other
					// keys are not searched.
					if(retVal == null) {
						for(int i=0; i<obj.keys.Count;i++) {
							if(obj.keys[i].ToString().ToLower().Contains("categor")) {	//Contains Category, we /know/ it will be there
								retVal = GetRObject((JSONObject)obj.list[i], s);
								if(retVal != null) break;
							} else if(obj.keys[i].ToString().ToLower().Contains("item")) {//Contains Item, we /know/ it will be there
								retVal = GetRObject((JSONObject)obj.list[i], s);
								if(retVal != null) break;
							} else if(obj.keys[i].ToString().ToLower().Contains("attribute")) {
							retVal = GetRObject((JSONObject)obj.list[i], s);
								if(retVal != null) break;
							} else {
								// NOTHING
							}
						}
					}
					break;
				case JSONObject.Type.STRING:
					return obj;
				default:
					break;
			}

			if(retVal == null) {
				// On a miss, the rest of the path is copied into the message and the segment is
				// pushed back, so the stack is as it was on entry.
				string errString = "Couldn't finish traverse, lost at: " + s;
				// Enumerating a Stack yields the top first, so the message lists the remaining
				// segments in path order.
				foreach(string seg in pathStack) {
					errString += "/" + seg;
				}
				pathStack.Push(s);
				TraverseError = true;
				TraverseErrorMessage = errString;
			}

			return retVal;
		}

		/// <summary>
		/// Finds name one level inside obj, or inside each element of an array. It matches a key
		/// equal to name ignoring case, or a string value equal to name ignoring case or after
		/// removing non-word characters, so "Gold Coins" matches "GoldCoins". On a key hit the walk
		/// continues from that child; on a value hit it continues from obj itself. Scalars give
		/// null.
		/// </summary>
		private JSONObject GetRObject(JSONObject obj, string name) {
			JSONObject retVal = null;

			switch(obj.type) {
				case JSONObject.Type.ARRAY:
					foreach(JSONObject jo in obj.list) {
						retVal = GetRObject(jo, name);
						if(retVal != null) {
							break;
						}
					}
					break;
				case JSONObject.Type.BOOL:
					return null;
				case JSONObject.Type.NULL:
					return null;
				case JSONObject.Type.NUMBER:
					return null;
				case JSONObject.Type.OBJECT:
					for(int i=0; i<obj.keys.Count;i++) {
						if(name.ToLower() == obj.keys[i].ToString().ToLower()) {
							retVal = GetRObject((JSONObject)obj.list[i]);
							break;
						}
						if((JSONObject)obj.list[i] != null) {
							JSONObject tmp = (JSONObject)obj.list[i];
							if(tmp.type == JSONObject.Type.STRING) {
								if(tmp.str.ToLower() == name.ToLower() || StripNonWordCharacters(name) == StripNonWordCharacters(tmp.str)) {
									retVal = GetRObject(obj);
									break;
								}
							}
						}
					}
					break;
				case JSONObject.Type.STRING:
					return null;
				default:
					break;
			}

			return retVal;
		}

		/// <summary>
		/// Strict descent: a numeric segment indexes obj.list and must be within its range;
		/// otherwise the segment must equal a key, ignoring case. On a miss, the remaining segments
		/// are popped into the message, leaving the stack empty.
		/// </summary>
		private JSONObject GetAObject(JSONObject obj) {
			if(pathStack.Count < 1) {
				return obj;
			}

			string s = pathStack.Pop();
			int i =-1;

			if(int.TryParse(s, out i)) {
				if((JSONObject)obj.list[i] != null) {
					return GetAObject((JSONObject)obj.list[i]);
				}
			}

			for(int z=0; z<obj.keys.Count;z++) {
				if(s.ToLower() == obj.keys[z].ToString().ToLower()) {
					return GetAObject((JSONObject)obj.list[z]);
				}
			}

			string errString = "Couldn't finish traverse, lost at: " + s;
			while(pathStack.Count > 0) {
				errString += "/" + pathStack.Pop();
			}
			TraverseError = true;
			TraverseErrorMessage = errString;

			return null;
		}

		private string StripNonWordCharacters(string stringToStrip) {
			// \W matches any character other than a letter, digit or underscore; for example,
			// "Gold-Coins!" becomes "GoldCoins".
			return Regex.Replace(stringToStrip, @"[\W]+",""); //regex for find any non-words, we are replacing those with nothing.
		}

		private void ReduceLandevoTreeSize() {
			// Runs once, from the constructor, and changes jsonObject in place.
			RemoveType(jsonObject);
			RemoveNull(jsonObject);
		}

		/// <summary>
		/// Removes only the first key containing "__type" in each object, then recurses into the
		/// remaining children. Arrays are only recursed into.
		/// </summary>
		private void RemoveType(JSONObject jObj) {
			int typeIndex = -1;
			switch(jObj.type) {
				case JSONObject.Type.ARRAY:
					foreach(JSONObject jo in jObj.list) {
						RemoveType(jo);
					}
					break;
				case JSONObject.Type.OBJECT:
					for(int i=0; i<jObj.keys.Count; i++) {
						if(((string)(jObj.keys[i])).Contains("__type")) {
							typeIndex = i;
							break;
						}
					}
					if(typeIndex > -1) {
						jObj.keys.RemoveAt(typeIndex);
						jObj.list.RemoveAt(typeIndex);
					}
					foreach(JSONObject jo in jObj.list) {
						RemoveType(jo);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Removes one NULL child at a time and rescans from the start. A container left empty is
		/// turned into NULL itself and returns true, which makes its parent rescan and remove it.
		/// For example, in {"a":[null]} the null is removed, "a" becomes NULL and is removed, and
		/// the now-empty root becomes NULL.
		/// </summary>
		private bool RemoveNull(JSONObject jObj) {
			bool retVal = false;
			int nullIndex = -1;
			switch(jObj.type) {
				case JSONObject.Type.ARRAY:
					for(int i=0; i<jObj.list.Count; i++) {
						if(((JSONObject)jObj.list[i]).type == JSONObject.Type.NULL) {
							nullIndex = i;
							break;
						}
					}
					if(nullIndex > -1) {
						jObj.list.RemoveAt(nullIndex);
						if(jObj.list.Count == 0) {
							jObj.type = JSONObject.Type.NULL;
							retVal = true;
						} else {
							return RemoveNull(jObj);
						}
					} else {
						bool didRemove = false;
						foreach(JSONObject jo in jObj.list) {
							didRemove = RemoveNull(jo);
							if(didRemove) {
								break;
							}
						}
						if(didRemove) {
							return RemoveNull(jObj);
						}
					}
					break;
				case JSONObject.Type.OBJECT:
					for(int i=0; i<jObj.list.Count; i++) {
						if(((JSONObject)jObj.list[i]).type == JSONObject.Type.NULL) {
							nullIndex = i;
							break;
						}
					}
					if(nullIndex > -1) {
						jObj.keys.RemoveAt(nullIndex);
						jObj.list.RemoveAt(nullIndex);
						if(jObj.list.Count == 0) {
							jObj.type = JSONObject.Type.NULL;
							retVal = true;
						} else {
							return RemoveNull(jObj);
						}
					} else {
						bool didRemove = false;
						foreach(JSONObject jo in jObj.list) {
							didRemove = RemoveNull(jo);
							if(didRemove) {
								break;
							}
						}
						if(didRemove) {
							return RemoveNull(jObj);
						}
					}
					break;
				default:
					break;
			}

			return retVal;
		}
	}
}
