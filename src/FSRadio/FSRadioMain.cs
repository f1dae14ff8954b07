/*
 * Holds part of the main window's state and behaviour for a radio app that follows a flight
 * simulator: it hosts an embedded web view, reads a pilot name from the registry, and keeps many
 * properties with simulator, radio, map and streaming state. The core logic is the Flight setter.
 * Assigning a new flight updates the airplane marker and calls UpdateFIP. Assigning null resets
 * crash and load flags, clears map overlays, restores the GPS route, stops playback if settings
 * ask for it, and sends socket events. It then returns the map to the physical position and powers
 * the radio off.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using LibVLCSharp.Shared;
using Microsoft.FlightSimulator.SimConnect;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using Newtonsoft.Json;
using SpotifyAPI.Web;
using SpotifyAPI.Web.Enums;
using SpotifyAPI.Web.Models;
using Unosquare.Labs.EmbedIO;
using Label = System.Windows.Forms.Label;
using Timer = System.Windows.Forms.Timer;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        /// <summary>
        /// Empty handler; it is attached in InitializeWebView2Async, so completion raises an event
        /// with nothing to do.
        /// </summary>
        private void WebView21_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Being async void, any exception here cannot be awaited or caught by the caller. An empty
        /// or null tempDir makes the system temp path the WebView2 user data folder.
        /// </summary>
        private async void InitializeWebView2Async(string tempDir = "")
        {
            var userDataFolder = string.IsNullOrEmpty(tempDir) ? Path.GetTempPath() : tempDir;

            // The handler is attached before initialization starts so it is in place when the
            // completion event is raised.
            webView21.CoreWebView2InitializationCompleted += WebView21_CoreWebView2InitializationCompleted;
            // The environment must exist before EnsureCoreWebView2Async, which binds the control
            // to this user data folder.
            var coreWebView2Environment = await CoreWebView2Environment.CreateAsync(null, userDataFolder);
            await webView21.EnsureCoreWebView2Async(coreWebView2Environment);
            // Source is set only after the core is ready, so navigation runs on an initialized
            // control.
            webView21.Source = new Uri("https://www.spotify.com", UriKind.Absolute);
        }

        public GMapControl Map { get; set; }

        /// <summary>
        /// Read from HKCU\SOFTWARE\FlightShare on every access, with no caching. It returns an
        /// empty string when the key or the value is missing. The key is opened read-only and
        /// closed after reading.
        /// </summary>
        private string FlightSharePilotName
        {
            get
            {
                var pilotName = string.Empty;

                var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\FlightShare", false);

                if (key != null)
                {
                    pilotName = key.GetValue("FlightSharePilotName", string.Empty).ToString();

                    key.Close();
                }

                return pilotName;
            }
        }

        public Flight Flight
        {
            get => _flight;
            // The setter acts only when the reference changes, so assigning the current flight
            // again does nothing. Null ends the flight and runs the full teardown below.
            private set
            {
                if (_flight != value)
                {
                    _flight = value;

                    if (_flight != null)
                    {
                        airplaneMarker.IsRunning = IsRunning;
                        airplaneMarker.Aircraft = _flight.Aircraft;

                        // Exceptions from UpdateFIP are swallowed so that a failure there cannot
                        // stop the flight from being set or leave the marker half updated.
                        try
                        {
                            UpdateFIP(_flight);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        // These reset the per-flight state so the next flight starts with no crash
                        // recorded, no crash handled and the battery master on.
                        FlightLoaded = false;
                        Crashed = false;
                        CrashHandled = false;
                        BatteryMaster = true;
                        airplaneMarker.IsRunning = false;

                        playsOverlay.Markers.Clear();

                        aircraftRoute.Points.Clear();

                        // Route cleanup runs only if a flight point was added. The first route is
                        // removed only when the GPS route is user defined. The flag is cleared
                        // either way.
                        if (flightPointAdded)
                        {
                            if (waypointsOverlay.Routes.Count > 0 && Settings.GpsRoute.UserDefined)
                            {
                                waypointsOverlay.Routes.RemoveAt(0);

                                if (waypointsOverlay.Markers.Count > 0)
                                {
                                    waypointsOverlay.Markers[0].ToolTip = null;
                                    waypointsOverlay.Markers[0].ToolTipText = null;
                                }

                                var flightPlan = Settings.GpsRoute;

                                // With waypoints A, B and C, index 1 (B) is marked active and the
                                // remaining route is drawn magenta. A plan with zero or one
                                // waypoint is left as is.
                                if (flightPlan.Waypoints.Count > 1)
                                {
                                    flightPlan.Waypoints[1].Active = true;

                                    if (waypointsOverlay.Routes.Count > 0)
                                        waypointsOverlay.Routes[0].Stroke = new Pen(Color.Magenta, 2);
                                }

                                // The edited plan is written back to settings before it is sent
                                // over the socket and the map is redrawn.
                                Settings.GpsRoute = flightPlan;

                                SendSocketData(EventType.SetFlightPlan, flightPlan, true);

                                RefreshMap();
                            }

                            flightPointAdded = false;
                        }

                        if (Settings.StopRadioWhenFlightEnds)
                            StopInternetPlayer();

                        if (Settings.StopSpotifyWhenFlightEnds)
                            PauseSpotify();

                        // The physical position is sent before FlightEnd, so socket clients get
                        // the real location together with the end of the flight.
                        SendSocketData(EventType.GeoLocationPosition, new LatLng { Latitude = PhysicalGeoLocation.Latitude.Value, Longitude = PhysicalGeoLocation.Longitude.Value }, true);

                        SendSocketData(EventType.FlightEnd, null, true);

                        // Self-follow is undone only when it has no flight id. Following another
                        // aircraft is left untouched.
                        if (string.IsNullOrEmpty(FollowFlightId) && FollowFlightType == AircraftType.Self)
                        {
                            FollowFlightType = AircraftType.None;
                            FollowFlightId = null;

                            ClearSelectedFlight(true);

                            // The displayed location is copied back from the physical one, then
                            // the map is recentred on it.
                            GeoLocation.Latitude.Value = PhysicalGeoLocation.Latitude.Value;
                            GeoLocation.Longitude.Value = PhysicalGeoLocation.Longitude.Value;

                            SendSocketData(EventType.FollowFlight, null, true);

                            SetMapPosition(new PointLatLng(PhysicalGeoLocation.Latitude.Value, PhysicalGeoLocation.Longitude.Value), true);
                        }

                        // Teardown ends by deleting the FIP flight, powering off, reporting radio
                        // status and fetching the local position again.
                        DeleteFIPFlight();
                        SetPower(false, true, true);
                        SendRadioStatus();
                        GetLocalPosition(false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 when there is no current flight.
        /// </summary>
        public int FlightId => _flight?.FlightId ?? 0;

        public User User { get; private set; }
        public bool IsClosing { get; private set; }
        private bool FirstLoad { get; set; }
        private bool FlightLoaded { get; set; }

        public string FollowFlightId { get; private set; }

        public AircraftType FollowFlightType { get; set; }

        public FIPEngine FIPEngine { get; private set; }
        public string IPAddress { get; private set; }

        public StationType LastPlayer { get; private set; }

        private Dictionary<int, int> radioRanges { get; set; }

        public static FSRadioMain Instance { get; private set; }

        public SpotifyWebAPI SpotifyAPI { get; private set; }
        public AppSettings Settings { get; private set; }

        private string Hash { get; set; }

        public RestController RestController { get; private set; }

        public string TailNumberPrefix { get; private set; }

        private AppVersion AppVersion { get; set; }

        public RadioStatus RadioStatus { get; private set; }

        public RadioStation CurrentEditStation { get; private set; }

        public double PhysicalAltitude { get; private set; }

        /// <summary>
        /// Unlike GeoLocation, this is the position that flight teardown restores. GeoLocation can
        /// move away from it while another flight is followed.
        /// </summary>
        public LatLong PhysicalGeoLocation { get; private set; }

        public LatLong GeoLocation { get; private set; }

        public LatLong OldGeoLocation { get; private set; }

        public bool IsConnected { get; private set; }
        public bool IsFSUIPCConnected { get; private set; }
        public bool IsRunning { get; private set; }
        public bool IsPaused { get; private set; }
        public bool IsPlayerPaused { get; private set; }
        public StationType LastTypePlayed { get; private set; }

        private bool WaitForFlightSim { get; set; }

        private Point OldLocation { get; set; }

        public uint XpdrCode { get; private set; }
        public uint Com1 { get; private set; }
        public uint Com2 { get; private set; }

        public bool Com2Transmit { get; private set; }
        public bool Com1Transmit { get; private set; }
        public bool Com1Receive { get; private set; }
        public bool Com2Receive { get; private set; }

        /// <summary>
        /// Each COM radio's status is kept apart from its frequency (Com1/Com2) and its transmit
        /// and receive flags.
        /// </summary>
        public ComStatus Com1Status { get; private set; }
        public ComStatus Com2Status { get; private set; }

        public string AtcModel { get; private set; }
        public string AtcType { get; private set; }

        public double Altitude { get; private set; }
        public double AirspeedIndicated { get; private set; }
        public double AirspeedTrue { get; private set; }
        public double GroundSpeed { get; private set; }
        public bool OnGround { get; private set; }
        public double HeadingMagnetic { get; private set; }
        public double HeadingTrue { get; private set; }

        public bool AvionicsMaster { get; private set; }
        public bool BatteryMaster { get; private set; }

        private bool IsFiltering { get; set; }
        private bool IsFetchingPlaylists { get; set; }
        private bool IsCheckingSpotify { get; set; }
        private bool IsSearchingSpotify { get; set; }
        private bool IsSearchingGps { get; set; }
        private bool IsFetchingFlightShare { get; set; }
        private bool IsFetchingVatSim { get; set; }
        private bool IsFillingQueue { get; set; }
        private bool IsShowingQueue { get; set; }
        private bool IsDownloading { get; set; }
        private bool IsLoadingDevices { get; set; }
        private bool IsPlaying { get; set; }
        public bool IsBuffering { get; set; }
        private bool IsSpotifyResumingFromMenus { get; set; }

        public int ConnectionId { get; private set; }

        /// <summary>
        /// Crashed and CrashHandled are both reset to false when the flight is cleared.
        /// </summary>
        public bool Crashed { get; private set; }

        private bool CrashHandled { get; set; }

        private int SpotifyLikedTrackCount { get; set; }

        public EngineType EngineType { get; private set; }

        public List<SimplePlaylist> SpotifyPlayLists { get; private set; }
        public List<FullAlbum> SpotifyAlbums { get; private set; }

        public List<FullTrack> SpotifyQueue { get; private set; }

        public Dictionary<string, AiAircraft> AiTraffic { get; private set; }
        public Dictionary<string, VatSimAircraft2> VatSimAircraft { get; private set; }
        public Dictionary<string, FlightShareAircraft2> FlightShareAircraft { get; private set; }
        public Dictionary<Int32, ActiveFlight> ActiveFlights { get; private set; }

        /// <summary>
        /// These cached JSON strings sit beside the matching dictionaries of active flights, AI
        /// traffic, FlightShare and VatSim aircraft.
        /// </summary>
        public string ActiveFlightsJson { get; private set; }
        public string AiTrafficJson { get; private set; }
        public string FlightShareJson { get; private set; }
        public string VatSimJson { get; private set; }

        private SocketController SocketController { get; set; }
    }
}
