// A stand-in for the game engine: URL escaping and url-encoded forms.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

		// UTF-8 bytes; space as '+', reserved and non-printable bytes as %xx (lower-case hex).
		public static string EscapeURL(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s ?? ""))
			{
				if (b == ' ')
				{
					sb.Append('+');
				}
				else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0)
				{
					sb.Append('%').Append(b.ToString("x2"));
				}
				else
				{
					sb.Append((char)b);
				}
			}
			return sb.ToString();
		}

		public static string UnEscapeURL(string s)
		{
			List<byte> bytes = new List<byte>();
			s = s ?? "";
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				int hex;
				if (c == '+')
				{
					bytes.Add((byte)' ');
				}
				else if (c == '%' && i + 2 < s.Length && int.TryParse(s.Substring(i + 1, 2), System.Globalization.NumberStyles.HexNumber, null, out hex))
				{
					bytes.Add((byte)hex);
					i += 2;
				}
				else
				{
					bytes.AddRange(Encoding.UTF8.GetBytes(c.ToString()));
				}
			}
			return Encoding.UTF8.GetString(bytes.ToArray());
		}
	}

	public class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (body.Length > 0)
			{
				body.Append('&');
			}
			body.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value));
		}

		// The url-encoded body "k=v&k2=v2" as UTF-8.
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(body.ToString()); }
		}
	}
}
