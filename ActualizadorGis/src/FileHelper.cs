/*
 * File operations that clear the read-only attribute first, because File.Copy with overwrite and
 * File.Delete refuse read-only files.
 */
using System.IO;

namespace ActualizadorGis
{
	public class FileHelper
	{
		public static void Copy(string sourceFileName, string destFileName)
		{
			if (File.Exists(destFileName))
			{
				var fileInfo = new FileInfo(destFileName);
				if (fileInfo.IsReadOnly)
					fileInfo.Attributes = fileInfo.Attributes & ~FileAttributes.ReadOnly;
			}
			File.Copy(sourceFileName, destFileName, true);
		}

		private static void Delete(string fileName)
		{
			var fileInfo = new FileInfo(fileName);
			if (fileInfo.IsReadOnly)
				fileInfo.Attributes = fileInfo.Attributes & ~FileAttributes.ReadOnly;
			File.Delete(fileName);
		}

		public static void LimparFolder(string folder)
		{
			// Files are deleted first, recursively and with read-only cleared, then the emptied
			// top-level subfolders; the folder itself is kept.
			foreach (var s in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
				Delete(s);

			foreach (var s in Directory.GetDirectories(folder, "*", SearchOption.TopDirectoryOnly))
				Directory.Delete(s, true);
		}
	}
}
