/*
 * Prints the host's private and public addresses, appends each file path in mods/<version> to
 * Mods.modlist with a newline after it, then runs the download server until a line arrives on
 * standard input.
 */
using System;
using System.IO;

using WebSocketDownload;

namespace ConsoleApp6
{
	class Program
	{
		static void Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.WriteLine("usage: mono ConsoleApp6.exe <ip:port> <version>");
				return;
			}
			Console.WriteLine("private IP: " + IP.GetPrivateIP());
			try
			{
				Console.WriteLine("public IP: " + IP.GetPublicIP());
			}
			catch (Exception e)
			{
				Console.WriteLine("public IP: " + e.Message);
			}
			String folder = "mods/" + args[1];
			if (Directory.Exists(folder))
			{
				foreach (String value in Directory.GetFiles(folder))
				{
					Mods.modlist += value + "\n";
				}
			}
			WebSocketDownloadServer.createServer(args[0], args[1]);
			// Blocks here so the server keeps running until a line is read.
			Console.ReadLine();
			WebSocketDownloadServer.closeServer();
		}
	}
}
