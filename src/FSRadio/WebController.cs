/*
 * Serves the browser front end of the app through EmbedIO routes and builds the JSON status that
 * the page polls. GetStatus reads and mutates the shared FSRadioMain.Instance singleton, deciding
 * which player is active and refreshing derived fields before serializing it. The page and script
 * handlers load embedded HTML and JavaScript resources and fill their {Placeholder} tokens from
 * current settings. When the user is an admin, private builders return JavaScript or HTML
 * fragments for FlightShare and VATSIM traffic that are spliced into gps-handler.js and the index
 * page; for other users those tokens become empty strings.
 */
using LibVLCSharp.Shared;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;

namespace FSRadio {
  internal partial class WebController: WebApiController {
    #region Api functionality

    /// <summary>
    /// Chooses the active source in priority order: a radio that is playing, buffering or opening
    /// wins; then a Spotify track that is playing with a non-empty id; then, if both players exist
    /// and neither is playing, LastPlayer decides between a paused Spotify and a paused or
    /// loaded-but-stopped radio; otherwise the type is "none".
    /// </summary>
    public static string GetStatus() {
      if (FSRadioMain.Instance.RadioStatus != null) {
        // IsBuffering counts as active even when the VLC state has not yet reached Buffering or
        // Playing.
        if (FSRadioMain.Instance.RadioStatus.radio != null && (FSRadioMain.Instance.RadioStatus.radio.playstate == VLCState.Playing || FSRadioMain.Instance.RadioStatus.radio.playstate == VLCState.Buffering || FSRadioMain.Instance.IsBuffering || FSRadioMain.Instance.RadioStatus.radio.playstate == VLCState.Opening)) {
          // The type is sent as the lowercased enum name, so the client compares against
          // "internet", "spotify" or "none".
          FSRadioMain.Instance.RadioStatus.type = nameof(StationType.Internet).ToLower();
        } else if (FSRadioMain.Instance.RadioStatus.spotify != null && FSRadioMain.Instance.RadioStatus.spotify.playstate == SpotifyState.Playing && FSRadioMain.Instance.RadioStatus.spotify.track != null && !string.IsNullOrEmpty(FSRadioMain.Instance.RadioStatus.spotify.track.id)) {
          FSRadioMain.Instance.RadioStatus.type = nameof(StationType.Spotify).ToLower();
        } else if (FSRadioMain.Instance.RadioStatus.spotify != null && FSRadioMain.Instance.RadioStatus.spotify.playstate != SpotifyState.Playing && FSRadioMain.Instance.RadioStatus.radio != null && FSRadioMain.Instance.RadioStatus.radio.playstate != VLCState.Playing) {
          if (FSRadioMain.Instance.RadioStatus.spotify != null && FSRadioMain.Instance.RadioStatus.spotify.playstate == SpotifyState.Paused && FSRadioMain.Instance.LastPlayer == StationType.Spotify) {
            FSRadioMain.Instance.RadioStatus.type = nameof(StationType.Spotify).ToLower();
          } else if (FSRadioMain.Instance.RadioStatus.radio != null && ((FSRadioMain.Instance.RadioStatus.radio.playstate == VLCState.Paused || FSRadioMain.Instance.RadioStatus.radio.playstate == VLCState.Stopped && FSRadioMain.Instance.RadioHasMedia()) && FSRadioMain.Instance.LastPlayer == StationType.Internet)) {
            FSRadioMain.Instance.RadioStatus.type = nameof(StationType.Internet).ToLower();
          } else {
            FSRadioMain.Instance.RadioStatus.type = nameof(StationType.None).ToLower();
          }
        } else {
          FSRadioMain.Instance.RadioStatus.type = nameof(StationType.None).ToLower();
        }
        FSRadioMain.Instance.RadioStatus.userId = FSRadioMain.Instance.Settings.UserId.ToString();
        if (FSRadioMain.Instance.RadioStatus.radio.station != null) {
          // Distance in nautical miles from the current GeoLocation to the station's coordinates
          // is recomputed on every status call, so it follows the aircraft as it moves.
          FSRadioMain.Instance.RadioStatus.radio.station.distance = Tools.DistanceBetween(FSRadioMain.Instance.GeoLocation.Latitude.Value, FSRadioMain.Instance.GeoLocation.Longitude.Value, FSRadioMain.Instance.RadioStatus.radio.station.geo_lat, FSRadioMain.Instance.RadioStatus.radio.station.geo_long, DistanceUnit.NauticalMiles);
        }
        if (FSRadioMain.Instance.RadioStatus.spotify != null) {
          // Null context fields are replaced with empty strings so the client always receives
          // strings rather than JSON null.
          FSRadioMain.Instance.RadioStatus.spotify.contextname = FSRadioMain.Instance.RadioStatus.spotify.contextname ?? string.Empty;
          FSRadioMain.Instance.RadioStatus.spotify.contextid = FSRadioMain.Instance.RadioStatus.spotify.contextid ?? string.Empty;
          FSRadioMain.Instance.RadioStatus.spotify.contexttype = FSRadioMain.Instance.RadioStatus.spotify.contexttype ?? string.Empty;
          FSRadioMain.Instance.RadioStatus.spotify.featured = FSRadioMain.Instance.Settings.FeaturedPlaylists;
          FSRadioMain.Instance.RadioStatus.spotify.status = FSRadioMain.Instance.RadioStatus.spotify.playstate.ToString().ToLower();
          // With no token the client gets an empty access token, and the expiry falls back to the
          // current time.
          FSRadioMain.Instance.RadioStatus.spotify.accesstoken = FSRadioMain.Instance.Token != null ? FSRadioMain.Instance.Token.AccessToken : string.Empty;
          // Expiry is CreateDate plus ExpiresIn seconds; for example, ExpiresIn 3600 gives one
          // hour after CreateDate. DateTime.ToString uses the current culture, so the text format
          // depends on the machine's locale.
          FSRadioMain.Instance.RadioStatus.spotify.expires = string.Format("{0}", FSRadioMain.Instance.Token == null ? DateTime.Now.ToString() : FSRadioMain.Instance.Token.CreateDate.Add(TimeSpan.FromSeconds(FSRadioMain.Instance.Token.ExpiresIn)).ToString());
        }
        if (FSRadioMain.Instance.RadioStatus.radio != null) {
          // While buffering, the previously stored status text is kept rather than replaced by the
          // player's current text.
          FSRadioMain.Instance.RadioStatus.radio.status = FSRadioMain.Instance.IsBuffering ? FSRadioMain.Instance.RadioStatus.radio.status : FSRadioMain.Instance.GetPlayerStatusText();
          FSRadioMain.Instance.RadioStatus.radio.playstate = FSRadioMain.Instance.GetPlayerStatus();
          // Maximum reception range comes from line of sight between the station elevation (0 when
          // there is no station) and the aircraft altitude.
          FSRadioMain.Instance.RadioStatus.radio.maxrange = Tools.LineofSight(FSRadioMain.Instance.RadioStatus.radio.station != null ? FSRadioMain.Instance.RadioStatus.radio.station.elevation : 0, FSRadioMain.Instance.Altitude);
        }
        // The flags below are copied fresh from the singleton on each call, so the serialized
        // object reflects the moment of the request.
        FSRadioMain.Instance.RadioStatus.status = FSRadioMain.Instance.GetRadioStatus();
        FSRadioMain.Instance.RadioStatus.flightSimConnected = FSRadioMain.Instance.IsConnected;
        FSRadioMain.Instance.RadioStatus.running = FSRadioMain.Instance.IsRunning;
        FSRadioMain.Instance.RadioStatus.crashed = FSRadioMain.Instance.Crashed;
        // Battery is on when the simulator is disconnected, or when it is connected with
        // BatteryMaster set; a crash forces it off in every case.
        FSRadioMain.Instance.RadioStatus.battery = (FSRadioMain.Instance.BatteryMaster && FSRadioMain.Instance.IsConnected || !FSRadioMain.Instance.IsConnected) && !FSRadioMain.Instance.Crashed;
        // Power uses the same battery rule and additionally requires the Power setting to be on.
        FSRadioMain.Instance.RadioStatus.power = FSRadioMain.Instance.Settings.Power && (FSRadioMain.Instance.BatteryMaster && FSRadioMain.Instance.IsConnected || !FSRadioMain.Instance.IsConnected) && !FSRadioMain.Instance.Crashed;
        FSRadioMain.Instance.RadioStatus.scale = FSRadioMain.Instance.Settings.Scale;
        // The shared RadioStatus instance itself is serialized after being updated in place, so
        // these assignments persist between calls.
        return JsonConvert.SerializeObject(FSRadioMain.Instance.RadioStatus);
      }
      // When no status exists yet, a default object is built with empty strings, a NothingSpecial
      // radio and a closed Spotify player. It is returned without being stored on the singleton.
      // Unlike the other branch, it also carries gps, altitudeScale, color and inverseColor.
      RadioStatus status = new RadioStatus {
        radio = new RadioInfo {
          station = new RadioStation {
            stationuuid = string.Empty,
            name = string.Empty,
            url = string.Empty,
            country = string.Empty,
            state = string.Empty,
            statecode = string.Empty,
            city = string.Empty,
            language = string.Empty,
            tags = string.Empty,
            favicon = string.Empty,
            geo_lat = 0,
            geo_long = 0,
            favorite = false,
            distance = 0
          },
          status = "undefined",
          playstate = VLCState.NothingSpecial,
          maxrange = FSRadioMain.Instance.GetRange()
        },
        spotify = new SpotifyInfo {
          track = new SpotifyTrack {
            title = string.Empty,
            artist = string.Empty,
            id = string.Empty,
            favicon = string.Empty
          },
          contextname = string.Empty,
          contextid = string.Empty,
          contexttype = string.Empty,
          featured = FSRadioMain.Instance.Settings.FeaturedPlaylists,
          playstate = SpotifyState.Closed,
          status = "closed",
          accesstoken = FSRadioMain.Instance.Token != null ? FSRadioMain.Instance.Token.AccessToken : string.Empty,
          expires = string.Format("{0}", FSRadioMain.Instance.Token == null ? DateTime.Now.ToString() : FSRadioMain.Instance.Token.CreateDate.Add(TimeSpan.FromSeconds(FSRadioMain.Instance.Token.ExpiresIn)).ToString())
        },
        gps = new GpsInfo {
          minZoom = FSRadioMain.Instance.GetMinZoom(),
          maxZoom = FSRadioMain.Instance.GetMaxZoom(),
          showAiTraffic = FSRadioMain.Instance.Settings.ShowAiAircraft,
          showFlightShare = FSRadioMain.Instance.Settings.ShowFlightShareAircraft,
          showVatSim = FSRadioMain.Instance.Settings.ShowVatSimAircraft
        },
        userId = FSRadioMain.Instance.Settings.UserId.ToString(),
        altitudeScale = AppSettings.AltitudeScale,
        status = FSRadioMain.Instance.GetRadioStatus(),
        flightSimConnected = FSRadioMain.Instance.IsConnected,
        running = FSRadioMain.Instance.IsRunning,
        crashed = FSRadioMain.Instance.Crashed,
        battery = (FSRadioMain.Instance.BatteryMaster && FSRadioMain.Instance.IsConnected || !FSRadioMain.Instance.IsConnected) && !FSRadioMain.Instance.Crashed,
        color = AppSettings.ButtonColor.ToHtml(),
        inverseColor = Color.FromArgb(AppSettings.ButtonColor.ToArgb() ^ 0xffffff).ToHtml(),
        power = FSRadioMain.Instance.Settings.Power && (FSRadioMain.Instance.BatteryMaster && FSRadioMain.Instance.IsConnected || !FSRadioMain.Instance.IsConnected) && !FSRadioMain.Instance.Crashed
      };
      return JsonConvert.SerializeObject(status);
    }

    #endregion

    #region Index Page
    /// <summary>
    /// The site root serves the same content as /index.html.
    /// </summary>
    [WebApiHandler(HttpVerbs.Get, "/")]
    public Task<bool> GetEmpty() {
      return GetIndex();
    }

    [WebApiHandler(HttpVerbs.Get, "/index.html")]
    public Task<bool> GetIndex() {
      // The isFlightSim query value is optional and defaults to false. Convert.ToBoolean accepts
      // "true" or "false" in any case and throws FormatException for other non-empty text.
      bool isFlightSim = !string.IsNullOrEmpty(Request.QueryString["isFlightSim"]) ? Convert.ToBoolean(Request.QueryString["isFlightSim"]) : false;
      return this.StringResponseAsync(GetDefault(isFlightSim), "text/html");
    }

    /// <summary>
    /// Loads the named embedded page, index.html by default, and fills its {Style}, {Theme} and
    /// {Admin} tokens.
    /// </summary>
    private string GetDefault(bool isFlightSim, string page = "index.html") {
      string page_body = Tools.GetEmbededWebResource(page);

      // Style
      StringBuilder sb_style = new StringBuilder();
      // These inline CSS rules fix the widths of the control columns for the radio, Spotify and
      // GPS panels, and are injected where the page has {Style}.
      sb_style.AppendLine("<style type=\"text/css\">");
      sb_style.AppendLine("  .controls-left, .controls-middle, .controls-right {");
      sb_style.AppendLine("    display: inline-block;");
      sb_style.AppendLine("    vertical -align: middle;");
      sb_style.AppendLine("  }");
      sb_style.AppendLine("  .controls-left {");
      sb_style.AppendLine("    width: 350px;");
      sb_style.AppendLine("  }");
      sb_style.AppendLine("  #radio-controls-right {");
      sb_style.AppendLine("    width: 255px;");
      sb_style.AppendLine("    padding: 0 20px 0 15px;");
      sb_style.AppendLine("  }");
      sb_style.AppendLine("  #radio-controls-middle {");
      sb_style.AppendLine("    text-align: center;");
      sb_style.AppendLine("    min-width: 196px;");
      sb_style.AppendLine("  }");
      sb_style.AppendLine("  #spotify-controls-middle {");
      sb_style.AppendLine("    text-align: center;");
      sb_style.AppendLine("    min-width: 236px;");
      sb_style.AppendLine(" }");
      sb_style.AppendLine("  #gps-controls-middle {");
      sb_style.AppendLine("    text-align: center;");
      sb_style.AppendLine("    min-width: 385px;");
      sb_style.AppendLine(" }");
      sb_style.AppendLine("</style>");

      // The theme colour is URL-encoded because it is placed into a URL or query context, so
      // characters such as '#' become percent escapes. Admin checkboxes are inserted only for
      // admin users.
      return page_body.Replace("{Style}", sb_style.ToString()).Replace("{Theme}", HttpUtility.UrlEncode(AppSettings.ButtonColor.ToHtml())).Replace("{Admin}", FSRadioMain.Instance.User.IsAdmin ? IndexAdmin() : string.Empty);
    }

    /// <summary>
    /// Builds the two admin toggle buttons. Their img ids, chkShowFlightShareImg and
    /// chkShowVatSimImg, are the ones that SetAdmin5 looks up and that commonHandler toggles and
    /// sets.
    /// </summary>
    private string IndexAdmin() {
      StringBuilder sb_admin = new StringBuilder();
      sb_admin.AppendLine("<button id=\"chkShowFlightShare\" onclick=\"commonHandler.toggleCheckBox('chkShowFlightShareImg')\"><img id=\"chkShowFlightShareImg\" data-checked=\"false\" /></button> <label for=\"chkShowFlightShare\">Show FlightShare Traffic</label><br />");
      sb_admin.AppendLine("<button id=\"chkShowVatSim\" onclick=\"commonHandler.toggleCheckBox('chkShowVatSimImg')\"><img id=\"chkShowVatSimImg\" data-checked=\"false\" /></button> <label for=\"chkShowVatSim\">Show VATSIM Traffic</label><br />");
      return sb_admin.ToString();
    }

    #endregion

    #region JavaScript

    [WebApiHandler(HttpVerbs.Get, "/gps-handler.js")]
    public Task<bool> GetGpsHandler() {
      // RestController.GetHistory(true) is called on every request for this script, before the
      // script text is built.
      FSRadioMain.Instance.RestController.GetHistory(true);
      string result = Tools.GetEmbededWebResource("gps-handler.js");
      // Each placeholder is matched together with its surrounding quotes, so the script receives a
      // bare number or boolean literal instead of a string.
      result = result.Replace("\"{FlightId}\"", FSRadioMain.Instance.FlightId.ToString());
      // bool.ToString yields "True" or "False", so it is lowercased to form a valid JavaScript
      // literal.
      result = result.Replace("\"{ShowVatSim}\"", FSRadioMain.Instance.Settings.ShowVatSimAircraft.ToString().ToLower());
      result = result.Replace("\"{ShowFlightShare}\"", FSRadioMain.Instance.Settings.ShowFlightShareAircraft.ToString().ToLower());
      result = result.Replace("\"{ShowAiTraffic}\"", FSRadioMain.Instance.Settings.ShowAiAircraft.ToString().ToLower());
      // Invariant culture keeps '.' as the decimal separator, so 52.5 is not written as 52,5,
      // which would break the script.
      result = result.Replace("\"{Latitude}\"", FSRadioMain.Instance.PhysicalGeoLocation.Latitude.Value.ToString(CultureInfo.InvariantCulture));
      result = result.Replace("\"{Longitude}\"", FSRadioMain.Instance.PhysicalGeoLocation.Longitude.Value.ToString(CultureInfo.InvariantCulture));
      // Zoom is truncated to an int before being written into the script.
      result = result.Replace("\"{Zoom}\"", ((int)FSRadioMain.Instance.Settings.GpsZoom).ToString());
      result = result.Replace("\"{MinZoom}\"", FSRadioMain.Instance.GetMinZoom().ToString());
      result = result.Replace("\"{MaxZoom}\"", FSRadioMain.Instance.GetMaxZoom().ToString());
      // This token is matched without quotes, so the value is inserted as raw text wherever
      // {AltitudeScale} appears in the template.
      result = result.Replace("{AltitudeScale}", AppSettings.AltitudeScale);
      // Stroke width is a fixed value of 2.
      result = result.Replace("\"{StrokeWidth}\"", (2).ToString());
      // For non-admin users every admin token is replaced with an empty string, which removes the
      // admin hooks from the script entirely.
      result = result.Replace("{InitAdmin}", FSRadioMain.Instance.User.IsAdmin ? InitAdmin() : string.Empty);
      result = result.Replace("{LoadAdmin}", FSRadioMain.Instance.User.IsAdmin ? LoadAdmin() : string.Empty);
      result = result.Replace("{RefreshAdmin}", FSRadioMain.Instance.User.IsAdmin ? RefreshAdmin() : string.Empty);
      result = result.Replace("{ShowAdmin}", FSRadioMain.Instance.User.IsAdmin ? ShowAdmin() : string.Empty);
      result = result.Replace("{SetAdmin1}", FSRadioMain.Instance.User.IsAdmin ? SetAdmin1() : string.Empty);
      result = result.Replace("{SetAdmin2}", FSRadioMain.Instance.User.IsAdmin ? SetAdmin2() : string.Empty);
      result = result.Replace("{SetAdmin3}", FSRadioMain.Instance.User.IsAdmin ? SetAdmin3() : string.Empty);
      result = result.Replace("{SetAdmin4}", FSRadioMain.Instance.User.IsAdmin ? SetAdmin4() : string.Empty);
      result = result.Replace("{SetAdmin5}", FSRadioMain.Instance.User.IsAdmin ? SetAdmin5() : string.Empty);
      result = result.Replace("{SetAdmin6}", FSRadioMain.Instance.User.IsAdmin ? SetAdmin6() : string.Empty);
      result = result.Replace("{SetAdmin7}", FSRadioMain.Instance.User.IsAdmin ? SetAdmin7() : string.Empty);
      result = result.Replace("{SetAdmin8}", FSRadioMain.Instance.User.IsAdmin ? SetAdmin8() : string.Empty);
      result = result.Replace("{SetAdmin9}", FSRadioMain.Instance.User.IsAdmin ? SetAdmin9() : string.Empty);
      // The map type enum is written as its integer value, not its name.
      result = result.Replace("\"{MapType}\"", ((int)FSRadioMain.Instance.Settings.MapType).ToString());
      // Aircraft details are substituted for every user, admin or not.
      result = result.Replace("{AircraftDetails}", AircraftDetails());
      result = result.Replace("\"{OaipAirports}\"", FSRadioMain.Instance.Settings.OpenAIPAirports.ToString().ToLower());
      result = result.Replace("\"{OaipAirspaces}\"", FSRadioMain.Instance.Settings.OpenAIPAirspaces.ToString().ToLower());
      result = result.Replace("\"{OaipNavaids}\"", FSRadioMain.Instance.Settings.OpenAIPNavaids.ToString().ToLower());
      result = result.Replace("\"{OaipReportingPoints}\"", FSRadioMain.Instance.Settings.OpenAIPReportingPoints.ToString().ToLower());
      result = result.Replace("\"{OaipObstacles}\"", FSRadioMain.Instance.Settings.OpenAIPObstacles.ToString().ToLower());
      result = result.Replace("\"{OaipHangGlidings}\"", FSRadioMain.Instance.Settings.OpenAIPHangGlidings.ToString().ToLower());
      result = result.Replace("\"{OaipHotspots}\"", FSRadioMain.Instance.Settings.OpenAIPHotspots.ToString().ToLower());
      // "All layers" is true only when all seven OpenAIP layer settings are enabled.
      result = result.Replace("\"{OaipAll}\"", (FSRadioMain.Instance.Settings.OpenAIPAirports && FSRadioMain.Instance.Settings.OpenAIPAirspaces && FSRadioMain.Instance.Settings.OpenAIPNavaids && FSRadioMain.Instance.Settings.OpenAIPReportingPoints && FSRadioMain.Instance.Settings.OpenAIPObstacles && FSRadioMain.Instance.Settings.OpenAIPHangGlidings && FSRadioMain.Instance.Settings.OpenAIPHotspots).ToString().ToLower());
      // A layer group is marked available when its credential is set. OpenAIP and OpenWeather
      // treat whitespace-only values as absent, while the aviation weather token only needs to be
      // non-empty.
      result = result.Replace("\"{OaipAvailable}\"", (!string.IsNullOrWhiteSpace(FSRadioMain.Instance.Settings.OpenAIPClientIDToken)).ToString().ToLower());
      result = result.Replace("\"{OwmClouds}\"", FSRadioMain.Instance.Settings.OpenWeatherClouds.ToString().ToLower());
      result = result.Replace("\"{OwmPressure}\"", FSRadioMain.Instance.Settings.OpenWeatherPressure.ToString().ToLower());
      result = result.Replace("\"{OwmWind}\"", FSRadioMain.Instance.Settings.OpenWeatherWind.ToString().ToLower());
      result = result.Replace("\"{OwmTemperature}\"", FSRadioMain.Instance.Settings.OpenWeatherTemperature.ToString().ToLower());
      result = result.Replace("\"{OwmPrecipitation}\"", FSRadioMain.Instance.Settings.OpenWeatherPrecipitation.ToString().ToLower());
      result = result.Replace("\"{OwmRadar}\"", FSRadioMain.Instance.Settings.OpenWeatherRadar.ToString().ToLower());
      result = result.Replace("\"{OwmAvailable}\"", (!string.IsNullOrWhiteSpace(FSRadioMain.Instance.Settings.OpenWeatherAPIKey)).ToString().ToLower());
      result = result.Replace("\"{AvwxAvailable}\"", (!string.IsNullOrEmpty(FSRadioMain.Instance.Settings.AviationWeatherAPIToken)).ToString().ToLower());
      return this.StringResponseAsync(result, "text/javascript");
    }

    [WebApiHandler(HttpVerbs.Get, "/radio-handler.js")]
    public Task<bool> GetRadioHandler() {
      string result = Tools.GetEmbededWebResource("radio-handler.js");
      // The radio filter distance is fixed at 5.
      result = result.Replace("\"{MaxFilterDistance}\"", (5).ToString());
      return this.StringResponseAsync(result, "text/javascript");
    }

    #endregion

    #region GPS Handler Admin Methods

    /// <summary>
    /// Returns switch cases keyed on the message codes 30, 31, 40 and 41. An array payload replaces
    /// the whole FlightShare or VATSIM list inside LockCallback('activeflights'), then clears,
    /// reprocesses and refreshes markers. A single object updates one flight.
    /// </summary>
    private string GetCommonAdminScript() {
      StringBuilder sb_admin = new StringBuilder();
      sb_admin.AppendLine("	case 30: // FlightShare Flights");
      sb_admin.AppendLine("			{");
      sb_admin.AppendLine("				var result = JSON.parse(msg.data);");
      sb_admin.AppendLine("				if (Array.isArray(result)) {");
      // Holding the 'activeflights' lock keeps the list swap and marker rebuild from interleaving
      // with other work that uses the same lock name.
      sb_admin.AppendLine("						LockCallback('activeflights', () => {");
      sb_admin.AppendLine("						gpsHandler.flightShareAircraft = result;");
      sb_admin.AppendLine("						gpsHandler.clearMarkers('flightshare');");
      sb_admin.AppendLine("						gpsHandler.loadingFlightShare = false;");
      sb_admin.AppendLine("						gpsHandler.processFlightShare(result);");
      sb_admin.AppendLine("						gpsHandler.refreshing = false;");
      sb_admin.AppendLine("						gpsHandler.refreshMap(false);");
      sb_admin.AppendLine("					});");
      sb_admin.AppendLine("				} else {");
      sb_admin.AppendLine("					gpsHandler.processFlightShareFlight(result);");
      sb_admin.AppendLine("				}");
      sb_admin.AppendLine("			}");
      sb_admin.AppendLine("			break;");
      sb_admin.AppendLine("		case 31: // VATSIM Flights");
      sb_admin.AppendLine("			{");
      sb_admin.AppendLine("				var result = JSON.parse(msg.data);");
      sb_admin.AppendLine("				if (Array.isArray(result)) {");
      sb_admin.AppendLine("						LockCallback('activeflights', () => {");
      sb_admin.AppendLine("						gpsHandler.vatSimAircraft = result;");
      sb_admin.AppendLine("						gpsHandler.clearMarkers('vatsim');");
      sb_admin.AppendLine("						gpsHandler.loadingVatSim = false;");
      sb_admin.AppendLine("						gpsHandler.processVatSim(result);");
      sb_admin.AppendLine("						gpsHandler.refreshing = false;");
      sb_admin.AppendLine("						gpsHandler.refreshMap(false);");
      sb_admin.AppendLine("					});");
      sb_admin.AppendLine("				} else {");
      sb_admin.AppendLine("					gpsHandler.processVatSimFlight(result);");
      sb_admin.AppendLine("				}");
      sb_admin.AppendLine("			}");
      sb_admin.AppendLine("			break;");
      sb_admin.AppendLine("		case 40: // Remove FlightShare Traffic");
      sb_admin.AppendLine("			LockCallback('activeflights', () => {");
      sb_admin.AppendLine("			{");
      sb_admin.AppendLine("				var result = JSON.parse(msg.data);");
      // A null payload clears every marker of this type and drops the list. Any other value is
      // treated as a flight id, and the marker 'flightshare_' plus that id is removed.
      sb_admin.AppendLine("				if (result === null) {");
      sb_admin.AppendLine("					gpsHandler.clearMarkers('flightshare');");
      sb_admin.AppendLine("					gpsHandler.flightShareAircraft = null;");
      sb_admin.AppendLine("				} else {");
      sb_admin.AppendLine("					gpsHandler.removeMarker('flightshare_' + result);");
      sb_admin.AppendLine("				}");
      sb_admin.AppendLine("			}");
      sb_admin.AppendLine("			});");
      sb_admin.AppendLine("			break;");
      sb_admin.AppendLine("		case 41: // Remove VatSim Traffic");
      sb_admin.AppendLine("			LockCallback('activeflights', () => {");
      sb_admin.AppendLine("			{");
      sb_admin.AppendLine("				var result = JSON.parse(msg.data);");
      // Same rule as above for VATSIM: null clears all VATSIM markers; otherwise only the marker
      // 'vatsim_' plus the id is removed.
      sb_admin.AppendLine("				if (result === null) {");
      sb_admin.AppendLine("					gpsHandler.clearMarkers('vatsim');");
      sb_admin.AppendLine("					gpsHandler.vatSimAircraft = null;");
      sb_admin.AppendLine("				} else {");
      sb_admin.AppendLine("					gpsHandler.removeMarker('vatsim_' + result);");
      sb_admin.AppendLine("				}");
      sb_admin.AppendLine("			}");
      sb_admin.AppendLine("			});");
      sb_admin.AppendLine("			break;");
      return sb_admin.ToString();
    }

    /// <summary>
    /// Applies incoming GPS settings only when they differ from the handler's current flags.
    /// Turning a traffic type off also clears its markers and nulls its list, so stale aircraft do
    /// not remain on the map.
    /// </summary>
    private string SetAdmin3() {
      // SetGps
      StringBuilder sb_admin = new StringBuilder();
      sb_admin.AppendLine("if (gpsHandler.showFlightShare !== gps.showFlightShare) {");
      sb_admin.AppendLine("	gpsHandler.showFlightShare = gps.showFlightShare;");
      sb_admin.AppendLine("	if (!gpsHandler.showFlightShare) {");
      sb_admin.AppendLine("		gpsHandler.clearMarkers('flightshare');");
      sb_admin.AppendLine("		gpsHandler.flightShareAircraft = null;");
      sb_admin.AppendLine("	}");
      sb_admin.AppendLine("}");
      sb_admin.AppendLine("if (gpsHandler.showVatSim !== gps.showVatSim) {");
      sb_admin.AppendLine("	gpsHandler.showVatSim = gps.showVatSim;");
      sb_admin.AppendLine("	if (!gpsHandler.showVatSim) {");
      sb_admin.AppendLine("		gpsHandler.clearMarkers('vatsim');");
      sb_admin.AppendLine("		gpsHandler.vatSimAircraft = null;");
      sb_admin.AppendLine("	}");
      sb_admin.AppendLine("}");
      return sb_admin.ToString();
    }

    /// <summary>
    /// Returns case fragments that give index i of the first row whose data-type ranks after the
    /// requested type, in the order flightshare, vatsim, aitraffic. A flightshare lookup stops at
    /// vatsim or aitraffic rows; a vatsim lookup stops only at aitraffic rows.
    /// </summary>
    private string SetAdmin2() {
      // SetMarkersOfType
      StringBuilder sb_admin = new StringBuilder();
      sb_admin.AppendLine("case 'flightshare':");
      sb_admin.AppendLine("	if (row.getAttribute(\"data-type\") === 'vatsim' || row.getAttribute(\"data-type\") === 'aitraffic') {");
      sb_admin.AppendLine("		return i;");
      sb_admin.AppendLine("	}");
      sb_admin.AppendLine("	break;");
      sb_admin.AppendLine("case 'vatsim':");
      sb_admin.AppendLine("	if (row.getAttribute(\"data-type\") === 'aitraffic') {");
      sb_admin.AppendLine("		return i;");
      sb_admin.AppendLine("	}");
      sb_admin.AppendLine("	break;");
      return sb_admin.ToString();
    }

    /// <summary>
    /// Syncs the two admin checkbox images with the handler's current showFlightShare and
    /// showVatSim flags.
    /// </summary>
    private string SetAdmin1() {
      // SetGps
      StringBuilder sb_admin = new StringBuilder();
      sb_admin.AppendLine("commonHandler.setChecked('chkShowFlightShareImg', gpsHandler.showFlightShare);");
      sb_admin.AppendLine("commonHandler.setChecked('chkShowVatSimImg', gpsHandler.showVatSim);");
      return sb_admin.ToString();
    }

    /// <summary>
    /// Emits object-literal properties with trailing commas, so the fragment must sit inside a
    /// larger settings object. Each flag is true only when data-checked is exactly the string
    /// 'true'.
    /// </summary>
    private string SetAdmin4() {
      // SetSettings
      StringBuilder sb_admin = new StringBuilder();
      sb_admin.AppendLine("showFlightShare: (gpsHandler.dom.chkShowFlightShare.getAttribute('data-checked') === 'true' ? true : false),");
      sb_admin.AppendLine("showVatSim: (gpsHandler.dom.chkShowVatSim.getAttribute('data-checked') === 'true' ? true : false),");
      return sb_admin.ToString();
    }

    /// <summary>
    /// Caches the admin checkbox img elements on gpsHandler.dom before setting their checked state.
    /// SetAdmin4, SetAdmin8 and SetAdmin9 read these cached elements.
    /// </summary>
    private string SetAdmin5() {
      // LoadAdmin
      StringBuilder sb_admin = new StringBuilder();
      sb_admin.AppendLine("gpsHandler.dom.chkShowFlightShare = document.getElementById(\"chkShowFlightShareImg\");");
      sb_admin.AppendLine("gpsHandler.dom.chkShowVatSim = document.getElementById(\"chkShowVatSimImg\");");
      sb_admin.AppendLine("commonHandler.setChecked('chkShowFlightShareImg', gpsHandler.showFlightShare);");
      sb_admin.AppendLine("commonHandler.setChecked('chkShowVatSimImg', gpsHandler.showVatSim);");
      return sb_admin.ToString();
    }

    /// <summary>
    /// Returns switch cases that give a fixed marker colour for vatsim and for flightshare
    /// aircraft.
    /// </summary>
    private string SetAdmin6() {
      // GetMarkerColor
      StringBuilder sb_admin = new StringBuilder();
      sb_admin.AppendLine("case 'vatsim':");
      sb_admin.AppendLine("	return \"#008000\";");
      sb_admin.AppendLine("case 'flightshare':");
      sb_admin.AppendLine("	return \"#FF0000\";");
      return sb_admin.ToString();
    }

    /// <summary>
    /// The fragment begins with "else if", so it only parses when placed directly after an if block
    /// in the template. Substring offsets skip the key prefixes: "flightshare_" is 12 characters
    /// and "vatsim_" is 7, matching the keys built in the message handlers.
    /// </summary>
    private string SetAdmin7() {
      // RemoveMarker
      StringBuilder sb_admin = new StringBuilder();
      sb_admin.AppendLine("else if (key.startsWith(\"flightshare\") && gpsHandler.flightShareAircraft !== null) {");
      sb_admin.AppendLine("	type = \"flightshare\";");
      sb_admin.AppendLine("	id = key.substring(12);");
      // The aircraft is located by id in its list and spliced out, so the stored list stays in
      // step with the removed marker.
      sb_admin.AppendLine("	var pos = gpsHandler.getAircraftIndex(id, gpsHandler.flightShareAircraft);");
      sb_admin.AppendLine("	gpsHandler.flightShareAircraft.splice(pos, 1);");
      sb_admin.AppendLine("} else if (key.startsWith(\"vatsim\") && gpsHandler.vatSimAircraft !== null) {");
      sb_admin.AppendLine("	type = \"vatsim\";");
      sb_admin.AppendLine("	id = key.substring(7);");
      sb_admin.AppendLine("	var pos = gpsHandler.getAircraftIndex(id, gpsHandler.vatSimAircraft);");
      sb_admin.AppendLine("	gpsHandler.vatSimAircraft.splice(pos, 1);");
      sb_admin.AppendLine("}");
      return sb_admin.ToString();
    }

    /// <summary>
    /// Resets any admin checkbox that is not checked to the plain checkbox icon.
    /// </summary>
    private string SetAdmin8() {
      // Refresh AutoRefreshCheckBoxes
      StringBuilder sb_admin = new StringBuilder();
      sb_admin.AppendLine("if (gpsHandler.dom.chkShowFlightShare.getAttribute('data-checked') !== 'true') {");
      sb_admin.AppendLine("				gpsHandler.dom.chkShowFlightShare.src = commonIcons['checkbox'];");
      sb_admin.AppendLine("			}");
      sb_admin.AppendLine("			if (gpsHandler.dom.chkShowVatSim.getAttribute('data-checked') !== 'true') {");
      sb_admin.AppendLine("				gpsHandler.dom.chkShowVatSim.src = commonIcons['checkbox'];");
      sb_admin.AppendLine("			}");
      return sb_admin.ToString();
    }

    /// <summary>
    /// Mirror of SetAdmin8: any admin checkbox whose data-checked is 'true' gets the checked icon.
    /// </summary>
    private string SetAdmin9() {
      // Refresh AutoRefreshCheckBoxes
      StringBuilder sb_admin = new StringBuilder();
      sb_admin.AppendLine("if (gpsHandler.dom.chkShowFlightShare.getAttribute('data-checked') === 'true') {");
      sb_admin.AppendLine("				gpsHandler.dom.chkShowFlightShare.src = commonIcons['checkbox_checked'];");
      sb_admin.AppendLine("			}");
      sb_admin.AppendLine("			if (gpsHandler.dom.chkShowVatSim.getAttribute('data-checked') === 'true') {");
      sb_admin.AppendLine("				gpsHandler.dom.chkShowVatSim.src = commonIcons['checkbox_checked'];");
      sb_admin.AppendLine("			}");
      return sb_admin.ToString();
    }

    #endregion

  }
}
