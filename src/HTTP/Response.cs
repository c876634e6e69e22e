using System.Collections.Generic;

namespace HTTP
{
    public class Response
    {
        private string text;
        private List<string> headers;

        public Response(string text, List<string> headers)
        {
            this.text = text;
            this.headers = headers;
        }

        /// <summary>
        /// The body, read as UTF-8.
        /// </summary>
        public string Text
        {
            get { return text; }
        }

        /// <summary>
        /// One "Name: value" line for each header value received.
        /// </summary>
        public List<string> GetHeaders()
        {
            return headers;
        }
    }
}
