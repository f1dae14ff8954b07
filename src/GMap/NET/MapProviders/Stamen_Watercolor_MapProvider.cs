/*
 * Serves Stadia Maps watercolor tiles as JPEG and builds the overlay list shown above them. The
 * static constructor creates one shared instance that owns the overlay array. The array is filled
 * from the OpenAIP and OpenWeather switches on the first read of Overlays, rebuilt in full by
 * RefreshOverlays, and edited by AddOverlay and RemoveOverlay. The same construction starts an
 * hourly timer that removes expired tiles from the local tile database and raises OnCacheUpdated
 * whenever rows were deleted. InitializeWebRequest2 hands outside callers the inherited request
 * setup.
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

    public class Stamen_Watercolor_MapProvider : OpenStreetMapProviderBase, OverlayProvider, CacheManager
    {
        /// <summary>
        /// Signature for OnCacheUpdated subscribers. They receive the provider whose cached tiles
        /// were deleted.
        /// </summary>
        public delegate void CacheUpdated(GMapProvider provider);

        /// <summary>
        /// Raised from the timer callback on a thread-pool thread, so handlers that touch UI must
        /// marshal back themselves.
        /// </summary>
        public event CacheUpdated OnCacheUpdated;

        /// <summary>
        /// The only instance, since the constructor is private. Its switches, overlay array and
        /// timer are shared across the whole process.
        /// </summary>
        public static readonly Stamen_Watercolor_MapProvider Instance;

        /// <summary>
        /// The field keeps the timer referenced, so it keeps firing for as long as the instance
        /// exists.
        /// </summary>
        private System.Threading.Timer cacheTimer;

        /// <summary>
        /// A hard-coded value, so the identifier stays the same on every run.
        /// </summary>
        public override Guid Id { get; } = new Guid("919F1D5E-7198-4D8A-A5FC-07DA5269869F");

        public override string Name { get; } = "Stamen_Watercolor_Map";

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
        /// Holds the current overlays. It is null until first read or RefreshOverlays, and is
        /// always replaced as a whole array, never changed in place.
        /// </summary>
        private GMapProvider[] _overlays;
        public override GMapProvider[] Overlays
        {
            get
            {
                // First access builds the list from the switches as they are now. Later accesses
                // reuse it, so flipping a switch changes nothing until RefreshOverlays is called.
                if (_overlays == null)
                {
                    RefreshOverlays();
                }

                return _overlays;
            }
        }

        /// <summary>
        /// Slot 1 is the zoom, and slots 2 and 3 are tile X and Y. Unlike the PNG styles, there is
        /// no suffix slot, and tiles are JPEG.
        /// </summary>
        private static readonly string UrlFormat = @"https://tiles.stadiamaps.com/tiles/stamen_watercolor/{1}/{2}/{3}.jpg";

        private Stamen_Watercolor_MapProvider()
        {
            RefererUrl = "https://maps.stamen.com/";
            Copyright = string.Format("©Stamen Design - Map data ©{0} OpenStreetMap",
                                            DateTime.Today.Year);

            // Check for (and remove) expired tiles right away and then every hour.
            cacheTimer = new System.Threading.Timer(RefreshCache, null, 0, 3600000);
        }

        /// <summary>
        /// Executes once, on first use of the type. Creating the instance starts the timer, which
        /// fires right away because its due time is zero.
        /// </summary>
        static Stamen_Watercolor_MapProvider()
        {
            Instance = new Stamen_Watercolor_MapProvider();
        }

        /// <summary>
        /// Builds the tile URL and retrieves the image through the shared HTTP helper, passing this
        /// provider along with the URL.
        /// </summary>
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            string url = MakeTileImageUrl(pos, zoom, string.Empty);

            // All exceptions are caught here, and the method falls through to return null, so
            // download failures show up only as a missing image.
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

            // Only four values are passed, matching the format's slots. Example: zoom 5, X 10, Y
            // 12 gives .../tiles/stamen_watercolor/5/10/12.jpg.
            return string.Format(UrlFormat, letter, zoom, pos.X, pos.Y);
        }

        /// <summary>
        /// Creates GMap.NET Providers for showing OpenWeatherMaps tiles as an overlay.
        /// </summary>
        public void RefreshOverlays()
        {
            // A fresh list each time, so overlays added through AddOverlay are lost unless a
            // switch adds them back.
            List<GMapProvider> overlays = new List<GMapProvider>();
            // The provider itself is placed first, before every overlay.
            overlays.Add(this);

            // If all seven OpenAIP switches are set and the combined provider holds a token, one
            // combined overlay is added in place of the seven. Otherwise, including when that
            // token is empty, each layer is checked on its own.
            if (OpenAIPAirports && OpenAIPAirspaces && OpenAIPHangGlidings && OpenAIPHotspots && OpenAIPNavaids && OpenAIPObstacles && OpenAIPReportingPoints && !string.IsNullOrEmpty(OpenAIP_All_MapProvider.Instance.OpenAIPClientIDToken))
            {
                overlays.Add(OpenAIP_All_MapProvider.Instance);
            }
            else
            {
                // A layer is added only when its switch is on and its own provider carries a
                // non-empty token; a missing token drops it without notice.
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

            // Weather layers are independent of the OpenAIP branch. Each is gated by its switch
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

            // Radar additionally depends on the OpenWeatherMaps20 flag of its provider.
            if (OpenWeatherRadar && !string.IsNullOrEmpty(OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey) && OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20)
            {
                overlays.Add(OpenWeather_Radar_MapProvider.Instance);
            }

            // One reference assignment publishes the finished list, so readers never observe a
            // half-built array.
            _overlays = overlays.ToArray();
        }

        /// <summary>
        /// Goes through Overlays, which may build the default list first, so the new overlay is
        /// appended after it.
        /// </summary>
        public void AddOverlay(GMapProvider overlay)
        {
            List<GMapProvider> overlays = Overlays.ToList();

            // Equality is by Equals, so an overlay already present leaves the array unchanged.
            if (!(overlays.Contains(overlay)))
            {
                overlays.Add(overlay);
                _overlays = overlays.ToArray();
            }
        }

        /// <summary>
        /// Drops the first equal entry only. The provider's own first entry is not protected and
        /// can be removed too.
        /// </summary>
        public void RemoveOverlay(GMapProvider overlay)
        {
            List<GMapProvider> overlays = Overlays.ToList();

            // The array is reassigned only when the overlay was present, so removing something
            // absent is a no-op.
            if (overlays.Contains(overlay))
            {
                overlays.Remove(overlay);
                _overlays = overlays.ToArray();
            }
        }

        /// <summary>
        /// Invoked by the timer with null state. A direct call runs an extra expiry pass.
        /// </summary>
        public void RefreshCache(object state)
        {
            // Example: LanguageStr "fr" gives <LocalAppData>/GMap.NET/TileDBv5/fr/Data.gmdb, one
            // database file per language value.
            string filename = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + "GMap.NET" + Path.DirectorySeparatorChar + "TileDBv5" + Path.DirectorySeparatorChar + GMapProvider.LanguageStr + Path.DirectorySeparatorChar + "Data.gmdb";

            // Tiles older than now minus TTLCache hours are deleted, so TTLCache 12 keeps only the
            // last half day. DbId is passed along, and the number of deleted rows comes back.
            int affectedRows = FSRadio.Tools.DeleteTilesOlderThan(string.Format("Data Source=\"{0}\";Page Size=32768;Pooling=True", filename), DateTime.Now - new TimeSpan(GMapProvider.TTLCache, 0, 0), DbId);

            // Notifies subscribers only if at least one row was deleted.
            if (affectedRows > 0)
            {
                OnCacheUpdated?.Invoke(this);
            }
        }

        /// <summary>
        /// Lets code outside the class hierarchy apply the protected, inherited request setup to a
        /// request it created itself.
        /// </summary>
        public void InitializeWebRequest2(System.Net.WebRequest request)
        {
            this.InitializeWebRequest(request);
        }        

    }
}
