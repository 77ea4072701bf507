/*
 * Collects this machine's IPv4 addresses in two ways: GetPrivateIP reads every local network
 * interface, and GetPublicIP asks the ipify web service how the machine appears from outside.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Net.NetworkInformation;

namespace ConsoleApp6
{
	class IP
	{
		static public string GetPrivateIP()
		{
			string ips = "";
			foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
			{
				foreach (UnicastIPAddressInformation unicast in item.GetIPProperties().UnicastAddresses)
				{
					if (unicast.Address.AddressFamily == AddressFamily.InterNetwork)
					{
						string address = unicast.Address.ToString() + ";";
						// Skips any address whose text begins with "169".
						if (address.IndexOf("169") != 0)
						{
							ips += address;
						}
					}
				}
			}
			return ips;
		}

		static public string GetPublicIP()
		{
			// A network or HTTP failure surfaces as an exception from GetResponse, and the
			// response body is returned unparsed.
			WebRequest request = WebRequest.Create("http://api.ipify.org/");
			using (WebResponse response = request.GetResponse())
			using (StreamReader stream = new StreamReader(response.GetResponseStream()))
			{
				return stream.ReadToEnd();
			}
		}
	}
}
