namespace HTTP
{
    /// <summary>
    /// Without the secure argument, secure stays false. scriptAccessible is true unless the
    /// four-argument constructor sets it.
    /// </summary>
    public class CookieAccessInfo
    {
        /// <summary>
        /// The domain that this Cookie can be sent to.
        /// </summary>
        public string domain;

        /// <summary>
        /// The URL path that this Cookie can be sent to.
        /// </summary>
        public string path;

        /// <summary>
        /// Can it sent to the non-secured server.
        /// </summary>
        public bool secure;

        /// <summary>
        /// Can it accessed from scripting.
        /// </summary>
        public bool scriptAccessible = true;
        
        public CookieAccessInfo(string domain, string path)
        {
            this.domain = domain;
            this.path = path;
        }

        public CookieAccessInfo(string domain, string path, bool secure)
        {
            this.domain = domain;
            this.path = path;
            this.secure = secure;
        }

        public CookieAccessInfo (string domain, string path, bool secure, bool scriptAccessible)
        {
            this.domain = domain;
            this.path = path;
            this.secure = secure;
            this.scriptAccessible = scriptAccessible;
        }

        /// <summary>
        /// Copies the four access fields from cookie, which must not be null.
        /// </summary>
        public CookieAccessInfo(Cookie cookie)
        {
            this.domain = cookie.domain;
            this.path = cookie.path;
            this.secure = cookie.secure;
            this.scriptAccessible = cookie.scriptAccessible;
        }
    }
}
