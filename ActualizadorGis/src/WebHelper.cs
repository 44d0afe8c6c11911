/*
 * Network helpers that route every request through the system default proxy with the logged-on
 * user's credentials.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using NorviTro;

namespace ActualizadorGis
{
	public class WebHelper
	{
		public static void TestaUrl(string url)
		{
			var request = WebRequest.Create(url);
			request.Proxy = GetMyProxy();
			// TestaUrl returns only if a response arrives within 5000 ms; a timeout or error
			// status throws, which is how callers detect failure.
			request.Timeout = 5000;
			WebResponse response = null;
			try
			{
				response = request.GetResponse();
			}
			finally
			{
				if (response != null)
					response.Close();
			}
		}

		public static void DownloadFile(string url, string pathSave)
		{
			var wc = GetClient();
			wc.DownloadFile(url, pathSave);
		}

		public static string DownloadDataAsString(string url)
		{
			var wc = GetClient();
			byte[] data = wc.DownloadData(url);
			// Bytes are decoded with the system default code page, not by any charset the server
			// reports.
			return Encoding.Default.GetString(data);
		}

		public static string[] DownloadDataAsStringArray(string url, string[] separadores)
		{
			var s = DownloadDataAsString(url);
			return s.Split(separadores, StringSplitOptions.RemoveEmptyEntries);
		}

		public static IWebProxy GetMyProxy()
		{
			var proxy = WebRequest.DefaultWebProxy;
			// This sets credentials on the process-wide default proxy object, so later requests
			// using it get them too.
			proxy.Credentials = CredentialCache.DefaultCredentials;

			return proxy;
		}

		public static WebClient GetClient()
		{
			var wc = new WebClient();
			wc.UseDefaultCredentials = true;
			wc.Proxy = GetMyProxy();
			return wc;
		}
	}
}
