namespace GMap.NET
{
    /// <summary>
    /// A map provider that prunes its own tiles from GMap.NET's tile cache; its timer calls
    /// RefreshCache.
    /// </summary>
    public interface CacheManager
    {
        void RefreshCache(object state);
    }
}
