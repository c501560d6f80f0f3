namespace CommonTools.Caching
{
    /// <summary>
    /// Base of the values a cache holds and hands to CacheItemRemovedCallback.
    /// </summary>
    public class CachableObject
    {
    }
}
