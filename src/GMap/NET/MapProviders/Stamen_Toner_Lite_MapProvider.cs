/*
 * Serves tiles of the Stadia Maps toner-lite style and assembles the list of overlay providers
 * shown with them. The static constructor creates the one instance, which owns the overlay array.
 * That array is built from the OpenAIP and OpenWeather switches on the first read of Overlays,
 * rebuilt in full by RefreshOverlays, and adjusted by AddOverlay and RemoveOverlay. Construction
 * also starts an hourly timer that purges expired tiles from the local tile database and raises
 * OnCacheUpdated when rows were removed. InitializeWebRequest2 exposes the inherited request setup
 * unchanged, since this class adds no headers of its own.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;

namespace GMap.NET.MapProviders
{
    using System;
    using System.Drawing;
    using System.Net;

    public class Stamen_Toner_Lite_MapProvider : OpenStreetMapProviderBase, OverlayProvider, CacheManager
    {
        /// <summary>
        /// Handler signature for OnCacheUpdated. The argument is the provider whose tiles were just
        /// purged.
        /// </summary>
        public delegate void CacheUpdated(GMapProvider provider);

        /// <summary>
        /// Fired from the timer callback on a thread-pool thread, so UI handlers must marshal back
        /// to their own thread.
        /// </summary>
        public event CacheUpdated OnCacheUpdated;

        /// <summary>
        /// Single shared instance. The constructor is private, so all switches, overlays and the
        /// timer are process-wide.
        /// </summary>
        public static readonly Stamen_Toner_Lite_MapProvider Instance;

        /// <summary>
        /// Kept as a field so the timer remains referenced while the instance lives and keeps
        /// firing.
        /// </summary>
        private System.Threading.Timer cacheTimer;

        /// <summary>
        /// A hard-coded value, so this provider keeps the same identifier across runs.
        /// </summary>
        public override Guid Id { get; } = new Guid("C183C2C7-896C-453C-9E13-AF86897D3511");

        public override string Name { get; } = "Stamen_Toner_Lite_Map";

        /// <summary>
        /// Gets and sets if the OpenAIP Airports is shown.
        /// </summary>
        public bool OpenAIPAirports { get; set; }

        /// <summary>
        /// Gets and sets if the OpenAIP Airspaces is shown.
        /// </summary>
        public bool OpenAIPAirspaces { get; set; }

        /// <summary>
        /// Gets and sets if the OpenAIP Hangliding is shown.
        /// </summary>
        public bool OpenAIPHangGlidings { get; set; }

        /// <summary>
        /// Gets and sets if the OpenAIP Hotspots is shown.
        /// </summary>
        public bool OpenAIPHotspots { get; set; }

        /// <summary>
        /// Gets and sets if the OpenAIP Navaid is shown.
        /// </summary>
        public bool OpenAIPNavaids { get; set; }

        /// <summary>
        /// Gets and sets if the OpenAIP Obstacles is shown.
        /// </summary>
        public bool OpenAIPObstacles { get; set; }

        /// <summary>
        /// Gets and sets if the OpenAIP Reporting Points is shown.
        /// </summary>
        public bool OpenAIPReportingPoints { get; set; }

        /// <summary>
        /// Gets and sets if the OpenWeatherMaps Clouds is shown.
        /// </summary>
        public bool OpenWeatherClouds { get; set; }


        /// <summary>
        /// Gets and sets if the OpenWeatherMaps Pressure is shown.
        /// </summary>
        public bool OpenWeatherPressure { get; set; }

        /// <summary>
        /// Gets and sets if the OpenWeatherMaps Temperature is shown.
        /// </summary>
        public bool OpenWeatherTemperature { get; set; }

        /// <summary>
        /// Gets and sets if the OpenWeatherMaps Precipitation is shown.
        /// </summary>
        public bool OpenWeatherPrecipitation { get; set; }


        /// <summary>
        /// Gets and sets if the OpenWeatherMaps Wind is shown.
        /// </summary>
        public bool OpenWeatherWind { get; set; }

        /// <summary>
        /// Gets and sets if the OpenWeatherMaps Radar is shown.
        /// </summary>
        public bool OpenWeatherRadar { get; set; }


        /// <summary>
        /// Overlay array behind Overlays. It is null until first read or an explicit
        /// RefreshOverlays, and every change swaps in a whole new array.
        /// </summary>
        private GMapProvider[] _overlays;
        public override GMapProvider[] Overlays
        {
            get
            {
                // On the first read, the list is assembled from the current switches. After that
                // the stored array is returned as is, so switch changes need a RefreshOverlays
                // call to take effect.
                if (_overlays == null)
                {
                    RefreshOverlays();
                }

                return _overlays;
            }
        }

        /// <summary>
        /// Slot 1 takes the zoom, slots 2 and 3 the tile X and Y, and slot 4 a suffix placed
        /// directly after Y.
        /// </summary>
        private static readonly string UrlFormat = @"https://tiles.stadiamaps.com/tiles/stamen_toner_lite/{1}/{2}/{3}{4}.png";

        private Stamen_Toner_Lite_MapProvider()
        {
            RefererUrl = "https://maps.stamen.com/";
            // The year is captured at construction, so it does not change while the process keeps
            // running.
            Copyright = string.Format("©Stamen Design - Map data ©{0} OpenStreetMap",
                                            DateTime.Today.Year);

            // Check for (and remove) expired tiles right away and then every hour.
            cacheTimer = new System.Threading.Timer(RefreshCache, null, 0, 3600000);
        }

        /// <summary>
        /// Runs once, on first use of the type. Creating the instance starts the timer, and its
        /// zero due time runs the first expiry pass immediately.
        /// </summary>
        static Stamen_Toner_Lite_MapProvider()
        {
            Instance = new Stamen_Toner_Lite_MapProvider();
        }

        /// <summary>
        /// Forms the tile URL and fetches it through the shared HTTP helper, handing over this
        /// provider together with the URL.
        /// </summary>
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            string url = MakeTileImageUrl(pos, zoom, string.Empty);

            // Every exception from the fetch is caught, and the method then returns null, so a
            // failed tile reaches the caller as null rather than as an error.
            try
            {
                return FSRadio.Tools.GetTileImageUsingHttp(this, url);
            }
            catch (Exception)
            {
            }

            return null;
        }

        string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            char letter = ServerLetters[GetServerNum(pos, 3)];

            return string.Format(UrlFormat, letter, zoom, pos.X, pos.Y, "@2x");
        }

        /// <summary>
        /// Creates GMap.NET Providers for showing OpenWeatherMaps tiles as an overlay.
        /// </summary>
        public void RefreshOverlays()
        {
            // Always starts from an empty list, so entries added earlier through AddOverlay
            // disappear unless a switch adds them again.
            List<GMapProvider> overlays = new List<GMapProvider>();
            // The provider itself always comes first, before any overlay.
            overlays.Add(this);

            // With all seven OpenAIP switches on and a token on the combined provider, one
            // combined overlay stands in for the seven individual ones. An empty token there sends
            // control to the individual checks instead.
            if (OpenAIPAirports && OpenAIPAirspaces && OpenAIPHangGlidings && OpenAIPHotspots && OpenAIPNavaids && OpenAIPObstacles && OpenAIPReportingPoints && !string.IsNullOrEmpty(OpenAIP_All_MapProvider.Instance.OpenAIPClientIDToken))
            {
                overlays.Add(OpenAIP_All_MapProvider.Instance);
            }
            else
            {
                // Each individual layer needs its switch plus a non-empty token on its own
                // provider. Without the token, the layer is skipped with no error.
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

            // Weather layers are evaluated whichever OpenAIP branch ran. Each needs its switch and
            // a non-empty API key on its own provider.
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

            // Radar alone also requires OpenWeatherMaps20 to be set on its provider.
            if (OpenWeatherRadar && !string.IsNullOrEmpty(OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey) && OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20)
            {
                overlays.Add(OpenWeather_Radar_MapProvider.Instance);
            }

            // Assigned in one step, so a concurrent reader of Overlays sees either the complete
            // old array or the complete new one.
            _overlays = overlays.ToArray();
        }

        /// <summary>
        /// Reading Overlays may build the list first, so a new overlay is placed after the
        /// switch-driven entries. A duplicate, by Equals, changes nothing.
        /// </summary>
        public void AddOverlay(GMapProvider overlay)
        {
            List<GMapProvider> overlays = Overlays.ToList();

            if (!(overlays.Contains(overlay)))
            {
                overlays.Add(overlay);
                _overlays = overlays.ToArray();
            }
        }

        /// <summary>
        /// Removes only the first equal entry, and does nothing when the overlay is absent. The
        /// provider's own first entry can be removed as well.
        /// </summary>
        public void RemoveOverlay(GMapProvider overlay)
        {
            List<GMapProvider> overlays = Overlays.ToList();

            // The array is only replaced when something was found, so an absent overlay leaves the
            // existing array object as it was.
            if (overlays.Contains(overlay))
            {
                overlays.Remove(overlay);
                _overlays = overlays.ToArray();
            }
        }

        /// <summary>
        /// Called by the timer with null state, and callable directly to force an expiry pass.
        /// </summary>
        public void RefreshCache(object state)
        {
            // Example: LanguageStr "de" gives <LocalAppData>/GMap.NET/TileDBv5/de/Data.gmdb, so
            // each language value points to a separate database file.
            string filename = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + "GMap.NET" + Path.DirectorySeparatorChar + "TileDBv5" + Path.DirectorySeparatorChar + GMapProvider.LanguageStr + Path.DirectorySeparatorChar + "Data.gmdb";

            // The cutoff is the current time minus TTLCache hours; with TTLCache 48, anything
            // stored before two days ago is removed. DbId is passed with the cutoff, and the
            // returned count is the number of deleted rows.
            int affectedRows = FSRadio.Tools.DeleteTilesOlderThan(string.Format("Data Source=\"{0}\";Page Size=32768;Pooling=True", filename), DateTime.Now - new TimeSpan(GMapProvider.TTLCache, 0, 0), DbId);

            // The event is raised only when rows were deleted, so an empty pass stays silent.
            if (affectedRows > 0)
            {
                OnCacheUpdated?.Invoke(this);
            }
        }

        /// <summary>
        /// Public entry point that lets outside code run the protected, inherited request setup on
        /// a request of its own.
        /// </summary>
        public void InitializeWebRequest2(System.Net.WebRequest request)
        {
            this.InitializeWebRequest(request);
        }        
    }
}
