using System;

namespace HTTP
{
    /// <summary>
    /// A generic exception with String message. No stacktrace, or extra data is needed.
    /// </summary>
    public class HTTPException : Exception
    {
        /// <summary>
        /// Keeps only the message, with no inner exception.
        /// </summary>
        public HTTPException(string message)
            : base(message)
        {
        }
    }
}
