using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

namespace HTTP
{
    /// <summary>
    /// Send runs the request at once and posts the callback to the start of the next frame, on
    /// the main thread. A request that gets no answer from the server leaves response null.
    /// </summary>
    public class Request
    {
        public string method;
        public Uri uri;
        public Response response;

        private byte[] bytes;
        private Dictionary<string, string> headers = new Dictionary<string, string>();

        public Request(string method, string uri)
        {
            this.method = method;
            this.uri = new Uri(uri);
        }

        public Request(string method, string uri, WWWForm form) : this(method, uri)
        {
            this.bytes = form.data;
        }

        public void AddHeader(string name, string value)
        {
            headers[name] = value;
        }

        public void Send(Action<Request> callback)
        {
            response = null;
            try
            {
                HttpWebRequest web = (HttpWebRequest)WebRequest.Create(uri);
                web.Method = method.ToUpperInvariant();
                foreach (KeyValuePair<string, string> header in headers)
                {
                    web.Headers[header.Key] = header.Value;
                }
                if (bytes != null)
                {
                    web.ContentType = "application/x-www-form-urlencoded";
                    web.ContentLength = bytes.Length;
                    using (Stream stream = web.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
                HttpWebResponse webResponse;
                try
                {
                    webResponse = (HttpWebResponse)web.GetResponse();
                }
                catch (WebException e)
                {
                    // The status code is not looked at: an error page is still the answer.
                    webResponse = e.Response as HttpWebResponse;
                    if (webResponse == null)
                    {
                        throw;
                    }
                }
                using (webResponse)
                {
                    List<string> lines = new List<string>();
                    foreach (string name in webResponse.Headers.AllKeys)
                    {
                        foreach (string value in webResponse.Headers.GetValues(name))
                        {
                            lines.Add(name + ": " + value);
                        }
                    }
                    using (StreamReader reader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8))
                    {
                        response = new Response(reader.ReadToEnd(), lines);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("HTTP " + method + " " + uri.GetLeftPart(UriPartial.Path) + " failed: " + e.Message);
            }
            Host.Post(() => callback(this));
        }
    }
}
