/*
 * Serves National Geographic world map tiles from an ArcGIS tile server through a single shared
 * instance. The same instance also manages a stack of overlay providers and trims its own cached
 * tiles. The static constructor sets the URL pattern and builds that instance, whose constructor
 * starts an hourly timer that calls RefreshCache. GetTileImage fills the pattern and downloads the
 * tile through a helper. Overlays is built lazily by RefreshOverlays from the OpenAIP and
 * OpenWeather flags, and AddOverlay and RemoveOverlay then edit that array rather than rebuilding
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace GMap.NET.MapProviders
{
    public class ArcGIS_World_NatGeo_MapProvider : ArcGISMapMercatorProviderBase, OverlayProvider, CacheManager
    {
        public static readonly ArcGIS_World_NatGeo_MapProvider Instance;
        public override Guid Id { get; } = new Guid("EA69D003-3907-4D28-864E-3116862DFD8F");
        public override string Name { get; } = "ArcGIS_World_NatGeo_Map";

        /// <summary>
        /// Kept in a field so the timer stays reachable and keeps firing for the life of the
        /// provider.
        /// </summary>
        private System.Threading.Timer cacheTimer;
        public delegate void CacheUpdated(GMapProvider provider);
        public event CacheUpdated OnCacheUpdated;

        private ArcGIS_World_NatGeo_MapProvider()
        {
            RefererUrl = "https://arcgisonline.com/";
            MaxZoom = 16;
            // A due time of 0 runs RefreshCache at once on a thread-pool thread, then every 1 * 60
            // * 60 * 1000 = 3,600,000 ms (one hour).
            cacheTimer = new System.Threading.Timer(RefreshCache, null, 0, 1 * 60 * 60 * 1000);
        }

        static ArcGIS_World_NatGeo_MapProvider()
        {
            // Assigned before Instance is built, so the pattern is in place by the time the
            // instance can be reached.
            UrlFormat = "https://server.arcgisonline.com/ArcGIS/rest/services/NatGeo_World_Map/MapServer/tile/{0}/{1}/{2}";

            Instance = new ArcGIS_World_NatGeo_MapProvider();
        }

        /// <summary>
        /// Within this class the thirteen flags below are read only by RefreshOverlays; setting one
        /// has no effect on Overlays until RefreshOverlays runs again.
        /// </summary>
        public bool OpenAIPAirports { get; set; } = false;

        public bool OpenAIPAirspaces { get; set; } = false;

        public bool OpenAIPHangGlidings { get; set; } = false;

        public bool OpenAIPHotspots { get; set; } = false;

        public bool OpenAIPNavaids { get; set; } = false;

        public bool OpenAIPObstacles { get; set; } = false;

        public bool OpenAIPReportingPoints { get; set; } = false;

        public bool OpenWeatherClouds { get; set; } = false;

        public bool OpenWeatherPressure { get; set; } = false;

        public bool OpenWeatherTemperature { get; set; } = false;

        public bool OpenWeatherPrecipitation { get; set; } = false;

        public bool OpenWeatherWind { get; set; } = false;

        public bool OpenWeatherRadar { get; set; } = false;

        private GMapProvider[] _overlays = null;
        public override GMapProvider[] Overlays
        {
            get
            {
                if (_overlays == null)
                {
                    // Builds the array on first use only; later flag changes need an explicit
                    // RefreshOverlays call, and that call also drops anything AddOverlay added.
                    RefreshOverlays();
                }

                return _overlays;
            }
        }

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            string url = MakeTileImageUrl(pos, zoom, string.Empty);

            try
            {
                return FSRadio.Tools.GetTileImageUsingHttp(this, url);
            }
            catch (Exception)
            {
                // Any failure in the download returns null, so the caller gets a missing tile
                // instead of an exception.
                return null;
            }
        }

        static readonly string UrlFormat;

        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            // Arguments go in as zoom, row, column: pos X=5, Y=3 at zoom 4 ends the URL with
            // tile/4/3/5. The language argument is not used.
            return string.Format(UrlFormat, zoom, pos.Y, pos.X);
        }

        public void RefreshOverlays()
        {
            List<GMapProvider> overlays = new List<GMapProvider>();

            overlays.Add(this);

            // With all seven OpenAIP flags on and a token on the combined provider, that one
            // overlay stands in for the seven separate ones.
            if (OpenAIPAirports == true && OpenAIPAirspaces == true && OpenAIPHangGlidings == true && OpenAIPHotspots == true && OpenAIPNavaids == true && OpenAIPObstacles == true && OpenAIPReportingPoints == true && !string.IsNullOrEmpty(OpenAIP_All_MapProvider.Instance.OpenAIPClientIDToken))
            {
                overlays.Add(OpenAIP_All_MapProvider.Instance);
            }
            else 
            {
                // Otherwise each OpenAIP overlay needs its own flag and its own token; if all
                // seven flags are on but the combined token is empty, the separate providers that
                // have tokens are used.
                if (OpenAIPAirports == true && !string.IsNullOrEmpty(OpenAIP_Airports_MapProvider.Instance.OpenAIPClientIDToken))
                {
                    overlays.Add(OpenAIP_Airports_MapProvider.Instance);
                }

                if (OpenAIPAirspaces == true && !string.IsNullOrEmpty(OpenAIP_Airspaces_MapProvider.Instance.OpenAIPClientIDToken))
                {
                    overlays.Add(OpenAIP_Airspaces_MapProvider.Instance);
                }

                if (OpenAIPHangGlidings == true && !string.IsNullOrEmpty(OpenAIP_HangGlidings_MapProvider.Instance.OpenAIPClientIDToken))
                {
                    overlays.Add(OpenAIP_HangGlidings_MapProvider.Instance);
                }

                if (OpenAIPHotspots == true && !string.IsNullOrEmpty(OpenAIP_Hotspots_MapProvider.Instance.OpenAIPClientIDToken))
                {
                    overlays.Add(OpenAIP_Hotspots_MapProvider.Instance);
                }

                if (OpenAIPNavaids == true && !string.IsNullOrEmpty(OpenAIP_Navaids_MapProvider.Instance.OpenAIPClientIDToken))
                {
                    overlays.Add(OpenAIP_Navaids_MapProvider.Instance);
                }

                if (OpenAIPObstacles == true && !string.IsNullOrEmpty(OpenAIP_Obstacles_MapProvider.Instance.OpenAIPClientIDToken))
                {
                    overlays.Add(OpenAIP_Obstacles_MapProvider.Instance);
                }

                if (OpenAIPReportingPoints == true && !string.IsNullOrEmpty(OpenAIP_ReportingPoints_MapProvider.Instance.OpenAIPClientIDToken))
                {
                    overlays.Add(OpenAIP_ReportingPoints_MapProvider.Instance);
                }
            }

            if (OpenWeatherClouds == true && !string.IsNullOrEmpty(OpenWeather_Clouds_MapProvider.Instance.OpenWeatherAPIKey))
            {
                overlays.Add(OpenWeather_Clouds_MapProvider.Instance);
            }

            if (OpenWeatherPressure == true && !string.IsNullOrEmpty(OpenWeather_Pressure_MapProvider.Instance.OpenWeatherAPIKey))
            {
                overlays.Add(OpenWeather_Pressure_MapProvider.Instance);
            }

            if (OpenWeatherTemperature == true && !string.IsNullOrEmpty(OpenWeather_Temperature_MapProvider.Instance.OpenWeatherAPIKey))
            {
                overlays.Add(OpenWeather_Temperature_MapProvider.Instance);
            }

            if (OpenWeatherPrecipitation == true && !string.IsNullOrEmpty(OpenWeather_Precipitation_MapProvider.Instance.OpenWeatherAPIKey))
            {
                overlays.Add(OpenWeather_Precipitation_MapProvider.Instance);
            }

            if (OpenWeatherWind == true && !string.IsNullOrEmpty(OpenWeather_Wind_MapProvider.Instance.OpenWeatherAPIKey))
            {
                overlays.Add(OpenWeather_Wind_MapProvider.Instance);
            }

            // Radar needs a third condition beyond flag and key: the provider's OpenWeatherMaps20
            // setting.
            if (OpenWeatherRadar == true && !string.IsNullOrEmpty(OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey) && OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20 == true)
            {
                overlays.Add(OpenWeather_Radar_MapProvider.Instance);
            }

            // A new array replaces the old one, so a caller holding the previous array keeps its
            // old contents.
            _overlays = overlays.ToArray();
        }

        public void AddOverlay(GMapProvider overlay)
        {
            // Overlays builds the array when it is still empty. Adding an overlay already present
            // changes nothing.
            List<GMapProvider> overlays = Overlays.ToList();

            if (!overlays.Contains(overlay))
            {
                overlays.Add(overlay);

                _overlays = overlays.ToArray();
            }
        }

        public void RemoveOverlay(GMapProvider overlay)
        {
            // Removing an absent overlay changes nothing; removing this provider itself is allowed
            // and takes the base map out of the list.
            List<GMapProvider> overlays = Overlays.ToList();

            if (overlays.Contains(overlay))
            {
                overlays.Remove(overlay);

                _overlays = overlays.ToArray();
            }
        }

        public void RefreshCache(Object state)
        {
            // Path is LocalApplicationData, GMap.NET, TileDBv5, the current LanguageStr, then
            // Data.gmdb, so each language has its own database.
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar.ToString() + "GMap.NET" + Path.DirectorySeparatorChar.ToString() + "TileDBv5" + Path.DirectorySeparatorChar.ToString() + GMapProvider.LanguageStr + Path.DirectorySeparatorChar.ToString() + "Data.gmdb";

            // Cutoff is now minus TTLCache hours; with TTLCache 24 at noon, tiles stored before
            // noon the day before are deleted, limited to this provider's DbId.
            if (FSRadio.Tools.DeleteTilesOlderThan(string.Format("Data Source=\"{0}\";Page Size=32768;Pooling=True", folder), DateTime.Now - new TimeSpan(GMapProvider.TTLCache, 0, 0), DbId) > 0)
            {
                // Raised only when at least one tile was removed, and on the timer thread.
                OnCacheUpdated?.Invoke(this);
            }
        }

        /// <summary>
        /// Forwards to the inherited InitializeWebRequest, giving callers a public entry point that
        /// takes a WebRequest.
        /// </summary>
        public void InitializeWebRequest2(WebRequest request)
        {
            this.InitializeWebRequest(request);
        }

    }
}
