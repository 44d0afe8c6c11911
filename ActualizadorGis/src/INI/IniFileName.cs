/*
 * Reads an INI file through the Win32 GetPrivateProfileString call. Each method starts with a
 * small buffer and doubles it until the call reports that the result fit; the integer overloads
 * pass 0 so the API receives a null section or key and lists names instead of a value.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace INI
{
	public class IniFileName
	{
		public string path;

		[DllImport("kernel32")]
		private static extern int GetPrivateProfileString(
			string Section,
			string Key,
			string Value,
			StringBuilder Result,
			int Size,
			string FileName);

		[DllImport("kernel32")]
		private static extern int GetPrivateProfileString(
			string Section,
			int Key,
			string Value,
			[MarshalAs(UnmanagedType.LPArray)] byte[] Result,
			int Size,
			string FileName);

		[DllImport("kernel32")]
		private static extern int GetPrivateProfileString(
			int Section,
			string Key,
			string Value,
			[MarshalAs(UnmanagedType.LPArray)] byte[] Result,
			int Size,
			string FileName);

		/// <summary>
		/// INIFile Constructor.
		/// </summary>
		public IniFileName(string INIPath)
		{
			path = INIPath;
		}
		/// <summary>
		/// Read Data Value From The Ini File
		/// </summary>
		/// <returns>Array of Section Names</returns>
		public string[] GetSectionNames()
		{
			for (int maxsize = 500; true; maxsize *= 2)
			{
				byte[] bytes = new byte[maxsize];
				int size = GetPrivateProfileString(0, "", "", bytes, maxsize, path);

				// A list that does not fit comes back as maxsize - 2, so anything smaller is
				// complete. The count leaves out only the final terminator, so trimming one
				// character turns "A\0B\0\0" (size 4) into A and B; an empty file yields one empty
				// string.
				if (size < maxsize - 2)
				{
					string Selected =
						Encoding.ASCII.GetString(bytes, 0,
								size - (size > 0 ? 1 : 0));
					return Selected.Split(new char[]{ '\0' });
				}
			}
		}

		/// <summary>
		/// Read Data Value From The Ini File
		/// </summary>
		/// <param name="section">Section Name</param>
		public string[] GetEntryNames(string section)
		{
			for (int maxsize = 500; true; maxsize *= 2)
			{
				byte[] bytes = new byte[maxsize];
				int size = GetPrivateProfileString(section, 0, "", bytes, maxsize, path);

				if (size < maxsize - 2)
				{
					string entries =
						Encoding.ASCII.GetString(bytes, 0,
								size - (size > 0 ? 1 : 0));
					return entries.Split(new char[]{ '\0' });
				}
			}
		}

		/// <summary>
		/// Read Data Value From The Ini File
		/// </summary>
		public string GetEntryValue(string section, string entry)
		{
			for (int maxsize = 250; true; maxsize *= 2)
			{
				StringBuilder result = new StringBuilder(maxsize);
				int size = GetPrivateProfileString(section, entry, "", result, maxsize, path);

				// A value that does not fit comes back as maxsize - 1, so 250, 500, 1000 and so on
				// are tried until one is large enough; a missing entry gives the empty default.
				if (size < maxsize - 1)
				{
					return result.ToString();
				}
			}
		}	
	}
}
