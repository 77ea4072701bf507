/*
 * Streams a file to the client. The WebSocket message text is the file path, and the path must
 * resolve inside the "mods" folder under the current directory.
 */
using System;
using System.IO;

using WebSocketSharp;
using WebSocketSharp.Server;

public class Download : WebSocketBehavior
{
    protected override void OnMessage(MessageEventArgs e)
    {
		String path = e.Data;
		if (IsUnderModsFolder(path) && File.Exists(path))
		{
			using (FileStream fstream = File.OpenRead(path))
			{
				// The file is sent in binary frames of up to 1,000,000 bytes each.
				byte[] bytes = new byte[1000000];
				while (true)
				{
					int length = fstream.Read(bytes, 0, bytes.Length);
					if (length <= 0)
						break;
					try
					{
						base.Send(bytes.SubArray(0, length));
					}
					catch
					{
						Console.WriteLine(path + " disconnect!!");
						// Returning here skips the empty end frame.
						return;
					}
				}
			}
		}
		// An empty frame marks the end of the file, and it is also the only reply to a rejected or
		// missing path.
		base.Send(new byte[0]);
    }

	private static bool IsUnderModsFolder(String path)
	{
		try
		{
			// The trailing separator keeps a sibling such as "modsX" from matching as a prefix.
			String root = Path.GetFullPath("mods").TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			String full = Path.GetFullPath(path);
			return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}
		catch (Exception)
		{
			return false;
		}
	}
}
