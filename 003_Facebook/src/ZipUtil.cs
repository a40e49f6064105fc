// Unpacks a downloaded or embedded game zip into a folder (DotNetZip does the work).
using System.IO;
using Ionic.Zip;

public static class ZipUtil
{
	/// <summary>
	/// Extracts every entry of zipFilePath under location, overwriting existing files.
	/// </summary>
	public static void Unzip(string zipFilePath, string location)
	{
		Directory.CreateDirectory(location);
		using (ZipFile zip = ZipFile.Read(zipFilePath))
		{
			zip.ExtractAll(location, ExtractExistingFileAction.OverwriteSilently);
		}
	}
}
