using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace GMap.NET.MapProviders
{
    public class USGS_Topo_MapProvider : OpenStreetMapProviderBase, OverlayProvider, CacheManager
    {
        public static readonly USGS_Topo_MapProvider Instance;
        public override Guid Id { get; } = new Guid("C3698BEC-72D7-46A1-98F6-6398A27F59ED");
        public override string Name { get; } = "USGS_Topo_Map";

        /// <summary>
        /// Holding the timer in a field keeps it from being collected, so the hourly cleanup
        /// continues.
        /// </summary>
        private System.Threading.Timer cacheTimer;
        public delegate void CacheUpdated(GMapProvider provider);
        public event CacheUpdated OnCacheUpdated;

        private USGS_Topo_MapProvider()
        {
            RefererUrl = "https://www.esri.com/";
            // The year is read once, when the instance is built, so it stays fixed while the
            // program runs.
            Copyright = string.Format("© USGS {0} - Powered by Esri", DateTime.Today.Year);
            // Due time 0 fires RefreshCache immediately on a thread-pool thread; the period
            // 3,600,000 ms repeats it hourly.
            cacheTimer = new System.Threading.Timer(RefreshCache, null, 0, 1 * 60 * 60 * 1000);
        }

        static USGS_Topo_MapProvider()
        {
            // Set before Instance is created, so GetTileImage always finds the pattern assigned.
            UrlFormat = "https://basemap.nationalmap.gov/arcgis/rest/services/USGSTopo/MapServer/tile/{0}/{1}/{2}";

            Instance = new USGS_Topo_MapProvider();
        }

        /// <summary>
        /// RefreshOverlays is the only reader of these flags in this class; flipping one later has
        /// no effect until RefreshOverlays is called again.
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
                    // Only a null array triggers a rebuild, so overlays added or removed later
                    // survive until RefreshOverlays is called directly.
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
                // A failed download gives null instead of throwing.
                return null;
            }
        }

        static readonly string UrlFormat;

        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            // Order is zoom, Y, X: zoom 7 with X=20, Y=11 gives tile/7/11/20. The language
            // argument goes unused.
            return string.Format(UrlFormat, zoom, pos.Y, pos.X);
        }

        public void RefreshOverlays()
        {
            List<GMapProvider> overlays = new List<GMapProvider>();

            // A rebuilt list always starts with the base map.
            overlays.Add(this);

            // All seven OpenAIP flags plus a combined-provider token collapse the OpenAIP layers
            // into one overlay.
            if (OpenAIPAirports == true && OpenAIPAirspaces == true && OpenAIPHangGlidings == true && OpenAIPHotspots == true && OpenAIPNavaids == true && OpenAIPObstacles == true && OpenAIPReportingPoints == true && !string.IsNullOrEmpty(OpenAIP_All_MapProvider.Instance.OpenAIPClientIDToken))
            {
                overlays.Add(OpenAIP_All_MapProvider.Instance);
            }
            else
            {
                // Fallback path: each layer is checked against its own flag and token, so with all
                // flags on and no combined token, only the separately tokenised layers appear.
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

            // Weather overlays follow the OpenAIP ones in this fixed order whichever OpenAIP path
            // was taken.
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

            // Radar also requires OpenWeatherMaps20 on its provider.
            if (OpenWeatherRadar == true && !string.IsNullOrEmpty(OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey) && OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20 == true)
            {
                overlays.Add(OpenWeather_Radar_MapProvider.Instance);
            }

            // Replaces the field with a fresh array rather than changing the old one.
            _overlays = overlays.ToArray();
        }

        public void AddOverlay(GMapProvider overlay)
        {
            // Overlays builds the array when it is still empty. A duplicate add leaves the array
            // untouched.
            List<GMapProvider> overlays = Overlays.ToList();

            if (!overlays.Contains(overlay))
            {
                overlays.Add(overlay);

                _overlays = overlays.ToArray();
            }
        }

        public void RemoveOverlay(GMapProvider overlay)
        {
            // If the overlay is absent, the array is left as it was; the base map entry itself can
            // be removed.
            List<GMapProvider> overlays = Overlays.ToList();

            if (overlays.Contains(overlay))
            {
                overlays.Remove(overlay);

                _overlays = overlays.ToArray();
            }
        }

        public void RefreshCache(Object state)
        {
            // Each language setting gets its own Data.gmdb under LocalApplicationData, GMap.NET,
            // TileDBv5.
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar.ToString() + "GMap.NET" + Path.DirectorySeparatorChar.ToString() + "TileDBv5" + Path.DirectorySeparatorChar.ToString() + GMapProvider.LanguageStr + Path.DirectorySeparatorChar.ToString() + "Data.gmdb";

            // Deletes this provider's tiles older than TTLCache hours; with TTLCache 48, anything
            // stored more than two days ago goes.
            if (FSRadio.Tools.DeleteTilesOlderThan(string.Format("Data Source=\"{0}\";Page Size=32768;Pooling=True", folder), DateTime.Now - new TimeSpan(GMapProvider.TTLCache, 0, 0), DbId) > 0)
            {
                // The event fires only after a nonzero deletion count, and it runs on the timer's
                // thread.
                OnCacheUpdated?.Invoke(this);
            }
        }

        /// <summary>
        /// Forwards to the inherited InitializeWebRequest through a public method that takes a
        /// WebRequest.
        /// </summary>
        public void InitializeWebRequest2(WebRequest request)
        {
            this.InitializeWebRequest(request);
        }

    }
}
