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
				IPInterfaceProperties ip = item.GetIPProperties();
				foreach (UnicastIPAddressInformation d in ip.UnicastAddresses)
				{
					if (d.Address.AddressFamily == AddressFamily.InterNetwork)
					{
						string x = d.Address.ToString() + ";";
						// Skips addresses beginning with "169", such as link-local 169.254.x.x;
						// each address kept ends with ";".
						if (x.IndexOf("169") != 0)
						{
							ips += x;
						}
					}
				}
			}
			return ips;
		}

		/// <summary>
		/// Blocks on an HTTP call; a network failure throws out of this method.
		/// </summary>
		static public string GetPublicIP()
		{
			String direction = "http://api.ipify.org/";
			WebRequest request = WebRequest.Create(direction);
			using (WebResponse response = request.GetResponse())
			using (StreamReader stream = new StreamReader(response.GetResponseStream()))
			{
				return stream.ReadToEnd();
			}
		}
	}
}
