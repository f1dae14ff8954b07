/*
 * Serves HTTP GET endpoints that return PNG or tile images for a browser map view: map tiles
 * relayed from public tile servers, text and timestamps drawn as bitmaps, and recoloured marker
 * icons. A tile request maps a layer key and x, y, z to a server URL and a GMap.NET provider. It
 * then looks in a local tile cache database keyed by the provider's DbId and the coordinates,
 * downloads over HTTP on a miss, stores the result and streams it back. The tile, text and date
 * endpoints send a bundled blank image when they have nothing to return. Missing query values get
 * defaults, but malformed numbers, booleans, colours or dates throw.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Linq;

using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;

using GMap.NET.WindowsForms;
using GMap.NET;
using GMap.NET.MapProviders;
using System.Web;
using System.Web.UI.WebControls;

namespace FSRadio
{
    internal partial class WebController : WebApiController
    {        
        #region tile
        [WebApiHandler(HttpVerbs.Get, "/getTile.html")]
        public Task<bool> GetTile()
        {
            // "type" selects one of the layer cases below. An unknown or missing type leaves url
            // and path empty, so the response is the blank image.
            string type = Request.QueryString["type"];
            // Convert.ToInt32 turns a missing coordinate into 0 and throws on text that is not an
            // integer, so a bad x, y or z fails the request before any cache or network work.
            int x = Convert.ToInt32(Request.QueryString["x"]);
            int y = Convert.ToInt32(Request.QueryString["y"]);
            int z = Convert.ToInt32(Request.QueryString["z"]);
            // "r" is appended directly after the y value in four of the Stadia Stamen paths, just
            // before ".png". The watercolor layer and all other layers ignore it. It is empty when
            // absent.
            string param = Request.QueryString["r"] != null ? Request.QueryString["r"] : string.Empty;
            // "s" is the subdomain placed in front of the OSM, OpenTopoMap, OpenWeather and
            // OpenAIP hosts.
            string server = Request.QueryString["s"] != null ? Request.QueryString["s"] : string.Empty;
            if (!string.IsNullOrEmpty(server) && Uri.CheckHostName(server) != UriHostNameType.Dns)
            {
                server = string.Empty;
            }

            string url = string.Empty;
            string path = string.Empty;
            // The provider supplies the DbId used as the cache key and is passed to the HTTP
            // download. Every case that sets url also sets a provider.
            GMapProvider provider = null;
            switch (type)
            {
                case "osm":
                    {
                        url = string.Format("https://{0}.tile.openstreetmap.de/", server);
                        path = string.Format("{0}/{1}/{2}.png", z, x, y);
                        provider = OpenStreetMapProvider2.Instance;
                    }
                    break;
                case "otm":
                    {
                        url = string.Format("https://{0}.tile.opentopomap.org/", server);
                        path = string.Format("{0}/{1}/{2}.png", z, x, y);
                        provider = OpenTopoMapProvider.Instance;
                    }
                    break;
                case "stamen-toner":
                    {
                        // The Stadia-hosted Stamen layers share one host and differ by their first
                        // path segment. For example z=5, x=17, y=10 and r empty give
                        // stamen_toner/5/17/10.png.
                        url = "https://tiles.stadiamaps.com/tiles/";
                        path = string.Format("stamen_toner/{0}/{1}/{2}{3}.png", z, x, y, param);
                        provider = Stamen_Toner_MapProvider.Instance;
                    }
                    break;
                case "stamen-tonerlite":
                    {
                        url = "https://tiles.stadiamaps.com/tiles/";
                        path = string.Format("stamen_toner_lite/{0}/{1}/{2}{3}.png", z, x, y, param);
                        provider = Stamen_Toner_Lite_MapProvider.Instance;
                    }
                    break;
                case "stamen-terrain":
                    {
                        url = "https://tiles.stadiamaps.com/tiles/";
                        path = string.Format("stamen_terrain/{0}/{1}/{2}{3}.png", z, x, y, param);
                        provider = Stamen_Terrain_MapProvider.Instance;
                    }
                    break;
                case "stamen-outdoors":
                    {
                        url = "https://tiles.stadiamaps.com/tiles/";
                        path = string.Format("outdoors/{0}/{1}/{2}{3}.png", z, x, y, param);
                        provider = Stamen_Outdoors_MapProvider.Instance;
                    }
                    break;
                case "stamen-watercolor":
                    {
                        url = "https://tiles.stadiamaps.com/tiles/";
                        // Watercolor tiles are requested as JPEG and take no "r" suffix.
                        path = string.Format("stamen_watercolor/{0}/{1}/{2}.jpg", z, x, y);
                        provider = Stamen_Watercolor_MapProvider.Instance;
                    }
                    break;
                case "esri-delorme":
                    {
                        // ArcGIS MapServer tile paths order the coordinates as z/y/x, unlike the
                        // z/x/y of the OSM-style servers. Swapping them would fetch a different
                        // tile.
                        url = "https://server.arcgisonline.com/ArcGIS/rest/services/";
                        path = string.Format("Specialty/DeLorme_World_Base_Map/MapServer/tile/{0}/{1}/{2}", z, y, x);
                        provider = ArcGIS_DeLorme_MapProvider.Instance;
                    }
                    break;
                case "esri-imagery":
                    {
                        url = "https://server.arcgisonline.com/ArcGIS/rest/services/";
                        path = string.Format("World_Imagery/MapServer/tile/{0}/{1}/{2}", z, y, x);
                        provider = ArcGIS_World_Imagery_MapProvider.Instance;
                    }
                    break;
                case "esri-terrain":
                    {
                        url = "https://server.arcgisonline.com/ArcGIS/rest/services/";
                        path = string.Format("World_Terrain_Base/MapServer/tile/{0}/{1}/{2}", z, y, x);
                        provider = ArcGIS_World_Terrain_Base_MapProvider2.Instance;
                    }
                    break;
                case "esri-street":
                    {
                        url = "https://server.arcgisonline.com/ArcGIS/rest/services/";
                        path = string.Format("World_Street_Map/MapServer/tile/{0}/{1}/{2}", z, y, x);
                        provider = ArcGIS_World_Street_MapProvider2.Instance;
                    }
                    break;
                case "esri-natgeo":
                    {
                        url = "https://server.arcgisonline.com/ArcGIS/rest/services/";
                        path = string.Format("NatGeo_World_Map/MapServer/tile/{0}/{1}/{2}", z, y, x);
                        provider = ArcGIS_World_NatGeo_MapProvider.Instance;
                    }
                    break;
                case "esri-topo":
                    {
                        url = "https://server.arcgisonline.com/ArcGIS/rest/services/";
                        path = string.Format("World_Topo_Map/MapServer/tile/{0}/{1}/{2}", z, y, x);
                        provider = ArcGIS_World_Topo_MapProvider2.Instance;
                    }
                    break;
                case "owm-clouds":
                    {
                        // OpenWeatherMaps20 switches each weather layer between two hosts. When
                        // on, it uses the 2.0 "vane" host with a layer code. When off, it uses the
                        // tile.openweathermap.org layers ending in "_new.png". Both forms append
                        // the API key as appid.
                        if (FSRadioMain.Instance.Settings.OpenWeatherMaps20)
                        {
                            url = string.Format("https://{0}.sat.owm.io/vane/2.0/", server);
                            path = string.Format("weather/CL/{0}/{1}/{2}?appid={3}", z, x, y, FSRadioMain.Instance.Settings.OpenWeatherAPIKey);
                        }
                        else
                        {
                            url = string.Format("https://{0}.tile.openweathermap.org/map/", server);
                            path = string.Format("clouds_new/{0}/{1}/{2}.png?appid={3}", z, x, y, FSRadioMain.Instance.Settings.OpenWeatherAPIKey);
                        }
                        provider = OpenWeather_Clouds_MapProvider.Instance;
                    }
                    break;
                case "owm-pressure":
                    {
                        if (FSRadioMain.Instance.Settings.OpenWeatherMaps20)
                        {
                            url = string.Format("https://{0}.sat.owm.io/vane/2.0/", server);
                            path = string.Format("weather/APM/{0}/{1}/{2}?appid={3}", z, x, y, FSRadioMain.Instance.Settings.OpenWeatherAPIKey);
                        }
                        else
                        {
                            url = string.Format("https://{0}.tile.openweathermap.org/map/", server);
                            path = string.Format("pressure_new/{0}/{1}/{2}.png?appid={3}", z, x, y, FSRadioMain.Instance.Settings.OpenWeatherAPIKey);
                        }
                        provider = OpenWeather_Pressure_MapProvider.Instance;
                    }
                    break;
                case "owm-precipitation":
                    {
                        if (FSRadioMain.Instance.Settings.OpenWeatherMaps20)
                        {
                            url = string.Format("https://{0}.sat.owm.io/vane/2.0/", server);
                            path = string.Format("weather/PAC0/{0}/{1}/{2}?appid={3}", z, x, y, FSRadioMain.Instance.Settings.OpenWeatherAPIKey);
                        }
                        else
                        {
                            url = string.Format("https://{0}.tile.openweathermap.org/map/", server);
                            path = string.Format("precipitation_new/{0}/{1}/{2}.png?appid={3}", z, x, y, FSRadioMain.Instance.Settings.OpenWeatherAPIKey);
                        }
                        provider = OpenWeather_Precipitation_MapProvider.Instance;
                    }
                    break;
                case "owm-radar":
                    {
                        // The radar layer is built only for the 2.0 API. With the setting off, url
                        // and path stay empty and the blank image is returned.
                        if (FSRadioMain.Instance.Settings.OpenWeatherMaps20)
                        {
                            // https://openweathermap.org/api/weather-map-2
                            DateTime now = DateTime.UtcNow - new TimeSpan(0, 10, 0);
                            // The request time is moved back ten minutes and then rounded down to
                            // a ten-minute mark. For example 12:37 UTC becomes 12:27, and the
                            // integer division 27 / 10 = 2 gives rmin = 20, so 12:20.
                            int rmin = (int)Math.Floor((double)(now.Minute / 10)) * 10;
                            // Rebuilding the value drops the seconds and any fraction, so the day
                            // and HH:mm text below describe exactly that ten-minute mark.
                            now = new DateTime(now.Year, now.Month, now.Day, now.Hour, rmin, 0);

                            url = string.Format("https://{0}.sat.owm.io/maps/2.0/", server);
                            // The time is sent as day=yyyy-MM-ddTHH:mm in UTC after the key. The
                            // same x, y, z therefore asks for a new frame every ten minutes.
                            path = string.Format("radar/{0}/{1}/{2}?appid={3}&day={4}T{5}", z, x, y, FSRadioMain.Instance.Settings.OpenWeatherAPIKey, now.ToString("yyyy-MM-dd"), now.ToString("HH:mm"));
                            provider = OpenWeather_Radar_MapProvider.Instance;
                        }
                    }
                    break;
                case "owm-temperature":
                    {
                        if (FSRadioMain.Instance.Settings.OpenWeatherMaps20)
                        {
                            url = string.Format("https://{0}.sat.owm.io/vane/2.0/", server);
                            path = string.Format("weather/TA2/{0}/{1}/{2}?appid={3}", z, x, y, FSRadioMain.Instance.Settings.OpenWeatherAPIKey);
                        }
                        else
                        {
                            url = string.Format("https://{0}.tile.openweathermap.org/map/", server);
                            path = string.Format("temp_new/{0}/{1}/{2}.png?appid={3}", z, x, y, FSRadioMain.Instance.Settings.OpenWeatherAPIKey);
                        }
                        provider = OpenWeather_Temperature_MapProvider.Instance;
                    }
                    break;
                case "owm-wind":
                    {
                        if (FSRadioMain.Instance.Settings.OpenWeatherMaps20)
                        {
                            url = string.Format("https://{0}.sat.owm.io/vane/2.0/", server);
                            path = string.Format("weather/WND/{0}/{1}/{2}?appid={3}", z, x, y, FSRadioMain.Instance.Settings.OpenWeatherAPIKey);
                        }
                        else
                        {
                            url = string.Format("https://{0}.tile.openweathermap.org/map/", server);
                            path = string.Format("wind_new/{0}/{1}/{2}.png?appid={3}", z, x, y, FSRadioMain.Instance.Settings.OpenWeatherAPIKey);
                        }
                        provider = OpenWeather_Wind_MapProvider.Instance;
                    }
                    break;
                case "usgs-imagery":
                    {
                        // The USGS National Map services use the same z/y/x order as ArcGIS.
                        url = "https://basemap.nationalmap.gov/arcgis/rest/services/";
                        path = string.Format("USGSImageryTopo/MapServer/tile/{0}/{1}/{2}", z, y, x);
                        provider = USGS_Imagery_MapProvider.Instance;
                    }
                    break;
                case "usgs-topo":
                    {
                        url = "https://basemap.nationalmap.gov/arcgis/rest/services/";
                        path = string.Format("USGSTopo/MapServer/tile/{0}/{1}/{2}", z, y, x);
                        provider = USGS_Topo_MapProvider.Instance;
                    }
                    break;
                case "oaip-all":
                    {
                        // All OpenAIP layers share the subdomain host and differ only in the layer
                        // segment before z/x/y.png.
                        url = string.Format("https://{0}.api.tiles.openaip.net/api/data/", server);
                        path = string.Format("openaip/{0}/{1}/{2}.png", z, x, y);
                        provider = OpenAIP_All_MapProvider.Instance;
                    }
                    break;
                case "oaip-navaids":
                    {
                        url = string.Format("https://{0}.api.tiles.openaip.net/api/data/", server);
                        path = string.Format("navaids/{0}/{1}/{2}.png", z, x, y);
                        provider = OpenAIP_Navaids_MapProvider.Instance;
                    }
                    break;
                case "oaip-hangglidings":
                    {
                        url = string.Format("https://{0}.api.tiles.openaip.net/api/data/", server);
                        path = string.Format("hang-glidings/{0}/{1}/{2}.png", z, x, y);
                        provider = OpenAIP_HangGlidings_MapProvider.Instance;
                    }
                    break;
                case "oaip-airspaces":
                    {
                        url = string.Format("https://{0}.api.tiles.openaip.net/api/data/", server);
                        path = string.Format("airspaces/{0}/{1}/{2}.png", z, x, y);
                        provider = OpenAIP_Airspaces_MapProvider.Instance;
                    }
                    break;
                case "oaip-obstacles":
                    {
                        url = string.Format("https://{0}.api.tiles.openaip.net/api/data/", server);
                        path = string.Format("obstacles/{0}/{1}/{2}.png", z, x, y);
                        provider = OpenAIP_Obstacles_MapProvider.Instance;
                    }
                    break;
                case "oaip-airports":
                    {
                        url = string.Format("https://{0}.api.tiles.openaip.net/api/data/", server);
                        path = string.Format("airports/{0}/{1}/{2}.png", z, x, y);
                        provider = OpenAIP_Airports_MapProvider.Instance;
                    }
                    break;
                case "oaip-hotspots":
                    {
                        url = string.Format("https://{0}.api.tiles.openaip.net/api/data/", server);
                        path = string.Format("hotspots/{0}/{1}/{2}.png", z, x, y);
                        provider = OpenAIP_Hotspots_MapProvider.Instance;
                    }
                    break;
                case "oaip-reportingpoints":
                    {
                        url = string.Format("https://{0}.api.tiles.openaip.net/api/data/", server);
                        path = string.Format("reporting-points/{0}/{1}/{2}.png", z, x, y);
                        provider = OpenAIP_ReportingPoints_MapProvider.Instance;
                    }
                    break;
            }

            // Both parts are empty only for an unknown type, or for radar with the 2.0 setting
            // off. Those requests go straight to the blank image.
            if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(url))
            {
                // The cache is one database file under the local application data folder, with a
                // separate folder per GMapProvider.LanguageStr. Tiles cached under one language
                // are not found under another.
                string db = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GMap.NET", "TileDBv5", GMapProvider.LanguageStr, "Data.gmdb");
                // Connection string for that file. The path is wrapped in quotes so folder names
                // with spaces stay intact.
                string ds = string.Format("Data Source=\"{0}\";Page Size=32768;Pooling=True", db);

                int db_id = 0;                
                // Stamen tiles with an "r" suffix bypass the cache. The cache key is only the
                // provider DbId plus x, y and z, so a suffixed tile would otherwise share an entry
                // with the plain tile of the same coordinates.
                bool cacheable = provider != null && !(type.StartsWith("stamen-") && !string.IsNullOrEmpty(param));

                if(cacheable)
                {
                    // db_id stays 0 for non-cacheable tiles and is read only inside the cacheable
                    // branches.
                    db_id = provider.DbId;          

                    // A cache hit returns the stored bytes unchanged, and no network request is
                    // made.
                    byte[] data = Tools.GetImageFromCache(ds, db_id, x, y, z);
                    if(data != null)
                    {
                        return this.BinaryResponseAsync(new MemoryStream(data));
                    }
                }

                // The full address is the host URL followed by the path. A null result falls
                // through to the blank image.
                PureImage img = Tools.GetTileImageUsingHttp(provider, string.Format("{0}{1}", url, path));
                if (img != null)
                {
                    if (cacheable)
                    {
                        // Only successfully downloaded tiles are stored, so a failed download is
                        // attempted again on the next request.
                        Tools.PutImageToCache(ds, img.Data.ToArray(), db_id, x, y, z);
                    }

                    return this.BinaryResponseAsync(img.Data);
                }               
            }

            // Shared fallback for every path that produced no tile: the bundled blank bitmap
            // encoded as PNG.
            using (MemoryStream ms = new MemoryStream())
            {
                FSRadio.Properties.Resources.blank.Save(ms, ImageFormat.Png);

                return this.BinaryResponseAsync(ms);
            }
        }
        #endregion

        #region text
        [WebApiHandler(HttpVerbs.Get, "/getText.html")]
        public Task<bool> GetText()
        {
            // The text is URL-decoded and then HTML-decoded, so entities such as "&amp;" are drawn
            // as "&". A missing value draws an empty string.
            string text = Request.QueryString["text"] != null ? System.Web.HttpUtility.HtmlDecode(System.Web.HttpUtility.UrlDecode(Request.QueryString["text"])) : string.Empty;
            bool bold = Request.QueryString["bold"] != null ? Convert.ToBoolean(Request.QueryString["bold"]) : false;
            // Unit parses CSS-style lengths such as "15px" or "12pt" and keeps only the number. So
            // "12pt" gives the same size 12 as "12px", and a missing value gives 15.
            Unit sz = new Unit(Request.QueryString["size"] != null ? (Request.QueryString["size"]) : "15px");
            float size = (float)sz.Value;
            bool center = Request.QueryString["center"] != null ? Convert.ToBoolean(Request.QueryString["center"]) : false;
            // Width is rounded to a whole number, for example 312.6 gives 313. A missing width is
            // 0. The value is passed to ToBitmap together with the centre flag.
            int w = Request.QueryString["width"] != null ? (int)Math.Round(Convert.ToDouble(Request.QueryString["width"]), 0) : 0;
            // Colours use HTML notation through ColorTranslator.FromHtml, such as "#336699" or
            // "red". An empty value or the literal text "undefined" keeps AppSettings.ButtonColor.
            // The background defaults to transparent in the same way.
            Color color = !string.IsNullOrEmpty(Request.QueryString["color"]) && Request.QueryString["color"] != "undefined" ? ColorTranslator.FromHtml(Request.QueryString["color"]) : AppSettings.ButtonColor;
            Color backcolor = !string.IsNullOrEmpty(Request.QueryString["backcolor"]) && Request.QueryString["backcolor"] != "undefined" ? ColorTranslator.FromHtml(Request.QueryString["backcolor"]) : Color.Transparent;

            // ToBitmap draws the string with the parsed style. The bitmap is disposed after
            // encoding, and a null bitmap falls through to the blank image.
            using (Bitmap bmp = text.ToBitmap(color, size, bold, center, w, backcolor))
            {
                if(bmp != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The bitmap is encoded as PNG into the stream handed to
                        // BinaryResponseAsync.
                        bmp.Save(ms, ImageFormat.Png);
                        return this.BinaryResponseAsync(ms);
                    }
                }
            }
            
            using (MemoryStream ms = new MemoryStream())
            {
                FSRadio.Properties.Resources.blank.Save(ms, ImageFormat.Png);

                return this.BinaryResponseAsync(ms);
            } 
        }
        #endregion
        #region date text
        [WebApiHandler(HttpVerbs.Get, "/getDateText.html")]
        public Task<bool> GetDateText()
        {
            // The query values are parsed exactly as in GetText. The difference is that the text
            // must hold a date and time.
            string text = Request.QueryString["text"] != null ? System.Web.HttpUtility.HtmlDecode(System.Web.HttpUtility.UrlDecode(Request.QueryString["text"])) : string.Empty;
            bool bold = Request.QueryString["bold"] != null ? Convert.ToBoolean(Request.QueryString["bold"]) : false;
            Unit sz = new Unit(Request.QueryString["size"] != null ? (Request.QueryString["size"]) : "15px");
            float size = (float)sz.Value;
            bool center = Request.QueryString["center"] != null ? Convert.ToBoolean(Request.QueryString["center"]) : false;
            int w = Request.QueryString["width"] != null ? (int)Math.Round(Convert.ToDouble(Request.QueryString["width"]), 0) : 0;
            Color color = !string.IsNullOrEmpty(Request.QueryString["color"]) && Request.QueryString["color"] != "undefined" ? ColorTranslator.FromHtml(Request.QueryString["color"]) : AppSettings.ButtonColor;
            Color backcolor = !string.IsNullOrEmpty(Request.QueryString["backcolor"]) && Request.QueryString["backcolor"] != "undefined" ? ColorTranslator.FromHtml(Request.QueryString["backcolor"]) : Color.Transparent;

            // DateTime.Parse reads the text with the current culture and throws on text it cannot
            // read. That fails the request instead of returning the blank image.
            var dt = DateTime.Parse(text);            
            // The parsed value is printed as yyyy-MM-dd HH:mm with a " Z" suffix. No time-zone
            // conversion is applied here, so a parsed time of 14:05 is drawn as "14:05 Z".
            using (Bitmap bmp = string.Format("{0} Z", dt.ToString("yyyy-MM-dd HH:mm")).ToBitmap(color, size, bold, center, w, backcolor))
            {
                if (bmp != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        bmp.Save(ms, ImageFormat.Png);
                        return this.BinaryResponseAsync(ms);
                    }
                }
            }

            using (MemoryStream ms = new MemoryStream())
            {
                FSRadio.Properties.Resources.blank.Save(ms, ImageFormat.Png);

                return this.BinaryResponseAsync(ms);
            }
        }
        #endregion
        #region marker
        [WebApiHandler(HttpVerbs.Get, "/getMarker.html")]
        public Task<bool> GetMarker()
        {
            // name picks a bitmap resource. Any name not listed below is drawn from SVG by that
            // name.
            string name = Request.QueryString["name"];
            string type = string.Empty;
            // type only matters when the request carries no usable colour.
            if (!string.IsNullOrEmpty(Request.QueryString["type"]))
            {
                type = Request.QueryString["type"];
            }

            Color color = AppSettings.ButtonColor;
            // An explicit colour overrides the type colour. As in GetText, an empty value or
            // "undefined" counts as missing.
            if (!string.IsNullOrEmpty(Request.QueryString["color"]) && Request.QueryString["color"] != "undefined")
            {
                color = ColorTranslator.FromHtml(Request.QueryString["color"]);
            }
            else
            {
                // These type keys map to the same colours the static GetMarker uses for
                // AircraftType: activeflight is teal, aitraffic gray, vatsim green and flightshare
                // red. "self" and unknown types keep ButtonColor.
                switch (type)
                {
                    case "self":
                        break;
                    case "activeflight":
                        color = Color.Teal;
                        break;
                    case "aitraffic":
                        color = Color.Gray;
                        break;
                    case "vatsim":
                        color = Color.Green;
                        break;
                    case "flightshare":
                        color = Color.Red;
                        break;
                }
            }

            System.Drawing.Image image = null;
            switch (name)
            {
                case "heavy":
                    image = ImageHelper.ChangeToColor(FSRadio.Properties.Resources.airplane_heavy, color);
                    break;
                case "jet":
                    image = ImageHelper.ChangeToColor(FSRadio.Properties.Resources.airplane_jet, color);
                    break;
                case "small":
                    image = ImageHelper.ChangeToColor(FSRadio.Properties.Resources.airplane_sm, color);
                    break;
                case "balloon":
                    image = ImageHelper.ChangeToColor(FSRadio.Properties.Resources.balloon, color);
                    break;
                case "boat":
                    image = ImageHelper.ChangeToColor(FSRadio.Properties.Resources.boat, color);
                    break;
                case "car":
                    image = ImageHelper.ChangeToColor(FSRadio.Properties.Resources.car, color);
                    break;
                case "helo":
                    image = ImageHelper.ChangeToColor(FSRadio.Properties.Resources.helocopter, color);
                    break;
                case "rocket":
                    image = ImageHelper.ChangeToColor(FSRadio.Properties.Resources.rocket, color);
                    break;
                case "glider":
                    image = ImageHelper.ChangeToColor(FSRadio.Properties.Resources.sailplane, color);
                    break;
                case "pin":
                    image = ImageHelper.ChangeToColor(FSRadio.Properties.Resources.pin, color);
                    break;
                case "target":
                    image = ImageHelper.ChangeToColor(FSRadio.Properties.Resources.target, color);
                    break;
                case "weather":
                    image = ImageHelper.ChangeToColor(FSRadio.Properties.Resources.weather, color);
                    break;
                case "search":
                    image = ImageHelper.ChangeToColor(FSRadio.Properties.Resources.search, color);
                    break;
                // Any other name, including a missing one, is drawn from SVG at 16 pixels on a
                // transparent background, the same way the static GetMarker draws "close".
                default:
                    image = ImageHelper.SvgToPng(name, color, Color.Transparent, 16, false);
                    break;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                // Bitmap and SVG sources are both sent as PNG.
                image.Save(ms, ImageFormat.Png);
                
                return this.BinaryResponseAsync(ms);
            }
            
        }
        #endregion
    }
}
