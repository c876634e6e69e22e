// Stand-in for the publisher's play-by-email server, which is not available: an HTTP server on
// 127.0.0.1 answering the endpoints the game calls, with everything kept in memory.
// Usage: mono PbemServer.exe [port]   (port 8085 if none is given); a test runs Program.Serve on its own listener.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace PbemServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("PBEM stand-in listening on http://127.0.0.1:" + port + "/");
			Serve(listener);
		}

		/// <summary>
		/// Answers the requests with a new, empty service until the listener is stopped.
		/// </summary>
		public static void Serve(HttpListener listener)
		{
			Service service = new Service();
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					// Stopped while waiting.
					return;
				}
				try
				{
					Call call = new Call(context.Request);
					string reply;
					try
					{
						reply = service.Handle(call);
					}
					catch (Exception e)
					{
						Console.WriteLine(e);
						reply = "15";
					}
					string first = reply.Split('\n')[0];
					Console.WriteLine(call.Endpoint + " -> " + (first.Length > 40 ? first.Substring(0, 40) + "..." : first));
					if (call.SetCookie != null)
					{
						context.Response.AppendHeader("Set-Cookie", call.SetCookie);
					}
					byte[] bytes = Encoding.UTF8.GetBytes(reply);
					context.Response.ContentType = "text/plain; charset=utf-8";
					context.Response.ContentLength64 = bytes.Length;
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
				catch (Exception e)
				{
					// The game gave up on this request: go on with the next.
					Console.WriteLine(e.Message);
				}
			}
		}

		/// <summary>
		/// One-line JSON of strings, ints, bools, null, dictionaries and lists.
		/// </summary>
		public static string Json(object value)
		{
			if (value == null)
			{
				return "null";
			}
			if (value is bool)
			{
				return (bool)value ? "true" : "false";
			}
			if (value is int)
			{
				return value.ToString();
			}
			StringBuilder s = new StringBuilder();
			if (value is string)
			{
				s.Append('"');
				foreach (char c in (string)value)
				{
					if (c == '"' || c == '\\')
					{
						s.Append('\\').Append(c);
					}
					else if (c < ' ')
					{
						s.Append("\\u").Append(((int)c).ToString("x4"));
					}
					else
					{
						s.Append(c);
					}
				}
				return s.Append('"').ToString();
			}
			if (value is IDictionary<string, object>)
			{
				foreach (KeyValuePair<string, object> pair in (IDictionary<string, object>)value)
				{
					s.Append(s.Length == 0 ? "{" : ",").Append(Json(pair.Key)).Append(':').Append(Json(pair.Value));
				}
				return s.Length == 0 ? "{}" : s.Append('}').ToString();
			}
			foreach (object item in (IEnumerable)value)
			{
				s.Append(s.Length == 0 ? "[" : ",").Append(Json(item));
			}
			return s.Length == 0 ? "[]" : s.Append(']').ToString();
		}
	}
}
