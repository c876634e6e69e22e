namespace HTTP
{
    public class Cookie
    {
        public string domain;
        public string path;
        public bool secure;
        public bool scriptAccessible = true;
    }
}
