/*
 * Serves terrain base-map tiles downloaded over HTTP from a Stadia Maps URL, as one shared
 * instance that also chooses which overlay providers go with it and removes its own expired tiles
 * from the local cache. Reading Overlays builds the overlay array on first use from the OpenAIP
 * and OpenWeather flags. AddOverlay and RemoveOverlay then edit that same array until
 * RefreshOverlays rebuilds it from the flags. A timer started in the constructor calls
 * RefreshCache at once and then every hour. Whenever tiles older than TTLCache hours are deleted,
 * OnCacheUpdated is raised with this provider.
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
    /// Stamen_Terrain_MapProvider provider
    /// </summary>
    public class Stamen_Terrain_MapProvider : OpenStreetMapProviderBase, OverlayProvider, CacheManager
    {
        /// <summary>
        /// The constructor is private, so every caller shares this one object, its flags, its
        /// overlay array and its single cache timer.
        /// </summary>
        public static readonly Stamen_Terrain_MapProvider Instance = new Stamen_Terrain_MapProvider();

        Stamen_Terrain_MapProvider()
        {
            RefererUrl = "https://maps.stamen.com/";
            Copyright = string.Format("©Stamen Design - Map data ©{0} OpenStreetMap", DateTime.Today.Year);
            // Création d'un timer pour exécuter RefreshCache toutes les heures
            cacheTimer = new Timer(RefreshCache, null, 0, 3600000); // 3600000 ms = 1 heure
        }

        public override Guid Id
        {
            get;
        } = new Guid("5426EA32-422F-4328-838B-434F7522F1AC");

        public override string Name
        {
            get;
        } = "Stamen_Terrain_Map";

        /// <summary>
        /// Overlay switches read only by RefreshOverlays. Setting one changes nothing in Overlays
        /// until RefreshOverlays is called again.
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
        /// Handlers receive the provider whose cached tiles were just deleted.
        /// </summary>
        public delegate void CacheUpdated(GMapProvider provider);

        public event CacheUpdated OnCacheUpdated;

        /// <summary>
        /// The field keeps the timer reachable, because a System.Threading.Timer with no remaining
        /// reference can be collected and stop firing.
        /// </summary>
        private Timer cacheTimer; // Timer to call RefreshCache every hour

        public override GMapProvider[] Overlays
        {
            get
            {
                // _overlays is null only before the first build, so later reads return the cached
                // array even after flags change.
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
            // The URL is built outside the try, so only failures during the download are turned
            // into null.
            string url = this.MakeTileImageUrl(pos, zoom, string.Empty);
            try
            {
                return Tools.GetTileImageUsingHttp(this, url);
            }
            catch (Exception)
            {
                // Any failure while fetching or decoding becomes null, meaning no image for this
                // tile, instead of an exception for the caller.
                return null;
            }
        }

        static readonly string UrlFormat = "https://tiles.stadiamaps.com/tiles/stamen_terrain/{1}/{2}/{3}{4}.png";

        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            char serverLetter = ServerLetters[GetServerNum(pos, 3)];
            var url = string.Format(UrlFormat, serverLetter, zoom, pos.X, pos.Y, "@2x");

            return (url);
        }

        GMapProvider[] _overlays;
        /// <summary>
        /// Rebuilds the whole overlay array from the current flags and provider credentials,
        /// dropping anything added or removed by AddOverlay or RemoveOverlay.
        /// </summary>
        public void RefreshOverlays()
        {
            List<GMapProvider> _overlaysTmp = new List<GMapProvider>();
            // The array always starts with this provider, followed by overlays in the order they
            // are added below.
            _overlaysTmp.Add(this);

            // The single combined OpenAIP overlay is used only when all seven flags are on and the
            // combined provider has a token. Otherwise each enabled layer is checked separately
            // against its own provider's token. For example, all seven on with an empty combined
            // token falls through to as many as seven separate layers.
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

            // The OpenWeather layers are checked whichever OpenAIP branch ran, and each needs a
            // non-empty API key on its own provider.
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
            // Radar also needs OpenWeatherMaps20 set on the radar provider, besides the flag and
            // the key.
            if (OpenWeatherRadar && !string.IsNullOrEmpty(OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey) && OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20)
                _overlaysTmp.Add(OpenWeather_Radar_MapProvider.Instance);

            // The array is filled in a local list and stored with one assignment, so a reader sees
            // either the old array or the complete new one.
            _overlays = _overlaysTmp.ToArray();
        }

        /// <summary>
        /// Goes through Overlays, so the array is first built from the flags if it does not exist
        /// yet. An overlay already present, by Contains, leaves the array as it is.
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
        /// Removes only the first match and does nothing when the overlay is absent. As with
        /// AddOverlay, the change lasts until the next RefreshOverlays.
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
        /// Invoked by the timer on a thread-pool thread, so OnCacheUpdated handlers run on that
        /// thread. state is the null given to the Timer.
        /// </summary>
        public void RefreshCache(object state)
        {
            // Resolves to LocalApplicationData/GMap.NET/TileDBv5/<LanguageStr>/Data.gmdb, so each
            // language string has its own cache file.
            string cacheLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + "GMap.NET" + Path.DirectorySeparatorChar + "TileDBv5" + Path.DirectorySeparatorChar + GMapProvider.LanguageStr + Path.DirectorySeparatorChar + "Data.gmdb";
            // The cutoff is now minus TTLCache hours: with TTLCache 24, tiles stored more than a
            // day ago qualify. DbId is passed along. The event fires only when the returned count
            // is above zero.
            if (Tools.DeleteTilesOlderThan(string.Format("Data Source=\"{0}\";Page Size=32768;Pooling=True", cacheLocation), DateTime.Now - new TimeSpan(TTLCache, 0, 0), DbId) > 0)
            {
                OnCacheUpdated?.Invoke(this);
            }
        }

        /// <summary>
        /// Public entry point that simply forwards to InitializeWebRequest, applying the same
        /// request setup as this provider's own downloads.
        /// </summary>
        public void InitializeWebRequest2(WebRequest request)
        {
            InitializeWebRequest(request);
        }
    }
}
