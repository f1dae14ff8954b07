/*
 * Picks the GMap tile provider for the saved map type, clears leftover .bak files and old tile
 * caches, and runs the LibVLC internet-radio player and two polling loops: AI traffic through
 * FSUIPC and Spotify playback. The player's event handlers return early while the form is closing,
 * then hand their work to the UI thread. Most of them end in RadioStateChanged, which updates the
 * shared RadioStatus, logs plays, applies the distance mute and broadcasts the status. The FSUIPC
 * worker keeps the AiTraffic dictionary (keyed by the absolute plane ID as text) in step with the
 * simulator and pushes changes to socket clients. The Spotify worker projects track progress
 * between checks and counts down any RetryAfter wait.
 */
using System;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Speech.Synthesis;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using FSRadio.Properties;
using LibVLCSharp.Shared;
using Newtonsoft.Json;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        /// <summary>
        /// Maps Settings.MapType to a GMap provider singleton. Any value with no case falls to
        /// OpenStreetMapProvider2, which is also the starting value.
        /// </summary>
        public GMap.NET.MapProviders.GMapProvider GetCurrentMapProvider()
        {
            // This starting value is always replaced, because every case and the default assign
            // the provider.
            var provider = GMap.NET.MapProviders.OpenStreetMapProvider2.Instance as GMap.NET.MapProviders.GMapProvider;

            switch (Settings.MapType)
            {
                case MapType.OpenStreetMap:
                    provider = GMap.NET.MapProviders.OpenStreetMapProvider2.Instance;
                    break;

                case MapType.OpenTopoMap:
                    provider = GMap.NET.MapProviders.OpenTopoMapProvider.Instance;
                    break;

                case MapType.EsriDeLorme:
                    provider = GMap.NET.MapProviders.ArcGIS_DeLorme_MapProvider.Instance;
                    break;

                case MapType.EsriTopo:
                    provider = GMap.NET.MapProviders.ArcGIS_World_Topo_MapProvider2.Instance;
                    break;

                case MapType.EsriNatGeo:
                    provider = GMap.NET.MapProviders.ArcGIS_World_NatGeo_MapProvider.Instance;
                    break;

                case MapType.EsriImagery:
                    provider = GMap.NET.MapProviders.ArcGIS_World_Imagery_MapProvider.Instance;
                    break;

                case MapType.EsriStreet:
                    provider = GMap.NET.MapProviders.ArcGIS_World_Street_MapProvider2.Instance;
                    break;

                case MapType.EsriTerrain:
                    provider = GMap.NET.MapProviders.ArcGIS_World_Terrain_Base_MapProvider2.Instance;
                    break;

                case MapType.StamenTerrain:
                    provider = GMap.NET.MapProviders.Stamen_Terrain_MapProvider.Instance;
                    break;

                case MapType.StamenToner:
                    provider = GMap.NET.MapProviders.Stamen_Toner_MapProvider.Instance;
                    break;

                case MapType.StamenTonerLite:
                    provider = GMap.NET.MapProviders.Stamen_Toner_Lite_MapProvider.Instance;
                    break;

                case MapType.StamenWatercolor:
                    provider = GMap.NET.MapProviders.Stamen_Watercolor_MapProvider.Instance;
                    break;

                case MapType.StamenOutdoors:
                    provider = GMap.NET.MapProviders.Stamen_Outdoors_MapProvider.Instance;
                    break;

                case MapType.UsgsTopo:
                    provider = GMap.NET.MapProviders.USGS_Topo_MapProvider.Instance;
                    break;

                case MapType.UsgsImagery:
                    provider = GMap.NET.MapProviders.USGS_Imagery_MapProvider.Instance;
                    break;

                default:
                    provider = GMap.NET.MapProviders.OpenStreetMapProvider2.Instance;
                    break;
            }

            provider.Copyright = string.Empty;
            provider.RefererUrl = string.Empty;
            return provider;
        }

        /// <summary>
        /// Deletes every *.bak file under path, depth first, and leaves all directories in place. A
        /// file that can't be deleted is skipped. If listing a directory fails, the outer catch
        /// abandons that directory and its remaining children, but sibling directories are still
        /// handled by the caller's loop.
        /// </summary>
        private void DeleteBakFiles(string path)
        {
            try
            {
                // Get all .bak files in the current directory
                string[] bakFiles = Directory.GetFiles(path, "*.bak");

                foreach (string file in bakFiles)
                {
                    try
                    {
                        // Each deletion has its own catch, so one locked file doesn't stop the
                        // rest of the folder.
                        File.Delete(file);
                    }
                    catch (Exception)
                    {
                        // Ignore individual file deletion errors
                    }
                }

                // Recursively process subdirectories
                foreach (string subDir in Directory.GetDirectories(path))
                {
                    // The recursive call catches its own errors, so one unreadable subfolder never
                    // aborts its siblings.
                    DeleteBakFiles(subDir);
                }
            }
            catch (Exception)
            {
                // Ignore directory access errors
            }
        }

        /// <summary>
        /// Empties a tile cache bottom-up: files first, then each subfolder after its own contents,
        /// then path itself. A missing path does nothing. Unlike DeleteBakFiles, the GetFiles and
        /// GetDirectories calls here have no catch, so errors from listing a directory reach the
        /// caller.
        /// </summary>
        private void DeleteOldMapTileCache(string path)
        {
            if (Directory.Exists(path))
            {
                // Get all files in the current directory
                string[] files = Directory.GetFiles(path);
                foreach (string file in files)
                {
                    try
                    {
                        // Deletion failures are swallowed per file, so a file in use just stays
                        // behind and keeps its folder alive.
                        File.Delete(file);
                    }
                    catch (Exception)
                    {
                        // Ignore errors and continue with other files
                    }
                }

                // Recursively process subdirectories
                string[] subDirs = Directory.GetDirectories(path);
                foreach (string subDir in subDirs)
                {
                    // Recursing before the Directory.Delete below means the subfolder has already
                    // been emptied when its own removal is tried.
                    DeleteOldMapTileCache(subDir);

                    // After processing subdirectory, try to delete it if empty
                    try
                    {
                        // Without the recursive flag, Directory.Delete fails on a folder that
                        // still holds a surviving file, so such folders are kept along with that
                        // file.
                        Directory.Delete(subDir);
                    }
                    catch (Exception)
                    {
                        // Ignore if directory isn't empty or can't be deleted
                    }
                }

                // Finally try to delete the current directory if empty
                try
                {
                    // Same non-recursive delete for the root, so path disappears only when
                    // everything under it went.
                    Directory.Delete(path);
                }
                catch (Exception)
                {
                    // Ignore if directory isn't empty or can't be deleted
                }
            }
        }

        private void CreateSocketServer()
        {
            // Each call builds a new controller and replaces the field. A controller it replaces
            // keeps its own subscriptions.
            SocketController = new SocketController();
            SocketController.OnDataReceived += SocketController_OnDataReceived;
            SocketController.OnConnect += SocketController_OnConnect;
            SocketController.OnDisconnect += SocketController_OnDisconnect;
        }

        /// <summary>
        /// Runs on a thread pool thread. It builds the player only when none exists and the form
        /// isn't closing, wires every LibVLC event before anything can play, applies the stored
        /// volume, and then starts media when given. Without media it only ensures the player
        /// exists.
        /// </summary>
        private void CreateMediaPlayer(Media media = null)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                if (_playerVLC == null && !IsClosing)
                {
                    _playerVLC = new MediaPlayer(_libVLC);
                    _playerVLC.EnableHardwareDecoding = true;
                    _playerVLC.MediaChanged += _playerVLC_MediaChanged;
                    _playerVLC.Buffering += _playerVLC_Buffering;
                    _playerVLC.EncounteredError += _playerVLC_EncounteredError;
                    _playerVLC.Paused += _playerVLC_Paused;
                    _playerVLC.Opening += _playerVLC_Opening;
                    _playerVLC.Playing += _playerVLC_Playing;
                    _playerVLC.Stopped += _playerVLC_Stopped;
                    _playerVLC.Muted += MediaPlayer_Muted;
                    _playerVLC.VolumeChanged += _playerVLC_VolumeChanged;
                    // The saved volume is applied once, right after creation, so a new player
                    // starts at the user's level instead of LibVLC's default.
                    SetRadioVolume(Settings.Volume, true);
                }

                if (media != null)
                {
                    // Play starts here, on the pool thread, not the UI thread.
                    _playerVLC.Play(media);
                }
            });
        }

        /// <summary>
        /// Loads the native libvlc, creates the shared LibVLC instance and player, and publishes
        /// the initial radio status. It returns false after telling the user and closing the form
        /// if any step throws, so callers should not continue on false.
        /// </summary>
        private bool InitializeMediaPlayer()
        {
            try
            {
                // Off Windows, the system libvlc is found by its default search.
                Core.Initialize(Environment.OSVersion.Platform == PlatformID.Win32NT ? Tools.GetExecutingDirectory() + @"\libvlc\win-x64" : null);

                // In LibVLC options, "--network-caching" is milliseconds, so streams buffer only
                // 50 ms. "--no-sout-video" and "--quiet" turn off video stream output and console
                // chatter.
                _libVLC = new LibVLC(enableDebugLogs: true, options: new[] { "--network-caching", "50", "--no-sout-video", "--quiet" });
                // The player is built on the thread pool, so _playerVLC can still be null while
                // the following lines run.
                CreateMediaPlayer();
                // Cleared again on closing; the distance-effect loop runs while it is set.
                IsPlaying = true;
                RadioStatus.radio.status = GetPlayerStatusText();
                // Power is restored only when the saved setting is on and btnPowerSpotify is
                // enabled. Both true flags are passed through to SetPower.
                SetPower(Settings.Power && btnPowerSpotify.Enabled, true, true);
                SendRadioStatus();
            }
            catch (Exception)
            {
                // Shown with this form as owner before Close, so the dialog appears over the app
                // while it shuts down.
                MessageBox.Show(this, "An error has occured initializing the VLC Media Player. FSRadio is unable to continue.", "FSRadio", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
                return false;
            }

            return true;
        }

        private void MediaPlayer_Muted(object sender, EventArgs e)
        {
            if (_playerVLC == null || IsClosing)
            {
                return;
            }

            // LibVLC raises its events on its own threads, so each handler returns early during
            // shutdown and marshals to the UI thread without waiting: LibVLC may hold the player's
            // lock while it raises them, and the UI thread's calls into the player wait on that lock.
            BeginInvoke(new MethodInvoker(() =>
            {
                if (!IsPlayerPaused && Settings.EnableRadioDistanceFailureEffect)
                {
                    // you're muted, there is nothing to do here :)
                }
            }));
        }

        /// <summary>
        /// When LibVLC reports a volume change, the same Settings.Volume is pushed to Spotify. This
        /// happens only when it differs from spotifyVolume and Spotify has a playstate other than
        /// None or Error.
        /// </summary>
        private void _playerVLC_VolumeChanged(object sender, MediaPlayerVolumeChangedEventArgs e)
        {
            if (_playerVLC == null || IsClosing)
            {
                return;
            }

            BeginInvoke(new MethodInvoker(() =>
            {
                if (spotifyVolume != Settings.Volume && SpotifyAPI != null && RadioStatus.spotify.playstate != SpotifyState.None && RadioStatus.spotify.playstate != SpotifyState.Error)
                {
                    SpotifyAPI.SetVolume(Settings.Volume);
                }
            }));
        }

        /// <summary>
        /// A stop is reported as Stopped, which makes RadioStateChanged clear the current station.
        /// </summary>
        private void _playerVLC_Stopped(object sender, EventArgs e)
        {
            if (_playerVLC == null || IsClosing)
            {
                return;
            }

            BeginInvoke(new MethodInvoker(() =>
            {
                RadioStateChanged(VLCState.Stopped);
            }));
        }

        /// <summary>
        /// Spotify is paused first so the radio and Spotify never play together. IsPlayerPaused is
        /// cleared before RadioStateChanged because that method's distance-mute check reads it.
        /// </summary>
        private void _playerVLC_Playing(object sender, EventArgs e)
        {
            if (_playerVLC == null || IsClosing)
            {
                return;
            }

            BeginInvoke(new MethodInvoker(() =>
            {
                PauseSpotify();
                IsPlayerPaused = false;
                RadioStateChanged(VLCState.Playing);
            }));
        }

        private void _playerVLC_Opening(object sender, EventArgs e)
        {
            if (_playerVLC == null || IsClosing)
            {
                return;
            }

            BeginInvoke(new MethodInvoker(() =>
            {
                RadioStateChanged(VLCState.Opening);
            }));
        }

        /// <summary>
        /// Reported as Stopped rather than Paused, so RadioStateChanged clears the station.
        /// IsPlayerPaused is set first, so the distance mute is skipped while paused.
        /// </summary>
        private void _playerVLC_Paused(object sender, EventArgs e)
        {
            if (_playerVLC == null || IsClosing)
            {
                return;
            }

            BeginInvoke(new MethodInvoker(() =>
            {
                IsPlayerPaused = true;
                RadioStateChanged(VLCState.Stopped);
            }));
        }

        /// <summary>
        /// On a stream error, all radio state is cleared. LastStation and LastPlayedStationType are
        /// blanked so the failed station isn't resumed on next start, and timerRadio (started on
        /// Opening) is turned off.
        /// </summary>
        private void _playerVLC_EncounteredError(object sender, EventArgs e)
        {
            if (_playerVLC == null || IsClosing)
            {
                return;
            }

            BeginInvoke(new MethodInvoker(() =>
            {
                RadioStatus.radio.station = new RadioStation();
                RadioStatus.radio.nowPlaying = string.Empty;
                IsBuffering = false;
                SetMetaRadio(null);
                Settings.LastStation = string.Empty;
                Settings.LastPlayedStationType = StationType.None;
                timerRadio.Enabled = false;

                try
                {
                    if (_playerVLC.Media != null)
                    {
                        // Stop and disposal run on a pool thread rather than inside this UI
                        // callback. _media is disposed and detached only after Stop returns, and
                        // the status below is sent without waiting for it.
                        ThreadPool.QueueUserWorkItem(_ =>
                        {
                            _playerVLC.Stop();
                            if (_media != null)
                            {
                                _media.Dispose();
                                _media = null;
                                _playerVLC.Media = null;
                            }
                        });
                    }
                }
                catch (Exception)
                {
                    // ignore errors...
                }

                // The station is cleared and broadcast right away, whether or not the queued Stop
                // has finished.
                SetCurrentStation(null, true);
                SendRadioStatus();
            }));
        }

        /// <summary>
        /// Turns LibVLC's cache percentage into status text. Below 100 the status reads e.g.
        /// "Buffering 42%" for Cache 41.6, since Math.Round(41.6, 0) is 42. At 100 buffering ends
        /// and the status becomes "Connecting..." if the player is still Opening, otherwise the
        /// player state's name.
        /// </summary>
        private void _playerVLC_Buffering(object sender, MediaPlayerBufferingEventArgs e)
        {
            if (_playerVLC == null || IsClosing)
            {
                return;
            }

            BeginInvoke(new MethodInvoker(() =>
            {
                // IsBuffering set here is what RadioStateChanged checks to report Buffering and
                // keep this percentage text.
                if (e.Cache < 100)
                {
                    IsBuffering = true;
                    RadioStatus.radio.status = $"Buffering {Math.Round(e.Cache, 0)}%";
                    RadioStatus.type = StationType.Internet.ToString().ToLower();
                    SetMetaDescription(RadioStatus.radio.status);
                }
                else
                {
                    IsBuffering = false;
                    // The null checks guard against the player being torn down between the early
                    // return above and this queued callback running.
                    RadioStatus.radio.status = !IsClosing && _playerVLC != null && _playerVLC.State == VLCState.Opening ? "Connecting..." : _playerVLC != null ? _playerVLC.State.ToString() : VLCState.NothingSpecial.ToString();
                    RadioStatus.type = StationType.Internet.ToString().ToLower();
                    SetMetaRadio(RadioStatus.radio.station);
                }

                SendRadioStatus();
                try
                {
                    UpdateFIP();
                }
                catch (Exception)
                {
                }
            }));
        }

        /// <summary>
        /// Central handler for player state changes. It sets RadioStatus's playstate and text,
        /// handles per-state side effects, records plays, recomputes station distance, may mute,
        /// and broadcasts. Invoke runs the body on the UI thread and blocks the caller until it
        /// finishes. From a handler already on the UI thread it runs inline.
        /// </summary>
        private void RadioStateChanged(VLCState state, bool sendPlay = true, bool force = false)
        {
            Invoke(new MethodInvoker(() =>
            {
                if (RadioStatus.radio != null)
                {
                    // Buffering overrides the reported state, and a closing form or missing player
                    // reports NothingSpecial whatever state was passed.
                    RadioStatus.radio.playstate = IsBuffering ? VLCState.Buffering : (!IsClosing && _playerVLC != null ? state : VLCState.NothingSpecial);
                    // While buffering, the "Buffering n%" text written by the Buffering handler is
                    // kept.
                    RadioStatus.radio.status = IsBuffering ? RadioStatus.radio.status : GetPlayerStatusText();
                }

                if (!IsClosing && _playerVLC != null)
                {
                    switch (state)
                    {
                        case VLCState.Buffering:
                            RadioStatus.type = StationType.Internet.ToString().ToLower();
                            break;

                        case VLCState.Opening:
                            // The open time and timerRadio start on every Opening. The error
                            // handler is what turns the timer off again.
                            radioOpenTime = DateTime.Now;
                            timerRadio.Enabled = true;
                            RadioStatus.type = StationType.Internet.ToString().ToLower();
                            break;

                        case VLCState.Paused:
                        case VLCState.Stopped:
                            // Paused and Stopped both clear the current station. The Paused
                            // handler reports Stopped, so it lands here as well.
                            SetCurrentStation(null, true);
                            break;

                        case VLCState.Playing:
                            PauseSpotify();
                            RadioStatus.type = StationType.Internet.ToString().ToLower();
                            // The station is looked up from _media's MRL, so _media must already
                            // hold the playing media. A URL with no match leaves station null and
                            // skips the play record.
                            var station = RestController.GetRadioStationByUrl(_media.Mrl);
                            SetCurrentStation(station, true);
                            // A play is logged only with a known station, a live connection, a
                            // positive FlightId, and sendPlay or force set. AddPlay's result then
                            // decides whether the server is told too.
                            if (station != null && ConnectionId != 0 && (FlightId > 0) && (sendPlay || force))
                            {
                                if (AddPlay(new Play() { FlightId = FlightId, Id = station.stationuuid, Latitude = GeoLocation.Latitude.Value, Longitude = GeoLocation.Longitude.Value, Name = station.name, Station = station, Type = RadioStatus.type }, true, force))
                                {
                                    RestController.AddPlay(ConnectionId, FlightId, station.name, station.stationuuid, StationType.Internet, GeoLocation);
                                }
                            }
                            break;
                    }
                }

                // Distance from the station's coordinates to the aircraft's position, in nautical
                // miles, recomputed on every state change.
                RadioStatus.radio.station.distance = Tools.DistanceBetween(RadioStatus.radio.station.geo_lat, RadioStatus.radio.station.geo_long, GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, DistanceUnit.NauticalMiles);

                // Math.Max(1.0, 1.2) is 1.2, so the radio mutes beyond 1.2 times line of sight.
                // For example, a 100 nm line of sight mutes it past 120 nm. This branch only
                // mutes, it never unmutes.
                if (!IsPlayerPaused && Settings.EnableRadioDistanceFailureEffect && RadioStatus.radio.station.distance > Tools.LineofSight(RadioStatus.radio.station.elevation, Altitude) * Math.Max(1.0, 1.2))
                {
                    SetRadioMute(true);
                }

                SendRadioStatus();
                SetMetaRadio(RadioStatus.radio.station);
                try
                {
                    UpdateFIP();
                }
                catch (Exception)
                {
                }
            }));
        }

        /// <summary>
        /// Unlike the other player events, this calls RadioStateChanged straight from the LibVLC
        /// thread and relies on that method's Invoke to reach the UI thread, passing the player's
        /// current state.
        /// </summary>
        private void _playerVLC_MediaChanged(object sender, MediaPlayerMediaChangedEventArgs e)
        {
            if (_playerVLC != null && !IsClosing)
            {
                RadioStateChanged(_playerVLC.State);
            }
        }

        /// <summary>
        /// Worker body. It runs the async polling loop synchronously on the worker thread. If it
        /// throws, the FSUIPC connection is closed and flagged down. However the loop ends, all AI
        /// aircraft are removed and the cached traffic JSON resets to an empty array.
        /// </summary>
        private void FsuipcBackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                RunFsuipcLoopAsync().GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                FSUIPC.FSUIPCConnection.Close();
                IsFSUIPCConnected = false;
            }

            RemoveAllAiAircraft(true);
            AiTrafficJson = "[]";
        }

        /// <summary>
        /// Each pass syncs with the simulator, refreshes AI traffic, then waits up to 5 seconds in
        /// 100 ms steps. The wait ends early on disconnect, on closing, or when ShowAiAircraft
        /// flips, so toggling traffic display takes effect within about 100 ms.
        /// </summary>
        private async Task RunFsuipcLoopAsync()
        {
            while (!IsClosing && IsFSUIPCConnected)
            {
                FSUIPC.FSUIPCConnection.Process();

                GetFSUIPCAITraffic();

                // The setting is captured before the wait, so any change made during it is noticed
                // as a difference.
                var showAiAircraft = Settings.ShowAiAircraft;
                DateTime startTime = DateTime.UtcNow;
                while ((DateTime.UtcNow - startTime).TotalMilliseconds < 5000 && IsFSUIPCConnected && !IsClosing)
                {
                    if (showAiAircraft != Settings.ShowAiAircraft)
                    {
                        break;
                    }

                    await Task.Delay(100).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// False with no Flight, and false for the two listed ATC models. Otherwise true when bit 2
        /// of gearTypeExtended is set.
        /// </summary>
        public bool IsFloatPlane
        {
            get
            {
                if (Flight == null)
                {
                    return false;
                }

                if (Flight.Aircraft.AtcModel.Equals("Airbus-H135") || Flight.Aircraft.AtcModel.Equals("EC135P3H"))
                {
                    return false;
                }

                return Flight != null && ByteExtensions.IsBitSet(gearTypeExtended.Value, 2);
            }
        }

        public bool IsSkiPlane
        {
            get
            {
                // True when a flight exists and bit 1 of gearTypeExtended is set.
                return Flight != null && ByteExtensions.IsBitSet(gearTypeExtended.Value, 1);
            }
        }

        public bool IsSkidPlane
        {
            get
            {
                // True when a flight exists and bit 3 of gearTypeExtended is set.
                return Flight != null && ByteExtensions.IsBitSet(gearTypeExtended.Value, 3);
            }
        }

        /// <summary>
        /// Pulls FSUIPC's AI traffic, sorted nearest first, and merges it into AiTraffic by
        /// absolute ID text. New airborne or runway aircraft are added, known ones updated, and
        /// vanished ones removed with their markers. The JSON snapshot is rebuilt, and FIP displays
        /// are updated. Any failure just skips this pass and the next loop pass tries again.
        /// </summary>
        private void GetFSUIPCAITraffic()
        {
            try
            {
                FSUIPC.FSUIPCConnection.AITrafficServices.RefreshAITrafficInformation();
                var allPlanes = FSUIPC.FSUIPCConnection.AITrafficServices.AllTraffic
                    .OrderBy(a => Tools.DistanceBetween(a.Location.Latitude.DecimalDegrees, a.Location.Longitude.DecimalDegrees, GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, DistanceUnit.NauticalMiles)).ToList();

                foreach (var plane in allPlanes)
                {
                    try
                    {
                        // Keys are the absolute ID as a string, so IDs -5 and 5 map to the same
                        // key "5".
                        if (!AiTraffic.ContainsKey(Math.Abs(plane.ID).ToString()))
                        {
                            // Ground traffic is added only once on a runway. Parked or taxiing
                            // aircraft stay out until they reach a runway or take off.
                            if (!plane.IsOnGround || plane.IsOnRunway)
                            {
                                var newAiAircraft = new AiAircraft
                                {
                                    AtcModel = plane.AircraftModel,
                                    FriendlyModel = plane.AircraftModel,
                                    AircraftName = plane.AircraftTitle,
                                    FriendlyName = plane.AircraftTitle,
                                    AtcType = plane.AircraftType,
                                    FriendlyType = plane.AircraftType,
                                    Altitude = (int)plane.AltitudeFeet,
                                    Callsign = plane.ATCIdentifier,
                                    GroundSpeed = plane.GroundSpeed,
                                    AirspeedTrue = plane.GroundSpeed,
                                    AirspeedIndicated = plane.GroundSpeed,
                                    Heading = plane.HeadingDegrees,
                                    Latitude = plane.Location.Latitude.DecimalDegrees,
                                    Longitude = plane.Location.Longitude.DecimalDegrees,
                                    LastUpdateTime = DateTime.Now,
                                    AircraftId = Math.Abs(plane.ID),
                                };

                                var aircraft = newAiAircraft as AiAircraft;
                                // Title keywords are tested in order and the first match wins. A
                                // title with both "Turbo" and "Airliner" becomes Turboprop and is
                                // not marked Heavy. Titles with none of them keep the default
                                // engine type.
                                if (plane.AircraftTitle.Contains("Piston")) aircraft.EngineType = EngineType.Piston;
                                else if (plane.AircraftTitle.Contains("Turbo")) aircraft.EngineType = EngineType.Turboprop;
                                else if (plane.AircraftTitle.Contains("Airliner"))
                                {
                                    aircraft.EngineType = EngineType.Jet;
                                    aircraft.Heavy = true;
                                }

                                // A catalogue match for the type and model overrides every
                                // friendly field and the engine, heavy and helicopter flags set
                                // above.
                                var knownAircraft = RestController.GetAircraft(aircraft.AtcType, aircraft.AtcModel);
                                if (knownAircraft != null)
                                {
                                    aircraft.FriendlyModel = knownAircraft.FriendlyModel;
                                    aircraft.FriendlyName = knownAircraft.FriendlyName;
                                    aircraft.FriendlyType = knownAircraft.FriendlyType;
                                    aircraft.Heavy = knownAircraft.Heavy;
                                    aircraft.Helo = knownAircraft.Helo;
                                    aircraft.EngineType = knownAircraft.EngineType;
                                    aircraft.AircraftName = knownAircraft.AircraftName;
                                }

                                lock (aiTrafficLock)
                                {
                                    // Added under aiTrafficLock, the same lock that guards the
                                    // JSON snapshot built from AiTraffic.Values below.
                                    AiTraffic.Add(Math.Abs(plane.ID).ToString(), aircraft);
                                }

                                // New aircraft are announced to socket clients only while traffic
                                // display is on. They are tracked either way.
                                if (Settings.ShowAiAircraft)
                                {
                                    UpdateAiTraffic(aircraft, true);

                                    SendSocketData(EventType.AIFlights, aircraft, true);
                                }
                            }
                        }
                        else
                        {
                            // For a known aircraft, changed records whether any position or motion
                            // field moved, which decides whether clients get an update event.
                            // GroundSpeed also stands in for both airspeeds.
                            var changed = false;
                            if (AiTraffic[Math.Abs(plane.ID).ToString()].Altitude != (int)plane.AltitudeFeet)
                            {
                                AiTraffic[Math.Abs(plane.ID).ToString()].Altitude = (int)plane.AltitudeFeet;
                                changed = true;
                            }

                            if (AiTraffic[Math.Abs(plane.ID).ToString()].Heading != plane.HeadingDegrees)
                            {
                                AiTraffic[Math.Abs(plane.ID).ToString()].Heading = plane.HeadingDegrees;
                                changed = true;
                            }

                            if (AiTraffic[Math.Abs(plane.ID).ToString()].GroundSpeed != plane.GroundSpeed)
                            {
                                AiTraffic[Math.Abs(plane.ID).ToString()].GroundSpeed = plane.GroundSpeed;
                                AiTraffic[Math.Abs(plane.ID).ToString()].AirspeedIndicated = plane.GroundSpeed;
                                AiTraffic[Math.Abs(plane.ID).ToString()].AirspeedTrue = plane.GroundSpeed;
                                changed = true;
                            }

                            if (AiTraffic[Math.Abs(plane.ID).ToString()].Latitude != plane.Location.Latitude.DecimalDegrees)
                            {
                                AiTraffic[Math.Abs(plane.ID).ToString()].Latitude = plane.Location.Latitude.DecimalDegrees;
                                changed = true;
                            }

                            if (AiTraffic[Math.Abs(plane.ID).ToString()].Longitude != plane.Location.Longitude.DecimalDegrees)
                            {
                                AiTraffic[Math.Abs(plane.ID).ToString()].Longitude = plane.Location.Longitude.DecimalDegrees;
                                changed = true;
                            }

                            // The timestamp is refreshed on every sighting, even when nothing
                            // moved.
                            AiTraffic[Math.Abs(plane.ID).ToString()].LastUpdateTime = DateTime.Now;

                            if (Settings.ShowAiAircraft)
                            {
                                // The map entry is refreshed every pass, but the socket update
                                // below is sent only when something changed.
                                UpdateAiTraffic(AiTraffic[Math.Abs(plane.ID).ToString()], true);

                                if (changed)
                                {
                                    SendSocketData(EventType.AIFlightUpdate, AiTraffic[Math.Abs(plane.ID).ToString()], true);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // With traffic display off, every tracked aircraft is dropped each pass, so
                // turning it on again rebuilds the list from scratch.
                if (!Settings.ShowAiAircraft)
                {
                    RemoveAllAiAircraft();
                }
                else
                {
                    // remove all gone planes
                    foreach (var aircraft in AiTraffic.Values.Where(a => !allPlanes.Any(p => Math.Abs(p.ID).ToString() == a.Id)))
                    {
                        // Each removal has its own catch, so one failure doesn't stop the rest.
                        try
                        {
                            RemoveAiTraffic(aircraft, true, true);

                            // remove all AI Aircraft markers
                            var marker = aircraftOverlay.Markers.Cast<GAircraftMarker>().FirstOrDefault(m => m.AircraftType == AircraftType.AiAircraft && m.Aircraft.Id == aircraft.Id);
                            if (marker != null)
                            {
                                RemoveMarker(marker);

                                // If the removed aircraft was being followed, following falls back
                                // to the user's own flight when FlightId isn't 0. Otherwise
                                // following is cleared. Either way the map is recentred on the
                                // user's position.
                                if (marker.Aircraft.Id == FollowFlightId && FollowFlightType == AircraftType.AiAircraft)
                                {
                                    if (FlightId != 0)
                                    {
                                        FollowFlightId = FlightId.ToString();
                                        FollowFlightType = AircraftType.Self;
                                        SetSelectedFlight(Flight, true);
                                        // With FlightId 42 the follow target sent is "self_42".
                                        SendSocketData(EventType.FollowFlight, $"self_{FlightId}", true);
                                    }
                                    else
                                    {
                                        FollowFlightId = null;
                                        FollowFlightType = AircraftType.None;
                                        ClearSelectedFlight(true);
                                        SendSocketData(EventType.FollowFlight, null, true);
                                    }

                                    SendSocketData(EventType.SetMapCenter, new LatLng() { Latitude = GeoLocation.Latitude.Value, Longitude = GeoLocation.Longitude.Value }, true);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                if (Settings.ShowAiAircraft)
                {
                    lock (aiTrafficLock)
                    {
                        // Sorted nearest first. The cached string is replaced only when the text
                        // differs.
                        var json = JsonConvert.SerializeObject(AiTraffic.Values.OrderBy(a => Tools.DistanceBetween(a.Latitude, a.Longitude, GeoLocation.Latitude.Value, GeoLocation.Longitude.Value, DistanceUnit.NauticalMiles)));
                        if (!json.Equals(AiTrafficJson))
                        {
                            AiTrafficJson = json;
                        }
                    }
                }

                try
                {
                    UpdateFIPAiTraffic();
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
        }

        private StationType GetStationTypeFromString(string type)
        {
            // Matching ignores case by lowercasing the input. Anything other than the two
            // constants gives None, and a null type throws.
            switch (type.ToLower())
            {
                case INTERNET:
                    return StationType.Internet;
                case SPOTIFY:
                    return StationType.Spotify;
            }

            return StationType.None;
        }

        private void CheckSpotifyBackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // IsCheckingSpotify stays true while the loop runs, so setting it false stops the
            // loop within about 100 ms; an error in the loop clears it.
            IsCheckingSpotify = true;

            try
            {
                // RunCheckSpotifyLoopAsync catches its own errors, so this catch only ends the
                // run, and RunWorkerCompleted still fires.
                RunCheckSpotifyLoopAsync().GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// A settings save clears IsCheckingSpotify and sets it again while this worker still
        /// counts as busy, so the loop that saw it cleared is started again here.
        /// </summary>
        private void CheckSpotifyBackgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // When the loop ended from an error, IsCheckingSpotify is false, so that exit is not
            // restarted.
            if (IsCheckingSpotify && !IsClosing)
            {
                checkSpotifyBackgroundWorker.RunWorkerAsync(null);
            }
        }

        /// <summary>
        /// Each pass calls CheckSpotify, then spends up to 5 seconds in 100 ms ticks projecting
        /// track progress. A pending RetryAfter wait can cut the 5 seconds short so the next check
        /// happens as soon as it expires.
        /// </summary>
        private async Task RunCheckSpotifyLoopAsync()
        {
            while (IsCheckingSpotify)
            {
                try
                {
                    CheckSpotify();

                    var startTime = DateTime.UtcNow;
                    var lastUpdate = DateTime.MinValue;

                    while ((DateTime.UtcNow - startTime).TotalMilliseconds < 5000 && IsCheckingSpotify)
                    {
                        if (RadioStatus.spotify != null && RadioStatus.spotify.track != null)
                        {
                            if (RadioStatus.spotify.track.checkTime.HasValue && RadioStatus.spotify.playstate != SpotifyState.None && RadioStatus.spotify.playstate != SpotifyState.Error)
                            {
                                // Progress is estimated locally between checks. For example,
                                // progressms 60000 checked 2350 ms ago gives spotifyProgress
                                // 62350.
                                var ms = (int)(DateTime.UtcNow - RadioStatus.spotify.track.checkTime.Value).TotalMilliseconds;
                                spotifyProgress = ms + RadioStatus.spotify.track.progressms;
                                SendSocketData(EventType.SpotifyTrackPosition, spotifyProgress, true);
                                if (!scrollPosition.IsDragging)
                                {
                                    // The slider isn't moved while it is dragged or for 2 seconds
                                    // after a mouse event, and the Math.Min keeps it at or below
                                    // the slider's Maximum.
                                    if (!mouseEventTime.HasValue || (DateTime.UtcNow - mouseEventTime.Value).TotalSeconds >= 2)
                                    {
                                        scrollPosition.Value = Math.Min(scrollPosition.Maximum, spotifyProgress);
                                    }
                                }
                            }
                        }

                        // The RetryAfter countdown runs once a second, not every tick.
                        if ((DateTime.UtcNow - lastUpdate).TotalMilliseconds >= 1000)
                        {
                            lastUpdate = DateTime.UtcNow;

                            if (checkTime.HasValue && RetryAfter > 0)
                            {
                                var timeSinceCheck = (DateTime.UtcNow - checkTime.Value).TotalSeconds;
                                // Once the wait has passed, the inner loop ends so the outer loop
                                // calls CheckSpotify again straight away.
                                if (timeSinceCheck >= RetryAfter)
                                {
                                    break;
                                }

                                // With RetryAfter 30 and 12.7 s elapsed, the cast gives 12, so 18
                                // seconds is shown.
                                var remaining = Math.Max(0, RetryAfter - (int)timeSinceCheck);
                                SetSpotifyMetaDataWait(remaining);
                            }
                        }

                        await Task.Delay(100).ConfigureAwait(false);
                    }
                }
                catch (Exception)
                {
                    // Clearing the flag both ends this loop and stops RunWorkerCompleted from
                    // restarting it.
                    IsCheckingSpotify = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Opens the simulator link and starts the traffic worker, but only when not connected, not
        /// closing and the worker is idle.
        /// </summary>
        public void FSUIPCConnect()
        {
            if (!IsFSUIPCConnected && !IsClosing && !fsuipcBackgroundWorker.IsBusy)
            {
                try
                {
                    FSUIPC.FSUIPCConnection.Open();
                    // Extended identifiers (model and livery, type, type index, registration) are
                    // requested before the loop, which reads aircraft model and type text.
                    FSUIPC.FSUIPCConnection.AITrafficServices.UpdateExtendedPlaneIndentifiers(ModelAndLivery: true, Type: true, TypeIndex: true, RegN: true);

                    // The flag is set before the worker starts because the loop runs only while it
                    // is true.
                    IsFSUIPCConnected = true;

                    if (!fsuipcBackgroundWorker.IsBusy)
                    {
                        // Any failure leaves IsFSUIPCConnected false, so a later call can try to
                        // connect again.
                        fsuipcBackgroundWorker.RunWorkerAsync();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
