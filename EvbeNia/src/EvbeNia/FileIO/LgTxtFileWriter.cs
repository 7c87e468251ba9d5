/*
 * Writes UTF-8 text to a file that is either truncated or appended to. Each WriteLine ends with
 * "\n". Open must precede the writes, and Close closes the writer and then the stream and drops
 * both references.
 */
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
	/// this one writes plain text files
	/// </summary>
	
	
	public class LgTxtFileWriter
	{
	
		FileStream fs;
		StreamWriter sw;
		
		public LgTxtFileWriter()
		{
		}
		
		public bool Open(string filename)
		{
			return Open(filename, false);
		}
		
		public bool Open(string filename, bool bAppend)
		{
			// Create truncates or creates the file. Append keeps the existing content and writes
			// after it.
			FileMode fm = FileMode.Create;
			if (bAppend)
			{
				fm = FileMode.Append;
			}
			
			bool bSuccess = true;
			fs = new FileStream(filename, fm, FileAccess.Write);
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
		
		public void WriteLine(string text)
		{
			sw.Write(text + "\n");
		}
		
		public void WriteNewline()
		{
			sw.Write("\n");	
		}
	}

}
