/*
 * Lists the files, but not subfolders, in a subfolder of mods/<version> named by the message.
 * Paths are joined by "\n", with a trailing "\n", and nothing is sent when the folder is rejected
 * or absent.
 */
using System;
using System.IO;
using System.Windows.Forms;

using WebSocketSharp;
using WebSocketSharp.Server;

public class Relation : Version
{
	protected override void OnMessage(MessageEventArgs e)
	{
		String path = "mods/" + Version.version + "/" + e.Data;
		if (IsInsideVersionFolder(path) && Directory.Exists(path))
		{
			String result = "";
			foreach (String value in Directory.GetFiles(path))
			{
				result += value + "\n";
			}
			base.Send(result);
		}
    }

	private static bool IsInsideVersionFolder(String path)
	{
		try
		{
			// Both sides are trimmed, so an empty message ("mods/v/") equals the root and lists
			// the version folder itself.
			String root = Path.GetFullPath("mods/" + Version.version).TrimEnd(Path.DirectorySeparatorChar);
			String full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
			return full.Equals(root, StringComparison.OrdinalIgnoreCase)
				|| full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
		}
		catch (Exception)
		{
			return false;
		}
	}
}
