/*
 * Reasons given when a cache entry is dropped: explicit removal or expiry.
 */
namespace CommonTools.Caching
{
    public enum CacheItemRemovedReason
    {
        Removed,
        Expired
    }
}
