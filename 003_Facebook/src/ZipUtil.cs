// Unpacks a downloaded or embedded game zip into a folder (DotNetZip does the work).
using System;
using System.IO;
using Ionic.Zip;

public static class ZipUtil
{
	/// <summary>
	/// Extracts every entry of zipFilePath under location, overwriting existing files. An entry
	/// whose path would land outside location is refused with an IOException before anything is
	/// written.
	/// </summary>
	public static void Unzip(string zipFilePath, string location)
	{
		Directory.CreateDirectory(location);
		string root = Path.GetFullPath(location).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		using (ZipFile zip = ZipFile.Read(zipFilePath))
		{
			foreach (ZipEntry e in zip)
			{
				string target = Path.GetFullPath(Path.Combine(location, e.FileName));
				if (!target.StartsWith(root, StringComparison.Ordinal) && target + Path.DirectorySeparatorChar != root)
				{
					throw new IOException("Zip entry outside of target folder: " + e.FileName);
				}
			}
			zip.ExtractAll(location, ExtractExistingFileAction.OverwriteSilently);
		}
	}
}
