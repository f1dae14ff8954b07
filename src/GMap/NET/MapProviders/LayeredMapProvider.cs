using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using FSRadio;
using GMap.NET.Projections;

namespace GMap.NET.MapProviders
{
    /// <summary>
    /// What the base maps OpenStreetMapProvider2, OpenTopoMapProvider, ArcGIS_World_Imagery_MapProvider
    /// and ArcGIS_World_Street_MapProvider2 share: Mercator tiles from one URL, the optional
    /// aviation and weather layers over them, and an hourly prune of their cached tiles.
    /// </summary>
    public abstract class LayeredMapProvider : GMapProvider, OverlayProvider, CacheManager
    {
        public delegate void CacheUpdated(GMapProvider provider);

        /// <summary>
        /// Raised on the timer's thread, only when tiles were deleted.
        /// </summary>
        public event CacheUpdated OnCacheUpdated;

        /// <summary>
        /// Held so the timer is not collected; the first prune runs at once, then every hour.
        /// </summary>
        private readonly Timer cacheTimer;

        protected LayeredMapProvider()
        {
            cacheTimer = new Timer(RefreshCache, null, 0, 3600 * 1000);
        }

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

        public override PureProjection Projection => MercatorProjection.Instance;

        GMapProvider[] _overlays;

        /// <summary>
        /// Built on first read; changed flags show after RefreshOverlays.
        /// </summary>
        public override GMapProvider[] Overlays
        {
            get
            {
                if (_overlays == null)
                {
                    RefreshOverlays();
                }
                return _overlays;
            }
        }

        /// <summary>
        /// The address of the tile at this position and zoom.
        /// </summary>
        protected abstract string TileUrl(GPoint pos, int zoom);

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            // A failed download is a missing tile, not an error.
            try
            {
                return Tools.GetTileImageUsingHttp(this, TileUrl(pos, zoom));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// This map first, then the aviation layers, then the weather layers. Each layer needs its
        /// flag and a key on its own provider. With all seven aviation flags and a token on
        /// OpenAIP_All_MapProvider the combined layer stands for the seven; radar also needs
        /// OpenWeatherMaps20.
        /// </summary>
        public void RefreshOverlays()
        {
            var overlays = new List<GMapProvider> { this };

            if (OpenAIPAirports && OpenAIPAirspaces && OpenAIPHangGlidings && OpenAIPHotspots && OpenAIPNavaids && OpenAIPObstacles && OpenAIPReportingPoints
                && !string.IsNullOrEmpty(OpenAIP_All_MapProvider.Instance.OpenAIPClientIDToken))
            {
                overlays.Add(OpenAIP_All_MapProvider.Instance);
            }
            else
            {
                AddIf(overlays, OpenAIPAirports, OpenAIP_Airports_MapProvider.Instance, OpenAIP_Airports_MapProvider.Instance.OpenAIPClientIDToken);
                AddIf(overlays, OpenAIPAirspaces, OpenAIP_Airspaces_MapProvider.Instance, OpenAIP_Airspaces_MapProvider.Instance.OpenAIPClientIDToken);
                AddIf(overlays, OpenAIPHangGlidings, OpenAIP_HangGlidings_MapProvider.Instance, OpenAIP_HangGlidings_MapProvider.Instance.OpenAIPClientIDToken);
                AddIf(overlays, OpenAIPHotspots, OpenAIP_Hotspots_MapProvider.Instance, OpenAIP_Hotspots_MapProvider.Instance.OpenAIPClientIDToken);
                AddIf(overlays, OpenAIPNavaids, OpenAIP_Navaids_MapProvider.Instance, OpenAIP_Navaids_MapProvider.Instance.OpenAIPClientIDToken);
                AddIf(overlays, OpenAIPObstacles, OpenAIP_Obstacles_MapProvider.Instance, OpenAIP_Obstacles_MapProvider.Instance.OpenAIPClientIDToken);
                AddIf(overlays, OpenAIPReportingPoints, OpenAIP_ReportingPoints_MapProvider.Instance, OpenAIP_ReportingPoints_MapProvider.Instance.OpenAIPClientIDToken);
            }

            AddIf(overlays, OpenWeatherClouds, OpenWeather_Clouds_MapProvider.Instance, OpenWeather_Clouds_MapProvider.Instance.OpenWeatherAPIKey);
            AddIf(overlays, OpenWeatherPressure, OpenWeather_Pressure_MapProvider.Instance, OpenWeather_Pressure_MapProvider.Instance.OpenWeatherAPIKey);
            AddIf(overlays, OpenWeatherTemperature, OpenWeather_Temperature_MapProvider.Instance, OpenWeather_Temperature_MapProvider.Instance.OpenWeatherAPIKey);
            AddIf(overlays, OpenWeatherPrecipitation, OpenWeather_Precipitation_MapProvider.Instance, OpenWeather_Precipitation_MapProvider.Instance.OpenWeatherAPIKey);
            AddIf(overlays, OpenWeatherWind, OpenWeather_Wind_MapProvider.Instance, OpenWeather_Wind_MapProvider.Instance.OpenWeatherAPIKey);
            AddIf(overlays, OpenWeatherRadar && OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20, OpenWeather_Radar_MapProvider.Instance, OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey);

            _overlays = overlays.ToArray();
        }

        static void AddIf(List<GMapProvider> overlays, bool shown, GMapProvider layer, string key)
        {
            if (shown && !string.IsNullOrEmpty(key))
            {
                overlays.Add(layer);
            }
        }

        public void RefreshCache(object state)
        {
            if (PruneCache(this) > 0)
            {
                OnCacheUpdated?.Invoke(this);
            }
        }

        /// <summary>
        /// Deletes the provider's tiles older than TTLCache hours from GMap.NET's cache file for the
        /// current language; gives how many went.
        /// </summary>
        internal static int PruneCache(GMapProvider provider)
        {
            string database = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GMap.NET", "TileDBv5", GMapProvider.LanguageStr, "Data.gmdb");
            return Tools.DeleteTilesOlderThan(string.Format("Data Source=\"{0}\";Page Size=32768;Pooling=True", database), DateTime.Now - new TimeSpan(GMapProvider.TTLCache, 0, 0), provider.DbId);
        }
    }
}
