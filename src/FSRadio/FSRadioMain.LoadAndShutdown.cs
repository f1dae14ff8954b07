/*
 * Handles the form's startup and shutdown work. A background worker looks up the machine's network
 * location and registers the connection with the REST service. If the simulator is already running
 * with no flight, it creates a flight, stores its first position and logs any radio station or
 * Spotify track already playing. Settings loading copies saved values into the controls, the
 * Spotify client and the GPS route overlay, and timers keep checking for the simulator process and
 * the Spotify token. Closing the form clears the busy flags, saves window and device state,
 * releases the player and connections, and then calls Shutdown to close the chosen companion
 * programs.
 */
using FSRadio.Properties;
using FSUIPC;
using Microsoft.FlightSimulator.SimConnect;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace FSRadio
{
    public partial class FSRadioMain : Form
    {
        /// <summary>
        /// Runs on a thread-pool thread, so every control change below goes through Invoke. The
        /// whole flight setup runs only when the caller asked to connect, the location lookup
        /// succeeded and the server returned a non-zero connection id.
        /// </summary>
        private void LocalPositionBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The unboxing cast needs a bool argument. GetLocalPosition always supplies one.
            bool isConnecting = (bool)e.Argument;

            IPAddress = Tools.GetIPAddress();

            IP2Location location = RestController.GetLocation(IPAddress);

            // The result is set before any registration step, so the completion handler gets the
            // location and the connecting flag whichever branch runs next.
            e.Result = new LocalPosition() { Location = location, IsConnecting = isConnecting };

            if (location != null && isConnecting)
            {
                TailNumberPrefix = location.tailprefix;

                // Sends the IP address, the looked-up coordinates and the file version of the
                // running executable. A returned id of 0 is treated below as no registration.
                ConnectionId = RestController.AddUserWithVersion(IPAddress, new LatLong(location.latitude, location.longitude), FileVersionInfo.GetVersionInfo(Tools.GetExecutingFile()).FileVersion);

                if (ConnectionId != 0)
                {
                    // A flight is created only when none exists yet, the simulator is running and
                    // not crashed, and at least one simulator update has arrived, because that
                    // update supplies the aircraft's ATC fields.
                    if (FlightId == 0 && IsRunning && !Crashed && prevUpdate != null)
                    {
                        // When both the ATC type and the ATC model are known, the flight is
                        // created together with its aircraft. Otherwise a bare flight is created
                        // for the connection.
                        Flight flight = !string.IsNullOrEmpty(AtcType) && !string.IsNullOrEmpty(AtcModel) ? RestController.AddFlightWithAircraft(ConnectionId, prevUpdate.Data.ATC_MODEL, prevUpdate.Data.ATC_TYPE) : RestController.AddFlight(ConnectionId);

                        if (flight != null)
                        {
                            Flight = flight;

                            // Invoke blocks this worker until the UI thread has applied the button
                            // states and moved the marker.
                            Invoke((MethodInvoker)delegate
                            {
                                // The power buttons can be used when the battery is on and the sim
                                // is running and not crashed, or at any time while no simulator is
                                // connected.
                                btnPowerRadio.Enabled =
                                btnPowerSpotify.Enabled =
                                btnPowerGps.Enabled =
                                    (BatteryMaster && IsRunning && !Crashed) || !IsConnected;
                                // The casts on the nullable coordinates here, and the .Value reads
                                // below, need GeoLocation to have been filled by an earlier
                                // simulator update.
                                airplaneMarker.Position = new GMap.NET.PointLatLng((double)GeoLocation.Latitude, (double)GeoLocation.Longitude);
                            });
                            // The map then follows the user's own aircraft. The follow id is the
                            // string form of the new flight id.
                            FollowFlightType = AircraftType.Self;
                            FollowFlightId = FlightId.ToString();
                            // When the server could not identify the engine type, the type read
                            // from the simulator fills the gap. A known server value is kept.
                            if (flight.Aircraft.EngineType == EngineType.Unknown && EngineType != EngineType.Unknown)
                            {
                                flight.Aircraft.EngineType = EngineType;
                            }

                            // New lists start this flight's history, and the current position
                            // becomes its first data point.
                            Flight.FlightData = new List<FlightData>();
                            AddFlightData(new FlightData()
                            {
                                AirspeedIndicated = AirspeedIndicated,
                                AirspeedTrue = AirspeedTrue,
                                Altitude = Altitude,
                                Heading = HeadingTrue,
                                Latitude = GeoLocation.Latitude.Value,
                                Longitude = GeoLocation.Longitude.Value,
                                Time = DateTime.UtcNow
                            }, true);
                            Flight.PlayHistory = new List<Play>();
                            // Plays are logged only while the battery master and the app's power
                            // are both on. The three branches resume the last internet station,
                            // resume Spotify, or log whatever is already playing.
                            if (BatteryMaster && Settings.Power)
                            {
                                playHistoryJson = string.Empty;
                                if (Settings.StartLastStationWhenFlightStarts && !string.IsNullOrEmpty(Settings.LastStation) && Settings.LastPlayedStationType == StationType.Internet)
                                {
                                    // The last station is restarted when nothing is loaded, a
                                    // different station is loaded, or the player is stopped or
                                    // paused. If that station is already playing, only a play
                                    // entry is added so the stream is not restarted.
                                    if ((RadioStatus.radio.station == null) || !RadioStatus.radio.station.stationuuid.Equals(Settings.LastStation) || (GetPlayerStatus() == LibVLCSharp.Shared.VLCState.Stopped || GetPlayerStatus() == LibVLCSharp.Shared.VLCState.Paused))
                                    {
                                        PlayStationByStationId(Settings.LastStation, true, false, true);
                                    }
                                    else
                                    {
                                        // The REST call runs only when AddPlay returns true, so
                                        // the server gets a play only after the local history has
                                        // accepted it.
                                        if (AddPlay(new Play() { FlightId = FlightId, Id = RadioStatus.radio.station.stationuuid, Latitude = GeoLocation.Latitude.Value, Longitude = GeoLocation.Longitude.Value, Name = RadioStatus.radio.station.name, Station = RadioStatus.radio.station, Type = RadioStatus.type }, true, true))
                                        {
                                            RestController.AddPlay(ConnectionId, FlightId, RadioStatus.radio.station.name, RadioStatus.radio.station.stationuuid, GetStationTypeFromString(RadioStatus.type), new LatLong(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value));
                                        }
                                    }
                                }
                                else if (Settings.StartSpotifyWhenFlightStarts && Settings.LastPlayedStationType == StationType.Spotify)
                                {
                                    // Spotify is started when it is not playing. If it is already
                                    // playing, the current track is logged instead, using "artist
                                    // - title" as the play name.
                                    if (RadioStatus.spotify.playstate != SpotifyState.Playing)
                                    {
                                        StartSpotify(true);
                                    }
                                    else
                                    {
                                        if (RadioStatus.spotify.track != null)
                                        {
                                            if (AddPlay(new Play() { FlightId = FlightId, Id = RadioStatus.spotify.track.uri, Latitude = GeoLocation.Latitude.Value, Longitude = GeoLocation.Longitude.Value, Name = $"{RadioStatus.spotify.track.artist} - {RadioStatus.spotify.track.title}", Type = RadioStatus.type }, true, true))
                                            {
                                                RestController.AddPlay(ConnectionId, FlightId, $"{RadioStatus.spotify.track.artist} - {RadioStatus.spotify.track.title}", RadioStatus.spotify.track.uri, GetStationTypeFromString(RadioStatus.type), new LatLong(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value));
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // This fallback logs the source that is actually playing. The
                                    // type string is compared with the lowercase enum name, for
                                    // example "internet".
                                    if (RadioStatus.radio.station != null)
                                    {
                                        if (RadioStatus.type == StationType.Internet.ToString().ToLower() && ConnectionId != 0 && FlightId != 0 && GetPlayerStatus() == LibVLCSharp.Shared.VLCState.Playing)
                                        {
                                            if (AddPlay(new Play() { FlightId = FlightId, Id = RadioStatus.radio.station.stationuuid, Latitude = GeoLocation.Latitude.Value, Longitude = GeoLocation.Longitude.Value, Name = RadioStatus.radio.station.name, Station = RadioStatus.radio.station, Type = RadioStatus.type }, true, true))
                                            {
                                                RestController.AddPlay(ConnectionId, FlightId, RadioStatus.radio.station.name, RadioStatus.radio.station.stationuuid, GetStationTypeFromString(RadioStatus.type), new LatLong(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value));
                                            }
                                        }
                                    }
                                    // Both blocks can run in turn, but RadioStatus.type cannot
                                    // equal both "internet" and "spotify", so at most one play is
                                    // logged.
                                    if (RadioStatus.spotify.track != null)
                                    {
                                        if (RadioStatus.type == StationType.Spotify.ToString().ToLower() && ConnectionId != 0 && FlightId != 0 && RadioStatus.spotify.playstate == SpotifyState.Playing)
                                        {
                                            if (AddPlay(new Play() { FlightId = FlightId, Id = RadioStatus.spotify.track.uri, Latitude = GeoLocation.Latitude.Value, Longitude = GeoLocation.Longitude.Value, Name = $"{RadioStatus.spotify.track.artist} - {RadioStatus.spotify.track.title}", Type = RadioStatus.type }, true, true))
                                            {
                                                RestController.AddPlay(ConnectionId, FlightId, $"{RadioStatus.spotify.track.artist} - {RadioStatus.spotify.track.title}", RadioStatus.spotify.track.uri, GetStationTypeFromString(RadioStatus.type), new LatLong(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value));
                                            }
                                        }
                                    }
                                }
                            }

                            // This reads the Spotify button state that the Invoke above has just
                            // set, so app power stays on only if those buttons were enabled.
                            SetPower(Settings.Power && btnPowerSpotify.Enabled, true, true);
                            // Publishes the new flight: it is added to the list, its history and
                            // the saved GPS route go to socket clients, and the map centres on the
                            // aircraft. FlightLoaded is set last, after all of this.
                            AddFlightItem(new ActiveFlight(flight));
                            SendSocketData(EventType.FlightHistory, Flight, true);
                            SendSocketData(EventType.SetFlightPlan, Settings.GpsRoute, true);
                            SetMapPosition(new GMap.NET.PointLatLng((double)GeoLocation.Latitude, (double)GeoLocation.Longitude), true);
                            SetSelectedFlight(Flight, false);
                            SendRadioStatus();
                            FlightLoaded = true;
                        }
                        // The simulator status is refreshed whether or not a flight was created.
                        SetFlightSimStatus();
                    }
                    // The user record is fetched on every successful registration, not only when a
                    // flight was created.
                    User user = RestController.GetUserByConnectionId(ConnectionId);
                    if (user != null)
                    {
                        User = user;
                        if (User.IsAdmin)
                        {
                            // get vatsims online flights
                            LoadVatSim();

                            // update flightshare online flights
                            LoadFlightShare();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts the lookup unless the worker is busy. With retrying set, the busy check is
        /// skipped, and BackgroundWorker.RunWorkerAsync throws InvalidOperationException if the
        /// worker is still running.
        /// </summary>
        private void GetLocalPosition(bool isConnecting = false, bool retrying = false)
        {
            if (!localPositionBackgroundWorker.IsBusy || retrying)
            {
                localPositionBackgroundWorker.RunWorkerAsync(isConnecting);
            }
        }

        /// <summary>
        /// Settings are created only on the first call. Later calls reuse the same instance and
        /// reapply it to the controls.
        /// </summary>
        private void LoadSettings()
        {
            if (Settings == null)
            {
                Settings = new AppSettings(this);
            }

            // The first button's current text is used as a format string with the server port as
            // its argument, and the result goes to every linked button. Once the placeholder has
            // been filled, a later call finds nothing left to replace.
            btnSpotifyLink3.Text = btnSpotifyLink4.Text = btnSpotifyLink2.Text = btnSpotifyLink.Text = string.Format(btnSpotifyLink.Text, ServerPort);

            btnRadioLink2.Text = btnRadioLink.Text = string.Format(btnRadioLink.Text, ServerPort);

            btnGpsLink3.Text = btnGpsLink2.Text = btnGpsLink.Text = string.Format(btnGpsLink.Text, ServerPort);

            // A saved token that has expired is ignored here. The Spotify timer refreshes it
            // later.
            Token = Properties.Settings.Default.Token;
            if (Token != null)
            {
                if (!Token.IsExpired())
                {
                    // The first valid token creates the Web API client and loads playlists. Later
                    // calls only swap the credentials, and reload only when the playlist list or
                    // the album list is empty.
                    if (SpotifyAPI == null)
                    {
                        SpotifyAPI = new global::SpotifyAPI.Web.SpotifyWebAPI()
                        {
                            AccessToken = Token.AccessToken,
                            TokenType = Token.TokenType
                        };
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
            }

            // radioRanges maps a range value to the knob's rotation. An unknown saved range is
            // reset to 100, and the knob keeps its current rotation.
            if (radioRanges.ContainsKey(Settings.Range))
            {
                btnRange.Rotation = radioRanges[Settings.Range];
            }
            else
            {
                Settings.Range = 100;
            }
            // Records the range in use, so the simulator timer refilters stations only after the
            // range changes.
            old_range = Settings.Range;
            // The station lists show the views chosen last and are ordered by distance.
            lstRadio.View = Settings.RadioListView;
            lstFavorites.View = Settings.FavoritesListView;
            // Both lists share one comparer instance.
            lstRadio.ListViewItemSorter = lstFavorites.ListViewItemSorter = new StationDistanceComparer();
            SetRadioVolume(Settings.Volume, true, -1d);
            // The handler is attached only after the rotation has been restored above, so that
            // restore is not passed to this handler.
            btnRange.OnRotationChanged += btnRange_OnRotationChanged;
            LoadGpsRoute();
        }

        /// <summary>
        /// Calls from other threads are passed to the UI thread. A failed Invoke is ignored. The
        /// overlay is cleared and rebuilt from the saved route each time.
        /// </summary>
        public void LoadGpsRoute()
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new VoidDelegate(LoadGpsRoute));
                }
                catch (Exception) { }
                return;
            }

            try
            {
                // Held true while the markers and legs are rebuilt, then recomputed once the route
                // is complete.
                flightPointAdded = true;
                waypointsOverlay.Markers.Clear();
                waypointsOverlay.Routes.Clear();

                // Each waypoint gets a magenta pin. Waypoint i (i > 0) gets a leg from waypoint
                // i-1. Waypoint 0 gets a leg from the aircraft only when a flight exists and the
                // route is user-defined.
                for (int i = 0; i < Settings.GpsRoute.Waypoints.Count; i++)
                {
                    Waypoint waypoint = Settings.GpsRoute.Waypoints[i];
                    GMap.NET.PointLatLng pos = new GMap.NET.PointLatLng(waypoint.Latitude, waypoint.Longitude);
                    GMap.NET.WindowsForms.GMapMarker marker = new GImageMarker(pos, ImageHelper.ChangeToColor(Properties.Resources.pin, Color.Magenta));
                    marker.Offset = new Point(-8, -16); // Center the marker over the point
                    if (i > 0 || (FlightId != 0 && Settings.GpsRoute.UserDefined))
                    {
                        // The tooltip shows the bearing and nautical-mile distance of the leg that
                        // ends at this waypoint. For example, a bearing of 89.6 and 12.4 NM show
                        // as "Heading 90°" and "Distance: 12 NM".
                        double heading = 0;
                        double miles = 0;
                        if (i > 0)
                        {
                            Waypoint pre_waypoint = Settings.GpsRoute.Waypoints[i - 1];
                            heading = Tools.DegreeBearing(pre_waypoint.Latitude, pre_waypoint.Longitude, waypoint.Latitude, waypoint.Longitude);
                            miles = Tools.DistanceBetween(pre_waypoint.Latitude, pre_waypoint.Longitude, waypoint.Latitude, waypoint.Longitude, DistanceUnit.NauticalMiles);
                        }
                        else if (FlightId != 0 && Settings.GpsRoute.UserDefined)
                        {
                            heading = Tools.DegreeBearing((double)GeoLocation.Latitude, (double)GeoLocation.Longitude, waypoint.Latitude, waypoint.Longitude);
                            miles = Tools.DistanceBetween((double)GeoLocation.Latitude, (double)GeoLocation.Longitude, waypoint.Latitude, waypoint.Longitude, DistanceUnit.NauticalMiles);
                        }
                        marker.ToolTipText = string.Format("Heading {0:N0}°\nDistance: {1:N0} NM", Math.Round(heading, 0), miles);
                        GMap.NET.WindowsForms.GMapToolTip tip = new GMap.NET.WindowsForms.GMapToolTip(marker)
                        {
                            Fill = new SolidBrush(Color.FromArgb(255, 50, 50, 50)),
                            Foreground = Brushes.White,
                            Stroke = new Pen(new SolidBrush(Color.FromArgb(255, 50, 50, 50))),
                            Offset = new Point(20, -20)
                        };
                        marker.ToolTip = tip;
                        marker.ToolTipMode = GMap.NET.WindowsForms.MarkerTooltipMode.OnMouseOver;
                    }
                    marker.Tag = waypoint;
                    // Uses the same test as the tooltip, so only points that have a tooltip also
                    // get a drawn leg.
                    if ((i > 0) || (FlightId != 0 && Settings.GpsRoute.UserDefined))
                    {
                        GMap.NET.MapRoute route = new GMap.NET.MapRoute(string.Format("IFR{0}", i));
                        if (i > 0)
                        {
                            // With no flight, only the leg into waypoint 1 is active. With three
                            // waypoints, leg 0 to 1 is magenta and leg 1 to 2 is gray. The flag is
                            // stored on the saved waypoint objects themselves.
                            waypoint.Active = FlightId == 0 && i == 1;
                            route.Points.Add(new GMap.NET.PointLatLng(Settings.GpsRoute.Waypoints[i - 1].Latitude, Settings.GpsRoute.Waypoints[i - 1].Longitude));
                        }
                        else
                        {
                            // During a flight with a user route, the leg from the aircraft to the
                            // first waypoint is the active one.
                            waypoint.Active = true;
                            route.Points.Add(new GMap.NET.PointLatLng((double)GeoLocation.Latitude, (double)GeoLocation.Longitude));
                        }
                        route.Points.Add(pos);
                        // The MapRoute only collects the two points. The drawn GMapRoute reuses
                        // them and is named "IFR" plus the waypoint index.
                        GMap.NET.WindowsForms.GMapRoute r = new GMap.NET.WindowsForms.GMapRoute(route.Points, string.Format("IFR{0}", i));
                        r.Stroke = waypoint.Active ? new Pen(Color.Magenta, 2) : new Pen(Color.Gray, 2);
                        waypointsOverlay.Routes.Add(r);
                    }

                    waypointsOverlay.Markers.Add(marker);
                }
                RefreshMap();
                // True only when the aircraft-to-first-waypoint leg exists: a flight is running,
                // the route has waypoints and it is user-defined.
                flightPointAdded = FlightId != 0 && Settings.GpsRoute.Waypoints.Count > 0 && Settings.GpsRoute.UserDefined;

                try
                {
                    // A failure while updating the attached devices is caught here, so the map
                    // that was just drawn stays as it is.
                    UpdateFIPFlightPlan();
                }
                catch (Exception) { }
            }
            catch (Exception) { }
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ShowWindow();
        }

        private void lblCreateKeys_Click(object sender, EventArgs e)
        {
            // Opens the Spotify developer dashboard in the browser, where the API keys are
            // created.
            global::SpotifyAPI.Web.Auth.AuthUtil.OpenBrowser("https://developer.spotify.com/dashboard/");
        }

        private void lstRadio_DoubleClick(object sender, EventArgs e)
        {
            // Relies on a row being selected when the list is double-clicked. Indexing an empty
            // selection would throw.
            PlayStation(((RadioListViewItem)lstRadio.SelectedItems[0]).RadioStation, true, false, false);
        }

        /// <summary>
        /// Releases resources in a fixed order: speech, state flags, favicon workers, window
        /// geometry, child windows, device bindings, hooks, socket, player, FSUIPC, and last the
        /// companion-program shutdown.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (speechSynthesizer != null)
            {
                speechSynthesizer.Dispose();
                speechSynthesizer = null;
            }
            // Clears the form's activity flags before the connections and the player are released
            // further down.
            IsClosing = true;
            IsFSUIPCConnected = false;
            IsPlaying = false;
            IsFiltering = false;
            IsCheckingSpotify = false;
            IsFetchingFlightShare = false;
            IsFetchingVatSim = false;
            IsFillingQueue = false;
            IsShowingQueue = false;
            IsSearchingSpotify = false;
            IsSearchingGps = false;
            IsFetchingPlaylists = false;
            IsLoadingDevices = false;
            IsDownloading = false;
            fetchingFlights = false;
            if (faviconBackgroundWorkers != null)
            {
                // Takes each worker off the front of the list until the list is empty.
                while (faviconBackgroundWorkers.Count > 0)
                {
                    AbortableBackgroundWorker worker = faviconBackgroundWorkers[0];
                    faviconBackgroundWorkers.Remove(worker);
                }
            }
            if (Settings != null)
            {
                Settings.Location = Location;
            }
            // Each child window writes its geometry into Settings before it is disposed.
            CloseStatistics();
            CloseHistory();
            try
            {
                if (FIPEngine != null)
                {
                    // For each device whose first page is a radio page, its current mode is copied
                    // into the binding with the same serial number. Devices without a binding are
                    // skipped. The list is then assigned back through the property.
                    List<FIPBinding> bindings = Settings.FIPBinding;
                    foreach (FIPDevice device in FIPEngine.Devices)
                    {
                        FIPRadio radio = device.Pages.Cast<FIPRadio>().FirstOrDefault();
                        if (radio != null)
                        {
                            FIPBinding binding = bindings.Find(x => x.SerialNumber == device.SerialNumber);
                            if (binding != null)
                            {
                                binding.Mode = radio.Mode;
                            }
                        }
                    }
                    Settings.FIPBinding = bindings;
                    FIPEngine.Dispose();
                }
            }
            catch (Exception) { }

            foreach (Messages messages in messageWindows)
            {
                messages.Close();
            }
            if (messageWindows != null)
            {
                messageWindows.Clear();
            }
            if (joysticks != null)
            {
                joysticks?.Dispose();
            }
            if (keyboardHook != null)
            {
                keyboardHook?.Dispose();
            }
            if (SocketController != null)
            {
                SocketController.Dispose();
            }
            if (_playerVLC != null)
            {
                // The VLC teardown runs on a pool thread, so closing the form does not wait for
                // Stop. It stops the player, then disposes the media, then the player, then the
                // library.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    _playerVLC.Stop();
                    if (_media != null)
                    {
                        _media.Dispose();
                        _media = null;
                    }
                    _playerVLC.Dispose();
                    _playerVLC = null;
                    if (_libVLC != null)
                    {
                        _libVLC.Dispose();
                        _libVLC = null;
                    }
                });
            }
            FSUIPCConnection.Close();
            // Passing true skips the exit-with-simulator check and goes straight to releasing
            // SimConnect and closing companion programs.
            Shutdown(true);
        }

        /// <summary>
        /// The window is built once with its saved location, size and maximized state, and is
        /// reused on later calls until CloseStatistics disposes it.
        /// </summary>
        public void ShowStatistics()
        {
            if (statisticsWindow == null)
            {
                statisticsWindow = new StatisticsWindow()
                {
                    Location = Settings.StatisticsWindowLocation,
                    Size = Settings.StatisticsWindowSize,
                    WindowState = Settings.StatisticsWindowMaximized ? FormWindowState.Maximized : FormWindowState.Normal
                };
            }
            statisticsWindow.Show();
            statisticsWindow.BringToFront();
        }

        public void CloseStatistics()
        {
            if (statisticsWindow != null)
            {
                // When the window is maximized or minimized, RestoreBounds supplies the normal
                // position and size. So a maximized window saves its un-maximized geometry plus
                // Maximized = true.
                Settings.StatisticsWindowLocation = statisticsWindow.WindowState == FormWindowState.Normal ? statisticsWindow.Location : new Point(statisticsWindow.RestoreBounds.X, statisticsWindow.RestoreBounds.Y);
                Settings.StatisticsWindowSize = statisticsWindow.WindowState == FormWindowState.Normal ? statisticsWindow.Size : new Size(statisticsWindow.RestoreBounds.Width, statisticsWindow.RestoreBounds.Height);
                Settings.StatisticsWindowMaximized = statisticsWindow.WindowState == FormWindowState.Maximized;
                statisticsWindow.Close();
                statisticsWindow.Dispose();
                statisticsWindow = null;
            }
        }

        /// <summary>
        /// Built once with the saved geometry and zoom, then reused until CloseHistory disposes it.
        /// </summary>
        public void ShowHistory()
        {
            if (historyWindow == null)
            {
                historyWindow = new FlightHistory()
                {
                    Location = Settings.HistoryWindowLocation,
                    Size = Settings.HistoryWindowSize,
                    WindowState = Settings.HistoryWindowMaximized ? FormWindowState.Maximized : FormWindowState.Normal,
                    Zoom = Settings.HistoryWindowZoom
                };
            }
            historyWindow.Show();
            historyWindow.BringToFront();
        }

        public void CloseHistory()
        {
            if (historyWindow != null)
            {
                // Saves the restored geometry the same way as the statistics window, plus the
                // current zoom.
                Settings.HistoryWindowLocation = historyWindow.WindowState == FormWindowState.Normal ? historyWindow.Location : new Point(historyWindow.RestoreBounds.X, historyWindow.RestoreBounds.Y);
                Settings.HistoryWindowSize = historyWindow.WindowState == FormWindowState.Normal ? historyWindow.Size : new Size(historyWindow.RestoreBounds.Width, historyWindow.RestoreBounds.Height);
                Settings.HistoryWindowMaximized = historyWindow.WindowState == FormWindowState.Maximized;
                Settings.HistoryWindowZoom = historyWindow.Zoom;
                historyWindow.Close();
                historyWindow.Dispose();
                historyWindow = null;
            }
        }

        /// <summary>
        /// With false (the simulator has exited), the form closes only if ShutDownWithMSFS is set,
        /// and closing calls back here with true. With true, SimConnect is released and the
        /// selected companion programs are closed.
        /// </summary>
        private void Shutdown(bool isShuttingDown = false)
        {
            if (!isShuttingDown)
            {
                if (Settings.ShutDownWithMSFS)
                {
                    // Disables the polling timer first, so no further tick runs while the form is
                    // closing.
                    checkMSFSTimer.Enabled = false;
                    Close();
                    return;
                }
            }
            else
            {
                if (MicrosoftSimConnect != null)
                {
                    IsConnected = false;
                    if (!isShuttingDown)
                    {
                        btnPowerRadio.Enabled =
                        btnPowerSpotify.Enabled =
                        btnPowerGps.Enabled =
                            Settings.Power;
                        SetPower(Settings.Power && btnPowerSpotify.Enabled, false, true);
                    }

                    // Any error from disposing SimConnect is swallowed, so closing the companion
                    // programs still goes ahead.
                    try
                    {
                        MicrosoftSimConnect.Dispose();
                        MicrosoftSimConnect = null;
                    }
                    catch (COMException ex)
                    {
                    }
                    catch (Exception ex)
                    {
                    }
                }
                if (Settings != null)
                {
                    if (Settings.ClosevPilotWhenQuiting)
                    {
                        // Windows are matched either by exact title or by title prefix, optionally
                        // with a window class. This program's process is killed outright.
                        List<NativeMethods.WindowTitle> vpilots = NativeMethods.FindWindowsEqualsText("vPilot").ToList();
                        if (vpilots != null && vpilots.Count > 0)
                        {
                            Process.GetProcessById(vpilots[0].ProcessId).Kill();
                        }
                    }

                    if (Settings.CloseFlightShareOnQuit)
                    {
                        List<NativeMethods.WindowTitle> flightShares = NativeMethods.FindWindowsStartsWithText("FlightShare").ToList();
                        if (flightShares != null && flightShares.Count > 0)
                        {
                            // Message 0x0010 is the Win32 WM_CLOSE message. It asks the first
                            // matching window to close instead of killing its process.
                            NativeMethods.PostMessage(flightShares[0].MainWindowHandle, 0x0010, 0, 0);
                        }
                    }

                    if (Settings.CloseHypeOnQuit)
                    {
                        List<NativeMethods.WindowTitle> hypes = NativeMethods.FindWindowsStartsWithText("Hype Operations Center", "Chrome_WidgetWin_0").ToList();
                        // This program is closed only when exactly one window matches. Zero or
                        // several matches leave it running.
                        if (hypes != null && hypes.Count == 1)
                        {
                            NativeMethods.PostMessage(hypes[0].MainWindowHandle, 0x0010, 0, 0);
                        }
                    }

                    if (Settings.CloseFSKneeboardOnQuit)
                    {
                        List<NativeMethods.WindowTitle> fsKneeboards = NativeMethods.FindWindowsStartsWithText("FSKneeboard", "GLFW30").ToList();
                        if (fsKneeboards != null && fsKneeboards.Count > 0)
                        {
                            NativeMethods.PostMessage(fsKneeboards[0].MainWindowHandle, 0x0010, 0, 0);
                        }
                    }

                    if (Settings.CloseFSDesktopOnQuit)
                    {
                        List<NativeMethods.WindowTitle> fsDesktops = NativeMethods.FindWindowsStartsWithText("FSdesktop", "Chrome_WidgetWin_1").ToList();
                        if (fsDesktops != null && fsDesktops.Count > 0)
                        {
                            NativeMethods.PostMessage(fsDesktops[0].MainWindowHandle, 0x0010, 0, 0);
                        }
                    }

                    if (Settings.CloseFSPanelServerOnQuit)
                    {
                        List<NativeMethods.WindowTitle> fsPanelServers = NativeMethods.FindWindowsStartsWithText("FsPanel Server", "TfMain").ToList();
                        if (fsPanelServers != null && fsPanelServers.Count > 0)
                        {
                            NativeMethods.PostMessage(fsPanelServers[0].MainWindowHandle, 0x0010, 0, 0);
                        }
                    }

                    if (Settings.CloseAirlandFSOnQuit)
                    {
                        List<NativeMethods.WindowTitle> airlandFSs = NativeMethods.FindWindowsEqualsText("AirlandFS", "HwndWrapper[AirlandFS.exe;;51b596a8-3051-49b9-98bb-8fb617b690e6]").ToList();
                        if (airlandFSs != null && airlandFSs.Count > 0)
                        {
                            NativeMethods.PostMessage(airlandFSs[0].MainWindowHandle, 0x0010, 0, 0);
                        }
                    }

                    if (Settings.CloseEFBConnectOnQuit)
                    {
                        // Every matching window is sent the close message, not just the first.
                        List<NativeMethods.WindowTitle> efbConnects = NativeMethods.FindWindowsWithText("EFBConnect", "HwndWrapper[EFBConnect.exe;;b6ea7c23-2895-4dab-90ef-49a399c58b22]").ToList();
                        if (efbConnects != null)
                        {
                            foreach (NativeMethods.WindowTitle window in efbConnects)
                            {
                                NativeMethods.PostMessage(window.MainWindowHandle, 0x0010, 0, 0);
                            }
                        }
                    }

                    if (Settings.CloseFSUIPC7OnQuit)
                    {
                        List<NativeMethods.WindowTitle> fsuipcs = NativeMethods.FindWindowsStartsWithText("FSUIPC7", "FS98MAIN").ToList();
                        if (fsuipcs != null && fsuipcs.Count > 0)
                        {
                            // The matching process is killed instead of being asked to close.
                            Process.GetProcessById(fsuipcs[0].ProcessId).Kill();
                        }
                    }

                    if (Settings.CloseLilNavMapOnQuit)
                    {
                        List<NativeMethods.WindowTitle> lilnavmaps = NativeMethods.FindWindowsStartsWithText("Little Navmap", "Qt5152QWindowIcon").ToList();
                        if (lilnavmaps != null && lilnavmaps.Count > 0)
                        {
                            foreach (NativeMethods.WindowTitle window in lilnavmaps)
                            {
                                // Windows whose caption contains "Load Scenery Library" are
                                // skipped. The loop stops after the first kill.
                                if (!window.Caption.Contains("Load Scenery Library"))
                                {
                                    Process.GetProcessById(lilnavmaps[0].ProcessId).Kill();
                                    break;
                                }
                            }
                        }
                    }

                    if (Settings.CloseMiltechCarrierLauncherOnQuit)
                    {
                        List<NativeMethods.WindowTitle> miltechCarriers = NativeMethods.FindWindowsStartsWithText("Kinetic Assistant").ToList();
                        if (miltechCarriers != null && miltechCarriers.Count > 0)
                        {
                            NativeMethods.PostMessage(miltechCarriers[0].MainWindowHandle, 0x0010, 0, 0);
                        }
                    }

                    if (Settings.ClosePeixsoftConnectorOnQuit)
                    {
                        List<NativeMethods.WindowTitle> peixsofts = NativeMethods.FindWindowsStartsWithText("Peixsoft Connector", "TForm1").ToList();
                        if (peixsofts != null && peixsofts.Count > 0)
                        {
                            NativeMethods.PostMessage(peixsofts[0].MainWindowHandle, 0x0010, 0, 0);
                        }
                    }
                }
            }
        }

        private void btnRefreshStationList_Click(object sender, EventArgs e)
        {
            // When the favorites panel is showing, only the favorites are reloaded.
            if (pnlFavorites.Visible)
            {
                LoadFavorites();
                return;
            }
            if (!IsConnected)
            {
                // Without a simulator connection, the position comes from the network lookup, so
                // it is refreshed before refiltering.
                GetLocalPosition();
            }
            FilterStations(true);
        }

        private void checkMSFSTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped while the tick runs and restarted at the end, so a slow tick
            // cannot overlap the next one. The early return via Close leaves it stopped.
            checkMSFSTimer.Stop();
            // check if msfs is still running
            List<Process> msfsProcesses = Process.GetProcessesByName("FlightSimulator").ToList();
            // Both simulator process names are searched, and the results are merged into one list.
            Process[] msfs24Processes = Process.GetProcessesByName("FlightSimulator2024");
            if (msfs24Processes != null)
            {
                msfsProcesses.AddRange(msfs24Processes);
            }
            if (msfsProcesses == null || msfsProcesses.Count == 0)
            {
                // Once a simulator process has been seen, WaitForFlightSim is cleared. From then
                // on, if no process is found and ShutDownWithMSFS is set, the form closes.
                if (!WaitForFlightSim && Settings.ShutDownWithMSFS)
                {
                    Close();
                    return;
                }
            }
            else if (WaitForFlightSim)
            {
                WaitForFlightSim = false;
            }
            // A SimConnect connection is attempted only while a simulator process exists. An
            // FSUIPC reconnect is tried on every tick.
            if (!IsConnected && msfsProcesses != null && msfsProcesses.Count > 0)
            {
                SimConnect();
            }
            if (!IsFSUIPCConnected)
            {
                FSUIPCConnect();
            }
            SetFlightSimStatus();
            // filter stations
            if (old_range != Settings.Range)
            {
                // Refilters only when the range differs from the one recorded when the settings
                // were loaded.
                FilterStations(false);
            }
            checkMSFSTimer.Start();
        }

        private void timerSpotify_Tick(object sender, EventArgs e)
        {
            // Shows "Unconfigured" when no keys are set, otherwise "Authorized" or "Unauthorized".
            // The expiry labels appear only while authorized.
            lblStatus.Text = IsConfigured ? (IsAuthorized ? "Authorized" : "Unauthorized") : "Unconfigured";
            lblStatus.ForeColor = IsAuthorized ? AppSettings.ButtonColor : Color.Red;
            lblExpires.Visible = IsAuthorized;
            lblDate.Visible = IsAuthorized;

            // webViewShowTime records the first tick of an authentication attempt and is cleared
            // when no attempt is running.
            if (isAuthenticating)
            {
                if (webViewShowTime == null)
                {
                    webViewShowTime = DateTime.Now;
                }
            }
            else if (!isAuthenticating)
            {
                webViewShowTime = null;
            }

            if (isAuthenticating && !webView21.Visible)
            {
                // The login view appears only after at least 5 seconds of authentication. An
                // attempt starting at 12:00:00 is still hidden at 12:00:04 and shown at 12:00:05.
                // The cast holds because the start time was set on this or an earlier tick.
                TimeSpan elapsed = DateTime.Now - (DateTime)webViewShowTime;
                if (elapsed.TotalSeconds >= 5)
                {
                    ShowSpotify();
                    webView21.Visible = true;
                    webView21.BringToFront();
                    webView21.Focus();
                    ShowWindow();
                    // The section buttons are disabled while the login view covers the form.
                    btnRadioSelect.Enabled =
                    btnSpotifySelect.Enabled =
                    btnGpsSelect.Enabled =
                        false;
                }
            }
            else if (!isAuthenticating && webView21.Visible)
            {
                webView21.Visible = false;
                webView21.SendToBack();
                // Re-enables the buttons with the power-button rule plus the power setting. The
                // view was just hidden, so the last test passes.
                btnRadioSelect.Enabled =
                    btnSpotifySelect.Enabled =
                    btnGpsSelect.Enabled =
                        Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected) && !webView21.Visible;
            }
            else if (webView21.Visible && IsAuthorized && IsConfigured && Token != null && !Token.IsExpired())
            {
                // A visible login view with valid credentials and an unexpired token means the
                // login finished, so authentication is ended and the view is hidden.
                isAuthenticating = false;
                webView21.Visible = false;
                webView21.SendToBack();
                btnRadioSelect.Enabled =
                btnSpotifySelect.Enabled =
                btnGpsSelect.Enabled =
                    Settings.Power && ((BatteryMaster && IsRunning && !Crashed) || !IsConnected) && !webView21.Visible;
            }

            // With no token, authentication starts. With an expired token, it is refreshed.
            // Otherwise the time left is shown.
            if (Token == null)
            {
                Authenticate();
            }
            else if (Token.IsExpired())
            {
                RefreshToken();
            }
            else
            {
                // Expiry is the creation time plus ExpiresIn seconds. A token created at 10:00:00
                // with 3600 seconds, checked at 10:45:30, shows 00:14:30. Only the Hours component
                // is printed, so whole days are not shown.
                TimeSpan duration = Token.CreateDate.Add(TimeSpan.FromSeconds(Token.ExpiresIn)) - DateTime.Now;

                lblDate.Text = string.Format("{0:D2}:{1:D2}:{2:D2}", duration.Hours, duration.Minutes, duration.Seconds);
            }
        }
    }
}
