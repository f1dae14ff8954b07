// FSRadioMain: the constructor, the constants and the state fields the other parts read.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Speech.Synthesis;
using System.Threading;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.WindowsForms;
using LibVLCSharp.Shared;
using Microsoft.FlightSimulator.SimConnect;
using SpotifyAPI.Web.Auth;
using SpotifyAPI.Web.Models;
using Unosquare.Labs.EmbedIO;

namespace FSRadio
{
    public partial class FSRadioMain
    {
        /// <summary>
        /// The window message SimConnect posts to this form; the same value is passed to new SimConnect.
        /// </summary>
        private const int WM_USER_SIMCONNECT = 0x0402;

        /// <summary>
        /// Port of the local web server that serves the remote panel and the weather images.
        /// </summary>
        public const int ServerPort = 2112;

        /// <summary>
        /// Milliseconds a station may take to open, and the update download's request timeout.
        /// </summary>
        private const int RADIOTIMEOUT = 10000;

        private const string SETNEWKEYORBUTTON = "Set New Key or Button";
        private const string SETNEWAXIS = "Set New Axis";
        private const string NOSIGNAL = "No Signal";

        // Icon and image-list keys. GetIcon compares them with a lower-cased name, and
        // GetStationTypeFromString with the lower-cased StationType, so they stay lower case.
        private const string RADIO = "radio";
        private const string SPOTIFY = "spotify";
        private const string HEART = "heart";
        private const string DJ = "dj";
        private const string INTERNET = "internet";

        private Flight _flight;
        private Token _token;

        /// <summary>
        /// Each lock object is private and readonly, so only code in this class can take it, and
        /// two locks never share one monitor.
        /// </summary>
        private readonly object _flightData = new object();
        private readonly object aiTrafficLock = new object();
        private readonly object flightShareLock = new object();
        private readonly object vatSimLock = new object();
        private readonly object messagesLock = new object();
        private readonly object lockDevice = new object();

        // Debounced volume: SetPlayerVolume stores the request and ApplyVolumeAsync applies it.
        private readonly object _volumeGate = new object();
        private readonly VolumeRequest volumeRequest = new VolumeRequest();
        private int _pendingVolume;
        private bool _pendingSendNotification;
        private CancellationTokenSource _volumeCancellation;

        private bool _isChangingRepeat;
        private bool _isChangingShuffle;
        private bool _isChangingTrack;

        /// <summary>
        /// The LibVLCSharp objects: a MediaPlayer is created against a LibVLC instance, and all
        /// three hold native resources.
        /// </summary>
        private LibVLC _libVLC;
        private MediaPlayer _playerVLC;
        private Media _media;
        private DateTime radioOpenTime;

        private SimConnect MicrosoftSimConnect;
        private SimConnectFlightData prevUpdate;

        /// <summary>
        /// The aircraft's gear type bits read through FSUIPC: 1 skis, 2 floats, 3 skids.
        /// </summary>
        private readonly FSUIPC.Offset<byte> gearTypeExtended = new FSUIPC.Offset<byte>(0x060C);

        private AuthorizationCodeAuth authorizationCodeAuth;
        private bool isAuthenticating;
        /// <summary>
        /// Each of these nullable timestamps starts as null, meaning the event it records has not
        /// happened yet; code reading them has to handle the null case.
        /// </summary>
        private DateTime? webViewShowTime;
        private DateTime? checkTime;
        private int spotifyProgress;
        private int spotifyVolume;

        private DateTime? mouseEventTime;
        private DateTime? textChangeTime;
        private DateTime? lastAPSet;
        private DateTime? lastCheck;

        // The last JSON sent to socket clients, so unchanged data is not sent again.
        private string radioStatus;
        private string flightDataJson;
        private string playHistoryJson;

        private int old_range;
        private bool allowshowdisplay;
        private bool fetchingFlights;
        private bool fetchingFlight;
        private bool flightPointAdded;
        private bool isUpdatingFSRadioAircraft;

        private bool isDragging;
        private int markerDrag = -1;

        private CabExtractor Cab;
        private WebServer webServer;
        private CancellationTokenSource serverSource;
        private SpeechSynthesizer speechSynthesizer;

        private FlightHistory historyWindow;
        private StatisticsWindow statisticsWindow;
        private readonly List<Messages> messageWindows = new List<Messages>();
        private readonly List<NewMessage> Messages = new List<NewMessage>();
        private readonly List<AbortableBackgroundWorker> faviconBackgroundWorkers = new List<AbortableBackgroundWorker>();

        private Joysticks joysticks;
        private GlobalKeyboardHook keyboardHook;

        /// <summary>
        /// The overlays, route and markers stay null until CreateMap runs in the constructor, so
        /// nothing before that call may touch them.
        /// </summary>
        private GMapOverlay waypointsOverlay;
        private GMapOverlay playsOverlay;
        private GMapOverlay aircraftOverlay;
        private GMapOverlay weatherOverlay;
        private GMapOverlay scaleOverlay;
        private GMapRoute aircraftRoute;
        private GAircraftMarker airplaneMarker;
        private GWindMarker windMarker;
        private GTemperatureMarker temperatureMarker;
        private GScaleMarker scaleMarker;

        /// <summary>
        /// The workers stay null until CreateBackgroundWorkers runs in the constructor. Each is
        /// created once and reused. A BackgroundWorker throws InvalidOperationException if
        /// RunWorkerAsync is called while it is still busy, so callers check IsBusy first.
        /// </summary>
        private BackgroundWorker localPositionBackgroundWorker;
        private BackgroundWorker versionBackgroundWorker;
        private BackgroundWorker updateBackgroundWorker;
        private BackgroundWorker updateThemeBackgroundWorker;
        private BackgroundWorker checkSpotifyBackgroundWorker;
        private BackgroundWorker loadPlaylistsBackgroundWorker;
        private BackgroundWorker loadQueueBackgroundWorker;
        private BackgroundWorker showQueueBackgroundWorker;
        private BackgroundWorker loadSearchBackgroundWorker;
        private BackgroundWorker loadDevicesBackgroundWorker;
        private BackgroundWorker filterStationsBackgroundWorker;
        private BackgroundWorker radioDistanceEffectBackgroundWorker;
        private BackgroundWorker getFlightsBackgroundWorker;
        private BackgroundWorker getFlightBackgroundWorker;
        private BackgroundWorker getFlightShareAircraftBackgroundWorker;
        private BackgroundWorker getVatSimAircraftBackgroundWorker;
        private BackgroundWorker searchGpsBackgroundWorker;
        private BackgroundWorker fsuipcBackgroundWorker;
        private BackgroundWorker getNewMessagesBackgroundWorker;
        private BackgroundWorker getWeatherBackgroundWorker;
        private BackgroundWorker showAITrafficBackgroundWorker;
        private BackgroundWorker showFlightShareAircraftBackgroundWorker;
        private BackgroundWorker showVatSimAircraftBackgroundWorker;
        private BackgroundWorker showFSRadioAircraftBackgroundWorker;
        private BackgroundWorker hideAITrafficBackgroundWorker;
        private BackgroundWorker hideFlightShareAircraftBackgroundWorker;
        private BackgroundWorker hideVatSimAircraftBackgroundWorker;

        public FSRadioMain()
        {
            // Settings and the state objects exist before the controls, so nothing the designer
            // code triggers finds them missing. Load reads Settings before LoadSettings runs.
            Instance = this;
            // The settings object receives the form itself, and it is built before
            // InitializeComponent so that designer-triggered events can read it.
            Settings = new AppSettings(this);
            RadioStatus = new RadioStatus();
            // Maps a range value to the range knob's rotation. The designer gives btnRange three
            // positions, -60, 0 and 60 degrees, in steps of 60. So 50 sits fully left, 100 sits at
            // the centre (0°) and 150 sits fully right. A range not among these keys has no knob
            // position.
            radioRanges = new Dictionary<int, int> { { 50, -60 }, { 100, 0 }, { 150, 60 } };
            // GeoLocation must exist before CreateMap, because CreateMap reads its latitude and
            // longitude to place the own-aircraft marker. Starting at (0,0) puts that marker at
            // the equator on the prime meridian until a real position arrives.
            GeoLocation = new LatLong(0, 0);
            PhysicalGeoLocation = new LatLong(0, 0);
            OldGeoLocation = new LatLong(0, 0);
            // A plain user until the backend names the real one.
            User = new User();
            RestController = new RestController();
            SpotifyPlayLists = new List<SimplePlaylist>();
            SpotifyAlbums = new List<FullAlbum>();
            SpotifyQueue = new List<FullTrack>();
            AiTraffic = new Dictionary<string, AiAircraft>();
            VatSimAircraft = new Dictionary<string, VatSimAircraft2>();
            FlightShareAircraft = new Dictionary<string, FlightShareAircraft2>();
            ActiveFlights = new Dictionary<int, ActiveFlight>();
            // The chained assignment gives all four JSON caches the text of an empty array rather
            // than null. They are valid JSON before any aircraft or flights have been read.
            ActiveFlightsJson = AiTrafficJson = FlightShareJson = VatSimJson = "[]";
            FirstLoad = true;
            // A start without the simulator is not closed by ShutDownWithMSFS until it has run once.
            WaitForFlightSim = true;
            // Hashes the running executable once at startup. File.OpenRead throws if the file
            // cannot be opened, and that would abort construction.
            Hash = GetFileHash(Application.ExecutablePath);

            // The designer code creates gMapControl1 and the other controls. CreateMap reads
            // gMapControl1.Zoom, so it must stay after this call.
            InitializeComponent();

            EnsureVisible();
            OldLocation = Settings.Location;

            CreateBackgroundWorkers();
            // CreateMap needs the controls from InitializeComponent and the GeoLocation set above.
            // Running it earlier would dereference a null map control.
            CreateMap();

            // The devices, the theme worker and SimConnect reach the form through this window, so
            // its handle is made before they start.
            CreateHandle();
            FIPEngine = new FIPEngine();
            // Device add and remove events are wired straight after the engine is constructed.
            // Devices it reports later reach the form through these handlers.
            FIPEngine.OnDeviceAdded += FIPEngine_OnDeviceAdded;
            FIPEngine.OnDeviceRemoved += FIPEngine_OnDeviceRemoved;
            joysticks = new Joysticks();
            // Joystick and global keyboard input arrive as events, which are handled by the two
            // handlers subscribed here.
            joysticks.JoystickEvent += Joysticks_JoystickEvent;
            keyboardHook = new GlobalKeyboardHook();
            keyboardHook.KeyboardPressed += KeyboardHook_KeyboardPressed;
            SetButtonColors(true);
            // Called last and not awaited. Any work it leaves pending finishes after the
            // constructor has returned.
            InitializeWebView2Async();
        }

        /// <summary>
        /// Hashes the file's bytes with SHA-256 and returns lower-case hex. BitConverter.ToString
        /// yields upper-case pairs joined by dashes. For bytes 0xAB, 0x01 it gives "AB-01", which
        /// becomes "ab01" once the dashes are removed and the text is lowered. A 32-byte digest
        /// therefore yields 64 characters. The hash object and the stream are both disposed, even
        /// when reading throws.
        /// </summary>
        private static string GetFileHash(string path)
        {
            using (var sha = SHA256.Create())
            using (var stream = File.OpenRead(path))
            {
                return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", string.Empty).ToLower();
            }
        }

        /// <summary>
        /// Builds a worker and wires only the handlers that are supplied. WorkerReportsProgress is
        /// true exactly when a progress handler is given, because ReportProgress throws
        /// InvalidOperationException on a worker that does not report progress. Cancellation stays
        /// off, and a caller that needs it sets WorkerSupportsCancellation afterwards.
        /// </summary>
        private static BackgroundWorker NewWorker(DoWorkEventHandler doWork, RunWorkerCompletedEventHandler completed = null, ProgressChangedEventHandler progressChanged = null)
        {
            // Example: the update worker passes all three handlers, so it reports progress. The
            // favicon-free search worker passes only DoWork, so it reports none and has no
            // completion handler.
            var worker = new BackgroundWorker { WorkerReportsProgress = progressChanged != null };
            worker.DoWork += doWork;
            if (completed != null)
            {
                worker.RunWorkerCompleted += completed;
            }
            if (progressChanged != null)
            {
                worker.ProgressChanged += progressChanged;
            }
            return worker;
        }

        /// <summary>
        /// Creates every worker the form uses, once, during construction. Workers given only DoWork
        /// have no completion step here, so any result they produce must be handled inside DoWork
        /// itself.
        /// </summary>
        private void CreateBackgroundWorkers()
        {
            localPositionBackgroundWorker = NewWorker(LocalPositionBackgroundWorker_DoWork, LocalPositionBackgroundWorker_RunWorkerCompleted);
            versionBackgroundWorker = NewWorker(VersionBackgroundWorker_DoWork, VersionBackgroundWorker_RunWorkerCompleted);
            updateBackgroundWorker = NewWorker(UpdateBackgroundWorker_DoWork, UpdateBackgroundWorker_RunWorkerCompleted, UpdateBackgroundWorker_ProgressChanged);
            // Only this worker accepts CancelAsync. Calling CancelAsync on any other worker made
            // here throws InvalidOperationException, because their WorkerSupportsCancellation
            // stays false.
            updateBackgroundWorker.WorkerSupportsCancellation = true;
            updateThemeBackgroundWorker = NewWorker(updateThemeBackgroundWorker_DoWork);
            checkSpotifyBackgroundWorker = NewWorker(CheckSpotifyBackgroundWorker_DoWork, CheckSpotifyBackgroundWorker_RunWorkerCompleted);
            loadPlaylistsBackgroundWorker = NewWorker(LoadPlaylistsBackgroundWorker_DoWork, LoadPlaylistsBackgroundWorker_RunWorkerCompleted, LoadPlaylistsBackgroundWorker_ProgressChanged);
            loadQueueBackgroundWorker = NewWorker(LoadQueueBackgroundWorker_DoWork, LoadQueueBackgroundWorker_RunWorkerCompleted);
            showQueueBackgroundWorker = NewWorker(ShowQueueBackgroundWorker_DoWork);
            loadSearchBackgroundWorker = NewWorker(LoadSearchBackgroundWorker_DoWork);
            loadDevicesBackgroundWorker = NewWorker(LoadDevicesBackgroundWorker_DoWork);
            filterStationsBackgroundWorker = NewWorker(FilterStationsBackgroundWorker_DoWork, FilterStationsBackgroundWorker_RunWorkerCompleted, FilterStationsBackgroundWorker_ProgressChanged);
            radioDistanceEffectBackgroundWorker = NewWorker(RadioDistanceEffectBackgroundWorker_DoWork);
            getFlightsBackgroundWorker = NewWorker(GetFlightsBackgroundWorker_DoWork);
            getFlightBackgroundWorker = NewWorker(GetFlightBackgroundWorker_DoWork);
            getFlightShareAircraftBackgroundWorker = NewWorker(GetFlightShareAircraftBackgroundWorker_DoWork);
            getVatSimAircraftBackgroundWorker = NewWorker(GetVatSimAircraftBackgroundWorker_DoWork);
            searchGpsBackgroundWorker = NewWorker(SearchGpsBackgroundWorker_DoWork, SearchGpsBackgroundWorker_RunWorkerCompleted);
            fsuipcBackgroundWorker = NewWorker(FsuipcBackgroundWorker_DoWork);
            getNewMessagesBackgroundWorker = NewWorker(GetNewMessagesBackgroundWorker_DoWork);
            getWeatherBackgroundWorker = NewWorker(GetWeatherBackgroundWorker_DoWork, GetWeatherBackgroundWorker_RunWorkerCompleted);
            // The seven show and hide traffic workers share one completion handler. That handler
            // must tell them apart through its sender argument, or treat them all alike.
            showAITrafficBackgroundWorker = NewWorker(ShowAITrafficBackgroundWorker_DoWork, TrafficBackgroundWorker_RunWorkerCompleted);
            showFlightShareAircraftBackgroundWorker = NewWorker(ShowFlightShareAircraftBackgroundWorker_DoWork, TrafficBackgroundWorker_RunWorkerCompleted);
            showVatSimAircraftBackgroundWorker = NewWorker(ShowVatSimAircraftBackgroundWorker_DoWork, TrafficBackgroundWorker_RunWorkerCompleted);
            showFSRadioAircraftBackgroundWorker = NewWorker(ShowFSRadioAircraftBackgroundWorker_DoWork, TrafficBackgroundWorker_RunWorkerCompleted);
            hideAITrafficBackgroundWorker = NewWorker(HideAITrafficBackgroundWorker_DoWork, TrafficBackgroundWorker_RunWorkerCompleted);
            hideFlightShareAircraftBackgroundWorker = NewWorker(HideFlightShareAircraftBackgroundWorker_DoWork, TrafficBackgroundWorker_RunWorkerCompleted);
            hideVatSimAircraftBackgroundWorker = NewWorker(HideVatSimAircraftBackgroundWorker_DoWork, TrafficBackgroundWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Adds the overlays to the map, bottom to top: the GPS route, the own track with its plays,
        /// the aircraft, and the weather and scale indicators.
        /// </summary>
        private void CreateMap()
        {
            waypointsOverlay = new GMapOverlay("waypoints");
            playsOverlay = new GMapOverlay("plays");
            aircraftOverlay = new GMapOverlay("aircraft");
            weatherOverlay = new GMapOverlay("weather");
            scaleOverlay = new GMapOverlay("scale");

            // The own track is a route inside the plays overlay, so it is drawn in that layer. It
            // starts with no points, and its pen uses the button colour as it is when the map is
            // created.
            aircraftRoute = new GMapRoute(new List<PointLatLng>(), "track") { Stroke = new Pen(AppSettings.ButtonColor, 2) };
            playsOverlay.Routes.Add(aircraftRoute);

            // Reads the (0,0) position set in the constructor. The cast to Aircraft picks the
            // constructor overload that takes an aircraft, and no aircraft object is attached.
            // Setting AircraftType to Self marks this marker as the user's own aircraft.
            airplaneMarker = new GAircraftMarker(new PointLatLng(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value), (Aircraft)null) { AircraftType = AircraftType.Self };
            aircraftOverlay.Markers.Add(airplaneMarker);

            // All three indicator markers are always created, so their fields are never null even
            // when a setting keeps a marker off its overlay.
            windMarker = new GWindMarker(new PointLatLng());
            // The comparison with "Feet" is exact and case-sensitive. "Feet" selects Fahrenheit,
            // while any other value, including "feet", selects Celcius.
            temperatureMarker = new GTemperatureMarker(new PointLatLng())
            {
                TemperatureScale = AppSettings.AltitudeScale.Equals("Feet") ? TemperatureScale.Fahrenheit : TemperatureScale.Celcius
            };
            // The scale marker copies the map's zoom at creation time. It follows later zoom
            // changes only if other code updates it.
            scaleMarker = new GScaleMarker(new PointLatLng()) { Zoom = gMapControl1.Zoom };
            // Each indicator is added only when its setting is on. A marker left out here is not
            // drawn until other code adds it to its overlay.
            if (AppSettings.WindIndicatorVisible)
            {
                weatherOverlay.Markers.Add(windMarker);
            }
            if (AppSettings.TemperatureIndicatorVisible)
            {
                weatherOverlay.Markers.Add(temperatureMarker);
            }
            if (AppSettings.ScaleVisible)
            {
                scaleOverlay.Markers.Add(scaleMarker);
            }

            gMapControl1.Overlays.Add(waypointsOverlay);
            gMapControl1.Overlays.Add(playsOverlay);
            gMapControl1.Overlays.Add(aircraftOverlay);
            gMapControl1.Overlays.Add(weatherOverlay);
            gMapControl1.Overlays.Add(scaleOverlay);

            ApplyMapLayerSettings();
            gMapControl1.MapProvider = GetCurrentMapProvider();
            // Map clicks are routed to GMapControl1_MouseClick. This is wired in code rather than
            // in the designer, after the overlays and provider are set.
            gMapControl1.MouseClick += GMapControl1_MouseClick;

            // Each provider purges its own tile cache and then asks the map to reload.
            GMap.NET.MapProviders.ArcGIS_DeLorme_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.ArcGIS_World_NatGeo_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.ArcGIS_World_Terrain_Base_MapProvider2.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.ArcGIS_World_Topo_MapProvider2.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.Stamen_Outdoors_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.Stamen_Terrain_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.Stamen_Toner_Lite_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.Stamen_Toner_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.Stamen_Watercolor_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.USGS_Imagery_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.USGS_Topo_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.OpenAIP_Airports_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.OpenAIP_Airspaces_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.OpenAIP_HangGlidings_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.OpenAIP_Hotspots_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.OpenAIP_Navaids_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.OpenAIP_Obstacles_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.OpenAIP_ReportingPoints_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.OpenWeather_Clouds_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.OpenWeather_Precipitation_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.OpenWeather_Pressure_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.OpenWeather_Temperature_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            GMap.NET.MapProviders.OpenWeather_Wind_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
            // Only the providers listed here trigger GMapControl1_OnCacheUpdated. A provider that
            // is missing from this list never asks the map to reload after its cache changes.
            GMap.NET.MapProviders.OpenWeather_Radar_MapProvider.Instance.OnCacheUpdated += GMapControl1_OnCacheUpdated;
        }
    }
}
