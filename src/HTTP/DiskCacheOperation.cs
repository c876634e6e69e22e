namespace HTTP
{
    /// <summary>
    /// Container for Disk Cache operation status.
    /// </summary>
    public class DiskCacheOperation
    {
        /// <summary>
        /// True if it's finished (succeeded or not).
        /// </summary>
        public bool isDone;

        /// <summary>
        /// True, if it's represents a cached response.
        /// </summary>
        public bool fromCache;

        /// <summary>
        /// In case of a cached response, this will be set to the request that saved the object.
        /// </summary>
        public Request request;
    }
}
