/*
 * Serves USGS imagery base-map tiles from an ArcGIS REST tile endpoint through a single shared
 * instance, which also picks the overlay providers that accompany it and removes its stale tiles
 * from the local cache. The Overlays getter builds the overlay array on first read from the
 * OpenAIP and OpenWeather flags. AddOverlay and RemoveOverlay modify that array until
 * RefreshOverlays replaces it. A timer created in the constructor runs RefreshCache immediately
 * and then every hour, raising OnCacheUpdated when tiles older than TTLCache hours were deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

using FSRadio;
using GMap.NET;
using GMap.NET.MapProviders;

namespace GMap.NET.MapProviders
{
    /// <summary>
    /// USGS_Imagery_MapProvider provider
    /// </summary>
    public class USGS_Imagery_MapProvider : OpenStreetMapProviderBase, OverlayProvider, CacheManager
    {
        /// <summary>
        /// The sole instance, since the constructor is private. Flags, overlay array and cache
        /// timer are shared by every user.
        /// </summary>
        public static readonly USGS_Imagery_MapProvider Instance = new USGS_Imagery_MapProvider();

        USGS_Imagery_MapProvider()
        {
            RefererUrl = "https://www.esri.com/";
            Copyright = string.Format("© USGS {0} - Powered by Esri", DateTime.Today.Year);
            // Création d'un timer pour exécuter RefreshCache toutes les heures
            cacheTimer = new Timer(RefreshCache, null, 0, 3600000); // 3600000 ms = 1 heure
        }

        public override Guid Id
        {
            get;
        } = new Guid("C67D6FAC-C5FF-4A28-B6F0-76A76CE3A244");

        public override string Name
        {
            get;
        } = "USGS_Imagery_Map";

        /// <summary>
        /// Flags read only by RefreshOverlays. Toggling one leaves Overlays as it is until
        /// RefreshOverlays is called again.
        /// </summary>
        public bool OpenAIPAirports { get; set; }
        public bool OpenAIPAirspaces { get; set; }
        public bool OpenAIPHangGlidings { get; set; }
        public bool OpenAIPHotspots { get; set; }
        public bool OpenAIPNavaids { get; set; }
        public bool OpenAIPObstacles { get; set; }
        public bool OpenAIPReportingPoints { get; set; }
        public bool OpenWeatherClouds { get; set; }
        public bool OpenWeatherPressure { get; set; }
        public bool OpenWeatherTemperature { get; set; }
        public bool OpenWeatherPrecipitation { get; set; }
        public bool OpenWeatherWind { get; set; }
        public bool OpenWeatherRadar { get; set; }

        /// <summary>
        /// Listeners get the provider whose cached tiles were removed.
        /// </summary>
        public delegate void CacheUpdated(GMapProvider provider);

        public event CacheUpdated OnCacheUpdated;

        /// <summary>
        /// The field keeps the timer referenced, since a System.Threading.Timer that nothing
        /// references can be collected and stop firing.
        /// </summary>
        private Timer cacheTimer; // Timer to call RefreshCache every hour

        public override GMapProvider[] Overlays
        {
            get
            {
                // The array is null only before its first build. Afterward the stored array is
                // returned even when flags have changed since.
                if (this._overlays == null)
                    RefreshOverlays();
                return _overlays;
            }
        }

        /// <summary>
        /// Returns the tile image obtained from the provider
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="zoom"></param>
        /// <returns></returns>
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            // The URL is formed before the try block, so only download failures are caught below.
            string url = this.MakeTileImageUrl(pos, zoom, string.Empty);
            try
            {
                return Tools.GetTileImageUsingHttp(this, url);
            }
            catch (Exception)
            {
                // Any exception while fetching or decoding yields null, meaning no image for this
                // tile, rather than surfacing to the caller.
                return null;
            }
        }

        /// <summary>
        /// The order is {0} zoom, then {1} row (tile Y), then {2} column (tile X), so Y comes
        /// before X. For example, zoom 5, X 10, Y 12 gives .../tile/5/12/10.
        /// </summary>
        static readonly string UrlFormat = "https://basemap.nationalmap.gov/arcgis/rest/services/USGSImageryTopo/MapServer/tile/{0}/{1}/{2}";

        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            // The arguments follow the template's order: zoom, then pos.Y, then pos.X. Swapping
            // them would request a different tile.
            var url = string.Format(UrlFormat, zoom, pos.Y, pos.X);

            return (url);
        }

        GMapProvider[] _overlays;
        /// <summary>
        /// Builds a fresh overlay array from the flags and provider credentials, so edits made by
        /// AddOverlay or RemoveOverlay are lost.
        /// </summary>
        public void RefreshOverlays()
        {
            List<GMapProvider> _overlaysTmp = new List<GMapProvider>();
            // This provider always comes first, and each overlay follows in the order it is
            // appended below.
            _overlaysTmp.Add(this);

            // The combined OpenAIP provider is used only if all seven flags are true and it has a
            // token. Otherwise each flag is checked with its own provider's token. For example,
            // all seven on but no combined token still produces separate layers for those with
            // tokens.
            if (OpenAIPAirports && OpenAIPAirspaces && OpenAIPHangGlidings && OpenAIPHotspots && OpenAIPNavaids && OpenAIPObstacles && OpenAIPReportingPoints &&
                !string.IsNullOrEmpty(OpenAIP_All_MapProvider.Instance.OpenAIPClientIDToken))
            {
                _overlaysTmp.Add(OpenAIP_All_MapProvider.Instance);
            }
            else
            {
                if (OpenAIPAirports && !string.IsNullOrEmpty(OpenAIP_Airports_MapProvider.Instance.OpenAIPClientIDToken))
                    _overlaysTmp.Add(OpenAIP_Airports_MapProvider.Instance);
                if (OpenAIPAirspaces && !string.IsNullOrEmpty(OpenAIP_Airspaces_MapProvider.Instance.OpenAIPClientIDToken))
                    _overlaysTmp.Add(OpenAIP_Airspaces_MapProvider.Instance);
                if (OpenAIPHangGlidings && !string.IsNullOrEmpty(OpenAIP_HangGlidings_MapProvider.Instance.OpenAIPClientIDToken))
                    _overlaysTmp.Add(OpenAIP_HangGlidings_MapProvider.Instance);
                if (OpenAIPHotspots && !string.IsNullOrEmpty(OpenAIP_Hotspots_MapProvider.Instance.OpenAIPClientIDToken))
                    _overlaysTmp.Add(OpenAIP_Hotspots_MapProvider.Instance);
                if (OpenAIPNavaids && !string.IsNullOrEmpty(OpenAIP_Navaids_MapProvider.Instance.OpenAIPClientIDToken))
                    _overlaysTmp.Add(OpenAIP_Navaids_MapProvider.Instance);
                if (OpenAIPObstacles && !string.IsNullOrEmpty(OpenAIP_Obstacles_MapProvider.Instance.OpenAIPClientIDToken))
                    _overlaysTmp.Add(OpenAIP_Obstacles_MapProvider.Instance);
                if (OpenAIPReportingPoints && !string.IsNullOrEmpty(OpenAIP_ReportingPoints_MapProvider.Instance.OpenAIPClientIDToken))
                    _overlaysTmp.Add(OpenAIP_ReportingPoints_MapProvider.Instance);
            }

            // These OpenWeather checks run after either OpenAIP branch. Each layer needs its flag
            // and a non-empty API key on its own provider.
            if (OpenWeatherClouds && !string.IsNullOrEmpty(OpenWeather_Clouds_MapProvider.Instance.OpenWeatherAPIKey))
                _overlaysTmp.Add(OpenWeather_Clouds_MapProvider.Instance);
            if (OpenWeatherPressure && !string.IsNullOrEmpty(OpenWeather_Pressure_MapProvider.Instance.OpenWeatherAPIKey))
                _overlaysTmp.Add(OpenWeather_Pressure_MapProvider.Instance);
            if (OpenWeatherTemperature && !string.IsNullOrEmpty(OpenWeather_Temperature_MapProvider.Instance.OpenWeatherAPIKey))
                _overlaysTmp.Add(OpenWeather_Temperature_MapProvider.Instance);
            if (OpenWeatherPrecipitation && !string.IsNullOrEmpty(OpenWeather_Precipitation_MapProvider.Instance.OpenWeatherAPIKey))
                _overlaysTmp.Add(OpenWeather_Precipitation_MapProvider.Instance);
            if (OpenWeatherWind && !string.IsNullOrEmpty(OpenWeather_Wind_MapProvider.Instance.OpenWeatherAPIKey))
                _overlaysTmp.Add(OpenWeather_Wind_MapProvider.Instance);
            // Radar additionally requires OpenWeatherMaps20 on the radar provider to be true.
            if (OpenWeatherRadar && !string.IsNullOrEmpty(OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey) && OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20)
                _overlaysTmp.Add(OpenWeather_Radar_MapProvider.Instance);

            // Assigned in one step after the list is complete, so readers see either the previous
            // array or the finished one.
            _overlays = _overlaysTmp.ToArray();
        }

        /// <summary>
        /// Reads Overlays, which builds the array from the flags first if necessary. An overlay
        /// already present, by Contains, is not added twice.
        /// </summary>
        public void AddOverlay(GMapProvider overlay)
        {
            List<GMapProvider> _overlaysTmp = this.Overlays.ToList();
            if (!_overlaysTmp.Contains(overlay))
            {
                _overlaysTmp.Add(overlay);
                _overlays = _overlaysTmp.ToArray();
            }
        }

        /// <summary>
        /// Removes only the first match and ignores overlays that are absent. The change lasts
        /// until RefreshOverlays rebuilds the array.
        /// </summary>
        public void RemoveOverlay(GMapProvider overlay)
        {
            List<GMapProvider> _overlaysTmp = this.Overlays.ToList();
            if (_overlaysTmp.Contains(overlay))
            {
                _overlaysTmp.Remove(overlay);
                _overlays = _overlaysTmp.ToArray();
            }
        }

        /// <summary>
        /// Called on a thread-pool thread by the timer, so OnCacheUpdated handlers run on that
        /// thread. state is the null given to the Timer.
        /// </summary>
        public void RefreshCache(object state)
        {
            // Points to LocalApplicationData/GMap.NET/TileDBv5/<LanguageStr>/Data.gmdb, giving
            // each language string a separate cache file.
            string cacheLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + "GMap.NET" + Path.DirectorySeparatorChar + "TileDBv5" + Path.DirectorySeparatorChar + GMapProvider.LanguageStr + Path.DirectorySeparatorChar + "Data.gmdb";
            // The cutoff is now minus TTLCache hours: TTLCache 48 treats tiles older than two days
            // as expired. DbId accompanies the request. The event is raised only for a positive
            // deleted count.
            if (Tools.DeleteTilesOlderThan(string.Format("Data Source=\"{0}\";Page Size=32768;Pooling=True", cacheLocation), DateTime.Now - new TimeSpan(TTLCache, 0, 0), DbId) > 0)
            {
                OnCacheUpdated?.Invoke(this);
            }
        }

        /// <summary>
        /// Public wrapper that forwards to InitializeWebRequest, so callers can prepare a request
        /// the same way this provider prepares its own.
        /// </summary>
        public void InitializeWebRequest2(WebRequest request)
        {
            InitializeWebRequest(request);
        }
    }
}
