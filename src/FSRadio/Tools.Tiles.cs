using System;
using GMap.NET;
using GMap.NET.CacheProviders;
using GMap.NET.MapProviders;

namespace FSRadio
{
    /// <summary>
    /// The map tile helpers: GMap.NET's SQLite tile cache, read and written by provider DbId and
    /// tile position, and the tile download every map provider uses.
    /// </summary>
    public static partial class Tools
    {
        /// <summary>
        /// Deletes the provider's tiles cached before the date; gives how many went (0 when the
        /// cache cannot be opened).
        /// </summary>
        public static int DeleteTilesOlderThan(string connectionString, DateTime date, int dbId)
        {
            return SQLitePureImageCache.DeleteOlderThan(connectionString, date, dbId);
        }

        /// <summary>
        /// The cached tile's image bytes, or null when the cache does not hold it.
        /// </summary>
        public static byte[] GetImageFromCache(string connectionString, int dbId, int x, int y, int zoom)
        {
            return SQLitePureImageCache.GetImageFromCache(connectionString, dbId, x, y, zoom);
        }

        public static void PutImageToCache(string connectionString, byte[] tile, int dbId, int x, int y, int zoom)
        {
            SQLitePureImageCache.PutImageToCache(connectionString, tile, dbId, x, y, zoom);
        }

        /// <summary>
        /// Downloads the tile with the provider's request set-up (referer, API key headers); null
        /// when the answer is no image. Throws when the download fails.
        /// </summary>
        public static PureImage GetTileImageUsingHttp(GMapProvider provider, string url)
        {
            return provider.GetTileImageUsingHttp(url);
        }
    }
}
