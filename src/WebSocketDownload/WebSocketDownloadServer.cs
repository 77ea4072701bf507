/*
 * Sets the shared version and then starts one WebSocket server at the given address, routing four
 * paths to the behaviours. closeServer only works after createServer has assigned the server.
 */
using System;

using WebSocketSharp;
using WebSocketSharp.Server;

namespace WebSocketDownload
{
	static class WebSocketDownloadServer
	{
		static WebSocketServer wssv;

		static public void createServer(string ip_port, String _version)
		{
			Version.version = _version;
			wssv = new WebSocketServer("ws://" + ip_port);
			wssv.AddWebSocketService<Mods>("/");
			wssv.AddWebSocketService<Version>("/version");
			wssv.AddWebSocketService<Download>("/download");
			wssv.AddWebSocketService<Relation>("/relation");
			wssv.Start();
		}

		static public void closeServer()
		{
			wssv.Stop();
		}
	}
}
