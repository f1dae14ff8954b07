/*
 * Supplies OpenAIP airspace tiles as a single overlay provider. The static constructor creates the
 * one instance, and its constructor starts a timer that runs RefreshCache at once and then every
 * hour. RefreshCache removes this provider's tiles older than the cache lifetime from the local
 * SQLite tile database and raises OnCacheUpdated when the helper reports removed tiles. Tile
 * requests go through GetTileImage, which builds the URL and downloads it through the shared HTTP
 * helper. InitializeWebRequest attaches the API key header when one is set.
 */
using GMap.NET.Projections;
using System;
using System.IO;
using System.Net;

namespace GMap.NET.MapProviders
{
   

    public class OpenAIP_Airspaces_MapProvider : GMapProvider, GMap.NET.CacheManager
    {
        /// <summary>
        /// MakeTileImageUrl indexes this string with GetServerNum(pos, 3), so it must keep three
        /// characters.
        /// </summary>
        public readonly string ServerLetters = "abc";
        /// <summary>
        /// The only instance the class creates; it is assigned in the static constructor, and the
        /// instance constructor is private.
        /// </summary>
        public static readonly OpenAIP_Airspaces_MapProvider Instance;

        /// <summary>
        /// Fired from the timer callback on a thread-pool thread, never from the caller's thread.
        /// </summary>
        public event OpenAIP_Airspaces_MapProvider.CacheUpdated OnCacheUpdated;

        /// <summary>
        /// Kept as a field so the timer is not left unreferenced; its period is 3,600,000 ms, which
        /// is one hour.
        /// </summary>
        private System.Threading.Timer cacheTimer;

        public override Guid Id { get; } = new Guid("3022DFF8-D866-486C-9E92-5340E02532B3");

        public override string Name { get; } = "OpenAIP_Airspaces_MapProvider";

        private OpenAIP_Airspaces_MapProvider()
        {
            RefererUrl = "https://openaip.net/";
            Copyright = string.Format("© OpenAIP",
                DateTime.Today.Year);

            // Refresh once an hour
            cacheTimer = new System.Threading.Timer(this.RefreshCache, null, 0, 60 * 60 * 1000);
        }

        /// <summary>
        /// When this is null or empty, InitializeWebRequest adds no x-openaip-api-key header and
        /// the request goes out without a key.
        /// </summary>
        public string OpenAIPClientIDToken { get; set; }

        public override PureProjection Projection
        {
            get
            {
                return MercatorProjection.Instance;
            }
        }

        /// <summary>
        /// Created lazily and reused, so every read of Overlays after the first returns the same
        /// array containing only this provider.
        /// </summary>
        GMapProvider[] _overlays;

        public override GMapProvider[] Overlays
        {
            get
            {
                if (_overlays == null)
                {
                    _overlays = new GMapProvider[] { this };
                }
                return _overlays;
            }
        }

        public override GMap.NET.PureImage GetTileImage(GMap.NET.GPoint pos, int zoom)
        {
            string url = MakeTileImageUrl(pos, zoom, string.Empty);

            // All exceptions are swallowed here, so GetTileImage never throws and returns null for
            // a tile that could not be fetched.
            try
            {
                return FSRadio.Tools.GetTileImageUsingHttp(this, url);
            }
            catch (Exception)
            {
                // getting tile images is not critical.                
            }
            return null;
        }

        protected override void InitializeWebRequest(WebRequest request)
        {
            base.InitializeWebRequest(request);
            
            // IsNullOrEmpty treats an unset token and a blank token alike.
            if (!string.IsNullOrEmpty(OpenAIPClientIDToken))
            {
                request.Headers.Add("x-openaip-api-key", OpenAIPClientIDToken);
            }
        }

        static readonly string UrlFormat = "https://{0}.api.tiles.openaip.net/api/data/airspaces/{1}/{2}/{3}.png";


        private string MakeTileImageUrl(GMap.NET.GPoint pos, int zoom, string language)
        {
            char serverChar = ServerLetters[GMapProvider.GetServerNum(pos, 3)];

            return string.Format(UrlFormat, new object[]
            {
                serverChar,
                zoom,
                pos.X,
                pos.Y
            });
        }

        /// <summary>
        /// Runs once, before the first use of Instance; creating the instance here also starts the
        /// refresh timer.
        /// </summary>
        static OpenAIP_Airspaces_MapProvider()
        {
            Instance = new OpenAIP_Airspaces_MapProvider();
        }


        public void RefreshCache(object state)
        {

            // The database file is Data.gmdb under LocalApplicationData/GMap.NET/TileDBv5, in a
            // folder named by LanguageStr.
            string dbPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) +
                                                                Path.DirectorySeparatorChar +
                                                                "GMap.NET" +
                                                                Path.DirectorySeparatorChar +
                                                                "TileDBv5" +
                                                                Path.DirectorySeparatorChar +
                                                                GMapProvider.LanguageStr +
                                                                Path.DirectorySeparatorChar +
                                                                "Data.gmdb";

            // The TimeSpan takes TTLCache as hours, so a TTLCache of 12 deletes tiles stored more
            // than 12 hours before the current local time, for this provider's DbId.
            int r = FSRadio.Tools.DeleteTilesOlderThan($"Data Source=\"{dbPath}\";Page Size=32768;Pooling=True", DateTime.Now - new TimeSpan(GMapProvider.TTLCache,0,0), this.DbId);

            // Listeners hear about the refresh only when the helper reports a positive number of
            // deleted tiles.
            if(r > 0)
                OnCacheUpdated?.Invoke(this);
        }

        /// <summary>
        /// Exposes the protected request setup, with the key header, to code outside the class.
        /// </summary>
        public void InitializeWebRequest2(WebRequest request)
        {
            InitializeWebRequest(request);
        }

        /// <summary>
        /// Handlers receive the provider whose cache changed, so one handler can serve several
        /// providers.
        /// </summary>
        public delegate void CacheUpdated(GMapProvider provider);
    }
}
