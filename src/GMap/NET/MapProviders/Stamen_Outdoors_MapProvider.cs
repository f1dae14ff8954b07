/*
 * Serves tiles of the Stadia Maps outdoors style and builds the list of overlay providers drawn
 * with them. One shared instance, created by the static constructor, owns the overlay array. The
 * array is built lazily from the OpenAIP and OpenWeather switches on the first read of Overlays,
 * rebuilt in full by RefreshOverlays, and patched by AddOverlay and RemoveOverlay. Creating the
 * instance also starts an hourly timer that deletes expired tiles from the local tile database and
 * raises OnCacheUpdated when any rows were removed. InitializeWebRequest adds the optional Stadia
 * Maps key to outgoing requests as an Authorization header.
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

    public class Stamen_Outdoors_MapProvider : OpenStreetMapProviderBase, OverlayProvider, CacheManager
    {
        /// <summary>
        /// The only instance, because the constructor is private. Every switch, the overlay array
        /// and the timer are therefore shared by all callers.
        /// </summary>
        public static readonly Stamen_Outdoors_MapProvider Instance;

        /// <summary>
        /// A hard-coded value, so the identifier is the same on every run.
        /// </summary>
        public override Guid Id { get; } = new Guid("3D616C62-05FA-4FFE-AA39-478AAE73F3FC");

        public override string Name { get; } = "Stamen_Outdoors_Map";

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
        /// Backing array for Overlays. It stays null until the first read or a RefreshOverlays
        /// call, and every method that changes it assigns a new array rather than editing the old
        /// one.
        /// </summary>
        private GMapProvider[] _overlays;
        public override GMapProvider[] Overlays
        {
            get
            {
                // The first read builds the list from the current switches. Later reads return the
                // stored array until RefreshOverlays runs again, so changing a switch alone has no
                // visible effect.
                if (_overlays == null)
                {
                    RefreshOverlays();
                }

                return _overlays;
            }
        }

        /// <summary>
        /// Slot 1 is the zoom, slots 2 and 3 are tile X and Y, and slot 4 is a suffix placed after
        /// Y and before the extension.
        /// </summary>
        private static readonly string UrlFormat = @"https://tiles.stadiamaps.com/tiles/outdoors/{1}/{2}/{3}{4}.png";

        /// <summary>
        /// Builds the URL for this tile position and downloads it through the shared HTTP helper,
        /// passing this provider along with the URL.
        /// </summary>
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            string url = MakeTileImageUrl(pos, zoom, string.Empty);

            // Any exception from the download is caught and turned into a null return, so a failed
            // tile never throws to the caller.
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
            // Builds the list from scratch. Overlays added earlier with AddOverlay are dropped
            // unless a switch adds them again, and the result reflects only the switches and keys
            // at the moment of the call.
            List<GMapProvider> overlays = new List<GMapProvider>();
            // The provider itself is always the first entry, ahead of every overlay.
            overlays.Add(this);

            // When all seven OpenAIP switches are on and the combined provider has a token, one
            // combined overlay replaces the seven separate ones. If that token is empty, control
            // falls through to the per-layer checks instead.
            if (OpenAIPAirports && OpenAIPAirspaces && OpenAIPHangGlidings && OpenAIPHotspots && OpenAIPNavaids && OpenAIPObstacles && OpenAIPReportingPoints && !string.IsNullOrEmpty(OpenAIP_All_MapProvider.Instance.OpenAIPClientIDToken))
            {
                overlays.Add(OpenAIP_All_MapProvider.Instance);
            }
            else
            {
                // Each layer needs both its switch and a non-empty token on its own provider
                // instance. A layer whose switch is on but whose token is empty is left out
                // without any error.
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

            // Weather layers are checked whichever OpenAIP branch ran. Each needs its own switch
            // and a non-empty API key on its own provider.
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

            // Radar also requires the OpenWeatherMaps20 flag on its provider, so the switch and a
            // key alone do not add it.
            if (OpenWeatherRadar && !string.IsNullOrEmpty(OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey) && OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20)
            {
                overlays.Add(OpenWeather_Radar_MapProvider.Instance);
            }

            // The finished array is published in a single reference assignment, so a reader of
            // Overlays gets either the old list or the new one, never a partly built one.
            _overlays = overlays.ToArray();
        }

        /// <summary>
        /// Reading Overlays here may trigger the lazy build first, so the new overlay lands after
        /// the switch-driven entries. An overlay already in the list, by Equals, leaves the array
        /// unchanged.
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
        /// Only the first matching entry is removed, and an overlay not in the list leaves the
        /// array untouched. Nothing here protects the first entry, so the provider itself can also
        /// be removed.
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

        /// <summary>
        /// Signature for OnCacheUpdated handlers. The argument is the provider whose cached tiles
        /// were deleted.
        /// </summary>
        public delegate void CacheUpdated(GMapProvider provider);

        /// <summary>
        /// Raised from the timer callback, so handlers run on a thread-pool thread and must marshal
        /// to the UI thread before touching controls.
        /// </summary>
        public event CacheUpdated OnCacheUpdated;

        /// <summary>
        /// Held in a field so the timer stays referenced for the life of the instance and keeps
        /// firing.
        /// </summary>
        private System.Threading.Timer cacheTimer;

        private Stamen_Outdoors_MapProvider()
        {
            RefererUrl = "https://maps.stamen.com/";
            // The year is read once when the instance is created, so a long-running process keeps
            // showing the year it started in.
            Copyright = string.Format("©Stamen Design - Map data ©{0} OpenStreetMap",
                                            DateTime.Today.Year);

            // Check for (and remove) expired tiles right away and then every hour.
            cacheTimer = new System.Threading.Timer(RefreshCache, null, 0, 3600000);
        }
        /// <summary>
        /// Runs once, on first use of the type. Because it creates the instance, it also starts the
        /// timer, whose zero due time triggers an expiry pass at once.
        /// </summary>
        static Stamen_Outdoors_MapProvider()
        {
            Instance = new Stamen_Outdoors_MapProvider();
        }

        /// <summary>
        /// Timer callback; the timer passes null as state. It can also be called directly to force
        /// an expiry pass.
        /// </summary>
        public void RefreshCache(object state)
        {
            // Example: with LanguageStr "en" this gives
            // <LocalAppData>/GMap.NET/TileDBv5/en/Data.gmdb, so each language value has its own
            // database file.
            string filename = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + "GMap.NET" + Path.DirectorySeparatorChar + "TileDBv5" + Path.DirectorySeparatorChar + GMapProvider.LanguageStr + Path.DirectorySeparatorChar + "Data.gmdb";

            // The cutoff is now minus TTLCache hours, so with TTLCache 24, tiles stored more than
            // a day ago are deleted. DbId goes along with the cutoff, and the return value is the
            // count of deleted rows.
            int affectedRows = FSRadio.Tools.DeleteTilesOlderThan(string.Format("Data Source=\"{0}\";Page Size=32768;Pooling=True", filename), DateTime.Now - new TimeSpan(GMapProvider.TTLCache, 0, 0), DbId);

            // Listeners are told only when something was actually deleted, so a pass that finds
            // nothing raises no event.
            if (affectedRows > 0)
            {
                OnCacheUpdated?.Invoke(this);
            }
        }

        /// <summary>
        /// Gets and sets the Stadia Maps API Key.
        /// </summary>
        public string StadiaMapsAPIKey { get; set; }

        /// <summary>
        /// Runs the base setup first, then adds the key as the raw Authorization header value when
        /// one is set. With no key, the request goes out without that header.
        /// </summary>
        protected override void InitializeWebRequest(WebRequest request)
        {
            base.InitializeWebRequest(request);

            if (!string.IsNullOrEmpty(StadiaMapsAPIKey))
            {
                request.Headers.Add("Authorization", StadiaMapsAPIKey);
            }
        }

        /// <summary>
        /// Public wrapper so code outside the class hierarchy can apply the same request setup that
        /// the protected override provides, including the key header.
        /// </summary>
        public void InitializeWebRequest2(System.Net.WebRequest request)
        {
            InitializeWebRequest(request);
        }
    }
}
