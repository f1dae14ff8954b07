/*
 * Serves map tiles from one ArcGIS terrain tile service and layers optional OpenAIP and
 * OpenWeather overlay providers over it. The private constructor, run once by the static
 * constructor, creates the shared Instance and starts an hourly timer. On each tick the timer
 * prunes aged tiles from the local tile database and raises OnCacheUpdated when the count it gets
 * back is above zero. The overlay array is built lazily from thirteen boolean switches and the
 * other providers' keys, and AddOverlay and RemoveOverlay then edit that same array. A tile
 * request turns a tile position and zoom into a URL and yields null on any failure.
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
    public class ArcGIS_World_Terrain_Base_MapProvider2 : ArcGISMapMercatorProviderBase, OverlayProvider, CacheManager
    {
        /// <summary>
        /// The single shared object, assigned once by the static constructor; first use of the type
        /// therefore also starts the cache timer.
        /// </summary>
        public static readonly ArcGIS_World_Terrain_Base_MapProvider2 Instance;

        public override Guid Id { get; } = new Guid("927F175B-5200-4D95-A99B-1C87C93099DA");

        public override string Name { get; } = "ArcGIS_World_Terrain_Base_Map";

        static readonly string UrlFormat = "http://server.arcgisonline.com/ArcGIS/rest/services/World_Terrain_Base/MapServer/tile/{0}/{1}/{2}";

        /// <summary>
        /// Keeps the timer referenced for the life of the instance, because a
        /// System.Threading.Timer with no live reference can be garbage-collected and stop firing.
        /// </summary>
        private Timer cacheTimer;
        /// <summary>
        /// Raised from RefreshCache, which the timer calls on a thread-pool thread, so handlers run
        /// off the UI thread.
        /// </summary>
        public event CacheUpdated OnCacheUpdated;

        public delegate void CacheUpdated(GMapProvider provider);

        ArcGIS_World_Terrain_Base_MapProvider2()
        {
            RefererUrl = "https://arcgisonline.com/";

            // Limits this provider to zoom 13; the topo provider beside it leaves MaxZoom unset.
            MaxZoom = 13;

            // A due time of 0 runs RefreshCache at once, then every 3600 * 1000 = 3,600,000 ms,
            // which is hourly.
            cacheTimer = new Timer(RefreshCache, null, 0, 3600 * 1000);
        }

        static ArcGIS_World_Terrain_Base_MapProvider2()
        {
            Instance = new ArcGIS_World_Terrain_Base_MapProvider2();
        }

        /// <summary>
        /// Overlay switches. Changing one has no effect on Overlays until RefreshOverlays runs
        /// again, because the built array is cached.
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
        /// Cached overlay array, where null means not yet built. RefreshOverlays replaces it
        /// wholesale, and AddOverlay and RemoveOverlay replace it with edited copies.
        /// </summary>
        GMapProvider[] _overlays;

        public override GMapProvider[] Overlays
        {
            get
            {
                // Only the first read builds the list; later reads return the cached array even if
                // the switches have changed.
                if (_overlays == null)
                {
                    RefreshOverlays();
                }

                return _overlays;
            }
        }

        /// <summary>
        /// Any exception from the HTTP helper becomes a null tile rather than propagating to the
        /// caller.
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
        /// Fills the template as zoom, row, column, with pos.Y before pos.X. For example, X=5, Y=3,
        /// zoom 4 ends in tile/4/3/5. The language argument is ignored.
        /// </summary>
        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            return string.Format(UrlFormat, zoom, pos.Y, pos.X);
        }

        /// <summary>
        /// Rebuilds the list from scratch with this provider first, so anything added through
        /// AddOverlay is dropped.
        /// </summary>
        public void RefreshOverlays()
        {
            List<GMapProvider> overlays = new List<GMapProvider>();
            overlays.Add(this);

            // The combined OpenAIP provider stands in for the seven separate ones only when all
            // seven switches are on and it has a token. If all seven are on but its token is
            // empty, the else branch adds each separate provider whose own token is set.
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

            // Weather layers follow the OpenAIP ones in a fixed order: clouds, pressure,
            // temperature, precipitation, wind, radar. Each needs its switch on and a non-empty
            // API key.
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

            // Radar additionally needs OpenWeatherMaps20 on the radar provider; a switch and a key
            // alone do not add it.
            if (OpenWeatherRadar && !string.IsNullOrEmpty(OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey) && OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20)
            {
                overlays.Add(OpenWeather_Radar_MapProvider.Instance);
            }

            _overlays = overlays.ToArray();
        }

        /// <summary>
        /// Reading Overlays builds the list if needed. The copy gains the provider only when
        /// Contains finds no equal entry, so repeated calls add nothing twice.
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
        /// Removes the first equal entry, which could be this provider itself; an absent overlay
        /// leaves the array untouched.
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
            // Database path: the local application data folder, then GMap.NET, TileDBv5, the
            // current LanguageStr folder and Data.gmdb, joined with the platform separator.
            string gdb = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + System.IO.Path.DirectorySeparatorChar.ToString() + "GMap.NET" + System.IO.Path.DirectorySeparatorChar.ToString() + "TileDBv5" + System.IO.Path.DirectorySeparatorChar.ToString() + GMapProvider.LanguageStr + System.IO.Path.DirectorySeparatorChar.ToString() + "Data.gmdb";

            // The cutoff is now minus GMapProvider.TTLCache hours (TimeSpan takes hours, minutes,
            // seconds). With TTLCache 24 at noon, the cutoff is noon the previous day. This
            // provider's DbId is passed along.
            int count = DeleteTilesOlderThan(string.Format("Data Source=\"{0}\";Page Size=32768;Pooling=True", gdb), DateTime.Now - new TimeSpan(GMapProvider.TTLCache, 0, 0), DbId);
            // A zero count raises nothing, so subscribers hear only about ticks that reported
            // removals.
            if (count > 0)
            {
                OnCacheUpdated?.Invoke(this);
            }
        }

        /// <summary>
        /// Public method that only forwards the given request to the inherited
        /// InitializeWebRequest.
        /// </summary>
        public void InitializeWebRequest2(WebRequest request)
        {
            this.InitializeWebRequest(request);
        }
    }
}
