// Stand-in for GMap.NET: the tile provider base classes the project's own map providers derive from.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using GMap.NET.Projections;

namespace GMap.NET.MapProviders
{
    public abstract class GMapProvider
    {
        /// <summary>
        /// Hours a cached tile is kept before the providers prune it.
        /// </summary>
        public static int TTLCache = 240;

        /// <summary>
        /// Language of the tiles; it names the folder of the tile cache.
        /// </summary>
        public static string LanguageStr { get; } = "en";

        static readonly string UserAgent = string.Format("{0}/{1}", Assembly.GetEntryAssembly()?.GetName().Name ?? "GMap.NET", Assembly.GetEntryAssembly()?.GetName().Version);

        /// <summary>
        /// The provider's key in the tile cache, taken from its Id so it is the same on every run.
        /// </summary>
        public readonly int DbId;

        /// <summary>
        /// Highest zoom the server has tiles for; null when it has no limit.
        /// </summary>
        public int? MaxZoom;

        public string RefererUrl = string.Empty;

        /// <summary>
        /// Attribution the map shows in its corner.
        /// </summary>
        public string Copyright = string.Empty;

        protected GMapProvider()
        {
            DbId = BitConverter.ToInt32(Id.ToByteArray(), 0) & int.MaxValue;
        }

        public abstract Guid Id { get; }

        public abstract string Name { get; }

        public abstract PureProjection Projection { get; }

        /// <summary>
        /// The layers drawn for a tile of this map, bottom first.
        /// </summary>
        public abstract GMapProvider[] Overlays { get; }

        public abstract PureImage GetTileImage(GPoint pos, int zoom);

        /// <summary>
        /// Spreads the requests over a provider's servers: 0 to max - 1.
        /// </summary>
        protected static int GetServerNum(GPoint pos, int max) => (int)((pos.X + 2 * pos.Y) % max);

        protected virtual void InitializeWebRequest(WebRequest request)
        {
            if (request is HttpWebRequest http)
            {
                http.UserAgent = UserAgent;
                http.Timeout = http.ReadWriteTimeout = 10000;
                if (!string.IsNullOrEmpty(RefererUrl))
                {
                    http.Referer = RefererUrl;
                }
            }
        }

        /// <summary>
        /// Downloads a tile with this provider's request set-up; null when the answer is not an
        /// image. Protected in GMap.NET; public here so the project's Tools can call it.
        /// </summary>
        public PureImage GetTileImageUsingHttp(string url)
        {
            var request = WebRequest.Create(url);
            InitializeWebRequest(request);
            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
            using (var data = new MemoryStream())
            {
                if (response.ContentType == null || !response.ContentType.StartsWith("image", StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
                stream.CopyTo(data);
                return new TileImage(data.ToArray());
            }
        }
    }

    public abstract class ArcGISMapMercatorProviderBase : GMapProvider
    {
        public override PureProjection Projection => MercatorProjection.Instance;
    }

    public abstract class OpenStreetMapProviderBase : GMapProvider
    {
        public readonly string ServerLetters = "abc";

        public override PureProjection Projection => MercatorProjection.Instance;
    }
}
