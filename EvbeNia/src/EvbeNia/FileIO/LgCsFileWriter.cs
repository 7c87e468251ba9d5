/*
 * Emits C# source text: using lines, comments, a public class and static Rect[] field initializers
 * built from Unity Rect values. Calls must follow the order Open, the write calls,
 * WriteStaticRectArrayBegin, the entries, WriteStaticRectArrayEnd, WriteClassEnd and then Close.
 * Rect entries are buffered in a string rather than written at once, so the trailing comma can be
 * stripped when the array ends.
 */
using System;
using System.Text;
using System.IO;
using UnityEngine;
using System.IO.Compression;
using Ionic.Zlib;

namespace EvbeNia.FileIO
{
	/// <summary>
	///  use this as a base to make more tools!
	/// 
	/// this one writes a static cs file holding rect arrays
	/// </summary>
	
	
	public class LgCsFileWriter
	{
	
		FileStream fs;
		StreamWriter sw;
		
		/// <summary>
		/// Entry buffer. It stays null until WriteStaticRectArrayBegin runs, so calling
		/// WriteStaticRectArrayEnd first throws NullReferenceException on Length.
		/// </summary>
		string RectArrayEntries = null;
		
		public LgCsFileWriter()
		{
		}
		
		public bool Open(string filename)
		{
			bool bSuccess = true;
			// FileMode.Create truncates an existing file of the same name.
			fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
			sw = new StreamWriter(fs, Encoding.UTF8);
			if (null == fs || null == sw) bSuccess = false;
			return bSuccess;
		}
		public void Close()
		{
			sw.Close();
			fs.Close();
			sw = null;
			fs = null;
		}
		
		public void WriteUsingStatement(string usingLib)
		{
			sw.Write("using " + usingLib + ";\n");
		}
		
		public void WriteComment(string comment)
		{
			sw.Write("// " + comment + "\n");
		}
		
		public void WriteNewline()
		{
			sw.Write("\n");	
		}
		
		public void WriteClassBegin(string className)
		{
			sw.Write("public class " + className + "\n");
			sw.Write("{\n");
		}
		
		public void WriteClassEnd()
		{
			sw.Write("}\n");
		}
		
		public void WriteStaticRectArrayBegin(string arrayName)
		{
			sw.Write("\tpublic static Rect[] " + arrayName + " = new Rect[] {\n");
			RectArrayEntries = string.Empty;
		}

		public void WriteRectArrayEntry(Rect r)
		{
			// Invariant culture keeps a '.' decimal separator under any locale, and each value
			// gets an 'f' float suffix. For example, Rect(0,0,10,2.5) appends "\t\tnew
			// Rect(0f,0f,10f,2.5f),\n".
			RectArrayEntries += "\t\tnew Rect(" + r.xMin.ToString(System.Globalization.CultureInfo.InvariantCulture) + "f," + r.yMin.ToString(System.Globalization.CultureInfo.InvariantCulture) + "f," + r.width.ToString(System.Globalization.CultureInfo.InvariantCulture) + "f," + r.height.ToString(System.Globalization.CultureInfo.InvariantCulture) + "f),\n";      
		}			
		
		public void WriteStaticRectArrayEnd()
		{
			if (RectArrayEntries.Length > 0)
			{
			    // Cuts at the last comma, dropping it together with the final newline, so
			    // "...2.5f),\n" becomes "...2.5f)". The newline is written back below. With no
			    // entries the array body is just a blank line.
			    RectArrayEntries = RectArrayEntries.Substring(0, RectArrayEntries.LastIndexOf(','));               
			}
			sw.Write(RectArrayEntries + "\n");
			sw.Write("\t};\n");
			return;
		}
		
	}

}
