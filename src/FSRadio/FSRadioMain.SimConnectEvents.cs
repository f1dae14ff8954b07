/*
 * Connects flight simulator events to the radio player, the GPS route and the map, and also
 * handles the Spotify token and answers player status queries from any thread. OnRecvOpen
 * subscribes to the simulator's system events and builds the FLIGHTDATA definition. After that,
 * the SIM event switches the once-per-second data request on or off, and the pause, crash and
 * flight plan events change playback and the route. A quit message and any exception in the event
 * handler both go through CloseSimConnect, which resets the connection state and the map markers.
 * The Spotify methods share the isAuthenticating flag so that only one code exchange or refresh
 * runs at a time.
 */
using System;
using System.Collections.Concurrent;
using System.Timers;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using static FSRadio.ExtensionMethods;
using Microsoft.FlightSimulator.SimConnect;
using System.IO;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Modules;
using System.Drawing.Drawing2D;
using System.Security.Policy;
using SpotifyAPI.Web;
using SpotifyAPI.Web.Auth;
using SpotifyAPI.Web.Models;
using System.Web;
using MarkdownDeep;
using System.Runtime.CompilerServices;
using System.Net.Http;
using System.Runtime;
using LibVLCSharp.Shared;
using System.Web.UI.WebControls;
using Monitor = System.Threading.Monitor;
using Newtonsoft.Json.Converters;
using System.Runtime.Remoting.Messaging;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using GMap.NET;
using GMap.NET.WindowsForms;
using System.Speech.Synthesis;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        #region SimConnect Boilerplate

        /// <summary>
        /// Sends each subscribed system event to its own branch, picked by uEventID. Any exception
        /// that escapes a branch goes to the outer catch, which tears down the whole SimConnect
        /// session.
        /// </summary>
        private void MicrosoftSimConnect_OnRecvEvent(SimConnect sender, SIMCONNECT_RECV_EVENT data)
        {
            try
            {
                // For Pause, dwData is nonzero while the simulator is paused. Playback is paused
                // and resumed only when Settings.PauseInMenus is on.
                if (data.uEventID == (uint)EVENT_ID.PAUSE)
                {
                    bool state = Convert.ToBoolean(data.dwData);
                    // Only a source that is actually playing gets paused. IsPaused and
                    // LastTypePlayed record what was interrupted, so the unpause branch knows what
                    // to restart.
                    if (state && Settings.PauseInMenus)
                    {
                        if ((RadioStatus.type.Equals(StationType.Spotify.ToString(), StringComparison.OrdinalIgnoreCase) && RadioStatus.spotify.playstate == SpotifyState.Playing) || (RadioStatus.type.Equals(StationType.Internet.ToString(), StringComparison.OrdinalIgnoreCase) && RadioStatus.radio.playstate == VLCState.Playing))
                        {
                            IsPaused = true;
                            LastTypePlayed = GetStationTypeFromString(RadioStatus.type);
                            // Both players are paused whichever one was playing, so neither keeps
                            // sounding during the pause.
                            PauseInternetPlayer();
                            PauseSpotify();
                        }
                    }
                    else if (!state && IsPaused && Settings.PauseInMenus)
                    {
                        IsPaused = false;
                        // Resumes only if the remembered source is still paused. For the internet
                        // player, the app's own IsPlayerPaused flag counts as paused even when VLC
                        // reports another state.
                        if ((LastTypePlayed == StationType.Spotify && RadioStatus.spotify.playstate == SpotifyState.Paused) || (LastTypePlayed == StationType.Internet && (RadioStatus.radio.playstate == VLCState.Paused || IsPlayerPaused)))
                        {
                            if (Settings.Power)
                            {
                                // With a connection, the battery master must be on and FlightId
                                // nonzero before playback restarts. Without a connection, the
                                // battery and flight checks are skipped.
                                if ((BatteryMaster && IsConnected && FlightId != 0) || !IsConnected)
                                {
                                    if (!Crashed)
                                    {
                                        if (LastTypePlayed == StationType.Internet)
                                        {
                                            StartInternetPlayer();
                                        }
                                        else if (LastTypePlayed == StationType.Spotify)
                                        {
                                            // StartSpotify gets false here. Its meaning is set
                                            // inside StartSpotify, which is not in this file.
                                            StartSpotify(false);
                                        }
                                    }
                                }
                            }
                        }
                        // Cleared even when nothing was restarted, so a later unpause can't act on
                        // an older pause.
                        LastTypePlayed = StationType.None;
                    }
                }
                else if (data.uEventID == (uint)EVENT_ID.SIM)
                {
                    // For the SIM event, dwData is nonzero while a flight is running and zero when
                    // the simulator leaves it.
                    IsRunning = Convert.ToBoolean(data.dwData);
                    if (!IsRunning)
                    {
                        // SIMCONNECT_PERIOD.NEVER cancels the FLIGHTDATA subscription that the
                        // running branch started, so no position updates come in while no flight
                        // is active.
                        MicrosoftSimConnect.RequestDataOnSimObject(DATA_REQUEST_ID.SUBSCRIBE_REQ, DATA_DEFINE_ID.FLIGHTDATA, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_OBJECT_ID_USER, SIMCONNECT_PERIOD.NEVER, SIMCONNECT_DATA_REQUEST_FLAG.DEFAULT, 0, 0, 0);
                        // Resets position, flight and previous update. Sends an empty Weather
                        // object to socket clients so they show no stale readings.
                        GeoLocation = new LatLong(0.0, 0.0);
                        Flight = null;
                        prevUpdate = null;
                        Weather weather = new Weather();
                        weatherJson = JsonConvert.SerializeObject(weather);
                        SendSocketData(EventType.Weather, weatherJson);
                        windMarker.Heading = 0;
                        windMarker.Velocity = 0;
                        windMarker.Direction = 0;
                        // Sets the temperature marker to the freezing point in whichever scale it
                        // shows: 0 for Celsius, otherwise 32.
                        temperatureMarker.Temperature = temperatureMarker.TemperatureScale == TemperatureScale.Celcius ? 0 : 32;
                        InvalidateMap();
                    }
                    else
                    {
                        // Asks for the FLIGHTDATA block on the user aircraft once per second for
                        // as long as the flight runs.
                        MicrosoftSimConnect.RequestDataOnSimObject(DATA_REQUEST_ID.SUBSCRIBE_REQ, DATA_DEFINE_ID.FLIGHTDATA, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_OBJECT_ID_USER, SIMCONNECT_PERIOD.SECOND, SIMCONNECT_DATA_REQUEST_FLAG.DEFAULT, 0, 0, 0);
                    }
                }
                else if (data.uEventID == (uint)EVENT_ID.CRASHED)
                {
                    // Crashed stays set until CloseSimConnect clears it. While it is set, the
                    // unpause branch above won't restart playback.
                    Crashed = true;
                    SendRadioStatus();
                }
                else if (data.uEventID == (uint)EVENT_ID.FLIGHTPLANACTIVATED || data.uEventID == (uint)EVENT_ID.FLIGHTLOADED)
                {
                    // Both events carry a file path, so the generic event record is cast to the
                    // filename variant to read szFileName.
                    var filepath = (SIMCONNECT_RECV_EVENT_FILENAME)data;
                    // A route the user defined is left alone. Only a route that came from the
                    // simulator is replaced by the loaded plan.
                    if (!Settings.GpsRoute.UserDefined)
                    {
                        // Reading and parsing errors are swallowed here so that a missing or
                        // malformed plan file doesn't reach the outer catch and close the
                        // connection.
                        try
                        {
                            var xml = File.ReadAllText(filepath.szFileName);
                            if (!string.IsNullOrEmpty(xml))
                            {
                                var flightPlan = (FlightPlanBase)SerializerHelper.FromXml(xml, typeof(FlightPlanBase));
                                if (flightPlan != null)
                                {
                                    var route = Settings.GpsRoute;
                                    // Sets flightPointAdded before the old waypoints are cleared
                                    // and the new ones added.
                                    flightPointAdded = true;
                                    route.Waypoints.Clear();

                                    for (int x = 0; x < flightPlan.FlightPlan.ATCWaypoints.Count; x++)
                                    {
                                        // WorldPosition is split on commas. Part 0 becomes the
                                        // latitude and part 1 the longitude, and any further parts
                                        // are ignored.
                                        var wp = flightPlan.FlightPlan.ATCWaypoints[x].WorldPosition.Split(',');
                                        var waypoint = new Waypoint()
                                        {
                                            Latitude = wp[0].LatLongToDouble(),
                                            Longitude = wp[1].LatLongToDouble(),
                                            Active = x == 0
                                        };
                                        route.Waypoints.Add(waypoint);
                                    }
                                    // Writes the route back through the setting, pushes it to
                                    // socket clients (true is passed as the third argument), then
                                    // reloads it on the map.
                                    Settings.GpsRoute = route;
                                    SendSocketData(EventType.SetFlightPlan, route, true);
                                    LoadGpsRoute();
                                }
                            }
                        }
                        catch (Exception) { }
                    }
                }
                else if (data.uEventID == (uint)EVENT_ID.FLIGHTPLANDEACTIVATED)
                {
                    // When a plan is deactivated, the same flow runs with an empty waypoint list,
                    // again only if the route isn't user defined.
                    if (!Settings.GpsRoute.UserDefined)
                    {
                        var route = Settings.GpsRoute;
                        route.Waypoints.Clear();
                        Settings.GpsRoute = route;
                        SendSocketData(EventType.SetFlightPlan, route, true);
                        LoadGpsRoute();
                    }
                }
            }
            catch (Exception)
            {
                // Any failure in handling an event is treated as a lost connection, and the full
                // reset in CloseSimConnect runs.
                CloseSimConnect();
            }
        }

        /// <summary>
        /// When the simulator quits, this runs the same teardown as a failed event.
        /// </summary>
        void MicrosoftSimConnect_OnRecvQuit(SimConnect sender, SIMCONNECT_RECV data)
        {
            CloseSimConnect();
        }

        /// <summary>
        /// Returns the app to its disconnected state. Crash flags are cleared, BatteryMaster is set
        /// to true so the battery check stops blocking playback, the SimConnect object is disposed
        /// and cleared, weather and map markers are reset, and power is set again from the stored
        /// Power setting.
        /// </summary>
        void CloseSimConnect()
        {
            IsConnected = false;
            Crashed = false;
            CrashHandled = false;
            BatteryMaster = true;
            try
            {
                // The null check lets this run more than once, for example after a quit message
                // and then an event error. Dispose exceptions are swallowed so the rest of the
                // reset still runs.
                if (MicrosoftSimConnect != null)
                {
                    MicrosoftSimConnect.Dispose();
                    MicrosoftSimConnect = null;
                }
            }
            catch (Exception) { }
            Flight = null;
            Weather weather = new Weather();
            weatherJson = JsonConvert.SerializeObject(weather);
            SendSocketData(EventType.Weather, weatherJson);
            windMarker.Heading = 0;
            windMarker.Velocity = 0;
            windMarker.Direction = 0;
            temperatureMarker.Temperature = temperatureMarker.TemperatureScale == TemperatureScale.Celcius ? 0 : 32;
            InvalidateMap();
            SetFlightSimStatus();
            // After the reset, GetLocalPosition is called with false and Shutdown with false. What
            // those arguments select is defined in those methods.
            GetLocalPosition(false);
            Shutdown(false);
            // The three power buttons are enabled only when the stored power setting is on.
            // SetPower then gets Settings.Power combined with that enabled state.
            btnPowerSpotify.Enabled = btnPowerRadio.Enabled = btnPowerGps.Enabled = Settings.Power;
            SetPower(Settings.Power && btnPowerSpotify.Enabled);
            SendRadioStatus();
        }

        /// <summary>
        /// Runs once SimConnect confirms the connection. Registers every system event the event
        /// handler expects, then defines the FLIGHTDATA block that the SIM event later subscribes
        /// to.
        /// </summary>
        void MicrosoftSimConnect_OnRecvOpen(SimConnect sender, SIMCONNECT_RECV_OPEN data)
        {

            // The strings are the simulator's system event names, and each is tied to a local
            // EVENT_ID value that comes back as uEventID.
            MicrosoftSimConnect.SubscribeToSystemEvent(EVENT_ID.SIM, "Sim");
            MicrosoftSimConnect.SubscribeToSystemEvent(EVENT_ID.CRASHED, "Crashed");
            MicrosoftSimConnect.SubscribeToSystemEvent(EVENT_ID.PAUSE, "Pause");
            MicrosoftSimConnect.SubscribeToSystemEvent(EVENT_ID.FLIGHTLOADED, "FlightLoaded");
            MicrosoftSimConnect.SubscribeToSystemEvent(EVENT_ID.FLIGHTPLANACTIVATED, "FlightPlanActivated");
            MicrosoftSimConnect.SubscribeToSystemEvent(EVENT_ID.FLIGHTPLANDEACTIVATED, "FlightPlanDeactivated");
            MicrosoftSimConnect.SubscribeToSystemEvent(EVENT_ID.OBJECTADDED, "ObjectAdded");
            MicrosoftSimConnect.SubscribeToSystemEvent(EVENT_ID.OBJECTREMOVED, "ObjectRemoved");

            // SimConnect packs the requested variables in the order they are added, so this
            // sequence must match the field order of the FLIGHT_DATA struct registered below.
            // String variables use STRING256 and pass no units.
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "TITLE", null, SIMCONNECT_DATATYPE.STRING256, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "ATC AIRLINE", null, SIMCONNECT_DATATYPE.STRING256, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "ATC FLIGHT NUMBER", null, SIMCONNECT_DATATYPE.STRING256, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "ATC MODEL", null, SIMCONNECT_DATATYPE.STRING256, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "ATC TYPE", null, SIMCONNECT_DATATYPE.STRING256, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "ATC ID", null, SIMCONNECT_DATATYPE.STRING256, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "CATEGORY", null, SIMCONNECT_DATATYPE.STRING256, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "ENGINE TYPE", "Enum", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            // Position, speed and attitude variables, each with a unit string that SimConnect
            // converts to before sending.
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "PLANE LATITUDE", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "PLANE LONGITUDE", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "PLANE ALTITUDE", "feet", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "AIRSPEED INDICATED", "knots", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "AIRSPEED TRUE", "knots", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "GROUND VELOCITY", "knots", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "SIM ON GROUND", "bool", SIMCONNECT_DATATYPE.INT32, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "PLANE HEADING DEGREES MAGNETIC", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "PLANE HEADING DEGREES TRUE", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "PLANE PITCH DEGREES", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "PLANE BANK DEGREES", "degrees", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "VERTICAL SPEED", "feet/second", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            // COM frequencies are requested in kHz as INT32. Transmit, receive and status flags
            // are also INT32 values.
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "COM ACTIVE FREQUENCY:1", "Khz", SIMCONNECT_DATATYPE.INT32, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "COM ACTIVE FREQUENCY:2", "Khz", SIMCONNECT_DATATYPE.INT32, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "COM TRANSMIT:1", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "COM TRANSMIT:2", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "COM STATUS:1", "Enum", SIMCONNECT_DATATYPE.INT32, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "COM STATUS:2", "Enum", SIMCONNECT_DATATYPE.INT32, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "COM RECEIVE:1", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "COM RECEIVE:2", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            // The transponder code is requested in Bco16 units.
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "TRANSPONDER CODE:1", "Bco16", SIMCONNECT_DATATYPE.INT32, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            // Battery and avionics master switches. The battery value feeds BatteryMaster, which
            // other methods in this file check before playing.
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "ELECTRICAL MASTER BATTERY:1", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "AVIONICS MASTER SWITCH:1", "Bool", SIMCONNECT_DATATYPE.INT32, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            // Wind speed, wind direction and outside air temperature, which drive the wind and
            // temperature markers reset elsewhere in this file.
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "AMBIENT WIND VELOCITY", "knots", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "AMBIENT WIND DIRECTION", "degrees",  SIMCONNECT_DATATYPE.FLOAT64, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);
            MicrosoftSimConnect.AddToDataDefinition(DATA_DEFINE_ID.FLIGHTDATA, "AMBIENT TEMPERATURE", "celsius", SIMCONNECT_DATATYPE.FLOAT64, 0.0f, Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            // Must come after every AddToDataDefinition call so the struct covers the complete
            // definition.
            MicrosoftSimConnect.RegisterDataDefineStruct<FLIGHT_DATA>(DATA_DEFINE_ID.FLIGHTDATA);

            // Maps the local HEADING_BUG_SET ID to the simulator event of the same name, so the
            // app can refer to it by ID.
            MicrosoftSimConnect.MapClientEventToSimEvent(EVENT_ID.HEADING_BUG_SET, "HEADING_BUG_SET");
        }

        #endregion

        #region Spotify Logic

        /// <summary>
        /// Every assignment is also saved to application settings. If the new token is already
        /// expired, a refresh starts. While isAuthenticating is set, that nested RefreshToken call
        /// finds nothing to do and returns.
        /// </summary>
        public Token Token
        {
            get { return _token; }
            set
            {

                Properties.Settings.Default.Token = _token = value;
                Properties.Settings.Default.Save();
                if (_token != null && _token.IsExpired())
                {
                    RefreshToken();
                }
            }
        }

        /// <summary>
        /// Starts the browser authorization flow only when there is no valid token, no flow or
        /// refresh is already running, and the auth object exists. AuthOnAuthReceived finishes the
        /// flow and clears isAuthenticating.
        /// </summary>
        public void Authenticate()
        {
            if (Token == null || Token.IsExpired())
            {
                if (!isAuthenticating && authorizationCodeAuth != null)
                {
                    isAuthenticating = true;
                    authorizationCodeAuth.Start();
                    authorizationCodeAuth.OpenBrowser();
                }
            }
        }

        /// <summary>
        /// Refreshes only when a token exists, has expired, carries a refresh token, and no other
        /// exchange is running. If the token is missing or expired and can't be refreshed here, it
        /// falls back to the full Authenticate flow.
        /// </summary>
        public async void RefreshToken()
        {
            if (authorizationCodeAuth != null)
            {
                if (Token != null && Token.IsExpired() && !string.IsNullOrEmpty(Token.RefreshToken) && !isAuthenticating)
                {
                    isAuthenticating = true;
                    // Assigning through the Token property saves the new token to settings.
                    Token = await authorizationCodeAuth.RefreshToken(Token.RefreshToken);
                    if (Token != null)
                    {
                        // The first valid token creates the Web API client and loads the library.
                        // Later tokens only replace its access token and type. Playlists reload
                        // only if the albums or playlists list is still empty.
                        if (SpotifyAPI == null)
                        {
                            SpotifyAPI = new SpotifyWebAPI() { AccessToken = Token.AccessToken, TokenType = Token.TokenType };
                            LoadPlayists();
                        }
                        else
                        {
                            SpotifyAPI.AccessToken = Token.AccessToken;
                            SpotifyAPI.TokenType = Token.TokenType;
                            if(SpotifyAlbums.Count ==0 || SpotifyPlayLists.Count == 0)
                            {
                                LoadPlayists();
                            }
                        }
                    }
                    // Cleared after the refresh whether or not it returned a token. If the awaited
                    // call throws, the flag is never reset, because this is an async void method
                    // with no catch.
                    isAuthenticating = false;
                }
                else if (Token == null || Token.IsExpired())
                {
                    Authenticate();
                }
            }
        }

        /// <summary>
        /// Runs when the browser flow returns an authorization code. Calls Stop on
        /// authorizationCodeAuth with 2000, exchanges the code for a token, and sets up the API
        /// client the same way RefreshToken does.
        /// </summary>
        private async void AuthOnAuthReceived(object sender, AuthorizationCode payload)
        {
            authorizationCodeAuth.Stop(2000);
            Token = await authorizationCodeAuth.ExchangeCode(payload.Code);
            if (Token != null)
            {
                if(SpotifyAPI == null)
                {
                    SpotifyAPI = new SpotifyWebAPI() { AccessToken = Token.AccessToken, TokenType = Token.TokenType };
                    LoadPlayists();
                }
                else
                {
                    SpotifyAPI.AccessToken = Token.AccessToken;
                    SpotifyAPI.TokenType = Token.TokenType;
                    if (SpotifyPlayLists.Count == 0 || SpotifyAlbums.Count == 0)
                    {
                        LoadPlayists();
                    }
                }
            }
            // Reset here so that a later Authenticate or RefreshToken call can start a new flow.
            isAuthenticating = false;
        }
        #endregion

        #region Generic Methods
        /// <summary>
        /// Keeps the saved window position only if the whole window rectangle lies inside one
        /// screen's bounds. A window that straddles two monitors also fails this test.
        /// </summary>
        protected void EnsureVisible()
        {
            Rectangle rect = new Rectangle(Settings.Location.X, Settings.Location.Y, Width, Height);
            Screen[] screens = Screen.AllScreens;
            foreach (var scrn in screens)
            {
                if (scrn.Bounds.Contains(rect))
                {
                    return;
                }
            }
            // Otherwise centres the window in the working area of the screen that holds the form.
            // For example, with X 0, width 1920 and a form width of 800, the new X is (1920 − 800)
            // / 2 = 560.
            Settings.Location = new Point(Screen.FromControl(this).WorkingArea.X + (Screen.FromControl(this).WorkingArea.Width - Width) / 2, Screen.FromControl(this).WorkingArea.Y + (Screen.FromControl(this).WorkingArea.Height - Height) / 2);
        }
        #endregion

        #region Public Methods



        /// <summary>
        /// Called from another thread, this re-invokes itself on the UI thread and returns false if
        /// that fails. It reports muted only when the form isn't closing, a player exists, VLC mute
        /// is on, and the player isn't flagged paused.
        /// </summary>
        public bool IsMuted()
        {
            if (InvokeRequired)
            {
                try
                {
                    return (bool)Invoke(new BooleanPropertyGetDelegate(IsMuted));
                }
                catch (Exception) { return false; }
            }
            else
            {
                try
                {       
                    return !IsClosing && _playerVLC != null && _playerVLC.Mute && !IsPlayerPaused;
                }
                catch (Exception) { }
                return false;
            }
        }
        /// <summary>
        /// Marshalled to the UI thread the same way as IsMuted. True only while the form isn't
        /// closing and the VLC player has media loaded.
        /// </summary>
        public bool RadioHasMedia()
        {
            if (InvokeRequired)
            {
                try
                {
                    return (bool)Invoke(new BooleanPropertyGetDelegate(RadioHasMedia));
                }
                catch (Exception) { return false; }
            }
            else
            {
                try
                {
                    return !IsClosing && _playerVLC != null && _playerVLC.Media != null;
                }
                catch (Exception) { }
                return false;
            }
        }

        /// <summary>
        /// Builds the status text shown for the current source and marshals to the UI thread first.
        /// The checks run in a fixed order: battery off, then power off (both only while
        /// connected), then the source type. Any unmatched case, or any exception, gives an empty
        /// string.
        /// </summary>
        public string GetRadioStatus()
        {
            if (InvokeRequired)
            {
                try
                {

                    return (string)Invoke(new StringPropertyGetDelegate(GetRadioStatus));
                }
                catch (Exception) { return string.Empty; }
            }
            else
            {
                try
                {
                    if (!BatteryMaster && IsConnected)
                        return "Master Battery Off";
                    if (!Settings.Power && IsConnected)
                        return "Power Off";
                    // RadioStatus.type is compared as an exact string with the lowercase enum
                    // name, unlike the case-insensitive comparison in the pause handler.
                    if (RadioStatus.type == StationType.Spotify.ToString().ToLower())
                    {
                        return RadioStatus.spotify.playstate.ToString();
                    }
                    else if (RadioStatus.type == StationType.Internet.ToString().ToLower())
                    {
                        // Stores the distance in nautical miles from the aircraft's current
                        // position to the station, so later readers of RadioStatus see the updated
                        // value.
                        RadioStatus.radio.station.distance = Tools.DistanceBetween(RadioStatus.radio.station.geo_lat, RadioStatus.radio.station.geo_long, GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, DistanceUnit.NauticalMiles);
                        // The reception range is the line of sight from the station's elevation
                        // and the aircraft's altitude, times 1.2. For example, a line of sight of
                        // 100 nm gives a 120 nm limit, and a station 130 nm away reports no
                        // signal.
                        if (Settings.EnableRadioDistanceFailureEffect && RadioStatus.radio.station.distance > Tools.LineofSight(RadioStatus.radio.station.elevation, Altitude) * Math.Max(1d, 1.2))
                        {
                            return NOSIGNAL;
                        }

                        // The buffering flag is checked before the VLC state, so it wins even when
                        // VLC says it is playing.
                        if (IsBuffering)
                        {
                            return "Buffering...";
                        }

                        if (!IsClosing && _playerVLC != null)
                        {
                            switch (_playerVLC.State)
                            {
                                // Stopped
                                case VLCState.Stopped:
                                    return "Stopped";
                                // Playing
                                case VLCState.Playing:
                                    // A stream that VLC still reports as Playing while the app's
                                    // pause flag is set is shown as Stopped.
                                    return IsPlayerPaused ? "Stopped" : "Playing";
                                //Paused
                                case VLCState.Paused:
                                    return "Paused";
                                //Buffering
                                case VLCState.Buffering:
                                    return "Buffering...";
                                //Opening
                                case VLCState.Opening:
                                    return "Connecting...";
                                case VLCState.NothingSpecial:
                                case VLCState.Ended:
                                case VLCState.Error:
                                    return string.Empty;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gives the same VLC state text as GetRadioStatus, but without the power, battery, source
        /// type or signal distance checks. States with no case here, such as Ended or Error, fall
        /// through to an empty string.
        /// </summary>
        public string GetPlayerStatusText()
        {
            if (InvokeRequired)
            {
                try
                {
                    return (string)Invoke(new StringPropertyGetDelegate(GetPlayerStatusText));
                }
                catch (Exception) { return string.Empty; }
            }
            else
            {
                try
                {
                    if (!IsClosing && _playerVLC != null)
                    {
                        if (!IsBuffering)
                        {
                            switch (_playerVLC.State)
                            {
                                // Stopped
                                case VLCState.Stopped:
                                    return "Stopped";
                                // Playing
                                case VLCState.Playing:
                                    return IsPlayerPaused ? "Stopped" : "Playing";
                                //Paused
                                case VLCState.Paused:
                                    return "Paused";
                                //Buffering
                                case VLCState.Buffering:
                                    return "Buffering...";
                                //Opening
                                case VLCState.Opening:
                                    return "Connecting...";
                            }
                        }
                        else
                        {
                            return "Buffering...";
                        }
                    }
                }
                catch (Exception)
                {
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gives the player state as a VLCState value. The buffering flag maps to Buffering and the
        /// app pause flag to Stopped. When the form is closing, no player exists, or an exception
        /// occurs, it returns NothingSpecial.
        /// </summary>
        public VLCState GetPlayerStatus()
        {
            if (InvokeRequired)
            {
                try
                {
                    return (VLCState)Invoke(new PlayStateGetDelegate(GetPlayerStatus));
                }
                catch (Exception) { return VLCState.NothingSpecial; }
            }
            else
            {
                try
                {
                    if (!IsClosing && _playerVLC != null)
                    {
                        if (IsBuffering)
                        {
                            return VLCState.Buffering;
                        }
                        else
                        {
                            return IsPlayerPaused ? VLCState.Stopped : _playerVLC.State;
                        }
                    }
                }
                catch (Exception)
                {
                }
                return VLCState.NothingSpecial;
            }
        }
        #endregion
    }
}
