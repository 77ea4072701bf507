/*
 * Replies to any message with the shared modlist text, which stays empty until assigned.
 */
using System;
using System.Windows.Forms;

using WebSocketSharp;
using WebSocketSharp.Server;

public class Mods : WebSocketBehavior
{
	public static String modlist = "";

	protected override void OnMessage(MessageEventArgs e)
	{
		base.Send(Mods.modlist);
    }
}
