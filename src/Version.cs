/*
 * Replies to any message with the shared version string that createServer assigns.
 */
using System;
using System.Windows.Forms;

using WebSocketSharp;
using WebSocketSharp.Server;

public class Version : WebSocketBehavior
{
	public static String version;

	protected override void OnMessage(MessageEventArgs e)
    {
        base.Send(Version.version);
    }
}
