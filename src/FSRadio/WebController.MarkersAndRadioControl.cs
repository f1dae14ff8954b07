/*
 * Serves map marker images and the radio-control web endpoint. GetMarker picks a tint from the
 * aircraft category, recolours a bundled image or renders an SVG, and returns it Base64-encoded.
 * GetRadioController reads an "action" query value and builds a JSON reply. Depending on the
 * action, that reply holds radio stations, messages, location or weather, taken from
 * FSRadioMain.Instance and its RestController. Every action writes into one json string that
 * starts as "{}". That default is sent unchanged when an action fails quietly, bails out early or
 * is not recognised.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using System.Xml.XPath;
using FSRadio.Properties;
using FSUIPC;
using GMap.NET;
using Newtonsoft.Json;
using RestSharp;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Modules;
using Svg;

namespace FSRadio
{
    internal partial class WebController : WebApiController
    {
        /// <summary>
        /// Per-instance monitor object that GetRadioController locks for its whole body, so calls
        /// on the same controller instance run one at a time.
        /// </summary>
        private object lockObject = new object();

        public WebController(IHttpContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Returns a Base64 image string for a marker or UI icon name, tinted by aircraft category;
        /// any name not listed returns string.Empty.
        /// </summary>
        public static string GetMarker(string name, AircraftType type = AircraftType.None)
        {
            // AircraftType.None, and any category the switch below does not name, keeps the
            // configured button colour.
            var color = AppSettings.ButtonColor;

            switch (type)
            {
            case AircraftType.FSRadioAircraft:
                color = System.Drawing.Color.Teal;
                break;

            case AircraftType.AiAircraft:
                color = System.Drawing.Color.Gray;
                break;

            case AircraftType.VatSimAircraft:
                color = System.Drawing.Color.Green;
                break;

            case AircraftType.FlightShareAircraft:
                color = System.Drawing.Color.Red;
                break;
            }
            // Names are matched exactly and case-sensitively, so "Jet" falls through to the
            // empty-string result.
            switch (name)
            {
            // Planes
            case "heavy":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.airplane_heavy, color));

            case "jet":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.airplane_jet, color));

            case "small":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.airplane_sm, color));

            // Others
            case "balloon":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.balloon, color));

            case "boat":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.boat, color));

            case "car":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.car, color));

            case "helo":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.helocopter, color));

            case "rocket":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.rocket, color));

            case "glider":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.sailplane, color));

            // Misc
            case "pin":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.pin, color));

            case "target":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.target, color));

            case "weather":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.weather, color));

            case "search":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.search, color));

            case "close":
                // Unlike the other icons, "close" is drawn from SVG by its name as a 16-pixel
                // image on a transparent background, rather than recoloured from a bundled bitmap.
                return ImageHelper.ToBase64String(ImageHelper.SvgToPng(name, color, System.Drawing.Color.Transparent, 16, false));

            case "plus":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.plus, color));

            case "minus":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.minus, color));

            case "reset":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.reset, color));

            case "expand":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.expand, color));

            case "collapse":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.collapse, color));

            case "checkbox":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.checkbox, color));

            case "checkbox_checked":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.checkbox_checked, color));

            case "radiobutton":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.radiobutton, color));

            case "radiobutton_checked":
                return ImageHelper.ToBase64String(ImageHelper.ChangeToColor(Resources.radiobutton_checked, color));
            }
            // Unknown names return an empty string, not null, so callers can embed the result
            // directly.
            return string.Empty;
        }


        /// <summary>
        /// Handles POST requests to /radio-control.html; the operation is chosen by the "action"
        /// query value, not by the request body.
        /// </summary>
        [WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/radio-control.html")]
        public Task<bool> GetRadioController()
        {
            lock (lockObject)
            {
                var json = "{}";
                var action = this.Request.QueryString["action"];
                switch (action)
                {
                case "getfavorites":
                    // "all" defaults to false when absent; when present, Convert.ToBoolean
                    // requires "true" or "false" (any case) and throws otherwise.
                    var all = this.Request.QueryString["all"] != null ? Convert.ToBoolean(this.Request.QueryString["all"]) : false;
                    var stations = FSRadioMain.Instance.RestController.GetFavorites();
                    // A null favourites list is treated as empty, so the reply becomes "[]" rather
                    // than failing.
                    if (stations == null)
                    {
                        stations = new List<RadioStation>();
                    }
                    // Each favourite is projected to a flat object with null strings replaced by
                    // empty ones, and its distance is computed in nautical miles from the
                    // simulator position. Unlike getstations, this projection keeps elevation,
                    // which the line-of-sight filter below needs. The Where clause does not depend
                    // on the station, so it keeps or drops the whole list. When disconnected,
                    // everything is kept unless Crashed is set. When connected with the battery
                    // master off, the list becomes empty. The result is sorted nearest first.
                    var stationInfo = stations
                        .Select(
                            station => new
                            {
                                id = station.stationuuid,
                                name = station.name ?? string.Empty,
                                stream = station.url ?? string.Empty,
                                country = station.country ?? string.Empty,
                                state = station.state ?? string.Empty,
                                statecode = station.statecode ?? string.Empty,
                                city = station.city ?? string.Empty,
                                language = (station.language ?? string.Empty).ToCamelCase("en-US"),
                                tags = station.tags ?? string.Empty,
                                favicon = station.favicon ?? string.Empty,
                                favorite = station.favorite,
                                geo_lat = station.geo_lat,
                                geo_long = station.geo_long,
                                elevation = station.elevation,
                                distance = Tools.DistanceBetween(FSRadioMain.Instance.GeoLocation.Latitude.Value, FSRadioMain.Instance.GeoLocation.Longitude.Value, station.geo_lat, station.geo_long, DistanceUnit.NauticalMiles)
                            })
                        .Where(x => (FSRadioMain.Instance.BatteryMaster && FSRadioMain.Instance.IsConnected || !FSRadioMain.Instance.IsConnected) && !FSRadioMain.Instance.Crashed)
                        .OrderBy(x => x.distance)
                        .ToList();
                    // Without "all", favourites must lie within GetRange(). When the
                    // distance-failure setting is on, each station's distance must also not exceed
                    // LineofSight of its elevation and the current altitude.
                    if (!all)
                    {
                        stationInfo = stationInfo
                            .Where(radio => Tools.DistanceBetween(FSRadioMain.Instance.GeoLocation.Latitude.Value, FSRadioMain.Instance.GeoLocation.Longitude.Value, radio.geo_lat, radio.geo_long, DistanceUnit.NauticalMiles) <= FSRadioMain.Instance.GetRange())
                            .Where(s => !FSRadioMain.Instance.Settings.EnableRadioDistanceFailureEffect || Tools.DistanceBetween(s.geo_lat, s.geo_long, FSRadioMain.Instance.GeoLocation.Latitude.Value, FSRadioMain.Instance.GeoLocation.Longitude.Value, DistanceUnit.NauticalMiles) <= Tools.LineofSight(s.elevation, FSRadioMain.Instance.Altitude))
                            .ToList();
                    }
                    json = Newtonsoft.Json.JsonConvert.SerializeObject(stationInfo);
                    break;

                case "getstations":
                    try
                    {
                        // The station search is limited to GetRange() around the simulator
                        // position. The line-of-sight filter is then applied only when
                        // EnableRadioDistanceFailureEffect is on.
                        var rr = FSRadioMain.Instance.RestController.GetRadioStationsInRange(FSRadioMain.Instance.GeoLocation, FSRadioMain.Instance.GetRange())
                            .Where(s => !FSRadioMain.Instance.Settings.EnableRadioDistanceFailureEffect || Tools.DistanceBetween(s.geo_lat, s.geo_long, FSRadioMain.Instance.GeoLocation.Latitude.Value, FSRadioMain.Instance.GeoLocation.Longitude.Value, DistanceUnit.NauticalMiles) <= Tools.LineofSight(s.elevation, FSRadioMain.Instance.Altitude))
                            .ToList();
                        if (rr == null)
                        {
                            rr = new List<RadioStation>();
                        }
                        // Distance here is the value already on each station rather than one
                        // recomputed here. The same battery/connection/crash gate as getfavorites
                        // applies to the whole list.
                        json = Newtonsoft.Json.JsonConvert.SerializeObject(rr.Select(
                            station => new
                            {
                                id = station.stationuuid,
                                name = station.name ?? string.Empty,
                                stream = station.url ?? string.Empty,
                                country = station.country ?? string.Empty,
                                state = station.state ?? string.Empty,
                                statecode = station.statecode ?? string.Empty,
                                city = station.city ?? string.Empty,
                                language = (station.language ?? string.Empty).ToCamelCase("en-US"),
                                tags = station.tags ?? string.Empty,
                                favicon = station.favicon ?? string.Empty,
                                favorite = station.favorite,
                                geo_lat = station.geo_lat,
                                geo_long = station.geo_long,
                                distance = station.distance
                            })
                            .Where(x => (FSRadioMain.Instance.BatteryMaster && FSRadioMain.Instance.IsConnected || !FSRadioMain.Instance.IsConnected) && !FSRadioMain.Instance.Crashed)
                            .OrderBy(x => x.distance)
                            .ToList());
                    }
                    catch (Exception)
                    {
                    }
                    // Any exception in the lookup or serialisation is swallowed, leaving json as
                    // "{}".
                    break;

                case "refreshToken":
                    // Returns whatever GetStatus produces as the reply.
                    json = GetStatus();
                    break;

                case "loadmessages":
                    // "from" must be a GUID string; a missing or malformed value throws from the
                    // Guid constructor before any lookup.
                    var loadmessagesfrom = new Guid(this.Request.QueryString["from"]);
                    json = Newtonsoft.Json.JsonConvert.SerializeObject(FSRadioMain.Instance.RestController.GetMessages(loadmessagesfrom));
                    break;
                case "getnewmessagesfrom":
                    var newmessagesfrom = new Guid(this.Request.QueryString["from"]);
                    // Convert.ToInt32 of a missing "id" yields 0, while non-numeric text throws.
                    var newmessagesid = Convert.ToInt32(this.Request.QueryString["id"]);
                    json = Newtonsoft.Json.JsonConvert.SerializeObject(FSRadioMain.Instance.RestController.GetNewMessages(newmessagesfrom, newmessagesid));
                    break;
                case "location":
                    // Serialises PhysicalGeoLocation, a different property from the GeoLocation
                    // used for station distances.
                    json = JsonConvert.SerializeObject(FSRadioMain.Instance.PhysicalGeoLocation);
                    break;

                case "weather":
                    // Speech playback defaults to on and can be turned off with play=false.
                    var playweather = true;
                    if (this.Request.QueryString["play"] != null)
                    {
                        playweather = Convert.ToBoolean(this.Request.QueryString["play"]);
                    }

                    // Without an OpenWeather API key no request is made and the reply stays "{}".
                    if (string.IsNullOrEmpty(FSRadioMain.Instance.Settings.OpenWeatherAPIKey))
                    {
                        break;
                    }
                    var result = FSRadioMain.Instance.RestController.GetWeather();
                    json = Newtonsoft.Json.JsonConvert.SerializeObject(result);
                    // Speech is played only when requested and the result actually carries
                    // non-empty speech text; the JSON is returned either way.
                    if (playweather && result != null && !string.IsNullOrEmpty(result.Speech))
                    {
                        FSRadioMain.Instance.PlayMetar(result.Speech);
                    }
                    break;

                case "metar":
                    var playmetar = true;
                    if (this.Request.QueryString["play"] != null)
                    {
                        playmetar = Convert.ToBoolean(this.Request.QueryString["play"]);
                    }
                    var lat = Convert.ToDouble(this.Request.QueryString["lat"]);
                    var lng = Convert.ToDouble(this.Request.QueryString["lng"]);
                    // Width is rounded to the nearest whole number, so "79.6" becomes 80, and is
                    // passed to the weather text formatter.
                    var width = (int)Math.Round(Convert.ToDouble(this.Request.QueryString["width"]), 0);
                    var wr = FSRadioMain.Instance.GetWeatherResult(new LatLong(lat, lng));
                    // A null weather result leaves the reply as "{}" and nothing is spoken.
                    if (wr != null)
                    {
                        // Type reports "Metar" when the result carries a METAR and "Weather"
                        // otherwise, with the formatted text alongside.
                        json = JsonConvert.SerializeObject(new
                        {
                            Type = wr.metar != null ? "Metar" : "Weather",
                            Weather = wr.ToString(false, width)
                        });
                        if (playmetar && !string.IsNullOrEmpty(wr.Speech))
                        {
                            FSRadioMain.Instance.PlayMetar(wr.Speech);
                        }
                    }
                    break;
                }

                // Every action, including unknown ones, ends here, and the reply is sent as
                // application/json.
                return this.StringResponseAsync(json, "application/json");
            }
        }
    }
}
