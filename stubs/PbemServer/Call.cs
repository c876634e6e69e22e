// Part of the stand-in PBEM server: one HTTP request as the service reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace PbemServer
{
	public class Call
	{
		/// <summary>
		/// The last segment of the path: the root and game folder before it are not looked at.
		/// </summary>
		public string Endpoint;
		public Dictionary<string, string> Params = new Dictionary<string, string>();
		public Dictionary<string, string> Cookies = new Dictionary<string, string>();
		/// <summary>
		/// The POST body as sent (the url-encoded form holding GameData).
		/// </summary>
		public byte[] Body;
		/// <summary>
		/// A Set-Cookie value for the reply, if any.
		/// </summary>
		public string SetCookie;

		public Call(HttpListenerRequest request)
		{
			string raw = request.RawUrl;
			int q = raw.IndexOf('?');
			string path = q < 0 ? raw : raw.Substring(0, q);
			Endpoint = path.Substring(path.LastIndexOf('/') + 1);
			if (q >= 0)
			{
				foreach (string pair in raw.Substring(q + 1).Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0)
					{
						Params[Unescape(pair.Substring(0, eq))] = Unescape(pair.Substring(eq + 1));
					}
				}
			}
			foreach (string part in (request.Headers["Cookie"] ?? "").Split(';'))
			{
				int eq = part.IndexOf('=');
				if (eq > 0)
				{
					Cookies[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
				}
			}
			using (MemoryStream body = new MemoryStream())
			{
				request.InputStream.CopyTo(body);
				Body = body.ToArray();
			}
		}

		static string Unescape(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		/// <summary>
		/// True when every named parameter was sent (an empty value counts as sent).
		/// </summary>
		public bool Has(params string[] names)
		{
			foreach (string name in names)
			{
				if (!Params.ContainsKey(name))
				{
					return false;
				}
			}
			return true;
		}

		public string Get(string name)
		{
			string value;
			return Params.TryGetValue(name, out value) ? value : null;
		}

		public int Int(string name)
		{
			int value;
			int.TryParse(Get(name), out value);
			return value;
		}
	}
}
