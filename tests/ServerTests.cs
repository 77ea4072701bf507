/*
 * Runs ConsoleApp6.exe once for the whole test class as a child process in a temporary tree, and
 * checks its websocket paths as a client. The fixture creates mods/1.12.2 with a small file, a
 * large file and a subfolder, plus one file outside mods. It picks a free loopback port, starts
 * the server and waits until the server accepts TCP. Ask opens one connection per request.
 * Disposing writes a line to the child's stdin so it stops, then deletes the tree.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

using WebSocketSharp;
using Xunit;

/// <summary>
/// Starts the built ConsoleApp6.exe in a folder holding mods/1.12.2/ and talks to it as a client.
/// </summary>
public class ServerTests : IClassFixture<ServerTests.Server>
{
	public class Server : IDisposable
	{
		public readonly String url;
		/// <summary>
		/// Byte i is i mod 251, so misplaced or repeated frames change the content. At 2,500,000
		/// bytes the file needs at least three frames of at most 1,000,000.
		/// </summary>
		public readonly byte[] big = Enumerable.Range(0, 2500000).Select(i => (byte)(i % 251)).ToArray();
		readonly Process process;
		readonly String root;

		public Server()
		{
			root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(root + "/srv/mods/1.12.2/jei");
			File.WriteAllText(root + "/x", "outside mods");
			File.WriteAllText(root + "/srv/mods/1.12.2/a.jar", "a");
			File.WriteAllBytes(root + "/srv/mods/1.12.2/big.jar", big);
			File.WriteAllText(root + "/srv/mods/1.12.2/jei/dep.jar", "d");
			// Binding to port 0 lets the system choose a free port, which is released so the
			// server can bind it.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			url = "ws://127.0.0.1:" + port;
			ProcessStartInfo info = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConsoleApp6.exe"), "127.0.0.1:" + port + " 1.12.2")
			{
				WorkingDirectory = root + "/srv", UseShellExecute = false, RedirectStandardInput = true
			};
			// Sends the child's HTTP proxy to port 1 on loopback, so the public address lookup
			// fails locally; Program prints the error and goes on.
			info.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:1";
			process = Process.Start(info);
			// Tries up to 100 times, 100 ms apart (about 10 seconds). If the port never opens, the
			// constructor returns anyway and the tests fail on connect.
			for (int i = 0; i < 100; i++)
			{
				try
				{
					new TcpClient("127.0.0.1", port).Close();
					return;
				}
				catch (SocketException)
				{
					System.Threading.Thread.Sleep(100);
				}
			}
		}

		public void Dispose()
		{
			// The server's Main waits on Console.ReadLine, so one line makes it close the server
			// and exit.
			process.StandardInput.WriteLine();
			process.WaitForExit(10000);
			Directory.Delete(root, true);
		}
	}

	readonly Server server;

	public ServerTests(Server server)
	{
		this.server = server;
	}

	/// <summary>
	/// Sends one message and gathers the answers until a text message or an empty frame arrives,
	/// or nothing comes for the given wait.
	/// </summary>
	List<MessageEventArgs> Ask(String path, String data, int wait = 10000)
	{
		BlockingCollection<MessageEventArgs> got = new BlockingCollection<MessageEventArgs>();
		List<MessageEventArgs> answers = new List<MessageEventArgs>();
		using (WebSocket ws = new WebSocket(server.url + path))
		{
			ws.OnMessage += (sender, e) => got.Add(e);
			ws.Connect();
			ws.Send(data);
			MessageEventArgs answer;
			while (got.TryTake(out answer, wait))
			{
				answers.Add(answer);
				// A text message ends the exchange, and so does an empty binary one, which the
				// download path sends last.
				if (answer.IsText || answer.RawData.Length == 0)
					break;
			}
		}
		return answers;
	}

	[Fact]
	public void ModListHoldsTheVersionFolderFiles()
	{
		String list = Ask("/", "list").Single().Data;
		Assert.EndsWith("\n", list);
		// Only files directly inside the version folder are listed; jei/dep.jar sits in a
		// subfolder.
		Assert.Equal(new[] { "mods/1.12.2/a.jar", "mods/1.12.2/big.jar" }, list.TrimEnd('\n').Split('\n').OrderBy(s => s));
	}

	[Fact]
	public void VersionAnswersTheGivenVersion()
	{
		Assert.Equal("1.12.2", Ask("/version", "version").Single().Data);
	}

	[Fact]
	public void DownloadSendsTheFileInFramesThenAnEmptyOne()
	{
		List<MessageEventArgs> frames = Ask("/download", "mods/1.12.2/big.jar");
		Assert.Empty(frames.Last().RawData);
		Assert.All(frames, f => Assert.True(f.IsBinary && f.RawData.Length <= 1000000));
		Assert.Equal(server.big, frames.SelectMany(f => f.RawData).ToArray());
		// A path leading out of mods, or a missing file, gets only the empty closing frame.
		Assert.Empty(Ask("/download", "../x").Single().RawData);
		Assert.Empty(Ask("/download", "mods/1.12.2/none.jar").Single().RawData);
	}

	[Fact]
	public void RelationListsAFolderInsideTheVersionOnly()
	{
		Assert.Equal("mods/1.12.2/jei/dep.jar\n", Ask("/relation", "jei").Single().Data);
		// Requests outside the version folder or naming no folder get no answer, so a one-second
		// wait is enough.
		Assert.Empty(Ask("/relation", "../..", 1000));
		Assert.Empty(Ask("/relation", "none", 1000));
	}
}
