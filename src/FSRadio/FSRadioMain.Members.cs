// FSRadioMain: methods the other parts call that no part defined, and the handlers of the workers
// that had none (messages, weather, traffic show/hide).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Speech.Synthesis;
using System.Threading;
using System.Windows.Forms;
using GMap.NET.MapProviders;

namespace FSRadio
{
    public partial class FSRadioMain
    {
        #region Volume

        /// <summary>
        /// Stores the request and restarts the debounce, so a burst of changes applies only the last.
        /// </summary>
        private void SetPlayerVolume(VolumeRequest request)
        {
            CancellationToken token;
            lock (_volumeGate)
            {
                _pendingVolume = request.Volume;
                _pendingSendNotification = request.SendNotification;
                _volumeCancellation?.Cancel();
                _volumeCancellation = new CancellationTokenSource();
                token = _volumeCancellation.Token;
            }
            _ = ApplyVolumeAsync(token);
        }

        #endregion

        #region Station lists

        /// <summary>
        /// Orders the station lists by the unrounded distance kept in the distance column's Tag.
        /// </summary>
        private class StationDistanceComparer : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                return ((double)((ListViewItem)x).SubItems[1].Tag).CompareTo((double)((ListViewItem)y).SubItems[1].Tag);
            }
        }

        #endregion

        #region Scale

        private void ScaleUp()
        {
            SetScale(Settings.Scale + 0.05);
        }

        private void ScaleDown()
        {
            SetScale(Settings.Scale - 0.05);
        }

        /// <summary>
        /// Sets the remote panel's scale, kept within 0.5 to 2, and sends it to the clients with the
        /// radio status.
        /// </summary>
        private void SetScale(double scale)
        {
            Settings.Scale = Math.Round(Math.Max(0.5, Math.Min(2.0, scale)), 2);
            lblScale.Text = $"{Settings.Scale:N2}";
            SendRadioStatus();
        }

        #endregion

        #region Messages and errors

        /// <summary>
        /// Shows the New Mail button in front of the panels while a received message is unread.
        /// </summary>
        private void ShowNewMail()
        {
            bool unread;
            lock (messagesLock)
            {
                unread = Messages.Any(m => m.Message != null && !m.Message.Read);
            }
            btnMail.Visible = unread;
            if (unread)
            {
                btnMail.BringToFront();
            }
        }

        /// <summary>
        /// Opens a conversation window with the user; it is closed with the main form.
        /// </summary>
        private void ShowMessages(User user)
        {
            var window = new Messages(user);
            messageWindows.Add(window);
            window.Show(this);
        }

        /// <summary>
        /// Errors of the background loops go to error.log, which keeps the last one, as Program
        /// does with fatal.log; a loop must not stop on a dialog.
        /// </summary>
        private void ShowError(Exception ex)
        {
            try
            {
                File.WriteAllText("error.log", ex.ToString());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Polls the backend for new messages to this user every ten seconds, sends them to the
        /// socket clients and shows the New Mail button.
        /// </summary>
        private void GetNewMessagesBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (!IsClosing)
            {
                try
                {
                    int lastMessageId;
                    lock (messagesLock)
                    {
                        lastMessageId = Messages.Count > 0 ? Messages.Max(m => m.MessageId) : 0;
                    }

                    // An empty sender asks for new messages from anyone.
                    var newMessages = RestController.GetNewMessages(Guid.Empty, lastMessageId);
                    if (newMessages != null && newMessages.Count > 0)
                    {
                        lock (messagesLock)
                        {
                            Messages.AddRange(newMessages);
                            SendSocketData(EventType.ReceiveMessage, Messages, true);
                        }
                        Invoke(new VoidDelegate(ShowNewMail));
                    }
                }
                catch (Exception)
                {
                }

                for (int i = 0; i < 100 && !IsClosing; i++)
                {
                    Thread.Sleep(100);
                }
            }
        }

        #endregion

        #region Weather

        public WeatherResult GetWeatherResult(LatLong location)
        {
            return RestController.GetWeather(location);
        }

        /// <summary>
        /// Speaks the text when text to speech is on. Newer text replaces text still being spoken.
        /// </summary>
        public void PlayMetar(string speech)
        {
            if (!Settings.TextToSpeech || string.IsNullOrEmpty(speech))
            {
                return;
            }

            // The synthesizer belongs to the UI thread, which also disposes it on a panel change.
            Invoke(new MethodInvoker(() =>
            {
                if (speechSynthesizer == null)
                {
                    speechSynthesizer = new SpeechSynthesizer();
                }
                speechSynthesizer.SpeakAsync(speech);
            }));
        }

        /// <summary>
        /// Shows the weather at the current position, or hides it when it is shown.
        /// </summary>
        private void ToggleWeather()
        {
            if (!pnlWeather.Visible)
            {
                ShowWeather(new LatLong(GeoLocation.Latitude.Value, GeoLocation.Longitude.Value));
            }
            else
            {
                btnWeather.Checked = false;
                pnlWeather.Visible = false;
                pnlWeather.SendToBack();
                pnlGps.Visible = true;
                pnlGps.BringToFront();
            }

            ShowNewMail();
        }

        private void GetWeatherBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = GetWeatherResult(e.Argument as LatLong);
        }

        /// <summary>
        /// Shows the report in the weather panel, or the reason there is none, and speaks it.
        /// </summary>
        private void GetWeatherBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            pictLoader2.Visible = false;
            var result = (e.Error == null ? e.Result as WeatherResult : null) ?? new WeatherResult();
            webWeather.NavigateToString(result.ToString());
            PlayMetar(result.Speech);
        }

        #endregion

        #region Map layers

        /// <summary>
        /// Every tile provider of the map: the base maps GetCurrentMapProvider chooses from and the
        /// OpenAIP and OpenWeather layers drawn over them.
        /// </summary>
        private static GMapProvider[] MapProviders => new GMapProvider[]
        {
            OpenStreetMapProvider2.Instance, OpenTopoMapProvider.Instance,
            ArcGIS_DeLorme_MapProvider.Instance, ArcGIS_World_Topo_MapProvider2.Instance, ArcGIS_World_NatGeo_MapProvider.Instance,
            ArcGIS_World_Imagery_MapProvider.Instance, ArcGIS_World_Street_MapProvider2.Instance, ArcGIS_World_Terrain_Base_MapProvider2.Instance,
            Stamen_Terrain_MapProvider.Instance, Stamen_Toner_MapProvider.Instance, Stamen_Toner_Lite_MapProvider.Instance,
            Stamen_Watercolor_MapProvider.Instance, Stamen_Outdoors_MapProvider.Instance,
            USGS_Topo_MapProvider.Instance, USGS_Imagery_MapProvider.Instance,
            OpenAIP_All_MapProvider.Instance, OpenAIP_Airports_MapProvider.Instance, OpenAIP_Airspaces_MapProvider.Instance,
            OpenAIP_HangGlidings_MapProvider.Instance, OpenAIP_Hotspots_MapProvider.Instance, OpenAIP_Navaids_MapProvider.Instance,
            OpenAIP_Obstacles_MapProvider.Instance, OpenAIP_ReportingPoints_MapProvider.Instance,
            OpenWeather_Clouds_MapProvider.Instance, OpenWeather_Precipitation_MapProvider.Instance, OpenWeather_Pressure_MapProvider.Instance,
            OpenWeather_Radar_MapProvider.Instance, OpenWeather_Temperature_MapProvider.Instance, OpenWeather_Wind_MapProvider.Instance
        };

        private void ShowOpenAIPAirports(bool show) => SetMapLayer(p => p.OpenAIPAirports = show);
        private void ShowOpenAIPAirspaces(bool show) => SetMapLayer(p => p.OpenAIPAirspaces = show);
        private void ShowOpenAIPHangGlidings(bool show) => SetMapLayer(p => p.OpenAIPHangGlidings = show);
        private void ShowOpenAIPHotspots(bool show) => SetMapLayer(p => p.OpenAIPHotspots = show);
        private void ShowOpenAIPNavaids(bool show) => SetMapLayer(p => p.OpenAIPNavaids = show);
        private void ShowOpenAIPObstacles(bool show) => SetMapLayer(p => p.OpenAIPObstacles = show);
        private void ShowOpenAIPReportingPoints(bool show) => SetMapLayer(p => p.OpenAIPReportingPoints = show);
        private void ShowOpenWeatherClouds(bool show) => SetMapLayer(p => p.OpenWeatherClouds = show);
        private void ShowOpenWeatherPrecipitation(bool show) => SetMapLayer(p => p.OpenWeatherPrecipitation = show);
        private void ShowOpenWeatherPressure(bool show) => SetMapLayer(p => p.OpenWeatherPressure = show);
        private void ShowOpenWeatherRadar(bool show) => SetMapLayer(p => p.OpenWeatherRadar = show);
        private void ShowOpenWeatherTemperature(bool show) => SetMapLayer(p => p.OpenWeatherTemperature = show);
        private void ShowOpenWeatherWind(bool show) => SetMapLayer(p => p.OpenWeatherWind = show);

        /// <summary>
        /// Turns a layer on or off on every base map, then redraws the map, the history window and
        /// the FIP pages with the current map's new layer set.
        /// </summary>
        private void SetMapLayer(Action<OverlayProvider> set)
        {
            foreach (var provider in MapProviders.OfType<OverlayProvider>())
            {
                set(provider);
            }
            RefreshMapLayers();
        }

        /// <summary>
        /// Rebuilds the current map's layer set (a layer shows only with its key) and redraws the
        /// map, the history window and the FIP pages.
        /// </summary>
        private void RefreshMapLayers()
        {
            try
            {
                (gMapControl1.MapProvider as OverlayProvider)?.RefreshOverlays();
                gMapControl1.ReloadMap();
                historyWindow?.RefreshOverlays();
                RefreshFIPMap();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gives the providers the saved keys and layer choices, which they do not keep themselves.
        /// </summary>
        private void ApplyMapLayerSettings()
        {
            // The map options the remote panel gets (SetMapOptions), and that Settings OK compares
            // with, start from the saved choices; a layer counts only with its key.
            var gps = RadioStatus.gps;
            gps.mapType = Settings.MapType;
            gps.showAiTraffic = Settings.ShowAiAircraft;
            gps.showFlightShare = Settings.ShowFlightShareAircraft;
            gps.showVatSim = Settings.ShowVatSimAircraft;
            gps.avwxAvailable = !string.IsNullOrEmpty(Settings.AviationWeatherAPIToken);
            gps.oaip.available = !string.IsNullOrEmpty(Settings.OpenAIPClientIDToken);
            gps.oaip.airports = gps.oaip.available && Settings.OpenAIPAirports;
            gps.oaip.airspaces = gps.oaip.available && Settings.OpenAIPAirspaces;
            gps.oaip.reportingPoints = gps.oaip.available && Settings.OpenAIPReportingPoints;
            gps.oaip.navaids = gps.oaip.available && Settings.OpenAIPNavaids;
            gps.oaip.obstacles = gps.oaip.available && Settings.OpenAIPObstacles;
            gps.oaip.hangGlidings = gps.oaip.available && Settings.OpenAIPHangGlidings;
            gps.oaip.hotspots = gps.oaip.available && Settings.OpenAIPHotspots;
            gps.owm.available = !string.IsNullOrEmpty(Settings.OpenWeatherAPIKey);
            gps.owm.clouds = gps.owm.available && Settings.OpenWeatherClouds;
            gps.owm.pressure = gps.owm.available && Settings.OpenWeatherPressure;
            gps.owm.wind = gps.owm.available && Settings.OpenWeatherWind;
            gps.owm.temperature = gps.owm.available && Settings.OpenWeatherTemperature;
            gps.owm.precipitation = gps.owm.available && Settings.OpenWeatherPrecipitation;
            gps.owm.radar = gps.owm.available && Settings.OpenWeatherRadar;

            OpenAIP_All_MapProvider.Instance.OpenAIPClientIDToken = Settings.OpenAIPClientIDToken;
            OpenAIP_Airports_MapProvider.Instance.OpenAIPClientIDToken = Settings.OpenAIPClientIDToken;
            OpenAIP_Airspaces_MapProvider.Instance.OpenAIPClientIDToken = Settings.OpenAIPClientIDToken;
            OpenAIP_HangGlidings_MapProvider.Instance.OpenAIPClientIDToken = Settings.OpenAIPClientIDToken;
            OpenAIP_Hotspots_MapProvider.Instance.OpenAIPClientIDToken = Settings.OpenAIPClientIDToken;
            OpenAIP_Navaids_MapProvider.Instance.OpenAIPClientIDToken = Settings.OpenAIPClientIDToken;
            OpenAIP_Obstacles_MapProvider.Instance.OpenAIPClientIDToken = Settings.OpenAIPClientIDToken;
            OpenAIP_ReportingPoints_MapProvider.Instance.OpenAIPClientIDToken = Settings.OpenAIPClientIDToken;
            OpenWeather_Clouds_MapProvider.Instance.OpenWeatherAPIKey = Settings.OpenWeatherAPIKey;
            OpenWeather_Pressure_MapProvider.Instance.OpenWeatherAPIKey = Settings.OpenWeatherAPIKey;
            OpenWeather_Temperature_MapProvider.Instance.OpenWeatherAPIKey = Settings.OpenWeatherAPIKey;
            OpenWeather_Precipitation_MapProvider.Instance.OpenWeatherAPIKey = Settings.OpenWeatherAPIKey;
            OpenWeather_Wind_MapProvider.Instance.OpenWeatherAPIKey = Settings.OpenWeatherAPIKey;
            OpenWeather_Radar_MapProvider.Instance.OpenWeatherAPIKey = Settings.OpenWeatherAPIKey;
            OpenWeather_Clouds_MapProvider.Instance.OpenWeatherMaps20 = Settings.OpenWeatherMaps20;
            OpenWeather_Pressure_MapProvider.Instance.OpenWeatherMaps20 = Settings.OpenWeatherMaps20;
            OpenWeather_Temperature_MapProvider.Instance.OpenWeatherMaps20 = Settings.OpenWeatherMaps20;
            OpenWeather_Precipitation_MapProvider.Instance.OpenWeatherMaps20 = Settings.OpenWeatherMaps20;
            OpenWeather_Wind_MapProvider.Instance.OpenWeatherMaps20 = Settings.OpenWeatherMaps20;
            OpenWeather_Radar_MapProvider.Instance.OpenWeatherMaps20 = Settings.OpenWeatherMaps20;

            ShowOpenAIPAirports(Settings.OpenAIPAirports);
            ShowOpenAIPAirspaces(Settings.OpenAIPAirspaces);
            ShowOpenAIPHangGlidings(Settings.OpenAIPHangGlidings);
            ShowOpenAIPHotspots(Settings.OpenAIPHotspots);
            ShowOpenAIPNavaids(Settings.OpenAIPNavaids);
            ShowOpenAIPObstacles(Settings.OpenAIPObstacles);
            ShowOpenAIPReportingPoints(Settings.OpenAIPReportingPoints);
            ShowOpenWeatherClouds(Settings.OpenWeatherClouds);
            ShowOpenWeatherPrecipitation(Settings.OpenWeatherPrecipitation);
            ShowOpenWeatherPressure(Settings.OpenWeatherPressure);
            ShowOpenWeatherRadar(Settings.OpenWeatherRadar);
            ShowOpenWeatherTemperature(Settings.OpenWeatherTemperature);
            ShowOpenWeatherWind(Settings.OpenWeatherWind);
        }

        #endregion

        #region Following and FIP

        /// <summary>
        /// The followed aircraft as the socket clients name it, e.g. "self_12" or "aitraffic_42";
        /// null when nothing is followed.
        /// </summary>
        private string GetFlightFollowing()
        {
            switch (FollowFlightType)
            {
                case AircraftType.Self:
                    return $"self_{FlightId}";
                case AircraftType.FSRadioAircraft:
                    return $"activeflight_{FollowFlightId}";
                case AircraftType.AiAircraft:
                    return $"aitraffic_{FollowFlightId}";
                case AircraftType.FlightShareAircraft:
                    return $"flightshare_{FollowFlightId}";
                case AircraftType.VatSimAircraft:
                    return $"vatsim_{FollowFlightId}";
                default:
                    return null;
            }
        }

        /// <summary>
        /// The FIP pages follow the given flight, or their own position when it is null.
        /// </summary>
        private void SetFIPFlightFollowing(Flight flight)
        {
            UpdateFIP(flight);
        }

        /// <summary>
        /// Redraws the map on every FIP page, e.g. after its layers changed.
        /// </summary>
        private void RefreshFIPMap()
        {
            if (FIPEngine != null)
            {
                foreach (FIPDevice device in FIPEngine.Devices)
                {
                    foreach (FIPRadio page in device.Pages.Cast<FIPRadio>())
                    {
                        page.UpdateGps();
                    }
                }
            }
        }

        /// <summary>
        /// The pages draw with GetCurrentMapProvider, so a new provider only needs a redraw.
        /// </summary>
        private void UpdateFIP(GMapProvider provider)
        {
            RefreshFIPMap();
        }

        #endregion

        /// <summary>
        /// The album's artwork from the Spotify image list, null when it is not there yet.
        /// </summary>
        private Image GetSpotifyArtwork(string albumId)
        {
            return ImageListContainsKey(imageListSpotifyBig, albumId) ? imageListSpotifyBig.Images[albumId] : null;
        }

        #region Traffic show/hide workers

        private void ShowAITrafficBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<AiAircraft> traffic;
            lock (aiTrafficLock)
            {
                traffic = AiTraffic.Values.ToList();
            }
            foreach (var aircraft in traffic)
            {
                UpdateAiTraffic(aircraft, (bool)e.Argument);
            }
        }

        private void ShowFlightShareAircraftBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<FlightShareAircraft> traffic;
            lock (flightShareLock)
            {
                traffic = FlightShareAircraft.Values.Select(a => new FlightShareAircraft((Aircraft)a)).ToList();
            }
            foreach (var aircraft in traffic)
            {
                if (!HasMarker(m => m.AircraftType == AircraftType.FlightShareAircraft && m.Aircraft.Id == aircraft.Id) && gMapControl1.ViewArea.Contains(aircraft.Latitude, aircraft.Longitude))
                {
                    CreateFlightShareAircraftMarker(aircraft);
                }
                AddFlightShareItem(aircraft);
            }
        }

        private void ShowVatSimAircraftBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<VatSimAircraft> traffic;
            lock (vatSimLock)
            {
                traffic = VatSimAircraft.Values.Select(a => new VatSimAircraft((Aircraft)a)).ToList();
            }
            foreach (var aircraft in traffic)
            {
                if (!HasMarker(m => m.AircraftType == AircraftType.VatSimAircraft && m.Aircraft.Id == aircraft.Id) && gMapControl1.ViewArea.Contains(aircraft.Latitude, aircraft.Longitude))
                {
                    CreateVatSimAircraftMarker(aircraft);
                }
                AddVatSimItem(aircraft);
            }
        }

        /// <summary>
        /// Adds the markers and list items of the other FSRadio flights that have a position.
        /// </summary>
        private void ShowFSRadioAircraftBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            isUpdatingFSRadioAircraft = true;
            try
            {
                foreach (var flight in ActiveFlights.Values.Where(f => f.FlightId != FlightId && f.FlightData != null).ToList())
                {
                    if (!HasMarker(m => m.AircraftType == AircraftType.FSRadioAircraft && ((ActiveFlight)m.Tag).FlightId == flight.FlightId))
                    {
                        CreateFSRadioAircraftMarker(flight);
                    }
                    AddFlightItem(flight);
                }
            }
            finally
            {
                isUpdatingFSRadioAircraft = false;
            }
        }

        private void HideAITrafficBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<AiAircraft> traffic;
            lock (aiTrafficLock)
            {
                traffic = AiTraffic.Values.ToList();
            }
            foreach (var aircraft in traffic)
            {
                RemoveAiTraffic(aircraft, (bool)e.Argument, true);
            }
        }

        private void HideFlightShareAircraftBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            foreach (var item in GetFlightItems().Where(i => i.AircraftType == AircraftType.FlightShareAircraft).ToList())
            {
                RemoveFlightShareAircraft(item, true);
            }
        }

        private void HideVatSimAircraftBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            foreach (var item in GetFlightItems().Where(i => i.AircraftType == AircraftType.VatSimAircraft).ToList())
            {
                RemoveVatSimAircraft(item, true);
            }
        }

        /// <summary>
        /// The callers suspend the list's layout before they start a show or hide worker.
        /// </summary>
        private void TrafficBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lstActiveFlights.ResumeLayout();
            RefreshMap();
        }

        /// <summary>
        /// Whether the map has an aircraft marker that matches; the overlay is read on the UI thread.
        /// </summary>
        private bool HasMarker(Func<GAircraftMarker, bool> match)
        {
            return (bool)Invoke(new Func<bool>(() => aircraftOverlay.Markers.Cast<GAircraftMarker>().Any(match)));
        }

        #endregion
    }
}
