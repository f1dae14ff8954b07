using System;
using System.Net;
using GMap.NET.Projections;

namespace GMap.NET.MapProviders
{
    /// <summary>
    /// All OpenAIP aviation layers in one overlay; a base map uses it instead of the seven single
    /// layers when all seven are on. Instance is the only object; its cached tiles are pruned
    /// hourly once older than the cache TTL.
    /// </summary>
    public class OpenAIP_All_MapProvider : GMapProvider, CacheManager
    {
        public static readonly OpenAIP_All_MapProvider Instance = new OpenAIP_All_MapProvider();

        const string ServerLetters = "abc";

        const string UrlFormat = "https://{0}.api.tiles.openaip.net/api/data/openaip/{1}/{2}/{3}.png";

        public delegate void CacheUpdated(GMapProvider provider);

        /// <summary>
        /// Raised on the timer's thread, only when tiles were deleted.
        /// </summary>
        public event CacheUpdated OnCacheUpdated;

        /// <summary>
        /// Held so the timer is not collected; the first prune runs at once, then every hour.
        /// </summary>
        private readonly System.Threading.Timer cacheTimer;

        public override Guid Id { get; } = new Guid("9A66F49D-C0DE-4666-B900-7B806B860D3B");

        public override string Name { get; } = "OpenAIP_All_MapProvider";

        private OpenAIP_All_MapProvider()
        {
            RefererUrl = "https://openaip.net/";
            Copyright = "© OpenAIP";
            cacheTimer = new System.Threading.Timer(RefreshCache, null, 0, 60 * 60 * 1000);
        }

        /// <summary>
        /// The OpenAIP API key; without it the layer is not used.
        /// </summary>
        public string OpenAIPClientIDToken { get; set; }

        public override PureProjection Projection => MercatorProjection.Instance;

        GMapProvider[] _overlays;

        /// <summary>
        /// The provider is its own only layer.
        /// </summary>
        public override GMapProvider[] Overlays => _overlays ?? (_overlays = new GMapProvider[] { this });

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            // A failed download is a missing overlay tile, not an error.
            try
            {
                return FSRadio.Tools.GetTileImageUsingHttp(this, string.Format(UrlFormat, ServerLetters[GetServerNum(pos, 3)], zoom, pos.X, pos.Y));
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected override void InitializeWebRequest(WebRequest request)
        {
            base.InitializeWebRequest(request);

            if (!string.IsNullOrEmpty(OpenAIPClientIDToken))
            {
                request.Headers.Add("x-openaip-api-key", OpenAIPClientIDToken);
            }
        }

        public void RefreshCache(object state)
        {
            if (LayeredMapProvider.PruneCache(this) > 0)
            {
                OnCacheUpdated?.Invoke(this);
            }
        }
    }
}
