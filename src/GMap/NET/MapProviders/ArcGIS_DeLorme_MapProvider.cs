/*
 * Serves DeLorme world base map tiles from an ArcGIS tile service through one shared instance, and
 * stacks optional OpenAIP and OpenWeather overlay providers on top of it. The first read of
 * Overlays calls RefreshOverlays, which builds the array from the flag properties and the
 * credentials held by each overlay's own singleton. AddOverlay and RemoveOverlay then edit that
 * array by copy. An hourly timer, started in the constructor, deletes this provider's cached tiles
 * older than the cache lifetime and raises OnCacheUpdated when any were removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

namespace GMap.NET.MapProviders
{
    public class ArcGIS_DeLorme_MapProvider :  ArcGISMapMercatorProviderBase, OverlayProvider, CacheManager
    {
        /// <summary>
        /// The only instance: the constructor is private, so callers reach the provider through
        /// this field, which the static constructor creates.
        /// </summary>
        public static readonly ArcGIS_DeLorme_MapProvider Instance;

        /// <summary>
        /// Kept in a field so the timer stays referenced for as long as the instance lives.
        /// </summary>
        private Timer cacheTimer;

        /// <summary>
        /// Null until the first build, so readers should go through Overlays to get it built.
        /// </summary>
        private GMapProvider[] _overlays;

        public override Guid Id { get; } = new Guid("FCF9CC39-C948-472A-B7C5-39DE100EDBD0");
        public override string Name { get; } = "ArcGIS_DeLorme_Map";

        private static readonly string UrlFormat;

        ArcGIS_DeLorme_MapProvider()
        {
            RefererUrl = "https://arcgisonline.com/";
            MaxZoom = 13;
            // A due time of 0 runs the first purge at once on a thread-pool thread, then again
            // every 60 * 60 * 1000 = 3,600,000 ms, which is one hour.
            cacheTimer = new Timer(RefreshCache, null, 0, 60 * 60 * 1000);
        }

        static ArcGIS_DeLorme_MapProvider()
        {
            UrlFormat= "https://server.arcgisonline.com/ArcGIS/rest/services/Specialty/DeLorme_World_Base_Map/MapServer/tile/{0}/{1}/{2}";
            Instance = new ArcGIS_DeLorme_MapProvider();
        }

        /// <summary>
        /// These flags are read only by RefreshOverlays, so changing one has no effect on Overlays
        /// until that method runs again.
        /// </summary>
        public bool OpenAIPAirports { get; set; }
        public bool OpenAIPAirspaces { get; set; }
        public bool OpenAIPHangGlidings { get; set; }
        public bool OpenAIPHotspots { get; set; }
        public bool OpenAIPNavaids { get; set; }
        public bool OpenAIPObstacles { get; set; }
        public bool OpenAIPReportingPoints { get; set; }

        /// <summary>
        /// As with the OpenAIP flags, each provider is added only if it has a non-empty
        /// OpenWeatherAPIKey.
        /// </summary>
        public bool OpenWeatherClouds { get; set; }
        public bool OpenWeatherPressure { get; set; }
        public bool OpenWeatherTemperature { get; set; }
        public bool OpenWeatherPrecipitation { get; set; }
        public bool OpenWeatherWind { get; set; }
        public bool OpenWeatherRadar { get; set; }

        /// <summary>
        /// Built lazily on first read. AddOverlay and RemoveOverlay build it through this
        /// property when it is still empty.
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

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            string url = MakeTileImageUrl(pos, zoom, string.Empty);

            try
            {
                return FSRadio.Tools.GetTileImageUsingHttp(this, url);
            }
            catch (Exception)
            {
                // Any failure while fetching yields null instead of an exception.
                return null;
            }
        }

        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            // The row comes before the column: zoom 4, X 5, Y 3 gives .../tile/4/3/5.
            return string.Format(UrlFormat, zoom, pos.Y , pos.X);
        }

        public void RefreshOverlays()
        {
            List<GMapProvider> overLays = new List<GMapProvider>();
            // The array always starts with this provider, ahead of any overlay.
            overLays.Add(this);

            // When all seven OpenAIP flags are set and the combined provider has a client token,
            // that one provider replaces the seven separate ones. Otherwise each set flag adds its
            // own provider, but only if that provider has a token.
            if (OpenAIPAirports && OpenAIPAirspaces && OpenAIPHangGlidings && OpenAIPHotspots && OpenAIPNavaids && OpenAIPObstacles && OpenAIPReportingPoints && !String.IsNullOrEmpty(OpenAIP_All_MapProvider.Instance.OpenAIPClientIDToken))
            {
                overLays.Add(OpenAIP_All_MapProvider.Instance);
            }
            else
            {
                if ((OpenAIPAirports) && (!String.IsNullOrEmpty(OpenAIP_Airports_MapProvider.Instance.OpenAIPClientIDToken)))
                    overLays.Add(OpenAIP_Airports_MapProvider.Instance);
                if ((OpenAIPAirspaces) && (!String.IsNullOrEmpty(OpenAIP_Airspaces_MapProvider.Instance.OpenAIPClientIDToken)))
                    overLays.Add(OpenAIP_Airspaces_MapProvider.Instance);
                if ((OpenAIPHangGlidings) && (!String.IsNullOrEmpty(OpenAIP_HangGlidings_MapProvider.Instance.OpenAIPClientIDToken)))
                    overLays.Add(OpenAIP_HangGlidings_MapProvider.Instance);
                if ((OpenAIPHotspots) && (!String.IsNullOrEmpty(OpenAIP_Hotspots_MapProvider.Instance.OpenAIPClientIDToken)))
                    overLays.Add(OpenAIP_Hotspots_MapProvider.Instance);
                if ((OpenAIPNavaids) && (!String.IsNullOrEmpty(OpenAIP_Navaids_MapProvider.Instance.OpenAIPClientIDToken)))
                    overLays.Add(OpenAIP_Navaids_MapProvider.Instance);
                if ((OpenAIPObstacles) && (!String.IsNullOrEmpty(OpenAIP_Obstacles_MapProvider.Instance.OpenAIPClientIDToken)))
                    overLays.Add(OpenAIP_Obstacles_MapProvider.Instance);
                if ((OpenAIPReportingPoints) && (!String.IsNullOrEmpty(OpenAIP_ReportingPoints_MapProvider.Instance.OpenAIPClientIDToken)))
                    overLays.Add(OpenAIP_ReportingPoints_MapProvider.Instance);
            }

            if ((OpenWeatherClouds) && !String.IsNullOrEmpty(OpenWeather_Clouds_MapProvider.Instance.OpenWeatherAPIKey))
                overLays.Add(OpenWeather_Clouds_MapProvider.Instance);
            if ((OpenWeatherPressure) && !String.IsNullOrEmpty(OpenWeather_Pressure_MapProvider.Instance.OpenWeatherAPIKey))
                overLays.Add(OpenWeather_Pressure_MapProvider.Instance);
            if ((OpenWeatherTemperature) && !String.IsNullOrEmpty(OpenWeather_Temperature_MapProvider.Instance.OpenWeatherAPIKey))
                overLays.Add(OpenWeather_Temperature_MapProvider.Instance);
            if ((OpenWeatherPrecipitation) && !String.IsNullOrEmpty(OpenWeather_Precipitation_MapProvider.Instance.OpenWeatherAPIKey))
                overLays.Add(OpenWeather_Precipitation_MapProvider.Instance);
            if ((OpenWeatherWind) && !String.IsNullOrEmpty(OpenWeather_Wind_MapProvider.Instance.OpenWeatherAPIKey))
                overLays.Add(OpenWeather_Wind_MapProvider.Instance);
            // Radar also needs OpenWeatherMaps20 set on the radar provider, and it is left out if
            // either condition fails.
            if ((OpenWeatherRadar) && !String.IsNullOrEmpty(OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey))
                if (OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20)
                    overLays.Add(OpenWeather_Radar_MapProvider.Instance);

            // Replaces the whole array, so providers added through AddOverlay are dropped on each
            // rebuild.
            _overlays = overLays.ToArray();
        }

        public void AddOverlay(GMapProvider overlay)
        {
            var overLays = Overlays.ToList();

            // A provider already present is ignored, so the array never gains a duplicate here,
            // and new providers go at the end.
            if (!overLays.Contains(overlay))
            {
                overLays.Add(overlay);
                // A new array is assigned rather than edited in place, so a caller holding the old
                // array keeps it unchanged.
                _overlays = overLays.ToArray();
            }
        }

        public void RemoveOverlay(GMapProvider overlay)
        {
            var overLays = Overlays.ToList();
            // Removing a provider that is not in the list leaves the array as it is. The base map
            // itself is in the list and can be removed too.
            if (overLays.Contains(overlay))
            {
                overLays.Remove(overlay);
                _overlays = overLays.ToArray();
            }
        }

        public delegate void CacheUpdated(GMapProvider provider);

        public event CacheUpdated OnCacheUpdated;
        public void RefreshCache(object state)
        {
            // Builds LocalApplicationData/GMap.NET/TileDBv5/<LanguageStr>/Data.gmdb, joining the
            // parts with the platform separator.
            string cachePath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + System.IO.Path.DirectorySeparatorChar + "GMap.NET" + System.IO.Path.DirectorySeparatorChar + "TileDBv5" +
                        System.IO.Path.DirectorySeparatorChar + GMapProvider.LanguageStr + System.IO.Path.DirectorySeparatorChar + "Data.gmdb";

            // TTLCache is taken as hours, so with 24 it deletes tiles stored under this provider's
            // DbId before now minus 24 hours. A positive result means something was deleted.
            int topDelete = FSRadio.Tools.DeleteTilesOlderThan(string.Format("Data Source=\"{0}\";Page Size=32768;Pooling=True", cachePath), DateTime.Now - new TimeSpan(GMap.NET.MapProviders.GMapProvider.TTLCache, 0, 0), this.DbId);
            // Listeners are told only when the result is above zero, and nothing is raised when
            // there are no subscribers.
            if (topDelete > 0)
                if (OnCacheUpdated != null)
                    OnCacheUpdated(this);
        }

        /// <summary>
        /// Public pass-through to the base InitializeWebRequest, so code outside the class
        /// hierarchy can apply the same request setup.
        /// </summary>
        public void InitializeWebRequest2(WebRequest request)
        {
            base.InitializeWebRequest(request);
        }
    }
}
