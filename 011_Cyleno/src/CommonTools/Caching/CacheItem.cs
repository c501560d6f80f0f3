/*
 * Declares the callback signature invoked with a removed entry's key, value and reason.
 */
namespace CommonTools.Caching
{
    public delegate void CacheItemRemovedCallback(string key, CachableObject value, CacheItemRemovedReason reason);
}
