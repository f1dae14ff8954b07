/*
 * Serves black-and-white toner base-map tiles from a Stadia Maps URL through one shared instance,
 * which also assembles the overlay providers shown with it and prunes its expired tiles from the
 * local tile cache. The Overlays getter builds the overlay array lazily from the OpenAIP and
 * OpenWeather switches. AddOverlay and RemoveOverlay adjust that array in place until
 * RefreshOverlays recreates it. An hourly timer, first firing immediately, runs RefreshCache,
 * which raises OnCacheUpdated whenever any tiles older than TTLCache hours were deleted.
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
    /// Stamen_Toner_MapProvider provider
    /// </summary>
    public class Stamen_Toner_MapProvider : OpenStreetMapProviderBase, OverlayProvider, CacheManager
    {
        /// <summary>
        /// The only instance, reachable only through this field, since the constructor is private.
        /// All users share its switches, overlays and timer.
        /// </summary>
        public static readonly Stamen_Toner_MapProvider Instance = new Stamen_Toner_MapProvider();

        Stamen_Toner_MapProvider()
        {
            RefererUrl = "https://maps.stamen.com/";
            Copyright = string.Format("©Stamen Design - Map data ©{0} OpenStreetMap", DateTime.Today.Year);
            // Création d'un timer pour exécuter RefreshCache toutes les heures
            cacheTimer = new Timer(RefreshCache, null, 0, 3600000); // 3600000 ms = 1 heure
        }

        public override Guid Id
        {
            get;
        } = new Guid("693580C9-677E-4590-9263-EE28B5BFC126");

        public override string Name
        {
            get;
        } = "Stamen_Toner_Map";

        /// <summary>
        /// Switches consulted only inside RefreshOverlays. Changing one does not alter Overlays
        /// until RefreshOverlays runs again.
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
        /// Signature for listeners told that this provider's cached tiles were deleted.
        /// </summary>
        public delegate void CacheUpdated(GMapProvider provider);

        public event CacheUpdated OnCacheUpdated;

        /// <summary>
        /// Storing the timer here keeps it referenced. An unreferenced System.Threading.Timer may
        /// be garbage collected and stop calling back.
        /// </summary>
        private Timer cacheTimer; // Timer to call RefreshCache every hour

        public override GMapProvider[] Overlays
        {
            get
            {
                // Null only until the first build. After that the stored array is returned
                // unchanged, even if switches were toggled.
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
            // URL construction sits outside the try, so only failures during the download are
            // caught.
            string url = this.MakeTileImageUrl(pos, zoom, string.Empty);
            try
            {
                return Tools.GetTileImageUsingHttp(this, url);
            }
            catch (Exception)
            {
                // Every fetch or decode failure turns into null, meaning no image for this tile,
                // rather than propagating.
                return null;
            }
        }

        static readonly string UrlFormat = "https://tiles.stadiamaps.com/tiles/stamen_toner/{1}/{2}/{3}{4}.png";

        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            char serverLetter = ServerLetters[GetServerNum(pos, 3)];
            var url = string.Format(UrlFormat, serverLetter, zoom, pos.X, pos.Y, "@2x");

            return (url);
        }

        GMapProvider[] _overlays;
        /// <summary>
        /// Recreates the overlay array from scratch using the switches and each provider's
        /// credentials, discarding any AddOverlay or RemoveOverlay edits.
        /// </summary>
        public void RefreshOverlays()
        {
            List<GMapProvider> _overlaysTmp = new List<GMapProvider>();
            // This provider is always element zero, with overlays appended after it in the order
            // below.
            _overlaysTmp.Add(this);

            // One combined OpenAIP overlay replaces the separate ones only when all seven switches
            // are on and the combined provider holds a token. If any switch is off, or that token
            // is empty, each layer is added separately when its own flag and token allow. For
            // example, six of seven on gives up to six separate layers.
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

            // OpenWeather layers are evaluated after either OpenAIP path, each needing its own
            // provider's API key to be non-empty.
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
            // The radar layer has a third condition: OpenWeatherMaps20 must be true on the radar
            // provider.
            if (OpenWeatherRadar && !string.IsNullOrEmpty(OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey) && OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20)
                _overlaysTmp.Add(OpenWeather_Radar_MapProvider.Instance);

            // The list is converted and assigned in one step, so readers never observe a
            // half-built array.
            _overlays = _overlaysTmp.ToArray();
        }

        /// <summary>
        /// Uses Overlays, which builds the array first if needed. Adding an overlay that Contains
        /// already finds is ignored, so duplicates are not created.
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
        /// Only the first matching entry is removed, and an overlay not present leaves the array
        /// untouched. The edit survives only until RefreshOverlays rebuilds the list.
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
        /// Runs on a thread-pool thread from the timer, so OnCacheUpdated handlers execute there.
        /// The state argument is the null supplied to the Timer.
        /// </summary>
        public void RefreshCache(object state)
        {
            // The cache file is LocalApplicationData/GMap.NET/TileDBv5/<LanguageStr>/Data.gmdb,
            // one file per language string.
            string cacheLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + "GMap.NET" + Path.DirectorySeparatorChar + "TileDBv5" + Path.DirectorySeparatorChar + GMapProvider.LanguageStr + Path.DirectorySeparatorChar + "Data.gmdb";
            // The cutoff is the current time minus TTLCache hours: with TTLCache 12, anything
            // older than twelve hours qualifies. DbId is passed with the cutoff. A returned count
            // of zero raises no event.
            if (Tools.DeleteTilesOlderThan(string.Format("Data Source=\"{0}\";Page Size=32768;Pooling=True", cacheLocation), DateTime.Now - new TimeSpan(TTLCache, 0, 0), DbId) > 0)
            {
                OnCacheUpdated?.Invoke(this);
            }
        }

        /// <summary>
        /// Public forwarder to InitializeWebRequest, giving outside callers the same request
        /// preparation this provider uses for its own tiles.
        /// </summary>
        public void InitializeWebRequest2(WebRequest request)
        {
            InitializeWebRequest(request);
        }
    }
}
