/*
 * Tests IP against local conditions. The private list must end with a semicolon and hold only IPv4
 * addresses, including loopback and none starting with 169. The public lookup must return the body
 * of an HTTP answer, and throw WebException when nothing answers.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

using ConsoleApp6;
using Xunit;

public class IPTests
{
	[Fact]
	public void PrivateIPListsIPv4AddressesWithoutLinkLocal()
	{
		String ips = IP.GetPrivateIP();
		Assert.EndsWith(";", ips);
		String[] addresses = ips.TrimEnd(';').Split(';');
		Assert.Contains("127.0.0.1", addresses);
		Assert.All(addresses, a => Assert.True(IPAddress.Parse(a).AddressFamily == AddressFamily.InterNetwork && !a.StartsWith("169")));
	}

	[Fact]
	public void PublicIPReturnsTheServiceAnswerAndThrowsWhenNoneAnswers()
	{
		TcpListener service = new TcpListener(IPAddress.Loopback, 0);
		service.Start();
		// Points the default proxy at the local listener, so a request made through it reaches
		// this test instead of the network.
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)service.LocalEndpoint).Port);
		Task.Run(() =>
		{
			using (TcpClient client = service.AcceptTcpClient())
			{
				NetworkStream stream = client.GetStream();
				// The request is read once before replying, and the 8-byte body matches
				// Content-Length.
				stream.Read(new byte[4096], 0, 4096);
				byte[] reply = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 8\r\nConnection: close\r\n\r\n10.9.8.7");
				stream.Write(reply, 0, reply.Length);
			}
		});
		Assert.Equal("10.9.8.7", IP.GetPublicIP());
		service.Stop();
		// Once stopped, the listener refuses connections, so the second lookup must fail.
		Assert.ThrowsAny<WebException>(() => IP.GetPublicIP());
	}
}
