using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace EvbeNia.LGJSON
{
	/// <summary>
	/// One node of a JSON tree. Objects keep their member names in keys and the values in list at
	/// the same index; arrays use list alone. Every child knows its parent.
	/// </summary>
	public class JSONObject
	{
		public enum Type
		{
			NULL,
			STRING,
			NUMBER,
			OBJECT,
			ARRAY,
			BOOL,
		}
		
		const int MAX_DEPTH = 1000;
		
		public Type type = Type.NULL;
		public JSONObject parent;
		public ArrayList list = new ArrayList();
		public ArrayList keys = new ArrayList();
		public string str;
		public double n;
		public bool b;
		
		public JSONObject()
		{
		}
		
		public JSONObject(Type t)
		{
			type = t;
		}
		
		public JSONObject(bool b)
		{
			type = Type.BOOL;
			this.b = b;
		}
		
		public JSONObject(double d)
		{
			type = Type.NUMBER;
			n = d;
		}
		
		/// <summary>
		/// Parses JSON text; a string value must come quoted. Text that is not JSON gives a NULL node.
		/// </summary>
		public JSONObject(string json)
		{
			int pos = 0;
			try
			{
				Parse(json, ref pos);
				SkipWhitespace(json, ref pos);
				if (pos != json.Length)
				{
					throw new FormatException("Unexpected text at " + pos);
				}
			}
			catch (Exception ex)
			{
				LgBaseClass.DebugLogWarning("Could not parse JSON (" + ex.Message + "): " + json);
				Clear();
			}
		}
		
		/// <summary>
		/// Appends an array element.
		/// </summary>
		public void Add(JSONObject obj)
		{
			if (type == Type.NULL)
			{
				type = Type.ARRAY;
			}
			obj.parent = this;
			list.Add(obj);
		}
		
		/// <summary>
		/// Appends an array element made from a bool, a number or JSON text (a string value quoted).
		/// </summary>
		public void AddField<T>(T value)
		{
			object o = value;
			if (o is bool)
			{
				Add(new JSONObject((bool)o));
			}
			else if (o is string)
			{
				Add(new JSONObject((string)o));
			}
			else
			{
				Add(new JSONObject(Convert.ToDouble(o)));
			}
		}
		
		public void AddField(string name, JSONObject obj)
		{
			type = Type.OBJECT;
			obj.parent = this;
			keys.Add(name);
			list.Add(obj);
		}
		
		/// <summary>
		/// Adds a string member; val is the plain value, not JSON text.
		/// </summary>
		public void AddField(string name, string val)
		{
			JSONObject obj = new JSONObject(Type.STRING);
			obj.str = val;
			AddField(name, obj);
		}
		
		public void AddField(string name, double val)
		{
			AddField(name, new JSONObject(val));
		}
		
		public JSONObject AddFieldAndReturn(string name, JSONObject obj)
		{
			AddField(name, obj);
			return obj;
		}
		
		/// <summary>
		/// Replaces the member of that name, or adds it.
		/// </summary>
		public void SetField(string name, JSONObject obj)
		{
			int index = keys.IndexOf(name);
			if (index < 0)
			{
				AddField(name, obj);
			}
			else
			{
				obj.parent = this;
				list[index] = obj;
			}
		}
		
		/// <summary>
		/// Makes this a NULL node with no children.
		/// </summary>
		public void Clear()
		{
			type = Type.NULL;
			list.Clear();
			keys.Clear();
			str = null;
			n = 0;
			b = false;
		}
		
		public string print()
		{
			return print(0);
		}
		
		/// <summary>
		/// Compact JSON text; depth is the nesting level this node sits at, and nodes deeper than
		/// MAX_DEPTH print as nothing.
		/// </summary>
		public string print(int depth)
		{
			StringBuilder sb = new StringBuilder();
			Print(sb, depth);
			return sb.ToString();
		}
		
		void Print(StringBuilder sb, int depth)
		{
			if (depth > MAX_DEPTH)
			{
				LgBaseClass.DebugLogWarning("JSONObject.print reached max depth");
				return;
			}
			switch (type)
			{
				case Type.STRING:
					PrintString(sb, str);
					break;
				case Type.NUMBER:
					sb.Append(n.ToString("R", CultureInfo.InvariantCulture));
					break;
				case Type.BOOL:
					sb.Append(b ? "true" : "false");
					break;
				case Type.OBJECT:
				case Type.ARRAY:
					sb.Append(type == Type.OBJECT ? '{' : '[');
					for (int i = 0; i < list.Count; i++)
					{
						if (i > 0)
						{
							sb.Append(',');
						}
						if (type == Type.OBJECT)
						{
							PrintString(sb, (string)keys[i]);
							sb.Append(':');
						}
						((JSONObject)list[i]).Print(sb, depth + 1);
					}
					sb.Append(type == Type.OBJECT ? '}' : ']');
					break;
				default:
					sb.Append("null");
					break;
			}
		}
		
		static void PrintString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ')
						{
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}
		
		#region Parsing
		void Parse(string json, ref int pos)
		{
			SkipWhitespace(json, ref pos);
			char c = json[pos];
			if (c == '{' || c == '[')
			{
				type = c == '{' ? Type.OBJECT : Type.ARRAY;
				char close = c == '{' ? '}' : ']';
				pos++;
				SkipWhitespace(json, ref pos);
				if (json[pos] == close)
				{
					pos++;
					return;
				}
				while (true)
				{
					if (type == Type.OBJECT)
					{
						SkipWhitespace(json, ref pos);
						keys.Add(ParseString(json, ref pos));
						SkipWhitespace(json, ref pos);
						Expect(json, ref pos, ':');
					}
					JSONObject child = new JSONObject();
					child.Parse(json, ref pos);
					child.parent = this;
					list.Add(child);
					SkipWhitespace(json, ref pos);
					if (json[pos] == close)
					{
						pos++;
						return;
					}
					Expect(json, ref pos, ',');
				}
			}
			if (c == '"')
			{
				type = Type.STRING;
				str = ParseString(json, ref pos);
			}
			else if (string.CompareOrdinal(json, pos, "true", 0, 4) == 0 || string.CompareOrdinal(json, pos, "false", 0, 5) == 0)
			{
				type = Type.BOOL;
				b = c == 't';
				pos += b ? 4 : 5;
			}
			else if (string.CompareOrdinal(json, pos, "null", 0, 4) == 0)
			{
				pos += 4;
			}
			else
			{
				int start = pos;
				while (pos < json.Length && "+-.0123456789eE".IndexOf(json[pos]) >= 0)
				{
					pos++;
				}
				type = Type.NUMBER;
				n = double.Parse(json.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
			}
		}
		
		static string ParseString(string json, ref int pos)
		{
			Expect(json, ref pos, '"');
			StringBuilder sb = new StringBuilder();
			while (json[pos] != '"')
			{
				char c = json[pos++];
				if (c == '\\')
				{
					c = json[pos++];
					switch (c)
					{
						case 'b': c = '\b'; break;
						case 'f': c = '\f'; break;
						case 'n': c = '\n'; break;
						case 'r': c = '\r'; break;
						case 't': c = '\t'; break;
						case 'u':
							c = (char)int.Parse(json.Substring(pos, 4), NumberStyles.HexNumber);
							pos += 4;
							break;
					}
				}
				sb.Append(c);
			}
			pos++;
			return sb.ToString();
		}
		
		static void Expect(string json, ref int pos, char c)
		{
			if (json[pos] != c)
			{
				throw new FormatException("Expected '" + c + "' at " + pos);
			}
			pos++;
		}
		
		static void SkipWhitespace(string json, ref int pos)
		{
			while (pos < json.Length && char.IsWhiteSpace(json[pos]))
			{
				pos++;
			}
		}
		#endregion
	}
}
