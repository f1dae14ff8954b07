/*
 * Five GMap.NET weather overlay providers: wind, temperature, pressure, precipitation and clouds.
 * They are built the same way and differ only in Guid, name and the layer segment of their two URL
 * templates. Each class makes its single instance in its static constructor, and that constructor
 * starts a timer that runs RefreshCache at once and then every minute. RefreshCache purges cached
 * tiles older than a rounded cutoff and raises OnCacheUpdated when any were removed. Tile requests
 * go from GetTileImage to MakeTileImageUrl, which picks a server letter and a template according
 * to OpenWeatherMaps20. Callers set OpenWeatherAPIKey and OpenWeatherMaps20 on Instance, and both
 * the URL builder and the purge read them.
 */
using System;
using System.Windows.Forms;
using System.IO;
using GMap.NET;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using GMap.NET.MapProviders;
using GMap.NET.Projections;
using RestSharp.Extensions;
using FSRadio;


namespace GMap.NET.MapProviders
{
    /// <summary>
    /// Wind layer, acting as a GMapProvider for tile fetching and implementing CacheManager; the
    /// four classes after it repeat its members one for one.
    /// </summary>
    public class OpenWeather_Wind_MapProvider : GMapProvider, CacheManager
    {
        /// <summary>
        /// The constructor is private and only the static constructor calls it, so settings, the
        /// event and the cache timer all live on this one object.
        /// </summary>
        public static readonly OpenWeather_Wind_MapProvider Instance;
        /// <summary>
        /// Fixed identifier for this layer; each of the five classes uses a different Guid.
        /// </summary>
        public override Guid Id { get; } = new Guid("4824DE98-7411-4C74-8818-E4450087B21A");
        public override string Name { get; } = "OpenWeather_Wind_MapProvider";
        GMapProvider[] _overlays;
        /// <summary>
        /// Placeholders are {0} server letter, {1} zoom, {2} tile X, {3} tile Y and {4} API key;
        /// used while OpenWeatherMaps20 is false.
        /// </summary>
        static readonly string UrlFormat = "https://{0}.tile.openweathermap.org/map/wind_new/{1}/{2}/{3}.png?appid={4}";
        /// <summary>
        /// Used while OpenWeatherMaps20 is true; same placeholder order as UrlFormat, but a
        /// different host, no .png extension, and WND selects the layer.
        /// </summary>
        static readonly string UrlFormat20 = "https://{0}.sat.owm.io/vane/2.0/weather/WND/{1}/{2}/{3}?appid={4}";
        /// <summary>
        /// Indexed with GetServerNum(pos, 3), so that index has to stay within these three
        /// characters.
        /// </summary>
        public readonly string ServerLetters = "abc";

        public delegate void CacheUpdated(GMapProvider provider);
        /// <summary>
        /// Raised from RefreshCache, which runs on a System.Threading.Timer thread-pool thread, so
        /// handlers that touch controls must marshal to the UI thread.
        /// </summary>
        public event CacheUpdated OnCacheUpdated;
        /// <summary>
        /// Kept in a field so the timer stays referenced for the life of the instance and keeps
        /// firing.
        /// </summary>
        System.Threading.Timer cacheTimer;

        OpenWeather_Wind_MapProvider()
        {
            this.RefererUrl = "https://openweathermap.org/";
            this.Copyright = string.Format("© OpenWeather", DateTime.Today.Year);
            // Due time 0 starts the first purge immediately on a pool thread, possibly before a
            // caller sets OpenWeatherMaps20, so that run uses the default false and the 3 hour 10
            // minute window; it then repeats every 60,000 ms.
            cacheTimer = new System.Threading.Timer(this.RefreshCache, null, 0, 60 * 1000);
        }

        static OpenWeather_Wind_MapProvider()
        {
            Instance = new OpenWeather_Wind_MapProvider();
        }

        public string OpenWeatherAPIKey { get; set; }
        public bool OpenWeatherMaps20 { get; set; }

        public override PureProjection Projection
        {
            get
            {
                return MercatorProjection.Instance;
            }
        }

        public override GMapProvider[] Overlays
        {
            get
            {
                // The one-element array holding this provider is built on first read and reused,
                // so the map draws this layer alone with no extra overlays.
                if (_overlays == null)
                {
                    _overlays = new GMapProvider[] { this };
                }

                return _overlays;
            }
        }


        /// <summary>
        /// A failed request yields null instead of an exception; the exception text goes only to
        /// debug output.
        /// </summary>
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {

            // The empty language argument is not used by MakeTileImageUrl.
            string url = MakeTileImageUrl(pos, zoom, string.Empty);

            try
            {
                return Tools.GetTileImageUsingHttp(this, url);
            }
            catch (Exception ex)
            {
                Debug.Print(ex.ToString());
            }
            return null;
        }

        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            string ch = ServerLetters[GetServerNum(pos, 3)].ToString();
            // Example: letter b, zoom 5, tile (17, 10) with the classic template fills the
            // wind_new path as 5/17/10.png and appends the key as appid.
            return string.Format(OpenWeatherMaps20 ? UrlFormat20 : UrlFormat, ch, zoom, pos.X, pos.Y, OpenWeatherAPIKey);
        }

        public void RefreshCache(object state)
        {
            // model run time is in 10 minute increments starting 3 hours ago (arbitrary - just keep up to 3 hours cache)
            DateTime now = DateTime.Now - (OpenWeatherMaps20 ? TimeSpan.FromMinutes(10) : TimeSpan.FromHours(3) + TimeSpan.FromMinutes(10));
            // Floors the minute to a multiple of ten. Example at 14:37 with OpenWeatherMaps20
            // false: minus 3h10m gives 11:27, 27/10 = 2.7, floor 2, times 10 = 20, so the cutoff
            // is 11:20:00; with it true, 14:27 becomes 14:20:00.
            int runMinute = (int)(Math.Floor((now.Minute / (float)10)) * 10);
            // Rebuilding from the parts sets seconds and milliseconds to zero, so the cutoff sits
            // exactly on a ten-minute boundary.
            now = new DateTime(now.Year, now.Month, now.Day, now.Hour, runMinute, 0);

            // The purge acts only on this file: LocalApplicationData, then GMap.NET, TileDBv5, the
            // provider's LanguageStr folder and Data.gmdb.
            var cacheLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + @"GMap.NET" + Path.DirectorySeparatorChar + "TileDBv5" + Path.DirectorySeparatorChar + LanguageStr + Path.DirectorySeparatorChar + "Data.gmdb";
            // Passes the cutoff and this provider's DbId to Tools.DeleteTilesOlderThan; its result
            // is read as the number of tiles removed.
            var removedTiles = Tools.DeleteTilesOlderThan(string.Format(@"Data Source=""{0}"";Page Size=32768;Pooling=True", cacheLocation), now, DbId);

            // Listeners are told only when tiles were actually dropped, not on every timer tick.
            if (removedTiles > 0)
            {
                // fire OnCacheUpdate
                if (OnCacheUpdated != null)
                    OnCacheUpdated(this);
            }
        }


        /// <summary>
        /// Public pass-through to the inherited InitializeWebRequest.
        /// </summary>
        public void InitializeWebRequest2(System.Net.WebRequest request)
        {
            InitializeWebRequest(request);
        }
    }

    /// <summary>
    /// Temperature layer with the same structure as the wind provider; only Guid, Name and the
    /// temp_new and TA2 layer segments differ.
    /// </summary>
    public class OpenWeather_Temperature_MapProvider : GMapProvider, CacheManager
    {
        public static readonly OpenWeather_Temperature_MapProvider Instance;
        public override Guid Id { get; } = new Guid("E498BAC2-8CBB-4008-A5C2-2DDC7EE7364B");
        public override string Name { get; } = "OpenWeather_Temperature_MapProvider";
        GMapProvider[] _overlays;
        static readonly string UrlFormat = "https://{0}.tile.openweathermap.org/map/temp_new/{1}/{2}/{3}.png?appid={4}";
        /// <summary>
        /// TA2 selects the temperature layer in the 2.0 template.
        /// </summary>
        static readonly string UrlFormat20 = "https://{0}.sat.owm.io/vane/2.0/weather/TA2/{1}/{2}/{3}?appid={4}";
        public readonly string ServerLetters = "abc";

        public delegate void CacheUpdated(GMapProvider provider);
        public event CacheUpdated OnCacheUpdated;
        System.Threading.Timer cacheTimer;

        OpenWeather_Temperature_MapProvider()
        {
            this.RefererUrl = "https://openweathermap.org/";
            this.Copyright = string.Format("© OpenWeather", DateTime.Today.Year);
            cacheTimer = new System.Threading.Timer(this.RefreshCache, null, 0, 60 * 1000);
        }

        static OpenWeather_Temperature_MapProvider()
        {
            // C# runs this before the first access to Instance, so touching Instance also starts
            // that object's cache timer.
            Instance = new OpenWeather_Temperature_MapProvider();
        }

        /// <summary>
        /// Goes into appid; if it was never set, string.Format writes nothing there and the URLs
        /// carry an empty key.
        /// </summary>
        public string OpenWeatherAPIKey { get; set; }
        /// <summary>
        /// Switches both the URL template and the purge window: 10 minutes when true, 3 hours 10
        /// minutes when false.
        /// </summary>
        public bool OpenWeatherMaps20 { get; set; }

        public override PureProjection Projection
        {
            get
            {
                return MercatorProjection.Instance;
            }
        }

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


        public override PureImage GetTileImage(GPoint pos, int zoom)
        {

            // Any exception from the fetch is caught below, so a missing key or network failure
            // shows up only as a null tile.
            string url = MakeTileImageUrl(pos, zoom, string.Empty);

            try
            {
                return Tools.GetTileImageUsingHttp(this, url);
            }
            catch (Exception ex)
            {
                Debug.Print(ex.ToString());
            }
            return null;
        }

        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            string ch = ServerLetters[GetServerNum(pos, 3)].ToString();
            return string.Format(OpenWeatherMaps20 ? UrlFormat20 : UrlFormat, ch, zoom, pos.X, pos.Y, OpenWeatherAPIKey);
        }

        public void RefreshCache(object state)
        {
            // model run time is in 10 minute increments starting 3 hours ago (arbitrary - just keep up to 3 hours cache)
            DateTime now = DateTime.Now - (OpenWeatherMaps20 ? TimeSpan.FromMinutes(10) : TimeSpan.FromHours(3) + TimeSpan.FromMinutes(10));
            // Example with OpenWeatherMaps20 true at 09:05: minus 10 minutes gives 08:55, minute
            // 55 floors to 50, cutoff 08:50:00.
            int runMinute = (int)(Math.Floor((now.Minute / (float)10)) * 10);
            // The fields are read after the subtraction, so a window that crosses midnight lands
            // on the previous day: at 00:04 with the classic window the cutoff is 20:50:00 of the
            // day before.
            now = new DateTime(now.Year, now.Month, now.Day, now.Hour, runMinute, 0);

            var cacheLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + @"GMap.NET" + Path.DirectorySeparatorChar + "TileDBv5" + Path.DirectorySeparatorChar + LanguageStr + Path.DirectorySeparatorChar + "Data.gmdb";
            var removedTiles = Tools.DeleteTilesOlderThan(string.Format(@"Data Source=""{0}"";Page Size=32768;Pooling=True", cacheLocation), now, DbId);

            // No event when the purge removed nothing.
            if (removedTiles > 0)
            {
                // fire OnCacheUpdate
                if (OnCacheUpdated != null)
                    OnCacheUpdated(this);
            }
        }


        public void InitializeWebRequest2(System.Net.WebRequest request)
        {
            InitializeWebRequest(request);
        }
    }

    /// <summary>
    /// Pressure layer, the same as the wind provider except for Guid, Name and the pressure_new and
    /// APM layer segments.
    /// </summary>
    public class OpenWeather_Pressure_MapProvider : GMapProvider, CacheManager
    {
        public static readonly OpenWeather_Pressure_MapProvider Instance;
        public override Guid Id { get; } = new Guid("114FDBAE-6ED7-48C2-BEAD-70A03E8D562F");
        public override string Name { get; } = "OpenWeather_Pressure_MapProvider";
        GMapProvider[] _overlays;
        static readonly string UrlFormat = "https://{0}.tile.openweathermap.org/map/pressure_new/{1}/{2}/{3}.png?appid={4}";
        /// <summary>
        /// APM selects the pressure layer in the 2.0 template.
        /// </summary>
        static readonly string UrlFormat20 = "https://{0}.sat.owm.io/vane/2.0/weather/APM/{1}/{2}/{3}?appid={4}";
        public readonly string ServerLetters = "abc";

        public delegate void CacheUpdated(GMapProvider provider);
        public event CacheUpdated OnCacheUpdated;
        System.Threading.Timer cacheTimer;

        OpenWeather_Pressure_MapProvider()
        {
            this.RefererUrl = "https://openweathermap.org/";
            this.Copyright = string.Format("© OpenWeather", DateTime.Today.Year);
            // Each of the five instances has its own timer, so five purges of the same cache file
            // run every minute, each limited to its own DbId.
            cacheTimer = new System.Threading.Timer(this.RefreshCache, null, 0, 60 * 1000);
        }

        static OpenWeather_Pressure_MapProvider()
        {
            Instance = new OpenWeather_Pressure_MapProvider();
        }

        public string OpenWeatherAPIKey { get; set; }
        public bool OpenWeatherMaps20 { get; set; }

        public override PureProjection Projection
        {
            get
            {
                return MercatorProjection.Instance;
            }
        }

        public override GMapProvider[] Overlays
        {
            get
            {
                // Built once on first read; the provider is its own single overlay.
                if (_overlays == null)
                {
                    _overlays = new GMapProvider[] { this };
                }

                return _overlays;
            }
        }


        /// <summary>
        /// Returns null on any failure rather than propagating the exception.
        /// </summary>
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {

            string url = MakeTileImageUrl(pos, zoom, string.Empty);

            try
            {
                return Tools.GetTileImageUsingHttp(this, url);
            }
            catch (Exception ex)
            {
                Debug.Print(ex.ToString());
            }
            return null;
        }

        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            string ch = ServerLetters[GetServerNum(pos, 3)].ToString();
            // The same tile position always yields the same server letter and URL, given the same
            // key and template setting.
            return string.Format(OpenWeatherMaps20 ? UrlFormat20 : UrlFormat, ch, zoom, pos.X, pos.Y, OpenWeatherAPIKey);
        }

        public void RefreshCache(object state)
        {
            // model run time is in 10 minute increments starting 3 hours ago (arbitrary - just keep up to 3 hours cache)
            DateTime now = DateTime.Now - (OpenWeatherMaps20 ? TimeSpan.FromMinutes(10) : TimeSpan.FromHours(3) + TimeSpan.FromMinutes(10));
            int runMinute = (int)(Math.Floor((now.Minute / (float)10)) * 10);
            now = new DateTime(now.Year, now.Month, now.Day, now.Hour, runMinute, 0);

            var cacheLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + @"GMap.NET" + Path.DirectorySeparatorChar + "TileDBv5" + Path.DirectorySeparatorChar + LanguageStr + Path.DirectorySeparatorChar + "Data.gmdb";
            // Only tiles stored under this class's DbId are candidates for deletion, so the other
            // weather layers keep their own tiles.
            var removedTiles = Tools.DeleteTilesOlderThan(string.Format(@"Data Source=""{0}"";Page Size=32768;Pooling=True", cacheLocation), now, DbId);

            if (removedTiles > 0)
            {
                // fire OnCacheUpdate
                if (OnCacheUpdated != null)
                    OnCacheUpdated(this);
            }
        }


        /// <summary>
        /// Public pass-through to the inherited InitializeWebRequest.
        /// </summary>
        public void InitializeWebRequest2(System.Net.WebRequest request)
        {
            InitializeWebRequest(request);
        }
    }

    /// <summary>
    /// Precipitation layer, following the same pattern with the precipitation_new and PAC0 layer
    /// segments.
    /// </summary>
    public class OpenWeather_Precipitation_MapProvider : GMapProvider, CacheManager
    {
        public static readonly OpenWeather_Precipitation_MapProvider Instance;
        public override Guid Id { get; } = new Guid("7A59FC4F-9D55-41EB-92C7-B65A98D02A0B");
        public override string Name { get; } = "OpenWeather_Precipitation_MapProvider";
        GMapProvider[] _overlays;
        static readonly string UrlFormat = "https://{0}.tile.openweathermap.org/map/precipitation_new/{1}/{2}/{3}.png?appid={4}";
        /// <summary>
        /// PAC0 selects precipitation in the 2.0 template; placeholders are in the same order as
        /// UrlFormat.
        /// </summary>
        static readonly string UrlFormat20 = "https://{0}.sat.owm.io/vane/2.0/weather/PAC0/{1}/{2}/{3}?appid={4}";
        public readonly string ServerLetters = "abc";

        public delegate void CacheUpdated(GMapProvider provider);
        public event CacheUpdated OnCacheUpdated;
        System.Threading.Timer cacheTimer;

        OpenWeather_Precipitation_MapProvider()
        {
            this.RefererUrl = "https://openweathermap.org/";
            this.Copyright = string.Format("© OpenWeather", DateTime.Today.Year);
            // The callback receives null as its state argument, which RefreshCache does not read.
            cacheTimer = new System.Threading.Timer(this.RefreshCache, null, 0, 60 * 1000);
        }

        static OpenWeather_Precipitation_MapProvider()
        {
            Instance = new OpenWeather_Precipitation_MapProvider();
        }

        public string OpenWeatherAPIKey { get; set; }
        public bool OpenWeatherMaps20 { get; set; }

        public override PureProjection Projection
        {
            get
            {
                return MercatorProjection.Instance;
            }
        }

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


        public override PureImage GetTileImage(GPoint pos, int zoom)
        {

            string url = MakeTileImageUrl(pos, zoom, string.Empty);

            try
            {
                // The HTTP fetch is done by Tools.GetTileImageUsingHttp with this provider passed
                // in.
                return Tools.GetTileImageUsingHttp(this, url);
            }
            catch (Exception ex)
            {
                Debug.Print(ex.ToString());
            }
            return null;
        }

        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            string ch = ServerLetters[GetServerNum(pos, 3)].ToString();
            return string.Format(OpenWeatherMaps20 ? UrlFormat20 : UrlFormat, ch, zoom, pos.X, pos.Y, OpenWeatherAPIKey);
        }

        public void RefreshCache(object state)
        {
            // model run time is in 10 minute increments starting 3 hours ago (arbitrary - just keep up to 3 hours cache)
            DateTime now = DateTime.Now - (OpenWeatherMaps20 ? TimeSpan.FromMinutes(10) : TimeSpan.FromHours(3) + TimeSpan.FromMinutes(10));
            // Example at 18:09 with OpenWeatherMaps20 false: minus 3h10m gives 14:59, minute 59
            // floors to 50, cutoff 14:50:00.
            int runMinute = (int)(Math.Floor((now.Minute / (float)10)) * 10);
            now = new DateTime(now.Year, now.Month, now.Day, now.Hour, runMinute, 0);

            var cacheLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + @"GMap.NET" + Path.DirectorySeparatorChar + "TileDBv5" + Path.DirectorySeparatorChar + LanguageStr + Path.DirectorySeparatorChar + "Data.gmdb";
            var removedTiles = Tools.DeleteTilesOlderThan(string.Format(@"Data Source=""{0}"";Page Size=32768;Pooling=True", cacheLocation), now, DbId);

            if (removedTiles > 0)
            {
                // fire OnCacheUpdate
                if (OnCacheUpdated != null)
                    OnCacheUpdated(this);
            }
        }


        public void InitializeWebRequest2(System.Net.WebRequest request)
        {
            InitializeWebRequest(request);
        }
    }

    /// <summary>
    /// Cloud layer, the same as the others apart from Guid, Name and the clouds_new and CL layer
    /// segments.
    /// </summary>
    public class OpenWeather_Clouds_MapProvider : GMapProvider, CacheManager
    {
        public static readonly OpenWeather_Clouds_MapProvider Instance;
        public override Guid Id { get; } = new Guid("76442B83-1B72-4FA8-AEBB-CC6FE6503BCC");
        public override string Name { get; } = "OpenWeather_Clouds_MapProvider";
        GMapProvider[] _overlays;
        static readonly string UrlFormat = "https://{0}.tile.openweathermap.org/map/clouds_new/{1}/{2}/{3}.png?appid={4}";
        /// <summary>
        /// CL selects the cloud layer in the 2.0 template.
        /// </summary>
        static readonly string UrlFormat20 = "https://{0}.sat.owm.io/vane/2.0/weather/CL/{1}/{2}/{3}?appid={4}";
        public readonly string ServerLetters = "abc";

        public delegate void CacheUpdated(GMapProvider provider);
        public event CacheUpdated OnCacheUpdated;
        System.Threading.Timer cacheTimer;

        OpenWeather_Clouds_MapProvider()
        {
            this.RefererUrl = "https://openweathermap.org/";
            this.Copyright = string.Format("© OpenWeather", DateTime.Today.Year);
            // First purge at once, then one every 60 seconds for as long as the process runs.
            cacheTimer = new System.Threading.Timer(this.RefreshCache, null, 0, 60 * 1000);
        }

        static OpenWeather_Clouds_MapProvider()
        {
            Instance = new OpenWeather_Clouds_MapProvider();
        }

        public string OpenWeatherAPIKey { get; set; }
        public bool OpenWeatherMaps20 { get; set; }
        public override PureProjection Projection
        {
            get
            {
                return MercatorProjection.Instance;
            }
        }

        public override GMapProvider[] Overlays
        {
            get
            {
                // Creates the self-only overlay array on first use.
                if (_overlays == null)
                {
                    _overlays = new GMapProvider[] { this };
                }

                return _overlays;
            }
        }


        /// <summary>
        /// A null result here means the fetch failed.
        /// </summary>
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {

            string url = MakeTileImageUrl(pos, zoom, string.Empty);

            try
            {
                return Tools.GetTileImageUsingHttp(this, url);
            }
            catch (Exception ex)
            {
                Debug.Print(ex.ToString());
            }
            return null;
        }

        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            string ch = ServerLetters[GetServerNum(pos, 3)].ToString();
            // Changing OpenWeatherMaps20 at runtime affects URLs built from then on.
            return string.Format(OpenWeatherMaps20 ? UrlFormat20 : UrlFormat, ch, zoom, pos.X, pos.Y, OpenWeatherAPIKey);
        }

        public void RefreshCache(object state)
        {
            // model run time is in 10 minute increments starting 3 hours ago (arbitrary - just keep up to 3 hours cache)
            DateTime now = DateTime.Now - (OpenWeatherMaps20 ? TimeSpan.FromMinutes(10) : TimeSpan.FromHours(3) + TimeSpan.FromMinutes(10));
            // Example at 12:00 with OpenWeatherMaps20 true: minus 10 minutes gives 11:50, minute
            // 50 stays 50, cutoff 11:50:00.
            int runMinute = (int)(Math.Floor((now.Minute / (float)10)) * 10);
            now = new DateTime(now.Year, now.Month, now.Day, now.Hour, runMinute, 0);

            var cacheLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + @"GMap.NET" + Path.DirectorySeparatorChar + "TileDBv5" + Path.DirectorySeparatorChar + LanguageStr + Path.DirectorySeparatorChar + "Data.gmdb";
            var removedTiles = Tools.DeleteTilesOlderThan(string.Format(@"Data Source=""{0}"";Page Size=32768;Pooling=True", cacheLocation), now, DbId);

            // Handlers can refresh this layer's view after stale tiles are dropped.
            if (removedTiles > 0)
            {
                // fire OnCacheUpdate
                if (OnCacheUpdated != null)
                    OnCacheUpdated(this);
            }
        }


        /// <summary>
        /// Public pass-through to the inherited InitializeWebRequest.
        /// </summary>
        public void InitializeWebRequest2(System.Net.WebRequest request)
        {
            InitializeWebRequest(request);
        }
    }
}
