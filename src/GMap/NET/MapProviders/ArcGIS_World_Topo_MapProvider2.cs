/*
 * Serves tiles from an ArcGIS world topographic tile service and stacks optional OpenAIP and
 * OpenWeather overlays on top, much like the terrain provider but without a MaxZoom setting. One
 * shared Instance is made by the static constructor, whose instance constructor starts an hourly
 * timer. That timer calls RefreshCache, which passes an age cutoff to DeleteTilesOlderThan and
 * raises OnCacheUpdated on a positive count. Overlays are assembled on first read from thirteen
 * switches and each overlay provider's key, and later edits go through AddOverlay and
 * RemoveOverlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using FSRadio;
using static FSRadio.Tools;
using System.Threading;

namespace GMap.NET.MapProviders
{
    public class ArcGIS_World_Topo_MapProvider2 : ArcGISMapMercatorProviderBase, OverlayProvider, CacheManager
    {
        /// <summary>
        /// Sole instance, set by the static constructor; touching the type is what creates it and
        /// starts its timer.
        /// </summary>
        public static readonly ArcGIS_World_Topo_MapProvider2 Instance;

        public override Guid Id { get; } = new Guid("E0354A49-7447-4C9A-814F-A68565ED834B");

        public override string Name { get; } = "ArcGIS_World_Topo_Map";

        static readonly string UrlFormat = "http://server.arcgisonline.com/ArcGIS/rest/services/World_Topo_Map/MapServer/tile/{0}/{1}/{2}";

        /// <summary>
        /// Holding the timer in a field keeps it alive; an unreferenced System.Threading.Timer may
        /// be collected and stop ticking.
        /// </summary>
        private Timer cacheTimer;

        /// <summary>
        /// Fired from the timer callback on a thread-pool thread, not the thread that subscribed.
        /// </summary>
        public event CacheUpdated OnCacheUpdated;

        public delegate void CacheUpdated(GMapProvider provider);


        ArcGIS_World_Topo_MapProvider2()
        {
            RefererUrl = "https://arcgisonline.com/";

            // First tick at due time 0, so a prune runs immediately. After that it repeats every
            // 3,600,000 ms, which is one hour.
            cacheTimer = new Timer(RefreshCache, null, 0, 3600 * 1000);
        }

        static ArcGIS_World_Topo_MapProvider2()
        {
            Instance = new ArcGIS_World_Topo_MapProvider2();
        }

        /// <summary>
        /// Overlay switches, read only inside RefreshOverlays. Flipping one after Overlays has been
        /// read changes nothing until RefreshOverlays is called.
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
        /// Null until the first build. Afterwards it is replaced, never edited in place: by
        /// RefreshOverlays or by a modified copy from AddOverlay or RemoveOverlay.
        /// </summary>
        GMapProvider[] _overlays;

        public override GMapProvider[] Overlays
        {
            get
            {
                // Lazy build on first access; the result is kept, however the switches change
                // later.
                if (_overlays == null)
                {
                    RefreshOverlays();
                }

                return _overlays;
            }
        }

        /// <summary>
        /// Failures inside the HTTP helper are swallowed, and the caller receives null for that
        /// tile.
        /// </summary>
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            string url = MakeTileImageUrl(pos, zoom, string.Empty);

            try
            {
                return Tools.GetTileImageUsingHttp(this, url);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The URL order is zoom, then pos.Y, then pos.X. For zoom 7, X=20, Y=44 the path ends
        /// tile/7/44/20. The language parameter plays no part.
        /// </summary>
        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            return string.Format(UrlFormat, zoom, pos.Y, pos.X);
        }

        /// <summary>
        /// Starts a fresh list with this base provider at index 0; earlier AddOverlay changes do
        /// not survive.
        /// </summary>
        public void RefreshOverlays()
        {
            List<GMapProvider> overlays = new List<GMapProvider>();
            overlays.Add(this);

            // All seven OpenAIP switches plus a token on the combined provider pick the single
            // combined layer. Otherwise each separate layer is checked on its own, so with six
            // switches on, up to six separate layers are added.
            if (OpenAIPAirports && OpenAIPAirspaces && OpenAIPHangGlidings && OpenAIPHotspots && OpenAIPNavaids && OpenAIPObstacles && OpenAIPReportingPoints && !string.IsNullOrEmpty(OpenAIP_All_MapProvider.Instance.OpenAIPClientIDToken))
            {
                overlays.Add(OpenAIP_All_MapProvider.Instance);
            }
            else
            {
                if (OpenAIPAirports && !string.IsNullOrEmpty(OpenAIP_Airports_MapProvider.Instance.OpenAIPClientIDToken))
                {
                    overlays.Add(OpenAIP_Airports_MapProvider.Instance);
                }

                if (OpenAIPAirspaces && !string.IsNullOrEmpty(OpenAIP_Airspaces_MapProvider.Instance.OpenAIPClientIDToken))
                {
                    overlays.Add(OpenAIP_Airspaces_MapProvider.Instance);
                }

                if (OpenAIPHangGlidings && !string.IsNullOrEmpty(OpenAIP_HangGlidings_MapProvider.Instance.OpenAIPClientIDToken))
                {
                    overlays.Add(OpenAIP_HangGlidings_MapProvider.Instance);
                }

                if (OpenAIPHotspots && !string.IsNullOrEmpty(OpenAIP_Hotspots_MapProvider.Instance.OpenAIPClientIDToken))
                {
                    overlays.Add(OpenAIP_Hotspots_MapProvider.Instance);
                }

                if (OpenAIPNavaids && !string.IsNullOrEmpty(OpenAIP_Navaids_MapProvider.Instance.OpenAIPClientIDToken))
                {
                    overlays.Add(OpenAIP_Navaids_MapProvider.Instance);
                }

                if (OpenAIPObstacles && !string.IsNullOrEmpty(OpenAIP_Obstacles_MapProvider.Instance.OpenAIPClientIDToken))
                {
                    overlays.Add(OpenAIP_Obstacles_MapProvider.Instance);
                }

                if (OpenAIPReportingPoints && !string.IsNullOrEmpty(OpenAIP_ReportingPoints_MapProvider.Instance.OpenAIPClientIDToken))
                {
                    overlays.Add(OpenAIP_ReportingPoints_MapProvider.Instance);
                }
            }

            // Weather layers come after any OpenAIP layer in a fixed order: clouds, pressure,
            // temperature, precipitation, wind, radar. Each is gated on its switch and a non-empty
            // OpenWeatherAPIKey.
            if (OpenWeatherClouds && !string.IsNullOrEmpty(OpenWeather_Clouds_MapProvider.Instance.OpenWeatherAPIKey))
            {
                overlays.Add(OpenWeather_Clouds_MapProvider.Instance);
            }

            if (OpenWeatherPressure && !string.IsNullOrEmpty(OpenWeather_Pressure_MapProvider.Instance.OpenWeatherAPIKey))
            {
                overlays.Add(OpenWeather_Pressure_MapProvider.Instance);
            }

            if (OpenWeatherTemperature && !string.IsNullOrEmpty(OpenWeather_Temperature_MapProvider.Instance.OpenWeatherAPIKey))
            {
                overlays.Add(OpenWeather_Temperature_MapProvider.Instance);
            }

            if (OpenWeatherPrecipitation && !string.IsNullOrEmpty(OpenWeather_Precipitation_MapProvider.Instance.OpenWeatherAPIKey))
            {
                overlays.Add(OpenWeather_Precipitation_MapProvider.Instance);
            }

            if (OpenWeatherWind && !string.IsNullOrEmpty(OpenWeather_Wind_MapProvider.Instance.OpenWeatherAPIKey))
            {
                overlays.Add(OpenWeather_Wind_MapProvider.Instance);
            }

            // The radar layer has a third gate, OpenWeatherMaps20 on the radar provider.
            if (OpenWeatherRadar && !string.IsNullOrEmpty(OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey) && OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20)
            {
                overlays.Add(OpenWeather_Radar_MapProvider.Instance);
            }

            _overlays = overlays.ToArray();
        }

        /// <summary>
        /// Goes through Overlays so an unbuilt list is built first. The provider is appended only
        /// when Contains reports it absent, which keeps entries unique.
        /// </summary>
        public void AddOverlay(GMapProvider overlay)
        {
            List<GMapProvider> overlays = Overlays.ToList();
            if (!overlays.Contains(overlay))
            {
                overlays.Add(overlay);
                _overlays = overlays.ToArray();
            }
        }

        /// <summary>
        /// Only the first equal entry goes, and it may be the base provider; a missing overlay
        /// causes no change.
        /// </summary>
        public void RemoveOverlay(GMapProvider overlay)
        {
            List<GMapProvider> overlays = Overlays.ToList();
            if (overlays.Contains(overlay))
            {
                overlays.Remove(overlay);
                _overlays = overlays.ToArray();
            }
        }

        public void RefreshCache(object state)
        {
            // Path segments: local application data, GMap.NET, TileDBv5, the LanguageStr subfolder
            // and finally Data.gmdb.
            string gdb = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + System.IO.Path.DirectorySeparatorChar.ToString() + "GMap.NET" + System.IO.Path.DirectorySeparatorChar.ToString() + "TileDBv5" + System.IO.Path.DirectorySeparatorChar.ToString() + GMapProvider.LanguageStr + System.IO.Path.DirectorySeparatorChar.ToString() + "Data.gmdb";

            // Age limit is GMapProvider.TTLCache hours before now; for instance, TTLCache 48 at
            // 09:00 gives 09:00 two days earlier. The connection string quotes the path and sets a
            // 32768 page size with pooling on.
            int count = DeleteTilesOlderThan(string.Format("Data Source=\"{0}\";Page Size=32768;Pooling=True", gdb), DateTime.Now - new TimeSpan(GMapProvider.TTLCache, 0, 0), DbId);
            // Subscribers are told only when the call reports at least one tile.
            if (count > 0)
            {
                OnCacheUpdated?.Invoke(this);
            }
        }

        /// <summary>
        /// Forwards the request unchanged to the inherited InitializeWebRequest and does nothing
        /// else.
        /// </summary>
        public void InitializeWebRequest2(WebRequest request)
        {
            this.InitializeWebRequest(request);
        }
    }
}
