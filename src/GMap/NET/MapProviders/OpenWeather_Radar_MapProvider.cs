/*
 * Supplies OpenWeather radar tiles as a single overlay provider whose tile URLs name a 10-minute
 * time slot. The static constructor creates the one instance, and its constructor starts a timer
 * that runs RefreshCache at once and then every minute. GetTileImage builds the URL for the most
 * recent slot at least ten minutes old and fetches it through the shared HTTP helper. RefreshCache
 * deletes this provider's tiles older than the matching local-time slot from the tile database and
 * raises OnCacheUpdated when the helper reports deletions, so the next fetch uses a newer slot.
 */
using GMap.NET.Projections;
using System;
using System.IO;
using System.Net;

namespace GMap.NET.MapProviders
{
    public class OpenWeather_Radar_MapProvider : GMapProvider, GMap.NET.CacheManager
    {
        /// <summary>
        /// MakeTileImageUrl indexes this string with GetServerNum(pos, 3), so it needs exactly
        /// three characters.
        /// </summary>
        public readonly string ServerLetters = "abc";
        /// <summary>
        /// The only instance, created by the static constructor; the constructor is private.
        /// </summary>
        public static readonly OpenWeather_Radar_MapProvider Instance;

        /// <summary>
        /// Raised on the timer's thread-pool thread after a refresh that the helper reports as
        /// having deleted tiles.
        /// </summary>
        public event OpenWeather_Radar_MapProvider.CacheUpdated OnCacheUpdated;

        /// <summary>
        /// The period is 60 * 1000 = 60,000 ms, one minute, so a new 10-minute slot is noticed
        /// within about a minute.
        /// </summary>
        private System.Threading.Timer cacheTimer;

        public override Guid Id { get; } = new Guid("0BEBEAA3-11B7-479C-BA34-3F4BADE6795F");

        public override string Name { get; } = "OpenWeather_Radar_MapProvider";

        private OpenWeather_Radar_MapProvider()
        {
            RefererUrl = "https://openweathermap.org/";
            Copyright = string.Format("© OpenWeather",
                DateTime.Today.Year);

            // Refresh radar periodically
            cacheTimer = new System.Threading.Timer(this.RefreshCache, null, 0, 60 * 1000);
        }

        /// <summary>
        /// Placed in the appid query parameter rather than a header; if it is null, string.Format
        /// writes an empty value.
        /// </summary>
        public string OpenWeatherAPIKey { get; set; }

        public bool OpenWeatherMaps20 { get; set; }

        public override PureProjection Projection
        {
            get
            {
                return MercatorProjection.Instance;
            }
        }

        /// <summary>
        /// Built on first read and reused, so Overlays returns the same array holding only this
        /// provider.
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

            // Any fetch failure is swallowed and reported as a null tile.
            try
            {
                return FSRadio.Tools.GetTileImageUsingHttp(this, url);
            }
            catch(Exception)
            {
                // getting tile images is not critical.                
            }
            return null;
        }

        /// <summary>
        /// Arguments fill these slots in order: server, zoom, X, Y, key, date, then the time after
        /// the T.
        /// </summary>
        static readonly string UrlFormat = "https://{0}.sat.owm.io/maps/2.0/radar/{1}/{2}/{3}?appid={4}&day={5}T{6}";


        private string MakeTileImageUrl(GMap.NET.GPoint pos, int zoom, string language)
        {
            char serverChar = ServerLetters[GMapProvider.GetServerNum(pos, 3)];

            // Example: at 14:37 UTC, subtracting 10 minutes gives 14:27, and integer division 27 /
            // 10 = 2 gives minute 20, so the URL ends with T14:20. At 14:05, the subtraction gives
            // 13:55, which becomes 13:50, and the date rolls back correctly because the
            // subtraction is done on the full DateTime.
            DateTime now = DateTime.UtcNow - new TimeSpan(0, 10, 0);
            int minuteMult = (int)Math.Floor((double)(now.Minute / 10))*10; // OpenWeather has data every 10 minutes
            // Rebuilding the DateTime also drops the seconds, so every request within the same
            // slot gets the same URL.
            now = new DateTime(now.Year, now.Month, now.Day, now.Hour, minuteMult, 0);

            return string.Format(UrlFormat, new object[]
            {
                serverChar,
                zoom,
                pos.X,
                pos.Y,
                OpenWeatherAPIKey,
                now.ToString("yyyy-MM-dd"),
                now.ToString("HH:mm")
            });
        }

        /// <summary>
        /// Runs once, before Instance is first used, and starts the one-minute refresh timer.
        /// </summary>
        static OpenWeather_Radar_MapProvider()
        {
            Instance = new OpenWeather_Radar_MapProvider();
        }

        public void RefreshCache(object state)
        {
            // Uses the same 10-minute rounding as MakeTileImageUrl, but on local time; for
            // example, 09:43 becomes 09:33 and then 09:30.
            DateTime currTime = DateTime.Now - new TimeSpan(0, 10, 0);
            int minuteMult = (int)Math.Floor((double)(currTime.Minute / 10))*10; // OpenWeather has data every 10 minutes
            currTime = new DateTime(currTime.Year, currTime.Month, currTime.Day, currTime.Hour, minuteMult, 0);

            string dbPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) +
                                                                Path.DirectorySeparatorChar +
                                                                "GMap.NET" +
                                                                Path.DirectorySeparatorChar +
                                                                "TileDBv5" +
                                                                Path.DirectorySeparatorChar +
                                                                GMapProvider.LanguageStr +
                                                                Path.DirectorySeparatorChar +
                                                                "Data.gmdb";

            // Tiles for this DbId stored before the rounded slot start are deleted, which causes
            // them to be fetched again with the newer slot in the URL.
            int r = FSRadio.Tools.DeleteTilesOlderThan($"Data Source=\"{dbPath}\";Page Size=32768;Pooling=True", currTime, this.DbId);

            // Listeners are told only when the helper returns a positive count.
            if(r > 0)
                OnCacheUpdated?.Invoke(this);
        }

        /// <summary>
        /// This provider does not override InitializeWebRequest, so the wrapper applies only the
        /// base request setup; the key is sent in the URL instead.
        /// </summary>
        public void InitializeWebRequest2(WebRequest request)
        {
            InitializeWebRequest(request);
        }

        public delegate void CacheUpdated(GMapProvider provider);
    }
}
